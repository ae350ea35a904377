/*
 * Wraps one task's config row together with the runtime state sent by the server, and turns both
 * into display text and completion checks. A TaskInfo is built through NewTaskInfo, which parses
 * the comma-separated progress chain and star-grow requirements once. UpdateServerTaskData then
 * stores the count, creation time and creation parameter, and for the mingLei combat state it
 * places a newly made NPC. Completion comes either from live bag or partner counts (item tasks) or
 * from the stored progress. Text properties pass language strings through GetFormatStr, whose
 * {key} placeholders GetDataString fills from item, shop, NPC, level, mob and attribute configs.
 */
using System;
using System.Collections.Generic;
using DraviLix;

public class TaskInfo
{
    #region constructor

    /// <summary>
    /// Protected, so instances come from NewTaskInfo. When _id is 0 the id is the negated config
    /// id, so config 1001 gives id -1001.
    /// </summary>
    protected TaskInfo(TaskData _data, long _id)
    {
        mTaskData = _data;

        if (_id == 0)
        {
            id = -_data.id;
        }
        else
        {
            id = _id;
        }

        if (!string.IsNullOrEmpty(_data.taskProgress))
        {
            mListTaskProgress = Utils.GetIntListByComma(_data.taskProgress);
        }

        // needAttribute is positional against WinUtils.pointAttribute. With "0,3", the first
        // attribute is skipped because it is zero and the second requires 3. Entries past the
        // shorter of the two lists are ignored.
        if (!string.IsNullOrEmpty(_data.needAttribute))
        {
            List<int> intValue = Utils.GetIntListByComma(_data.needAttribute);

            for (int i = 0; i < WinUtils.pointAttribute.Count && i < intValue.Count; i++)
            {
                if (intValue[i] == 0)
                {
                    continue;
                }
                mDicStarGrow.Add(WinUtils.pointAttribute[i], intValue[i]);
            }
        }
    }

    /// <summary>
    /// Returns null and logs an error when no TaskData exists for _taskid, so callers must check
    /// the result.
    /// </summary>
    public static TaskInfo NewTaskInfo(int _taskid, long id = 0)
    {
        TaskData data = LoaderManager.Instance.GetConfigData<TaskData>(_taskid);

        if (data != null)
        {
            return NewTaskInfo(data, id);
        }

        Debuger.LogError("TaskData id = " + _taskid + " can not find!");

        return null;
    }

    public static TaskInfo NewTaskInfo(TaskData _data, long _id = 0)
    {
        return new TaskInfo(_data, _id);
    }

    #endregion

    /// <summary>
    /// This is the server creation parameter offset by the current progress. For example,
    /// createparam 10 with progress 2 gives 12. UpdateServerTaskData uses it as a position id.
    /// </summary>
    public int createParam
    {
        get { return mCreateParam + progress; }
    }

    public int topTask
    {
        get { return mTaskData.topTask; }
    }

    public bool aotoFindCauseAnLei
    {
        get { return mTaskData.aotoFindCauseAnLei > 0; }
    }

    public int guideItem
    {
        get { return mTaskData.guideItem; }
    }

    public int buyAuto
    {
        get { return mTaskData.buyAuto; }
    }


    /// <summary>
    /// Progress is assigned before mCreateParam, and createParam is read only after both are set,
    /// so the position lookup sees the new values. The progress setter clamps the count to
    /// taskNeedCount.
    /// </summary>
    public void UpdateServerTaskData(ServerTaskData _data)
    {
        progress = _data.count;
        createTime = _data.createtime;
        mCreateParam = _data.createparam;

        // Each call for a mingLei task replaces mCreatTaskNpc with a freshly created NpcInfo.
        if (combatState == TaskCombatState.mingLei)
        {
            mCreatTaskNpc = NpcInfo.NewNPCInfo(targetNpcID, NpcManager.GetNpcCreateID());

            if (mCreatTaskNpc != null)
            {
                // A TaskPositionData row keyed by createParam takes precedence. Otherwise
                // createParam is used as the mob position index inside the NPC's level.
                TaskPositionData taskPositionData = LoaderManager.Instance.GetConfigData<TaskPositionData>(createParam);

                if (taskPositionData != null)
                {
                    mCreatTaskNpc.position = taskPositionData.pos;
                }
                else
                {
                    LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(mCreatTaskNpc.levelid);

                    if (levelInfo != null)
                    {
                        mCreatTaskNpc.position = levelInfo.levelPositionInfo.GetLevelPosition(LevelPositionType.mob, createParam);
                    }
                    else
                    {
                        Debuger.LogError("can not find the levelid = " + mCreatTaskNpc.levelid + " in the npc id = " + targetNpcID);
                    }
                }
            }
        }
    }

