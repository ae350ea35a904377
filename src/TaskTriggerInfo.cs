/*
 * Adapts either a concrete TaskInfo or a TaskTypeInfo to one display interface for task triggers.
 * Most properties prefer taskInfo and fall back to taskTypeInfo, returning "??", false, 0 or an
 * empty string when both are null. sortVal and GetTaskTypeInfo prefer taskTypeInfo instead, and
 * look up the type through TaskManager by the task's taskType when only taskInfo is set.
 */
using UnityEngine;

public class TaskTriggerInfo
{
    public TaskInfo taskInfo = null;

    public TaskTypeInfo taskTypeInfo = null;

    public TaskTriggerInfo()
    {
        
    }

    /// <summary>
    /// 显示的名称
    /// </summary>
    public string showName
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.fullTaskName;
            }
            else if(taskTypeInfo != null)
            {
                return taskTypeInfo.name;
            }
            return "??";
        }
    }

    public string showUIName
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.taskName;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.uiname;
            }
            return "??";
        }
    }


    /// <summary>
    /// 显示当前的轮次
    /// </summary>
    public string showUICount
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.fullTaskCount;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.sumTurnStr;
            }
            return "??";
        }
    }

    public string showDes
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.taskInfo;
            }
            else if (taskTypeInfo != null)
            {
                // A server PK activity that has not opened yet shows its advance text in place of
                // the usual description.
                if (taskTypeInfo.activityInfo != null 
                    && taskTypeInfo.activityInfo.IsServerPkActivity()
                    && !taskTypeInfo.activityInfo.hasOpen)
                {
                    return LanguageManager.Instance.GetLanguage(taskTypeInfo.advanceLid);
                }
                return taskTypeInfo.des;
            }

            return "??";
        }
    }

    /// <summary>
    /// Only a concrete task can require combat, so a type-only trigger reports false.
    /// </summary>
    public bool needCombat
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.needCombat;
            }
            return false;
        }
    }

    /// <summary>
    /// 是否有限制时间
    /// </summary>
    public bool isLimitTime
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.isLimitTime;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.isLimitTime;
            }
            return false;
            
        }
    }

    /// <summary>
    /// 获取限制的时间
    /// </summary>
    public int taskLeftTime
    {
        get
        {
            if (taskInfo != null)
            {
                return taskInfo.taskLeftTime;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.taskLeftTime;
            }
            return 0;
        }
    }

    /// <summary>
    /// 是否有时间提示
    /// </summary>
    public bool hasTimeInfoStr
    {
        // Concrete tasks never carry a time hint string. Only the task type supplies one.
        get
        {
            if (taskInfo != null)
            {
                return false;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.hasTimeInfoStr;
            }
            return false;
        }
    }

    /// <summary>
    /// 剩余时间对应
    /// </summary>
    public string timeInfoStr
    {
        get
        {
            if (taskInfo != null)
            {
                return string.Empty;
            }
            else if (taskTypeInfo != null)
            {
                return taskTypeInfo.timeInfoStr;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Used for ordering. It falls back to 0 when neither a direct nor a looked-up type exists.
    /// </summary>
    public int sortVal
    {
        get
        {
            if (taskTypeInfo != null)
            {
                return taskTypeInfo.sortValue;
            }
            else if (taskInfo != null)
            {
                TaskTypeInfo _taskTypeInfo = TaskManager.Instance.FindTaskTypeInfo(taskInfo.taskType);
                if (_taskTypeInfo != null)
                {
                    return _taskTypeInfo.sortValue;
                }
            }
            return 0;
        }
    }

    public TaskTypeInfo GetTaskTypeInfo()
    {
        if (taskTypeInfo != null)
        {
            return taskTypeInfo;
        }
        else if (taskInfo != null)
        {
            return  TaskManager.Instance.FindTaskTypeInfo(taskInfo.taskType);
        }
        return null;
    }
}
