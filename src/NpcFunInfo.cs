using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// One function button of an NPC (an NpcFunData row): its kind and parameter, the careers that
/// may use it (career: career ids or career types, empty = all), the task it needs (needTask,
/// 0 = none), the text and icon of its button, and the task it was opened for, if any.
/// </summary>
public class NpcFunInfo
{
    private NpcFunData mData;

    public TaskInfo taskInfo;

    protected NpcFunInfo(NpcFunData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the function has no config row.
    /// </summary>
    public static NpcFunInfo NewNpcFunInfo(int _id, TaskInfo _taskInfo = null)
    {
        NpcFunData data = LoaderManager.Instance.GetConfigData<NpcFunData>(_id);
        if (data == null)
        {
            Debuger.LogError("can not find the NpcFunData id = " + _id);
            return null;
        }
        NpcFunInfo info = new NpcFunInfo(data);
        info.taskInfo = _taskInfo;
        return info;
    }

    public int configId
    {
        get { return mData.id; }
    }

    public NpcFunType funType
    {
        get { return (NpcFunType)mData.funType; }
    }

    public int param
    {
        get { return mData.param; }
    }

    /// <summary>
    /// Extra ',' list of the function (careers or a level range, depending on its kind).
    /// </summary>
    public string taskPart
    {
        get { return mData.taskPart; }
    }

    public string funStr
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    public string btnShowIcon
    {
        get { return mData.btnShowIcon; }
    }

    public string btnShowIconAtlas
    {
        get { return mData.btnShowIconAtlas; }
    }

    public bool IsBlue
    {
        get { return mData.isBlue > 0; }
    }

    public bool IsThisCareer(int _career)
    {
        if (string.IsNullOrEmpty(mData.career) || mData.career == "0")
            return true;
        List<int> careers = Utils.GetIntListByComma(mData.career);
        if (careers.Contains(_career))
            return true;
        CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(_career);
        return data != null && careers.Contains(data.type);
    }

    /// <summary>
    /// Whether the task the function needs is among the player's tasks.
    /// </summary>
    public bool IsContainsTask()
    {
        if (mData.needTask == 0)
            return true;
        return TaskManager.Instance.GetTaskList().Exists(t => t.taskID == mData.needTask);
    }
}