    public NpcInfo taskNpc
    {
        get { return mCreatTaskNpc; }
    }

    public int taskID
    {
        get
        {
            return mTaskData.id;
        }
    }

    /// <summary>
    /// Item tasks are finished once the bag or partner count reaches taskCount. Other tasks rely
    /// only on the config finish flag.
    /// </summary>
    public TaskState taskState
    {
        get
        {
            if (IsNeedItem())
            {
                return HaveEnoughItemCount() ? TaskState.finish : TaskState.none;
            }
            else
            {
                return mTaskData.finish > 0 ? TaskState.finish : TaskState.none;
            }
        }
    }

    /// <summary>
    /// mListTaskProgress stays null unless taskProgress is non-empty, so this tells whether the
    /// task follows a progress chain.
    /// </summary>
    public bool needTaskProgress
    {
        get { return mListTaskProgress != null; }
    }

    public TaskProgressData curTaskProgressData
    {
        get
        {
            // mProgress indexes the progress chain, and any index outside the list yields null.
            if (mListTaskProgress != null && mProgress >= 0 && mProgress < mListTaskProgress.Count)
            {
                return LoaderManager.Instance.GetConfigData<TaskProgressData>(mListTaskProgress[mProgress]);
            }

            return null;
        }
    }

    public bool needAoto
    {
        get { return mTaskData.needAoto > 0; }
    }

    public TaskCombatState combatState
    {
        get { return (TaskCombatState)mTaskData.combatState; }
    }

    public int addTaskStoryID
    {
        get { return mTaskData.addTaskStoryID; }
    }

    public int startNoticeID
    {
        get { return mTaskData.startNoticeID; }
    }

    public int grabPetEffectID
    {
        get { return mTaskData.grabPetEffectID; }
    }

    //剧情ID
    public int finishTaskStoryID
    {
        get
        {
            return mTaskData.finishTaskStoryID;
        }
    }

