/*
 * Keeps the other players currently on the map, keyed by player id, and groups them by team id.
 * OnEntryMap builds a TeamInfo from the enter message, stores it in the player map and in its team
 * list, then raises actionNetPlayerChange with true. OnLeaveMap removes it from both and raises
 * the event with false. Team id 0 is never grouped. Clear empties both maps, resets MainGame's
 * visible-player count and display control, then re-adds the local player's own TeamInfo to its
 * team list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

///
/// 管理临时玩家信息
/// 

public class NetPlayerManager : IGameData
{
    /// <summary>
    /// Assigned by Init, so it is null until Init has run.
    /// </summary>
    public static NetPlayerManager Instance;

    Dictionary<long, TeamInfo> mDicPlayer = new Dictionary<long, TeamInfo>();        //人物id
    /// <summary>
    /// Each team list is re-sorted by teamPos whenever a member is added or the list is read
    /// through GetTeamList.
    /// </summary>
    Dictionary<long, List<TeamInfo>> mDicTeams = new Dictionary<long, List<TeamInfo>>();  //<队伍id,人物id

    /// <summary>
    /// Raised with true after a player is stored and with false after one is removed, and only when
    /// a handler is attached.
    /// </summary>
    public Action<TeamInfo,bool> actionNetPlayerChange;

    public NetPlayerManager()
    {

    }

    public void Init()
    {
        Instance = this;
    }

    public TeamInfo FindTeamInfo(long _id)
    {
        TeamInfo info;
        if (mDicPlayer.TryGetValue(_id, out info))
        {
            return info;
        }

        return null;
    }

    public bool HasTeam(long _id)
    {
        return mDicPlayer.ContainsKey(_id);
    }


    /// <summary>
    /// A repeated id is logged and ignored, so the first entry stays and later enter data for the
    /// same id never updates it.
    /// </summary>
    public void OnEntryMap(PlayerEnterAck _ack)
    {
        TeamInfo info = FindTeamInfo(_ack.id);
        if (info != null)
        {
            Debug.LogWarning("has repeat netplayer id = " + _ack.id);
            return;
        }
        info = new TeamInfo();
        info.level = _ack.level;
        info.SetCareer(_ack.career);
        info.partnerID = _ack.partnerid;
        info.petID = _ack.petid;
        info.id = _ack.id;
        info.name = _ack.name;
        info.SetTeamLongAttribute(TeamAttribute.guild_id, _ack.guildId);
        info.guildName = _ack.guildname;
        info.guildIdentity = _ack.guildidentity;
        info.teamid = _ack.teamid;
        info.teamPos = _ack.teampos;
        info.teamState = (TeamStateType)_ack.teamstate;
        info.useTitle = _ack.usetitle;
        info.position = _ack.pos;

        //创建主角伙伴
        PartnerInfo master = info.AddPartner(info.id * GameUtils.masterPartnerIDParam,_ack.partnerid,null);
        info.masterPartner = master;
        info.weaponID = _ack.weaponid;
        info.clotheID = _ack.clothesid;
        info.headWearID = _ack.headwearid;
        info.shieldID = _ack.shieldid;
        info.mountID = _ack.mountid;
        info.winCombatID = _ack.combatid;
        info.SetTeamAttribute(TeamAttribute.country,_ack.countryid);
        info.petName = _ack.petName;
        info.weaponStrengthenLevel = _ack.weaponStrengthenLevel;

        // Add cannot hit a duplicate key here, because the lookup above returned early for a known
        // id.
        mDicPlayer.Add(info.id,info);
        AddOrUpdateTeamInfo(info.teamid, info);

        if (actionNetPlayerChange != null)
        {
            actionNetPlayerChange(info, true);
        }
    }

    /// <summary>
    /// Unknown ids are ignored. The team list is found through the teamid recorded at entry.
    /// </summary>
    public void OnLeaveMap(PlayerLeaveAck _ack)
    {
        TeamInfo info = FindTeamInfo(_ack.id);
        if (info != null)
        {
            mDicPlayer.Remove(info.id);
            RemoveTeamInfo(info.teamid, info);

            if (actionNetPlayerChange != null)
            {
                actionNetPlayerChange(info, false);
            }
        }
    }

    /// <summary>
    /// Sorts the stored list in place and returns that same instance, so callers see and can change
    /// the live team list. Returns null for an unknown team.
    /// </summary>
    public List<TeamInfo> GetTeamList(long _teamid)
    {
        List<TeamInfo> list;
        if (mDicTeams.TryGetValue(_teamid, out list))
        {
            list.Sort( (TeamInfo a, TeamInfo b) => { return a.teamPos.CompareTo(b.teamPos); });
            return list;
        }

        return null;
    }

    /// <summary>
    /// Team id 0 is ignored. An emptied list stays in mDicTeams after its last member leaves.
    /// </summary>
    public void RemoveTeamInfo(long _teamID, TeamInfo _teaminfo)
    {
        if (_teamID == 0)
        {
            return;
        }
        List<TeamInfo> list;
        if (mDicTeams.TryGetValue(_teamID, out list))
        {
            list.Remove(_teaminfo);
        }
    }

    public void AddOrUpdateTeamInfo(long _teamID, TeamInfo _teaminfo)
    {
        if (_teamID == 0)
        {
            return;
        }
        List<TeamInfo> list;
        if (mDicTeams.TryGetValue(_teamID, out list))
        {
            // List.Contains keeps a member from being listed twice when this is called again for
            // the same info.
            if (!list.Contains(_teaminfo))
            {
                list.Add(_teaminfo);
            }
            list.Sort((TeamInfo a, TeamInfo b) => { return a.teamPos.CompareTo(b.teamPos); });
        }
        else
        {
            list = new List<TeamInfo>();
            list.Add(_teaminfo);
            mDicTeams.Add(_teamID, list);
        }
    }

    public void OnMove(long _id, Vector3 _pos)
    {
        // Uses the static Instance rather than this. The position changes only for a known player
        // whose isMoveBySelf is true.
        TeamInfo info = NetPlayerManager.Instance.FindTeamInfo(_id);
        if (info != null && info.isMoveBySelf)
        {
            info.position = _pos;
        }
    }

    /// <summary>
    /// Returns a new list sorted by id in descending order, so ids 5, 12, 8 come back as 12, 8, 5.
    /// Changing it leaves mDicPlayer unchanged.
    /// </summary>
    public List<TeamInfo> GetNetPlayerList()
    {
        List<TeamInfo> list = new List<TeamInfo>(mDicPlayer.Values);
        list.Sort((TeamInfo a, TeamInfo b) => { return b.id.CompareTo(a.id); });   //排序
        return list;
    }


    public void Clear()
    {
        mDicPlayer.Clear();
        mDicTeams.Clear();
        MainGame.Instance.curVisiblePlayer = 0;
        MainGame.Instance.dynamicShowCtrl.Clear();
        // Puts the local player back into its own team list after the wipe. A team id of 0 adds
        // nothing.
        AddOrUpdateTeamInfo(MyTeamInfo.Instance.teamid, MyTeamInfo.Instance);
    }

}
