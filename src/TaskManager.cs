/*
 * Keeps the client's task state as the server reports it. Server data enters through AddTask,
 * UpdateTaskAttr, UpdateTaskTypeAttr, FinishTask and DeleteTask. These keep a dictionary of live
 * tasks keyed by server id, add or remove NPCs through NpcManager, bump a shared sort counter on
 * task-type entries, and raise the Action fields. GetTriggerTaskList merges filtered task-type
 * entries and live tasks into one ordered list for display. OnUpdateCauseTask records a task and a
 * reason, then notifies listeners and GuideManager; the record stays until ClearCurCauseTask. Init
 * must run before the static Instance is used.
 */
using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;

/// <summary>
/// Reasons passed with a task to actionCauseTaskUpdate and GuideManager.onTaskEvent; this class
/// itself raises achieve, finish, additem and addprogress.
/// </summary>
public enum TaskUpdateCauseEvent
{
    achieve,
    finish,
    needconfirm,
    invaild,
    mingcauseinvaild,
    anleicauseinvaild,
    overtime,
    additem,
    addprogress
}

public class TaskManager : IGameData
{
    public static TaskManager Instance;

    /// <summary>
    /// Keyed by the server task id, not the config id. Clear empties only this dictionary, leaving
    /// the type entries, the completed-task list and the sort counter in place.
    /// </summary>
    private Dictionary<long, TaskInfo> mDicTaskInfo = new Dictionary<long, TaskInfo>();
    /// <summary>
    /// Filled on demand by FindTaskTypeInfo and never pruned, so an entry exists for every type id
    /// ever asked for.
    /// </summary>
    private Dictionary<int, TaskTypeInfo> mDicTaskTypeInfo = new Dictionary<int, TaskTypeInfo>();
    private List<int> mListAchieveTask = new List<int>();

    public Action<TaskTypeInfo, TaskTypeAttr> actionTaskTypeAttriUpdate;
    public Action<TaskInfo, TaskAttr> actionTaskAttriUpdate;
    public Action actionAchieveAwardUpdate;
    public Action<TaskInfo> actionTaskUpdate;

    public Action<TaskInfo, TaskUpdateCauseEvent> actionCauseTaskUpdate;
    public Action<bool> actionCanCauseAnLei;
    public Action<bool> actionCanCauseNextLevel;

    // petGrowStar change
    public Action actionPetGrowStarChange;

    /// <summary>
    /// A queue of finished tasks: FinishTask adds each task once, GetTaskCompleteList reads the
    /// head without removing it, and callers remove entries with RemoveCompleteList.
    /// </summary>
    List<TaskInfo> mTaskInfoList = new List<TaskInfo>();

    /// <summary>
    /// The task and reason from the last OnUpdateCauseTask call; they are kept so UpdateCauseTask
    /// can send them again and GetCurAotoTriggleLevelInfo can read the task.
    /// </summary>
    private TaskInfo mCurCauseTaskInfo;
    private TaskUpdateCauseEvent mTaskUpdateCauseEvent;

    /// <summary>
    /// Only ever increases. Each bump hands a task type a sortValue larger than any earlier one, so
    /// the latest touched type holds the highest value.
    /// </summary>
    private int mCurSortVal = 0;

    public bool canCauseAnLei = false;
    public bool canCauseNextLevel = false;

