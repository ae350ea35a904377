/// <summary>
/// Read-only view over one TaskProgressData row. Config ids below 100 double as PlayerProgressType
/// values, and param is an untyped slot that callers fill themselves.
/// </summary>
public class TaskProgressInfo
{
    private TaskProgressInfo()
    {
    }

    public TaskProgressInfo(TaskProgressData _data)
    {
        mTaskProgressData = _data;
    }

    public static TaskProgressInfo NewTaskProgressInfo(TaskProgressData _data)
    {
        TaskProgressInfo info = new TaskProgressInfo(_data);

        return info;
    }

    public float time
    {
        get
        {
            return mTaskProgressData.time;
        }
    }



    public int noticeID
    {
        get { return mTaskProgressData.noticeID; }
    }

    public DraviLix.PlayerProgressType progressType
    {
        get
        {
            // For example, id 5 maps to the enum value 5, while id 150 maps to none.
            if (mTaskProgressData.id < 100)
            {
                return (DraviLix.PlayerProgressType)mTaskProgressData.id;
            }
            
            return DraviLix.PlayerProgressType.none;
        }
    }

    public int configid
    {
        get
        {
            return mTaskProgressData.id;
        }
    }

    public object param;

    private TaskProgressData mTaskProgressData;

    public int guildTask
    {
        get { return mTaskProgressData.guildTask; }
    }
}
