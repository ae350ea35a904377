/*
 * Wraps one NPC config record loaded through LoaderManager and exposes its fields as properties,
 * adding localized text lookups, parsed id lists and runtime state the config lacks (position,
 * creation time, battle id, exp count, hp). Instances come only from the NewNPCInfo factories.
 * These load the config, apply model and equipment through ResetNpcData and copy the configured
 * position. GetFunInfoList merges configured functions, filtered by team level and career, with
 * functions from tasks that target this NPC; HasFun depends on that list, while GetNpcTaskFlag and
 * CanAotoBattle read TaskManager's trigger list. Changes to battle id, exp count and hp are
 * announced through the action fields with old and new values.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

public class NpcInfo : WinInfo
{
    /// <summary>
    /// Result of GetNpcTaskFlag; masterTask outranks subTask when an NPC has both kinds of task.
    /// </summary>
    public enum NpcTaskFlag
    {
        none,
        masterTask,
        subTask,
    }
    
    /// <summary>
    /// These callbacks are raised by the expcount, idBattle and hp setters in turn, each with the
    /// old value then the new one, only when the value changes and only if a handler is attached.
    /// </summary>
    public System.Action<DraviLix.NpcAttribute, int, int> actionNpcAttributeChange;
    public System.Action<DraviLix.NpcAttribute, long, long> actionNpcLongAttributeChange;
    public System.Action<int, int> actionHpChange;

    /// <summary>
    /// Every config-backed property reads this record, so it must be set before any of them is
    /// used; the factories set it through ResetNpcData.
    /// </summary>
    NpcData mNpcData;

    public string npcName;

    Vector3 mPosition;
    long mCreateTime;

    /// <summary>
    /// Starts at -1 so the first nowTlakID read advances to index 0.
    /// </summary>
    int mNowLanIndex = -1;

    long mBattleID;

    public int mexpcount;
    protected int mHp;
    protected int mMaxHp;

    /// <summary>
    /// Private, so instances come only from NewNPCInfo.
    /// </summary>
    NpcInfo(long _id):base(_id)
    {

    }

    public static NpcInfo NewNPCInfo(int _npcid, long _id = 0)
    {
        // A missing config id gives null data, so the overload below returns null.
        NpcData data = LoaderManager.Instance.GetConfigData<NpcData>(_npcid);
        return NewNPCInfo(data, _id);
    }

    public static NpcInfo NewNPCInfo(NpcData _data, long _id = 0)
    {
        if (null != _data)
        {
            NpcInfo info = new NpcInfo(_id);
            info.ResetNpcData(_data);

            // The position is copied once from the config; later writes through the setter change
            // only this instance.
            info.position = _data.position;

            return info;
        }
        return null;
    }

    public void ResetNpcData(NpcData _data)
    {
        // Stored before the model check because the error message reads configID, which goes
        // through mNpcData.
        mNpcData = _data;

        if (_data.modelID != 0)
        {
            ReSetModelData(_data.modelID);
        }
        else
        {
            // A zero model id is only logged; the weapon, headwear and shield ids are still
            // applied.
            Debug.LogError("error npc id = " + configID + " model id == 0!!");
        }

        // Each part is applied only when its id is non-zero, so a zero leaves whatever the
        // instance already had.
        if (_data.weaponid != 0)
        {
            ReSetWeaponData(_data.weaponid);
        }
        if (_data.headdressid != 0)
        {
            ReSetHeadWearData(_data.headdressid);
        }
        if (_data.shieldid != 0)
        {
            ReSetShieldidData(_data.shieldid);
        }
    }

    public void SetShowPlayer(int _parterid)
    {
        // Swaps only the model and weapon to a partner's; an unknown partner id changes nothing,
        // and headwear and shield are not touched here.
        PartnerData data = LoaderManager.Instance.GetConfigData<PartnerData>(_parterid);
        if (null != data)
        {
            ReSetModelData(data.modelID);
            ReSetWeaponData(data.weaponID);
        }
    }

    public override string name
    {
        get
        {
            // A runtime npcName overrides the localized config name; an empty string counts as
            // unset.
            if (string.IsNullOrEmpty(npcName))
            {
                return LanguageManager.Instance.GetLanguage(mNpcData.nameLid);
            }
            return npcName;
        }
    }

    public int npcID
    {
        get
        {
            return mNpcData.id;
        }
    }

    public override int configID
    {
        get
        {
            return npcID;
        }
    }


    public override float scale
    {
        get
        {
            return mNpcData.scale;
        }
    }

    public int mapSee
    {
        get
        {
            return mNpcData.mapSee;
        }
    }

    public bool canRotate
    {
        get
        {
            return mNpcData.canRotate > 0;
        }
    }

    public DraviLix.NpcType npcType
    {
        get
        {
            return (DraviLix.NpcType)mNpcData.type;
        }
    }

    public DraviLix.NpcSubType subNpcType
    {
        get
        {
            return (DraviLix.NpcSubType)mNpcData.npcSubType;
        }
    }

    public int needLevel
    {
        get
        {
            return mNpcData.level;
        }
    }

    public List<int> npcAis
    {
        get
        {
            // Returns null rather than an empty list when no AI ids are configured; the list is
            // parsed again on every read.
            if (string.IsNullOrEmpty(mNpcData.ais))
            {
                return null;
            }
            return Utils.GetIntListByComma(mNpcData.ais);
        }
    }

    public bool showName
    {
        get
        {
            // Zero in the config means the name is shown.
            return mNpcData.seeName == 0;
        }
    }

    public bool hasMoveAi
    {
        get
        {
            // True as soon as any listed AI config has type 1; ids with no config are skipped.
            List<int> aiids = npcAis;
            if (null != aiids)
            {
                for (int i = 0; i < aiids.Count; i++)
                {
                    NpcAIData data = LoaderManager.Instance.GetConfigData<NpcAIData>(aiids[i]);
                    if (null != data)
                    {
                        if (data.type == 1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
    public MobInfo mobInfo
    {
        get
        {
            // Builds a new MobInfo from the config's showMob on every read.
            MobInfo info = MobInfo.NewMobInfo(mNpcData.showMob);

            return info;
        }
    }

    public int collectlvlmt
    {
        get
        {
            return mNpcData.collectionlvlmt;
        }
    }

    public int collectmanlvlmt
    {
        get
        {
            return mNpcData.collectmanlvlmt;
        }
    }

    public bool hasTitleName
    {
        get
        {
            return mNpcData.titleNameLid > 0;
        }
    }

    public string titleName
    {
        get
        {
            if (mNpcData.titleNameLid == 0)
            {
                return string.Empty;
            }
            return LanguageManager.Instance.GetLanguage(mNpcData.titleNameLid);
        }
    }
   
	public string mapShowIcon
    {
        get
        {
            return mNpcData.mapIcon;
        }
    }

    public string mapShowAtlas
    {
        get
        {
            return mNpcData.mapIconAtlas;
        }
    }

    public Vector3 position
    {
        set
        {
            mPosition = value;
        }
        get
        {
            return mPosition;
        }
    }

    public Quaternion rotation
    {
        get
        {
            // The config stores Euler angles, converted on each read.
            return Quaternion.Euler(mNpcData.rotation);
        }
    }

    public int transferLevelid
    {
        get
        {
            return mNpcData.transferLevelid;
        }
    }
    /// <summary>
    /// 对应关卡ID
    /// </summary>
    public int chapterLevelID
    {
        get
        {
            return mNpcData.chapterLevelID;
        }
    }
    /// <summary>
    /// 一旦打开对应关卡，在大地图上点击后，
    /// 立刻开始挑战该关卡
    /// </summary>
    public int grapChapterLevel
    {
        get
        {
            return mNpcData.grapChapterLevel;
        }
    }
    /// <summary>
    /// 副本ID
    /// </summary>
    public int levelid
    {
        get
        {
            return mNpcData.levelID;
        }
    }

    public int nowTlakID
    {
        get
        {
            // Cycles through the comma-separated talk ids, one per read, wrapping to the first:
            // for "5,6" successive reads give 5, 6, 5. An empty list returns 0 and keeps the index
            // at 0.
            List<int> ids = Utils.GetIntListByComma(mNpcData.languageLid);
            mNowLanIndex++;
            if (mNowLanIndex >= ids.Count)
            {
                mNowLanIndex = 0;
            }
            return mNowLanIndex < ids.Count ? ids[mNowLanIndex] : 0;
        }
    }

    /// <summary>
    /// Builds a fresh list on each call: configured functions in config order, then task-driven
    /// entries inserted at the front, then the battle entry at the end.
    /// </summary>
    public List<NpcFunInfo> GetFunInfoList()
    {
        List<NpcFunInfo> funList = new List<NpcFunInfo>();

        List<int> ids = Utils.GetIntListByComma(mNpcData.funIDs);
        foreach (int i in ids)
        {
            NpcFunData data = LoaderManager.Instance.GetConfigData<NpcFunData>(i);
            if (null == data)
            {
                Debuger.LogError("can not find the NpcFunData = " + i);
                continue;
            }

            NpcFunInfo info = NpcFunInfo.NewNpcFunInfo(data.id);
            // A configured function is kept only when the team level reaches its needLevel, it
            // fits the team's career and IsContainsTask passes.
            if (MyTeamInfo.Instance.level >= data.needLevel
                && info.IsThisCareer(MyTeamInfo.Instance.career)
                && info.IsContainsTask())
            {
                // fiveMatch entries are dropped when "param is positive" equals the taskmatch
                // setting, so for either setting value only the entries on the other side survive.
                if (info.funType == DraviLix.NpcFunType.fiveMatch && (info.param > 0) == GameSetting.GetGameSetting(DraviLix.GameSettingType.taskmatch))
                {
                    continue;
                }
                funList.Add(NpcFunInfo.NewNpcFunInfo(i));
            }
        }
        
        List<TaskInfo> taskInfos = TaskManager.Instance.GetTaskList();
        // Puts non-master tasks before master ones, then higher taskType first, then higher taskID
        // first. Matching tasks are later inserted at index 0, which reverses this order, so
        // master tasks end up first in ascending taskType and taskID.
        taskInfos.Sort((TaskInfo a, TaskInfo b) =>
            {
                int aIsMaster = a.isMasterTask ? 0 : 1;
                int bIsMaster = b.isMasterTask ? 0 : 1;
                if (aIsMaster != bIsMaster)
                {
                    return bIsMaster.CompareTo(aIsMaster);
                }
                if (a.taskType != b.taskType)
                {
                    return b.taskType.CompareTo(a.taskType);
                }
                return b.taskID.CompareTo(a.taskID);
            });

        foreach (TaskInfo taskInfo in taskInfos)
        {
            // Only tasks that target this NPC, are within the team's level and name a function
            // become entries.
            if (taskInfo.targetNpcID == this.npcID
                && taskInfo.needLevel <= MyTeamInfo.Instance.level
                && taskInfo.targetNpcFunID > 0)
            {
                var addfun = NpcFunInfo.NewNpcFunInfo(taskInfo.targetNpcFunID, taskInfo);
                if (!addfun.IsThisCareer(MyTeamInfo.Instance.career))
                {
                    continue;
                }
                // A master task whose param matches an existing taskType entry is attached to that
                // entry instead of being added a second time.
                if (addfun.funType == DraviLix.NpcFunType.masterTask)
                {
                    var fun = funList.Find((NpcFunInfo a) =>
                        {
                            return a.funType == DraviLix.NpcFunType.taskType && a.param == addfun.param;
                        });
                    if (null != fun)
                    {
                        fun.taskInfo = taskInfo;
                        continue;
                    }
                }
                funList.Insert(0, addfun);
            }
        }
        
        // A non-zero battle id appends the entry for function config 9999 at the end.
        if (idBattle > 0)
        {
            funList.Add(NpcFunInfo.NewNpcFunInfo(9999));
        }
        return funList;
    }

    public bool HasFun()
    {
        // Rebuilds the whole function list on each call, so this costs as much as GetFunInfoList.
        List<NpcFunInfo> funs = GetFunInfoList();
        foreach (NpcFunInfo info in funs)
        {
            if (info.funType != DraviLix.NpcFunType.none)
            {
                return true;
            }
        }
        return false;
    }

    public List<TaskInfo> GetCutTaskInfo()
    {
        return TaskManager.Instance.GetTriggerTaskList(this);
    }

    public NpcTaskFlag GetNpcTaskFlag()
    {
        // Any master task makes the flag masterTask; otherwise any task gives subTask, and an
        // empty list gives none.
        List<TaskInfo> list = GetCutTaskInfo();
        foreach (TaskInfo data in list)
        {
            if (data.isMasterTask)
            {
                return NpcTaskFlag.masterTask;
            }
        }
        return list.Count > 0 ? NpcTaskFlag.subTask : NpcTaskFlag.none;
    }

    public bool CanAotoBattle()
    {
        List<TaskInfo> list = GetCutTaskInfo();
        foreach (TaskInfo data in list)
        {
            if (data.aotoBattle)
            {
                return true;
            }
        }
        return false;
    }

    public float triggerDistance
    {
        get
        {
            return mNpcData.distance;
        }
    }

    public int progressID
    {
        get
        {
            return mNpcData.progressID;
        }
    }

    public float visibleDis
    {
        get
        {
            return mNpcData.visibleDis;
        }
    }

    public string funName
    {
        get
        {
            if (mNpcData.funLid == 0)
            {
                return string.Empty;
            }
            return LanguageManager.Instance.GetLanguage(mNpcData.funLid);
        }
    }
    
	public DraviLix.NpcMapShowType mapShowType
    {
        get
        {
            return (DraviLix.NpcMapShowType)mNpcData.mapShowType;
        }
    }

    public int describeId
    {
        get
        {
            return mNpcData.noteid;
        }
    }

    public long createTime
    {
        get
        {
            return mCreateTime;
        }
        set
        {
            mCreateTime = value;
        }
    }

    public long idBattle
    {
        get
        {
            return mBattleID;
        }
        set 
        {
            // Writing the current value is a no-op and raises no event.
            if (mBattleID != value)
            {
                long oldValue = mBattleID;
                mBattleID = value;
                if (null != actionNpcLongAttributeChange)
                {
                    actionNpcLongAttributeChange(DraviLix.NpcAttribute.battle_id, oldValue, mBattleID);
                }
            }
        }
    }
    public int expcount
    {
        get
        {
            return mexpcount;
        }
        set
        {
            if (mexpcount != value)
            {
                int oldValue = expcount;
                mexpcount = value;
                if (null != actionNpcAttributeChange)
                {
                    actionNpcAttributeChange(DraviLix.NpcAttribute.add_exp_count, oldValue, mexpcount);
                }
            }
        }
    }

    public int costSp
    {
        get
        {
            return 0;
        }
    }

    public int hp
    {
        get
        {
            return mHp;
        }
        set
        {
            // Writing the current hp raises nothing; otherwise actionHpChange receives old then
            // new hp.
            if (mHp != value)
            {
                int oldValue = mHp;
                mHp = value;
                if (null != actionHpChange)
                {
                    actionHpChange(oldValue, mHp);
                }
            }
        }
    }

    public int maxHp
    {
        get
        {
            return mMaxHp;
        }
        set
        {
            // Unlike hp, this stores the value with no notification and no adjustment of hp.
            mMaxHp = value;
        }
    }

    public override int wuXingID
    {
        get
        {
            return 0;
        }
    }

    public int openNeedItem
    {
        get
        {
            return mNpcData.openNeedItem;
        }
    }

    public int openNeedNum
    {
        get
        {
            return mNpcData.openNeedNum;
        }
    }

    public int openNeedGuildTitle
    {
        get
        {
            return mNpcData.openNeedGuildTitle;
        }
    }

    public int noticeID
    {
        get
        {
            return mNpcData.noticeID;
        }
    }

    /// <summary>
    /// Filled lazily on first read; a zero or negative award id never triggers a lookup, and a
    /// failed lookup is tried again on the next read.
    /// </summary>
    NpcAwardInfo mNpcAwardInfo;
    public NpcAwardInfo npcAwardInfo
    {
        get
        {
            if (mNpcAwardInfo == null && mNpcData.npcAwardID > 0)
            {
                mNpcAwardInfo = NpcManager.Instance.FindNpcAwardInfo(mNpcData.npcAwardID);
            }
            return mNpcAwardInfo;
        }
    }

    public int awardCount
    {
        get
        {
            // Both counts read 0 when the NPC has no award info.
            if (null != npcAwardInfo)
            {
                return npcAwardInfo.awardCount;
            }
            return 0;
        }
    }

    public int maxAwardCount
    {
        get
        {
            if (null != npcAwardInfo)
            {
                return npcAwardInfo.maxAwardCount;
            }
            return 0;
        }
    }
}