    public string finishStr
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mTaskData.finishLid);
        }
    }

    public int taskType
    {
        get { return mTaskData.type; }
    }

    public int subType
    {
        get { return mTaskData.subType; }
    }

    /// <summary>
    /// Attributes that have no requirement, including those given as zero in needAttribute, report
    /// 0.
    /// </summary>
    public int GetNeedStarGrow(WinAttributeType _type)
    {
        int result = 0;

        if (mDicStarGrow.TryGetValue(_type, out result))
        {
            return result;
        }

        return 0;
    }

    public string taskName
    {
        get
        {
            // part takes precedence over monsterPart. The first two comma-separated pieces are
            // joined with "-" as the format argument, so "3,5" passes "3-5".
            if (!string.IsNullOrEmpty(part))
            {
                string[] values = part.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                return LanguageManager.Instance.GetLanguage(mTaskData.nameLid, values[0] + "-" + values[1]);
            }
            else if(!string.IsNullOrEmpty(monsterPart))
            {
                string[] values = monsterPart.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                return LanguageManager.Instance.GetLanguage(mTaskData.nameLid, values[0] + "-" + values[1]);
            }
            else
            {
                return LanguageManager.Instance.GetLanguage(mTaskData.nameLid);
            }
        }
    }

    public string fullTaskName
    {
        get
        {
            string name = taskName;
            // Task types other than nomarl get a turn suffix. It is curTurnStr when the type has a
            // nonzero maxTurn and sumTurnStr otherwise. Trim removes the separator space when
            // either part is empty.
            if (taskType != (int)TaskTypeID.nomarl)
            {
                TaskTypeInfo taskTypeInfo = TaskManager.Instance.FindTaskTypeInfo(taskType);

                if (taskTypeInfo != null)
                {
                    if (taskTypeInfo.maxTurn != 0)
                    {
                        return (name + " " + taskTypeInfo.curTurnStr).Trim();
                    }
                    else
                    {
                        return (name + " " + taskTypeInfo.sumTurnStr).Trim();
                    }
                }

            }


            return name;
        }
    }

    /// <summary>
    /// Returns the same turn string fullTaskName appends, without the name, or an empty string for
    /// nomarl tasks or an unknown type.
    /// </summary>
    public string fullTaskCount
    {
        get
        {
            if (taskType != (int)TaskTypeID.nomarl)
            {
                TaskTypeInfo taskTypeInfo = TaskManager.Instance.FindTaskTypeInfo(taskType);

                if (taskTypeInfo != null)
                {
                    if (taskTypeInfo.maxTurn != 0)
                    {
                        return taskTypeInfo.curTurnStr;
                    }
                    else
                    {
                        return taskTypeInfo.sumTurnStr;
                    }
                }
            }

            return string.Empty;
        }
    }

    public bool isMasterTask
    {
        get { return taskType == (int)TaskTypeID.story; }
    }

    public string des
    {
        get
        {
            return GetFormatStr(LanguageManager.Instance.GetLanguage(mTaskData.infoLid));
        }
    }

    public string taskInfo
    {
        get
        {
            // The level gate is checked first. A needLevel of exactly 999 uses text 1736, and any
            // other unmet level uses text 1735 with the level formatted by GameUtils.
            if (needLevel > MyTeamInfo.Instance.level)
            {
                if (needLevel == 999)
                {
                    return LanguageManager.Instance.GetLanguage(1736);
                }
                return LanguageManager.Instance.GetLanguage(1735, GameUtils.GetNoCareerShowLevel(needLevel));
            }

            // A finished item task shows the finish text in place of the description and count.
            if (IsNeedItem() && HaveEnoughItemCount())
            {
                return GetFormatStr(LanguageManager.Instance.GetLanguage(mTaskData.finishLid));
            }

            string desStr = GetFormatStr(LanguageManager.Instance.GetLanguage(mTaskData.infoLid));

            if (taskNeedCount > 0)
            {
                // With normalTextSupport on, the count is shown as " (2/5)". Otherwise it is shown
                // as " 2/5 " with trailing space.
                if (GameArabicSupport.normalTextSupport)
                {
                    return desStr + " (" + taskCurCount + "/" + taskNeedCount + ")";
                }
                else
                {
                    return desStr + " " + taskCurCount + "/" + taskNeedCount + " ";
                }
            }

            return desStr;
        }
    }

    public string simpleDes
    {
        get { return LanguageManager.Instance.GetLanguage(mTaskData.simpleDesLid); }
    }

    /// <summary>
    /// Unlike taskInfo, this skips the level gate and always shows the count as complete, for
    /// example "(5/5)".
    /// </summary>
    public string mocktaskInfo
    {
        get
        {
            if (IsNeedItem() && HaveEnoughItemCount())
            {
                return GetFormatStr(LanguageManager.Instance.GetLanguage(mTaskData.finishLid));
            }

            string desStr = GetFormatStr(LanguageManager.Instance.GetLanguage(mTaskData.infoLid));

            if (taskNeedCount > 0)
            {
                return desStr + " (" + taskNeedCount + "/" + taskNeedCount + ")";
            }

            return desStr;
        }
    }
    
    /// <summary>
    /// Scans character by character and replaces each {key} with GetDataString(key), dropping the
    /// braces. With taskCount 5, "x{num}" becomes "x5". Characters after a '{' that is never closed
    /// are not copied.
    /// </summary>
    public string GetFormatStr(string _str)
    {
        string str = string.Empty;

        string findStr = string.Empty;
        
        bool findKey = false;
        
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == '{')
            {
                findKey = true;
                findStr = string.Empty;
            }
            else if (_str[i] == '}')
            {
                str += GetDataString(findStr);
                findKey = false;
            }
            else if (findKey)
            {
                findStr += _str[i];
            }
            else
            {
                str += _str[i];
            }
        }

        return str;
    }

    /// <summary>
    /// Any key that is not recognised, or whose config lookup finds nothing, returns the key text
    /// itself.
    /// </summary>
    public string GetDataString(string _name)
    {
        switch (_name)
        {
            case "item":
                {
                    // ItemType.item and ItemType.equip read their own config tables, and every
                    // other item type is looked up as a partner.
                    switch (itemType)
                    {
                        case ItemType.item:
                            {
                                ItemData data = LoaderManager.Instance.GetConfigData<ItemData>(itemID);

                                if (data != null)
                                {
                                    return LanguageManager.Instance.GetLanguage(data.nameLid);
                                }
                            }
                            break;
                        case ItemType.equip:
                            {
                                EquipData data = LoaderManager.Instance.GetConfigData<EquipData>(itemID);

                                if (data != null)
                                {
                                    return LanguageManager.Instance.GetLanguage(data.nameLid);
                                }
                            }
                            break;
                        default:
                            {
                                PartnerData data = LoaderManager.Instance.GetConfigData<PartnerData>(itemID);

                                if (data != null)
                                {
                                    return LanguageManager.Instance.GetLanguage(data.nameLid);
                                }
                            }
                            break;
                    }
                }
                break;
            case "shop":
                {
                    int shopitemid = 0;

                    switch (itemType)
                    {
                        case ItemType.item:
                            {
                                ItemData data = LoaderManager.Instance.GetConfigData<ItemData>(itemID);

                                if (data != null)
                                {
                                    shopitemid = data.shopItemID;
                                }
                            }
                            break;
                        case ItemType.equip:
                            {
                                EquipData data = LoaderManager.Instance.GetConfigData<EquipData>(itemID);

                                if (data != null)
                                {
                                    shopitemid = data.shopItemID;
                                }
                            }
                            break;
                    }

                    if (shopitemid > 0)
                    {
                        // The ShopData id is the integer quotient of shopItemID by 10000, so 30012
                        // looks up shop 3. Partner item types leave shopitemid at 0 and fall
                        // through.
                        ShopData data = LoaderManager.Instance.GetConfigData<ShopData>(shopitemid / 10000);

                        if (data != null)
                        {
                            return LanguageManager.Instance.GetLanguage(data.nameLid);
                        }
                    }
                }
                break;
            case "npc":
                {
                    NpcData data = LoaderManager.Instance.GetConfigData<NpcData>(targetNpcID);

                    if (data != null)
                    {
                        return LanguageManager.Instance.GetLanguage(data.nameLid);
                    }
                }
                break;

            case "level":
                // Tasks with a progress chain take the level of the current progress step. Other
                // tasks take the level of the target NPC.
                if (needTaskProgress)
                {
                    TaskProgressData tpData = curTaskProgressData;

                    if (tpData != null)
                    {
                        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(tpData.levelID);

                        if (levelInfo != null)
                        {
                            return levelInfo.name;
                        }
                    }
                }
                else
                {
                    NpcData data = LoaderManager.Instance.GetConfigData<NpcData>(targetNpcID);

                    if (data != null)
                    {
                        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(data.levelID);

                        if (levelInfo != null)
                        {
                            return levelInfo.name;
                        }
                    }
                }

                break;
            case "num":
                {
                    return taskNeedCount.ToString();
                }
            case "mob":
                {
                    MobData data = LoaderManager.Instance.GetConfigData<MobData>(mobID);

                    if (data != null)
                    {
                        return LanguageManager.Instance.GetLanguage(data.nameLid);
                    }
                }
                break;
            case "attribute":
                {
                    // Returns the special name of the first key the dictionary enumerates that has
                    // AttributeParamData, so only one attribute is ever named.
                    if (mDicStarGrow.Count > 0)
                    {
                        foreach (WinAttributeType type in mDicStarGrow.Keys)
                        {
                            AttributeParamData data = LoaderManager.Instance.GetStringConfigData<AttributeParamData>(type.ToString());

                            if (data != null)
                            {
                                return LanguageManager.Instance.GetLanguage(data.spedNameLid);
                            }
                        }
                    }
                }
                break;
            case "value":
                {
                    if (mDicStarGrow.Count > 0)
                    {
                        // Returns only the first value the dictionary enumerates.
                        foreach (int value in mDicStarGrow.Values)
                        {
                            return value.ToString();
                        }
                    }
                }
                break;
        }

        return _name;
    }

    /// <summary>
    /// The raw config npcid is passed through GameUtils.GetCoversionNpcID before use.
    /// </summary>
    public int targetNpcID
    {
        get { return GameUtils.GetCoversionNpcID(mTaskData.npcid); }
    }

    /// <summary>
    /// 提交任务的npc id
    /// </summary>
    public int getTargetNpcid
    {
        get { return mTaskData.getTargetNpcid; }
    }

    public bool needCombat
    {
        get { return mTaskData.battleFlag > 0; }
    }

    /// <summary>
    /// 任务点目标NPC功能开启ID
    /// </summary>
    public int targetNpcFunID
    {
        get
        {
            return mTaskData.npcFunID;
        }
    }

    public ItemType itemType
    {
        get
        {
            return (ItemType)mTaskData.itemType;
        }
    }

    public int itemID
    {
        get
        {
            return mTaskData.itemID;
        }
    }

    public int itemTaskNeed
    {
        get
        {
            return mTaskData.itemTaskNeed;

        }
    }

    /// <summary>
    /// A task needs items either through a specific itemID or through an itemTaskNeed category.
    /// </summary>
    public bool IsNeedItem()
    {
        return (itemID > 0) || (mTaskData.itemTaskNeed > 0);
    }

    public bool IsBuyItem()
    {
        return mTaskData.guideItem > 0 && mTaskData.openWndType == 0;
    }

    /// <summary>
    /// The partner must match the partner item type and config id and pass CanSubmitTask. Each
    /// point attribute must also reach the required grow star, where unlisted attributes require 0.
    /// </summary>
    public bool IsCanSumbitPartner(PartnerInfo _pinfo)
    {
        if (itemType == ItemType.partner && _pinfo.configID == itemID && _pinfo.CanSubmitTask())
        {
            foreach (WinAttributeType type in WinUtils.pointAttribute)
            {
                int curGrow = _pinfo.GetGrowStar(type);

                int needGrow = GetNeedStarGrow(type);

                if (needGrow > curGrow)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Filters the team's submittable partners for itemID down to those meeting every mDicStarGrow
    /// threshold.
    /// </summary>
    public List<PartnerInfo> GetCanSumbitPartnerList()
    {
        List<PartnerInfo> srcList = MyTeamInfo.Instance.GetCanSumbitPartnerList(itemID);

        List<PartnerInfo> resList = new List<PartnerInfo>();

        foreach (PartnerInfo _pinfo in srcList)
        {
            bool need = true;

            foreach (KeyValuePair<WinAttributeType, int> pair in mDicStarGrow)
            {
                int curgrow = _pinfo.GetGrowStar(pair.Key);

                if (curgrow < pair.Value)
                {
                    need = false;
                    break;
                }
            }

            if (need)
            {
                resList.Add(_pinfo);
            }
        }

        return resList;
    }
    
    /// <summary>
    /// itemID takes precedence over itemTaskNeed. A partner task counts qualifying partners, and an
    /// itemID of any other unlisted type counts 0. For the category path, equip is counted as equip
    /// and every other type is counted as bag items.
    /// </summary>
    public int GetCurNeedItemCount()
    {
        if (itemID > 0)
        {
            switch (itemType)
            {
                case ItemType.item:
                    {
                        return BagManager.Instance.GetItemCountByConfigID(itemID, Place.BAG);
                    }
                case ItemType.equip:
                    {
                        return BagManager.Instance.GetEquipCountByConfigID(itemID);
                    }
                case ItemType.partner:
                    {
                        List<PartnerInfo> infoList = GetCanSumbitPartnerList();
                        return infoList.Count;
                    }
            }
        }
        else if (mTaskData.itemTaskNeed > 0)
        {
            if (itemType == ItemType.equip)
            {
                return BagManager.Instance.GetItemCountByItemTaskNeed(itemTaskNeed, ItemType.equip, Place.BAG);
            }
            else
            {
                return BagManager.Instance.GetItemCountByItemTaskNeed(itemTaskNeed, ItemType.item, Place.BAG);
            }
            
        }

        return 0;
    }

    public bool HaveEnoughItemCount()
    {
        return GetCurNeedItemCount() >= taskNeedCount;
    }

    /// <summary>
    /// Partner tasks never match a bag object. Category matches cast to ItemInfo or EquipInfo
    /// according to the object's own itemType.
    /// </summary>
    public bool IsCurTaskItem(BagObjectInfo _info)
    {
        if (itemType == ItemType.partner)
        {
            return false;
        }
        else if (itemID > 0)
        {
            return _info.itemType == itemType && _info.configID == itemID;
        }
        else if (mTaskData.itemTaskNeed > 0 && _info.itemType == ItemType.item)
        {
            return itemTaskNeed == ((ItemInfo)_info).taskNeed;
        }
        else if (mTaskData.itemTaskNeed > 0 && _info.itemType == ItemType.equip)
        {
            return ((EquipInfo)_info).isTaskNeed(itemTaskNeed);
        }

        return false;
    }
    
    public int needLevel
    {
        get
        {
            return mTaskData.needLevel;
        }
    }

    public int mobID
    {
        get
        {
            return mTaskData.mobID;
        }
    }

    public AwardInfo GetAwardInfo()
    {
        return AwardInfo.NewAwardInfo(mTaskData.awardID);
    }

    public int progress
    {
        get {return mProgress; }
        // The value is clamped to taskNeedCount. With taskCount 5, a server count of 7 stores 5.
        set 
        {
            if (mProgress != value)
            {
                mProgress = Math.Min(value, taskNeedCount);
            }
        }
    }


    //剩余时间
    public int taskLeftTime
    {
        get
        {
                // limitTime is multiplied by 60 before being added to createTime. With createTime
                // 1000, limitTime 5 and current time 1200, the result is 100. It goes negative
                // once the limit has passed.
                return (int)(createTime + mTaskData.limitTime * 60 - GameTime.CurrentTime);
        }
    }
    //限时
    public bool isLimitTime { get { return mTaskData.limitTime > 0; } }

    public bool canCancel { get { return mTaskData.canCancel > 0; } }

    public bool canOpenNpcFunWnd
    {
        get
        {
            return mTaskData.openNpcFunWnd >= MyTeamInfo.Instance.level;
        }
    }

    public bool canFly { get { return mTaskData.canFly > 0; } }

    public bool isOverTime
    {
        // Tasks without a limit are never overtime, whatever taskLeftTime returns.
        get { return isLimitTime && (taskLeftTime <= 0); }
    }


    /// <summary>
    /// Item tasks report the live count from the bag or team. Other tasks report the stored,
    /// clamped progress.
    /// </summary>
    public int taskCurCount
    {
        get
        {
            if (IsNeedItem())
            {
                return GetCurNeedItemCount();
            }

            return mProgress;
        }
    }

    public int taskNeedCount
    {
        get
        {
            return mTaskData.taskCount;
        }
    }
    /// <summary>
    /// A taskNeedCount of 0 makes this true at once, because the count is at least 0.
    /// </summary>
    public bool canSubmitTask
    {
        get { return taskCurCount >= taskNeedCount; }
    }

    public long id;
    private TaskData mTaskData;
    /// <summary>
    /// Filled once in the constructor and read by the star-grow checks and the attribute and value
    /// placeholders.
    /// </summary>
    private Dictionary<WinAttributeType, int> mDicStarGrow = new Dictionary<WinAttributeType,int>();

    /// <summary>
    /// Set only by UpdateServerTaskData for mingLei tasks, so it is null otherwise.
    /// </summary>
    private NpcInfo mCreatTaskNpc;

    private List<int> mListTaskProgress = null;

    protected int mCreateParam = 0;

    private int mProgress = 0;

    private long createTime;

    public TaskOpenWndType openWndType
    {
        get
        {
            return (TaskOpenWndType)mTaskData.openWndType;
        }
    }

    public bool aotoBattle
    {
        get { return mTaskData.aotoBattle > 0; }
    }

    public string needAttribute
    {
        get { return mTaskData.needAttribute; }
    }

    public string part
    {
        get { return mTaskData.part; }
    }

    public string monsterPart
    {
        get { return mTaskData.monsterPart; }
    }

    public int showNotice { get { return mTaskData.showNotice; } }

    public bool needTeam { get { return mTaskData.needTeam > 0; } }
}