    public TaskManager()
    {

    }

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicTaskInfo.Clear();
    }

    /// <summary>
    /// Get-or-create: a missing type id gets a new TaskTypeInfo, which stays stored for later
    /// calls.
    /// </summary>
    public TaskTypeInfo FindTaskTypeInfo(int _type)
    {
        TaskTypeInfo info;
        if (!mDicTaskTypeInfo.TryGetValue(_type, out info))
        {
            info = TaskTypeInfo.NewTaskTypeInfo(_type);
            mDicTaskTypeInfo.Add(_type, info);
        }
        return info;
    }

    /// <summary>
    /// Builds the list in two passes. First come config task types that pass the filters: the
    /// window flag, canGetTask and, outside the window, the current level. Non-activity types are
    /// also dropped when a live task of that type exists or the level is a copy map. Activity types
    /// are dropped when a server PK activity is passed, out of time, or out of turns without
    /// pass-show. Then come live tasks, filtered by level outside the window. A reachable Target
    /// task without topTask, and any topTask task, are held apart; if several qualify, only the
    /// last seen is kept.
    /// </summary>
    public List<TaskTriggerInfo> GetTriggerTaskList(bool _showInWnd = false)
    {
        LevelInfo cLevelinfo = MainGame.Instance.GetCurLevelInfo();
        TaskTriggerInfo truked = null;
        TaskTriggerInfo trupin = null;
        List<TaskTriggerInfo> listTop = new List<TaskTriggerInfo>();
        List<TaskTriggerInfo> tresult = new List<TaskTriggerInfo>();
        List<TaskTypeData> listTypeData = LoaderManager.Instance.GetAllConfigData<TaskTypeData>() as List<TaskTypeData>;
        foreach (TaskTypeData tp in listTypeData)
        {
            TaskTypeInfo tepInfo = FindTaskTypeInfo(tp.id);
            if (_showInWnd && (!tepInfo.taskShowInWnd))
            {
                continue;
            }
            if (!tepInfo.canGetTask)
            {
                continue;
            }
            if (!_showInWnd && !tepInfo.InLevel(cLevelinfo))
            {
                continue;
            }
            if(tepInfo.livenessActivityType == LivenessActivityType.none)
            {
                // 排除掉有任务的游侠卷轴
                if (GetTaskByType(tepInfo.type) != null)
                {
                    continue;
                }
                if (cLevelinfo.isCopyMap)
                {
                    continue;
                }
            }
            else
            {
                if(tepInfo.activityInfo != null)
                {
                    // 排除服务器玩法类型的游侠卷轴活动
                    if(tepInfo.activityInfo.IsServerPkActivity())
                    {
                        if(tepInfo.activityInfo.isPass())
                        {
                            continue;
                        }
                    }
                }

                if(!tepInfo.inTime)
                {
                    continue;
                }

                // 如果菊花完成按钮显示但是不能显示 则不显示
                if(tepInfo.sumTurn >= tepInfo.maxCount && !tepInfo.getPassTaskShow)
                {
                    continue;
                }
            }

            TaskTriggerInfo tinfo = new TaskTriggerInfo();
            tinfo.taskTypeInfo = tepInfo;
            if(tepInfo.canTopShow())
            {
                listTop.Add(tinfo);
            }
            else
            {
                tresult.Add(tinfo);
            }
        }

        List<TaskInfo> listTask = GetTaskList();
        foreach (TaskInfo tp in listTask)
        {
            TaskTypeInfo typeInfo = Instance.FindTaskTypeInfo(tp.taskType);
            if (!_showInWnd && !typeInfo.InLevel(cLevelinfo))
            {
                continue;
            }

            TaskTriggerInfo tinfo = new TaskTriggerInfo();
            tinfo.taskInfo = tp;
            if (tp.taskType == (int)TaskType.Target && tp.needLevel <= MyTeamInfo.Instance.level && tp.topTask == 0)
            {
                truked = tinfo;
            }
            else if (tp.topTask != 0)
            {
                trupin = tinfo;
            }
            else
            {
                tresult.Add(tinfo);
            }
        }
        // Higher sortVal comes first, because bv.CompareTo(av) gives -1 when a is 5 and b is 3. On
        // a tie, type entries come before task entries, then they are ordered by type ascending,
        // or by taskID when both are tasks. When the type branch runs, b also has a taskTypeInfo,
        // because the previous check already split mixed pairs.
        tresult.Sort((TaskTriggerInfo a, TaskTriggerInfo b) =>
        {
            int av = a.sortVal;
            int bv = b.sortVal;
            if (av != bv)
            {
                return bv.CompareTo(av);
            }

            int aIsNone = a.taskTypeInfo == null ? 1 : 0;
            int bIsNone = b.taskTypeInfo == null ? 1 : 0;
            if (aIsNone != bIsNone)
            {
                return aIsNone.CompareTo(bIsNone);
            }
            if (a.taskTypeInfo != null)
            {
                return a.taskTypeInfo.type.CompareTo(b.taskTypeInfo.type);
            }
            else if (a.taskInfo != null && b.taskInfo != null)
            {
                return a.taskInfo.taskID.CompareTo(b.taskInfo.taskID);
            }
            return 0;
        });

        // Each Insert(0) pushes earlier heads down, so the final order is the pinned task, then
        // listTop in reverse order, then the Target task, then the sorted rest.
        if (truked != null)
        {
            tresult.Insert(0, truked);
        }
        if (listTop.Count > 0 && listTop != null)
        {
            foreach (TaskTriggerInfo tfor in listTop)
            {
                tresult.Insert(0, tfor);
            }
        }
        if (trupin != null)
        {
            tresult.Insert(0, trupin);
        }

        // Only the guide-type entry is removed, and only when a task with config id 9622 is also
        // in the list.
        TaskTriggerInfo tryxinshou = null;
        TaskTriggerInfo tryjiesao = null;
        foreach (TaskTriggerInfo    tfor in tresult)
        {
            if (tfor.taskInfo != null)
            {
                if (tfor.taskInfo.taskID == 9622)
                {
                    tryjiesao = tfor;
                }
            }
            else if (tfor.taskTypeInfo != null)
            {
                if (tfor.taskTypeInfo.type == (int)DraviLix.TaskType.guide)
                {
                    tryxinshou = tfor;
                }
            }
        }
        if (tryjiesao != null && tryxinshou != null)
        {
            // remove xinshou when exist jiesao
            tresult.Remove(tryxinshou);
        }

        return tresult;
    }

    public void UpdateTaskTypeData(ServerTaskTypeData _data)
    {
        TaskTypeInfo info = FindTaskTypeInfo( _data.type);
        if (info != null)
        {
            info.UpdateTaskTypeInfo(_data);
        }
    }

    /// <summary>
    /// The value is parsed as an integer and stored plus one, so "0" gives curTurn 1; a non-numeric
    /// value throws. Any attribute, even one with no case here, still bumps the sort value and
    /// raises actionTaskTypeAttriUpdate.
    /// </summary>
    public void UpdateTaskTypeAttr(int _type, TaskTypeAttr _attr, string _value)
    {
        TaskTypeInfo info = FindTaskTypeInfo(_type);
        if (info != null)
        {
            switch (_attr)
            {
                case TaskTypeAttr.curturn:
                    info.curTurn = int.Parse(_value) + 1;
                    break;
                case TaskTypeAttr.sumturn:
                    info.sumTurn = int.Parse(_value) + 1;
                    break;
            }

            info.sortValue = ++mCurSortVal;

            if (actionTaskTypeAttriUpdate != null)
            {
                actionTaskTypeAttriUpdate(info, _attr);
            }
        }
    }

    /// <summary>
    /// Returns a new list of the stored tasks that are not over time, in dictionary order. Callers
    /// may change it, as the NPC overload of GetTriggerTaskList does with RemoveAll, without
    /// touching the dictionary.
    /// </summary>
    public List<TaskInfo> GetTaskList()
    {
        List<TaskInfo> listInfo = new List<TaskInfo>();
        foreach (TaskInfo info in mDicTaskInfo.Values)
        {
            if(!info.isOverTime)
            {
                listInfo.Add(info);
            }
        }
        return listInfo;
    }

    public TaskInfo GetTaskInfoByCombatState(TaskCombatState _state)
    {
        List<TaskInfo> list = GetTaskList();
        foreach(TaskInfo tinfo in list)
        {
            if(tinfo.combatState == _state)
            {
                return tinfo;
            }
        }
        return null;
    }

    /// <summary>
    /// True only for a stored task that is not over time; a task that is stored but over time
    /// returns false.
    /// </summary>
    public bool IsCurTaskInfo(TaskInfo _task)
    {
        List<TaskInfo> list = GetTaskList();
        return list.Contains(_task);
    }

    /// <summary>
    /// get triggerTask info ,taskstate changed immediately ,remove npc
    /// </summary>
    /// <param name="_npcinfo"></param>
    /// <returns></returns>
    public TaskInfo GetDirectNpcTriggerTaskInfo(NpcInfo _npcinfo)
    {
        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.needLevel > MyTeamInfo.Instance.level)
            {
                continue;
            }
            if (!tinfo.canOpenNpcFunWnd)
            {
                if (tinfo.targetNpcID == _npcinfo.npcID)
                {
                    return tinfo;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps every task at or below the team level that targets this NPC, whatever its
    /// canOpenNpcFunWnd value.
    /// </summary>
    public List<TaskInfo> GetTriggerTaskList(NpcInfo _npcinfo)
    {
        List<TaskInfo> list = GetTaskList();
        list.RemoveAll(delegate(TaskInfo a)
        {
            return a.needLevel > MyTeamInfo.Instance.level
            || !(a.targetNpcID == _npcinfo.npcID);
        });

        return list;
    }

    // 获取指定类型的任务
    public TaskInfo GetTaskByType(int _taskType)
    {
        List<TaskInfo> list = GetTaskList();

        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.taskType == _taskType)
            {
                return tinfo;
            }
        }

        return null;
    }

    public TaskState GetTaskStateByType(int _taskType)
    {
        TaskInfo taskInfo = GetTaskByType(_taskType);
        if (taskInfo == null)
        {
            return TaskState.none;
        }
        return taskInfo.taskState;
    }

    //  判断商店道具是否是 任务道具 ？？
    public bool IsTaskShopItem(ShopItemInfo _shopitem)
    {
        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.itemID == _shopitem.item.configID && tinfo.itemType == _shopitem.itemType)
            {
                return true;
            }
            else if (tinfo.IsBuyItem() && _shopitem.configID == tinfo.guideItem)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTaskPartnerConfigID(int _partnerConfigID)
    {
        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.itemType == ItemType.partner && tinfo.itemID == _partnerConfigID)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTaskPartnerInfo(PartnerInfo _info)
    {
        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.IsCanSumbitPartner(_info))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTaskItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return false;
        }

        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.IsCurTaskItem(_info))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A server id already present logs a warning and returns false; a null TaskInfo also returns
    /// false. A task that finds anlei by itself but needs no auto run switches anlei off first, so
    /// canCauseAnLei is already false when checked below. With _init true, the sort bump and the
    /// achieve event are skipped. Otherwise, while anlei is active only subType 1 tasks fire
    /// achieve; when it is not, only other subtypes fire, and only for a player with no team or the
    /// team head. actionTaskUpdate gets the new task even during init.
    /// </summary>
    public bool AddTask(ServerTaskData _data, bool _init = true)
    {
        if (FindTask(_data.id) == null)
        {
            TaskInfo info = TaskInfo.NewTaskInfo(_data.configid, _data.id);
            if (info != null)
            {
                info.UpdateServerTaskData(_data);
                mDicTaskInfo.Add(_data.id, info);

                if(info.aotoFindCauseAnLei && !info.needAoto)
                {
                    Instance.SetCauseAnLei(false);
                }

                if (info.combatState == TaskCombatState.mingLei && info.taskNpc != null)
                {
                    NpcManager.Instance.AddTaskNpc(info);
                }
                if (!_init)
                {
                    UpdateTaskTypeSortValue(info.taskType);

                    // 当进入暗雷状态后只触发触发一起点，否则会触发两遍
                    if (canCauseAnLei)
                    {
                        if (info.subType == 1)//TaskSubType_angleidan
                        {
                            OnUpdateCauseTask(info, TaskUpdateCauseEvent.achieve);
                        }
                    } 
                    else if (info.subType != 1)
                    {
                        if (!MyTeamInfo.Instance.hasTeam || (MyTeamInfo.Instance.hasTeam && MyTeamInfo.Instance.isTeamHead))
                        {
                            OnUpdateCauseTask(info, TaskUpdateCauseEvent.achieve);
                        }                        
                    }
                }
                if (actionTaskUpdate != null)
                {
                    actionTaskUpdate(info);
                }
                return true;
            }
            return false;
        }
        else
        {
            Debug.LogWarning("have repeate task id = " + _data.id);
        }
        return false;
    }

    /// <summary>
    /// Only the first matching auto task gets an additem event; the break stops later tasks that
    /// hold the same item.
    /// </summary>
    public void OnStartAotoTaskByAddItem(BagObjectInfo _info)
    {
        List<TaskInfo> list = GetTaskList();
        foreach (TaskInfo tinfo in list)
        {
            if (tinfo.needAoto && tinfo.IsCurTaskItem(_info) && tinfo.HaveEnoughItemCount())
            {
                OnUpdateCauseTask(tinfo, TaskUpdateCauseEvent.additem);
                break;
            }
        }
    }
    /// <summary>
    ///  if need complete number ,taskinfo need task progress open curtaskprogress npc wnd
    /// </summary>
    /// <param name="_task"></param>
    public void OnStartAotoTaskByProgress(TaskInfo _task)
    {
        if (_task.needAoto && _task.needTaskProgress && _task.curTaskProgressData != null)
        {
            OnUpdateCauseTask(_task, TaskUpdateCauseEvent.addprogress);
        }
    }

    /// <summary>
    /// The pair is stored before UpdateCauseTask reads it, and it stays stored after the call.
    /// </summary>
    protected void OnUpdateCauseTask(TaskInfo _taskInfo, TaskUpdateCauseEvent _event)
    {
        mCurCauseTaskInfo = _taskInfo;
        mTaskUpdateCauseEvent = _event;
        UpdateCauseTask();
    }

    /// <summary>
    /// GuideManager is notified even when no listener is set. The method returns false only when no
    /// task is stored, which is the case after ClearCurCauseTask.
    /// </summary>
    public bool UpdateCauseTask()
    {
        if (mCurCauseTaskInfo != null)
        {
            if (actionCauseTaskUpdate != null)
            {
                actionCauseTaskUpdate(mCurCauseTaskInfo, mTaskUpdateCauseEvent);
            }
            GuideManager.Instance.onTaskEvent(mCurCauseTaskInfo, mTaskUpdateCauseEvent);
            return true;
        }
        return false;
    }
    /// <summary>
    /// get lastLevel.isaotofind  =  true
    /// </summary>
    /// <returns></returns>
    public LevelInfo GetCurAotoTriggleLevelInfo()
    {
        if (mCurCauseTaskInfo != null && mCurCauseTaskInfo.needAoto && mCurCauseTaskInfo.canFly && mCurCauseTaskInfo.targetNpcID != 0)
        {
            NpcData data = LoaderManager.Instance.GetConfigData<NpcData>(mCurCauseTaskInfo.targetNpcID);
            if (data != null)
            {
                LevelInfo linfo = LevelManager.Instance.GetLevelInfo(data.levelID);
                return linfo;
            }
        }
        return null;
    }

    public void ClearCurCauseTask()
    {
        mCurCauseTaskInfo = null;
    }

    /// <summary>
    /// Removing the task before UpdateTask means listeners that call GetTaskList no longer see it.
    /// Unlike FinishTask, it does not bump the sort value, add the task to the completed list or
    /// fire a cause event.
    /// </summary>
    public void DeleteTask(long _taskid)
    {
        TaskInfo tinfo = FindTask(_taskid);
        if (tinfo != null)
        {
            mDicTaskInfo.Remove(_taskid);
            if (tinfo.combatState == TaskCombatState.mingLei && tinfo.taskNpc != null)
            {
                NpcManager.Instance.RemoveTaskNpc(tinfo.taskNpc);
            }
            UpdateTask();
            // 当取消任务时检测是否正在寻路
            if (LevelManager.Instance.nowFinderInfo != null &&
                LevelManager.Instance.nowFinderInfo.curTaskInfo == tinfo)
            {
                LevelManager.Instance.CancelFinder();
            }
        }
    }

    /// <summary>
    /// The order matters: the sort value is bumped while the task's type is known, the task is
    /// removed before UpdateTask so listeners see the shorter list, and the finish event comes
    /// last. After this, the stored cause task is one that is no longer in the dictionary.
    /// </summary>
    public void FinishTask(long _taskid)
    {
        TaskInfo tinfo = FindTask(_taskid);
        if (tinfo != null)
        {
            UpdateTaskTypeSortValue(tinfo.taskType);
            mDicTaskInfo.Remove(_taskid);

            AddTaskCompleteList(tinfo);

            if (tinfo.combatState == TaskCombatState.mingLei && tinfo.taskNpc != null)
            {
                NpcManager.Instance.RemoveTaskNpc(tinfo.taskNpc);
            }
            UpdateTask();
            OnUpdateCauseTask(tinfo, TaskUpdateCauseEvent.finish);
        }
    }

    public void UpdateTask()
    {
        if (actionTaskUpdate != null)
        {
            actionTaskUpdate(null);
        }
    }

    public TaskInfo FindTask(long _id)
    {
        TaskInfo tinfo;
        if (mDicTaskInfo.TryGetValue(_id, out tinfo))
        {
            return tinfo;
        }
        return null;
    }

    /// <summary>
    /// Compares the config taskID, not the type. It returns the first match in dictionary order and
    /// includes over-time tasks.
    /// </summary>
    public TaskInfo FindTaskByType(int _configid)
    {
        foreach (TaskInfo info in mDicTaskInfo.Values)
        {
            if (info.taskID == _configid)
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Only count does work: it stores the parsed progress, may start an auto task, bumps the
    /// type's sort value and, when showNotice is positive, adds a town notice. state and any other
    /// attribute only raise actionTaskAttriUpdate, which fires for every stored task.
    /// </summary>
    public void UpdateTaskAttr(long _id, TaskAttr _attr, string _value)
    {
        TaskInfo info = FindTask( _id);
        if (info != null)
        {
            switch (_attr)
            {
                case TaskAttr.count:
                    info.progress = int.Parse(_value);
                    OnStartAotoTaskByProgress(info);
                    UpdateTaskTypeSortValue(info.taskType);
                    if(info.showNotice > 0)
                    {
                        TownNoticeManager.Instance.AddNoticeNode(info.showNotice, new object[] { info.taskInfo });
                    }
                    break;
                case TaskAttr.state:
                    break;
            }
            if (actionTaskAttriUpdate != null)
            {
                actionTaskAttriUpdate(info, _attr);
            }
        }
    }

    public void UpdateActivityTaskTypeSortValue(LivenessActivityType _type)
    {
        ActivityInfo info = ActivityManager.Instance.GetActivityInfo(_type);
        if (info != null)
        {
            UpdateTaskTypeSortValue(info.taskType);
        }
    }

    /// <summary>
    /// Type 0 counts as no type and leaves the counter alone, so only real types move up in order.
    /// </summary>
    public void UpdateTaskTypeSortValue(int _tasktype)
    {
        if (_tasktype == 0)
        {
            return;
        }

        TaskTypeInfo info = Instance.FindTaskTypeInfo(_tasktype);
        if (info != null)
        {
            info.sortValue = ++mCurSortVal;
        }
    }

    protected void AddTaskCompleteList(TaskInfo _info)
    {
        if(_info == null)
        {
            return;
        }

        if(!mTaskInfoList.Contains(_info))
        {
            mTaskInfoList.Add(_info);
        }
    }

    /// <summary>
    /// Returns the oldest finished task without removing it; repeated calls give the same task
    /// until RemoveCompleteList takes it out.
    /// </summary>
    public TaskInfo GetTaskCompleteList()
    {
        if(mTaskInfoList.Count > 0)
        {
            return mTaskInfoList[0];
        }

        return null;
    }

    public void RemoveCompleteList(TaskInfo _info)
    {
        mTaskInfoList.Remove(_info);
    }

    public TaskInfo GetTaskInfoByTaskType(TaskType _type)
    {
        foreach (TaskInfo info in mDicTaskInfo.Values)
        {
            if (info.taskType == (int)_type)
            {
                return info;
            }
        }
        return null;
    }

    #region petGrowStar change

    public void SetPetGrowStarChange()
    {
        if(actionPetGrowStarChange != null)
        {
            actionPetGrowStarChange();
        }
    }

    #endregion

    #region 暗雷

    /// <summary>
    /// Listeners are called only when the flag actually changes; setting the same value twice
    /// raises nothing.
    /// </summary>
    public void SetCauseAnLei(bool _cause)
    {
        if(canCauseAnLei != _cause)
        {
            canCauseAnLei = _cause;
            if(actionCanCauseAnLei != null)
            {
                actionCanCauseAnLei(_cause);
            }
        }
    }

    #endregion

    /// <summary>
    /// Same change-only rule as SetCauseAnLei: actionCanCauseNextLevel fires only when the flag
    /// flips.
    /// </summary>
    public void SetCauseNextLevel(bool _cause)
    {
        if(canCauseNextLevel != _cause)
        {
            canCauseNextLevel = _cause;
            if(actionCanCauseNextLevel != null)
            {
                actionCanCauseNextLevel(_cause);
            }
        }
    }
}
