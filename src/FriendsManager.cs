using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds the friend lists by FriendListType (friends, requests, blacklist, teammates, foes,
/// contacts, and the last search and recommendation results) as the server sends them, the
/// players this client has asked to befriend, and the friend window's remembered state.
/// Instance is set only in Init.
/// </summary>
public class FriendsManager : IGameData
{
    public static FriendsManager Instance;

    /// <summary>
    /// Raised with the list type and its whole new list whenever a list changes.
    /// </summary>
    public Action<FriendListType, List<FriendInfo>> actionFriendListChange;
    /// <summary>
    /// Raised when the friend menu's new-request / new-message mark may have changed.
    /// </summary>
    public Action actionUpdateMenuFrendsTip;

    /// <summary>
    /// The friend window's selection and open groups, kept while the window is closed.
    /// </summary>
    public WndNoteData lastNoteData;

    private Dictionary<FriendListType, List<FriendInfo>> mDicFriend = new Dictionary<FriendListType, List<FriendInfo>>();
    /// <summary>
    /// Players this client sent a friend request to since login.
    /// </summary>
    private HashSet<long> mHashApplying = new HashSet<long>();
    /// <summary>
    /// Private chat lines already seen in the friend window.
    /// </summary>
    private int mOldFriendChatCount;

    private static readonly char[] sEntrySplit = new char[] { ';' };
    private static readonly char[] sIdSplit = new char[] { '|' };

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicFriend.Clear();
        mHashApplying.Clear();
        lastNoteData = null;
        mOldFriendChatCount = 0;
    }

    #region query

    /// <summary>
    /// The stored list of the type, never null (an empty list for a type with no data).
    /// </summary>
    public List<FriendInfo> GetFriendList(FriendListType _type)
    {
        List<FriendInfo> list;
        if (!mDicFriend.TryGetValue(_type, out list))
        {
            list = new List<FriendInfo>();
            mDicFriend.Add(_type, list);
        }
        return list;
    }

    /// <summary>
    /// The entries of the type whose name contains _key (ignoring case), as a new list; an empty
    /// key gives all of them.
    /// </summary>
    public List<FriendInfo> GetFriendList(FriendListType _type, string _key)
    {
        List<FriendInfo> list = GetFriendList(_type);
        if (string.IsNullOrEmpty(_key))
        {
            return new List<FriendInfo>(list);
        }
        string key = _key.ToLower();
        List<FriendInfo> result = new List<FriendInfo>();
        foreach (FriendInfo info in list)
        {
            if (!string.IsNullOrEmpty(info.name) && info.name.ToLower().Contains(key))
            {
                result.Add(info);
            }
        }
        return result;
    }

    public int GetFriendNum(FriendListType _type)
    {
        return GetFriendList(_type).Count;
    }

    public int GetFriendOnLineNum(FriendListType _type)
    {
        int num = 0;
        foreach (FriendInfo info in GetFriendList(_type))
        {
            if (info.isOnLine)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Null when the player is not on that list.
    /// </summary>
    public FriendInfo FindFriend(FriendListType _type, long _id)
    {
        List<FriendInfo> list;
        if (!mDicFriend.TryGetValue(_type, out list))
        {
            return null;
        }
        return list.Find(a => a.id == _id);
    }

    public bool IsBlack(long _id)
    {
        return FindFriend(FriendListType.black, _id) != null;
    }

    /// <summary>
    /// True once this client sent the player a friend request (AddApplyFriend) and the player has
    /// not become a friend since.
    /// </summary>
    public bool IsFriendApplying(FriendInfo _info)
    {
        return _info != null && mHashApplying.Contains(_info.id);
    }

    #endregion

    #region local changes

    /// <summary>
    /// Notes a friend request this client just sent, before the server answers.
    /// </summary>
    public void AddApplyFriend(FriendInfo _info)
    {
        if (_info != null)
        {
            mHashApplying.Add(_info.id);
        }
    }

    /// <summary>
    /// Puts the player at the top of the contact list (as when a private chat with them starts),
    /// or moves them there if already listed.
    /// </summary>
    public void AddLocalLocalContactTeam(TeamInfo _team)
    {
        if (_team == null || _team.id == 0)
        {
            return;
        }
        List<FriendInfo> list = GetFriendList(FriendListType.contact);
        FriendInfo info = list.Find(a => a.id == _team.id);
        if (info != null)
        {
            list.Remove(info);
        }
        else
        {
            ServerFriends sf = new ServerFriends();
            sf.id = _team.id;
            sf.name = _team.name;
            sf.career = _team.career;
            sf.level = _team.level;
            sf.guildname = _team.guildName;
            sf.partnerid = _team.partnerID;
            FriendInfo known = FindAnyFriend(_team.id);
            if (known != null)
            {
                sf.friendpoint = known.friendpoint;
                sf.state = known.state;
            }
            info = new FriendInfo(sf);
        }
        list.Insert(0, info);
        OnListChange(FriendListType.contact);
    }

    /// <summary>
    /// Marks the private chat lines received so far as seen by the friend window.
    /// </summary>
    public void SetOldFriendChatCount()
    {
        mOldFriendChatCount = ChatManager.Instance.GetChatInfoList(ChatChannel.personal).Count;
    }

    #endregion

    #region requests

    /// <summary>
    /// Asks the server for the player's current data; the answer (PlayerQueryAck, friendsOperate)
    /// opens the player menu through OpenFriendsOperateWindow.
    /// </summary>
    public void SendUpdateTeamInfoNotice(OperateFrom _from, TeamInfo _team)
    {
        if (_team == null || _team.id == 0)
        {
            return;
        }
        MsgManager.Instance.SendPlayerQueryReq(_team.id, PlayerQueryType.friendsOperate, _from);
    }

    /// <summary>
    /// Opens the player menu on the answer to a query sent from the friend window.
    /// </summary>
    public void OpenFriendsOperateWindow(PlayerQueryAck _ack)
    {
        TeamInfo info = _ack.GetTeamInfo();
        UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object>() { info, OperateFrom.firend });
    }

    #endregion

    #region server data

    /// <summary>
    /// sFriends: the whole list of one type. info is "id|career,name,guildname,partnerid,level,
    /// friendpoint" entries separated by ';' ("0" or empty for none); stateinfo is "id,state"
    /// entries separated by ';' (state 0 = online, else the time the player went offline).
    /// </summary>
    public void OnFriendsAck(FriendsAck _ack)
    {
        List<ServerFriends> list = ParseFriends(_ack.info);
        ApplyStates(list, _ack.stateinfo);
        SetFriendList(_ack.friendType, list);
    }

    /// <summary>
    /// sFriendRecommend: the recommended players, in the sFriends info form; they are online.
    /// </summary>
    public void OnFriendsRecommendAck(FriendsRecommendAck _ack)
    {
        SetFriendList(FriendListType.recommend, ParseFriends(_ack.info));
    }

    /// <summary>
    /// sFriendAdd: players added to (or updated on) one list; info is "id;details;id;details".
    /// A player who became a friend leaves the request list and the sent-request set.
    /// </summary>
    public void OnFriendAddAck(FriendAddAck _ack)
    {
        List<ServerFriends> list = new List<ServerFriends>();
        foreach (ServerFriends sf in _ack.GetServerFriends())
        {
            if (sf.name != null)
            {
                list.Add(sf);
            }
        }
        ApplyStates(list, _ack.stateinfo);

        FriendListType type = _ack.friendType;
        List<FriendInfo> friends = GetFriendList(type);
        bool applyChange = false;
        foreach (ServerFriends sf in list)
        {
            FriendInfo info = friends.Find(a => a.id == sf.id);
            if (info != null)
            {
                info.UpdateServerFriends(sf);
            }
            else
            {
                friends.Add(new FriendInfo(sf));
            }
            if (type == FriendListType.friend)
            {
                mHashApplying.Remove(sf.id);
                if (RemoveFromList(FriendListType.apply, sf.id))
                {
                    applyChange = true;
                }
            }
        }
        OnListChange(type);
        if (applyChange)
        {
            OnListChange(FriendListType.apply);
        }
    }

    /// <summary>
    /// Removes the player from one list (sFriendDel, or a search result already applied to).
    /// </summary>
    public void DelFriend(FriendListType _type, long _id)
    {
        if (RemoveFromList(_type, _id))
        {
            OnListChange(_type);
        }
    }

    /// <summary>
    /// sFriendState: the player's online state, on every list that holds them.
    /// </summary>
    public void OnFriendStateAck(FriendStateAck _ack)
    {
        foreach (KeyValuePair<FriendListType, List<FriendInfo>> kv in new List<KeyValuePair<FriendListType, List<FriendInfo>>>(mDicFriend))
        {
            FriendInfo info = kv.Value.Find(a => a.id == _ack.id);
            if (info != null)
            {
                info.state = _ack.state;
                OnListChange(kv.Key);
            }
        }
    }

    /// <summary>
    /// sFriendAttribute: one value of the player (name is the field: name, level, career,
    /// guildname, partnerid, friendpoint), on every list that holds them.
    /// </summary>
    public void OnFriendAttrAck(FriendAttrAck _ack)
    {
        foreach (KeyValuePair<FriendListType, List<FriendInfo>> kv in new List<KeyValuePair<FriendListType, List<FriendInfo>>>(mDicFriend))
        {
            FriendInfo info = kv.Value.Find(a => a.id == _ack.id);
            if (info == null)
            {
                continue;
            }
            switch (_ack.name)
            {
                case "name":
                    info.teamInfo.name = _ack.value;
                    break;
                case "level":
                    info.teamInfo.level = int.Parse(_ack.value);
                    break;
                case "career":
                    info.teamInfo.SetCareer(int.Parse(_ack.value));
                    break;
                case "guildname":
                    info.teamInfo.guildName = _ack.value == "0" ? string.Empty : _ack.value;
                    break;
                case "partnerid":
                    info.teamInfo.partnerID = int.Parse(_ack.value);
                    info.teamInfo.masterPartner = PartnerInfo.NewPartnerInfo(info.teamInfo.partnerID, info.teamInfo, 0);
                    break;
                case "friendpoint":
                    info.friendpoint = int.Parse(_ack.value);
                    break;
                case "state":
                    info.state = long.Parse(_ack.value);
                    break;
                default:
                    continue;
            }
            OnListChange(kv.Key);
        }
    }

    #endregion

    private void SetFriendList(FriendListType _type, List<ServerFriends> _list)
    {
        List<FriendInfo> old = GetFriendList(_type);
        List<FriendInfo> list = new List<FriendInfo>();
        foreach (ServerFriends sf in _list)
        {
            // Entries already known keep their FriendInfo, so a window's selection stays valid.
            FriendInfo info = old.Find(a => a.id == sf.id);
            if (info != null)
            {
                info.UpdateServerFriends(sf);
            }
            else
            {
                info = new FriendInfo(sf);
            }
            list.Add(info);
            if (_type == FriendListType.friend)
            {
                mHashApplying.Remove(sf.id);
            }
        }
        mDicFriend[_type] = list;
        OnListChange(_type);
    }

    private bool RemoveFromList(FriendListType _type, long _id)
    {
        List<FriendInfo> list;
        if (!mDicFriend.TryGetValue(_type, out list))
        {
            return false;
        }
        return list.RemoveAll(a => a.id == _id) > 0;
    }

    private FriendInfo FindAnyFriend(long _id)
    {
        foreach (List<FriendInfo> list in mDicFriend.Values)
        {
            FriendInfo info = list.Find(a => a.id == _id);
            if (info != null)
            {
                return info;
            }
        }
        return null;
    }

    private void OnListChange(FriendListType _type)
    {
        if (actionFriendListChange != null)
        {
            actionFriendListChange(_type, GetFriendList(_type));
        }
        if (_type == FriendListType.apply && actionUpdateMenuFrendsTip != null)
        {
            actionUpdateMenuFrendsTip();
        }
    }

    /// <summary>
    /// Entries with too few fields or an empty name are skipped.
    /// </summary>
    private static List<ServerFriends> ParseFriends(string _info)
    {
        List<ServerFriends> list = new List<ServerFriends>();
        if (string.IsNullOrEmpty(_info) || _info == "0")
        {
            return list;
        }
        string[] entries = _info.Split(sEntrySplit, StringSplitOptions.RemoveEmptyEntries);
        foreach (string entry in entries)
        {
            string[] pair = entry.Split(sIdSplit, 2);
            if (pair.Length < 2)
            {
                continue;
            }
            ServerFriends sf = new ServerFriends(pair[0], pair[1]);
            if (sf.name != null)
            {
                list.Add(sf);
            }
        }
        return list;
    }

    private static void ApplyStates(List<ServerFriends> _list, string _stateinfo)
    {
        if (string.IsNullOrEmpty(_stateinfo) || _stateinfo == "0")
        {
            return;
        }
        string[] entries = _stateinfo.Split(sEntrySplit, StringSplitOptions.RemoveEmptyEntries);
        foreach (string entry in entries)
        {
            if (entry.IndexOf(',') < 0)
            {
                continue;
            }
            ServerFriendsState st = new ServerFriendsState(entry);
            ServerFriends sf = _list.Find(a => a.id == st.id);
            if (sf != null)
            {
                sf.state = st.state;
            }
        }
    }
}
