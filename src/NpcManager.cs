/*
 * Holds the NPCs of the current level, keyed by instance id. They come from three sources: config
 * NPCs made by CreateClientNpc with negative client ids, task NPCs taken from the task list or
 * from AddTaskNpc, and server NPCs from OnNpcAppear and OnNpcDisAppear. actionNpcChange is raised
 * for server and task NPC changes, but not for NPCs made by CreateClientNpc. A separate cache maps
 * award config ids to NpcAwardInfo. FindNpcAwardInfo fills it on first request, and the award
 * count and challenge checks read it. Clear empties the NPC map and the query list but keeps the
 * award cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class NpcManager : IGameData
{
    /// <summary>
    /// Assigned by Init.
    /// </summary>
    public static NpcManager Instance;
    /// <summary>
    /// Receives the NPC with true when it is added and false when it is removed.
    /// </summary>
    public Action<NpcInfo,bool> actionNpcChange;

    /// <summary>
    /// Level given to the last CreateClientNpc call. While it is null, AddTaskNpc always returns
    /// false.
    /// </summary>
    LevelInfo mCurLevelInfo;

    Dictionary<long, NpcInfo> mDicNpc = new Dictionary<long, NpcInfo>();
    /// <summary>
    /// Ids that ClearQueryNpc removes from mDicNpc before emptying this list.
    /// </summary>
    List<long> mListQueryNpc = new List<long>();

    //npc打战信息
    Dictionary<int, NpcAwardInfo> mDicNpcAwardInfo = new Dictionary<int, NpcAwardInfo>();

    //客户端创建id
    static long clientInstanceNpcID = 0;

    public NpcManager()
    {

    }

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicNpc.Clear();
        mListQueryNpc.Clear();
    }

    /// <summary>
    /// Removing an id that is already gone does nothing, so stale entries here are harmless.
    /// </summary>
    public void ClearQueryNpc()
    {
        foreach (long id in mListQueryNpc)
        {
            mDicNpc.Remove(id);
        }
        mListQueryNpc.Clear();
    }

    /// <summary>
    /// Pre-decrement hands out -1, -2, -3 and so on, so every client id is negative. The counter is
    /// static and Clear does not reset it, so ids keep falling across levels.
    /// </summary>
    public static long GetNpcCreateID()
    {
        return --clientInstanceNpcID;
    }

    /// <summary>
    /// Adds to the existing map without clearing it first, and raises no change events. Entries are
    /// written through the indexer, so a clashing id overwrites the old entry instead of throwing.
    /// </summary>
    public void CreateClientNpc( LevelInfo _level)
    {
        mCurLevelInfo = _level;
        List<int> list = _level.GetNpcList();
        List<NpcInfo> dicnpcs = new List<NpcInfo>();
        foreach (int npcid in list)
        {
            NpcData data = LoaderManager.Instance.GetConfigData<NpcData>(npcid);
            if (data == null)
            {
                // A missing config is logged and skipped, so the remaining NPCs of the level are
                // still created.
                Debuger.LogError("can not find the npcid = " + npcid);
                continue;
            }
            NpcInfo info = NpcInfo.NewNPCInfo(data,GetNpcCreateID());
            mDicNpc[info.id] = info;
        }

        //添加临时的npc
        List<TaskInfo> listtask = TaskManager.Instance.GetTaskList();
        foreach (TaskInfo task in listtask)
        {
            // A task NPC is added only when it belongs to this level and its id is not already in
            // the map, so it never replaces an existing entry.
            if (task.taskNpc != null && task.taskNpc.levelid == _level.levelID && !mDicNpc.ContainsKey(task.taskNpc.id))
            {
                mDicNpc[task.taskNpc.id] = task.taskNpc;
            }
        }
    }

    public List<NpcInfo> GetNpcList()
    {
        return new List<NpcInfo>(mDicNpc.Values);
    }

    public List<NpcInfo> GetNearbyNpcList()
    {
        List<NpcInfo> list = new List<NpcInfo>();
        foreach (var p in mDicNpc.Values)
        {
            // Compares horizontal distance to the local player, with 30 counted as inside.
            if (Utils.GetDistanceXZ(p.position, MyTeamInfo.Instance.position) <= 30.0f)
            {
                list.Add(p);
            }
        }

        return list;
    }

    /// <summary>
    /// nice到npc
    /// </summary>
    /// <param name="_msg"></param>
    public void OnNpcAppear(NpcAppearAck _msg)
    {
        // A repeated id is logged and dropped, so the NPC already stored keeps its state.
        NpcInfo info = FindNpcInfo(_msg.id);
        if (info != null)
        {
            Debug.LogError("has repeat npc id = " + _msg.id);
            return;
        }
        
        info = NpcInfo.NewNPCInfo( _msg.configid,_msg.id);
        // A config id with no config data is logged, and the NPC is not stored.
        if (info == null)
        {
            Debug.LogError("has no npc config id = " + _msg.configid);
            return;
        }

        info.maxHp = _msg.maxhp;
        info.hp = _msg.hp;
        info.position = _msg.pos;
        info.createTime = _msg.createtime;
        info.idBattle = _msg.idBattle;
        info.expcount = _msg.add_exp_count;
        // The string "0" keeps the configured name. Any other value builds npcName from a language
        // entry, using the sent name and the config name.
        if (_msg.name != "0")
        {
            info.npcName = LanguageManager.Instance.GetLanguage(179, _msg.name,info.name);
        }
        // Add is safe here because both early returns above rule out a duplicate id.
        mDicNpc.Add(info.id, info);

        if (actionNpcChange != null)
        {
            actionNpcChange(info,true);
        }
    }

    public void OnNpcDisAppear(NpcDisappearAck _msg)
    {
        // Unknown ids are ignored, and no event is raised for them.
        NpcInfo info = FindNpcInfo(_msg.id);
        if (info != null)
        {
            mDicNpc.Remove(_msg.id);
            if (actionNpcChange != null)
            {
                actionNpcChange(info,false);
            }
        }
    }

    public bool AddTaskNpc(TaskInfo _taskinfo)
    {
        // Requires a non-null taskNpc. The NPC is added only when a level is loaded, the NPC's
        // levelid matches it, and its id is not yet present. The return value tells whether it was
        // added.
        if (mCurLevelInfo != null && mCurLevelInfo.levelID == _taskinfo.taskNpc.levelid && FindNpcInfo(_taskinfo.taskNpc.id) == null)
        {
            mDicNpc.Add(_taskinfo.taskNpc.id, _taskinfo.taskNpc);
            if (actionNpcChange != null)
            {
                actionNpcChange(_taskinfo.taskNpc, true);
            }
            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Looks the NPC up by id, but raises the event with the passed object rather than the stored
    /// one.
    /// </summary>
    public bool RemoveTaskNpc(NpcInfo _npc)
    {
        NpcInfo info = FindNpcInfo(_npc.id);
        if (info != null)
        {
            mDicNpc.Remove(_npc.id);
            if (actionNpcChange != null)
            {
                actionNpcChange(_npc, false);
            }
            return true;
        }
        return false;
    }

    public NpcInfo FindNpcInfo(long _id)
    {
        NpcInfo info;
        if (mDicNpc.TryGetValue(_id, out info))
        {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Linear scan in dictionary order. If several instances share a config id, which one comes
    /// back is not defined.
    /// </summary>
    public NpcInfo FindNpcInfoByConfigID(int _npcid)
    {
        foreach (var q in mDicNpc)
        {
            if (q.Value.npcID == _npcid)
            {
                return q.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first match found in dictionary order, or null.
    /// </summary>
    public NpcInfo FindNpcInfoByType( DraviLix.NpcType _npctype)
    {
        foreach (var q in mDicNpc)
        {
            if (q.Value.npcType == _npctype)
            {
                return q.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Attributes other than battle_id and add_exp_count are ignored. long.Parse and int.Parse
    /// throw on text that is not numeric.
    /// </summary>
    public void UpdateNpcAttribute(long _id, DraviLix.NpcAttribute _attr, string _value)
    {
        NpcInfo info = FindNpcInfo(_id);
        if (info != null)
        {
            switch (_attr)
            {
                case DraviLix.NpcAttribute.battle_id:
                    info.idBattle = long.Parse(_value);
                    break;
                case DraviLix.NpcAttribute.add_exp_count:
                    info.expcount = int.Parse(_value);
                    break;
            }
        }
    }

    public NpcInfo GetTalkNpcInfo( int _npcid)
    {
        foreach (var q in mDicNpc)
        {
            if (q.Value.npcID == _npcid)
            {
                return q.Value;
            }
        }

        // When no NPC in the map matches, returns a new NpcInfo with instance id 0 that is not
        // stored. It can still be null when the config is missing, as the check in OnNpcAppear
        // shows.
        return NpcInfo.NewNPCInfo(_npcid,0);
    }



    /// <summary>
    /// Creates and caches an entry on first use, so later reads and updates share one object.
    /// Whatever NewNpcAwardInfo returns is cached, including null.
    /// </summary>
    public NpcAwardInfo FindNpcAwardInfo(int _configid)
    {
        NpcAwardInfo info;
        if (!mDicNpcAwardInfo.TryGetValue(_configid, out info))
        {
            info = NpcAwardInfo.NewNpcAwardInfo(_configid);
            mDicNpcAwardInfo.Add(_configid, info);
        }
        return info;
    }

    public int GetNpcAwardCount(int _npcid,bool getType = false)
    {
        // Looks up the config by NPC id. A missing config becomes null, and the overload below
        // returns 0 for it.
        return GetNpcAwardCount(LoaderManager.Instance.GetConfigData<NpcData>(_npcid),getType);
    }

    public int GetNpcAwardCount(NpcData _npcdata,bool getType)
    {
        if (_npcdata == null)
        {
            return 0;
        }
        NpcAwardInfo info = FindNpcAwardInfo(_npcdata.npcAwardID);
        if (info == null)
        {
            return 0;
        }

        // With getType true the larger of count and maximum is returned, otherwise the smaller.
        // For awardCount 5 and maxAwardCount 3, true gives 5 and false gives 3.
        if (getType)
        {
            return Mathf.Max(info.awardCount, info.maxAwardCount);
        }
        return Mathf.Min(info.awardCount, info.maxAwardCount);
    }

    public bool HasChanllgeNpc(int _npcid)
    {
        return HasChanllgeNpc(LoaderManager.Instance.GetConfigData<NpcData>(_npcid));
    }

    public bool HasChanllgeNpc(NpcData _npcdata)
    {
        if (_npcdata == null)
        {
            return false;
        }
        NpcAwardInfo info = FindNpcAwardInfo(_npcdata.npcAwardID);
        if (info == null)
        {
            return false;
        }

        // True once the count reaches the maximum. 3 of 3 gives true, while 2 of 3 gives false.
        return info.awardCount >= info.maxAwardCount;
    }

    public void UpdateNpcAwardAttribute(int _configid, DraviLix.NpcAwardAttribute _attr, string _value)
    {
        // Goes through FindNpcAwardInfo, so an update for a config not yet seen creates its entry.
        // Only count is handled, and int.Parse throws on text that is not numeric.
        NpcAwardInfo info = FindNpcAwardInfo(_configid);
        if (info != null)
        {
            switch (_attr)
            {
                case NpcAwardAttribute.count:
                    info.awardCount = int.Parse(_value);
                    break;
            }
        }
    }
}
