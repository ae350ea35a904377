using System;
using System.Collections.Generic;
using DraviLix;

public class TreasureManager : IGameData
{
    public static TreasureManager Instance;
    private int likeCount =0;
    private int inviteCount= 0;
    private int treasureBox;
    private int treasureBoxState;
    private int treasureCurHelpNum ;
    public Action actionLikeCount;
    public Action actionLikeGetGiftList;
    public Action actionInviteGetGiftList;
    public Action actionFriendsList;
    public Action actionTressureFriendsList;
    public Action actionTressureBox;
    public Action actionTressureTownWindow;
    public List<string> selectList = new List<string>();

    List<int> likeGetList = new List<int>();
    List<int> inviteGetList = new List<int>();
    List<FBFriendsItemInfo> FBFriendsInfoListForFriends = new List<FBFriendsItemInfo>();
    List<FBFriendsItemInfo> FBFriendInfoListForTareasure = new List<FBFriendsItemInfo>();


    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
    }


    /// <summary>
    /// Toggles membership: an id already in selectList is removed and any other id is appended, so
    /// calling twice with the same id leaves the list as it was, and an id is never stored twice.
    /// </summary>
    public void AddselectList(string _id)
    {
        if (selectList.Contains(_id))
        {
            selectList.Remove(_id);
        }
        else
        {
            selectList.Add(_id);
        }
    }

    /// <summary>
    /// Builds new wrappers, each with a fresh TeamInfo, for every entry in the platform friend list
    /// whose isGame is false; server-side fields such as isHelp start at 0.
    /// </summary>
    public List<FBFriendsItemInfo> GetFaceBookFriendForNotGameForAPI()
    {
        List<FaceBookFriend> friendList = PlatformAPI.Instance.fbFriendList;
        List<FBFriendsItemInfo> result = new List<FBFriendsItemInfo>();
        for (int i = 0; i < friendList.Count; i++)
        {
            if (!friendList[i].isGame)
            {
                result.Add(new FBFriendsItemInfo(friendList[i]));
            }
        }
        return result;

    }

    /// <summary>
    /// Returns null rather than an empty list when isBinding() is false, so callers must check for
    /// null before using the result.
    /// </summary>
    public List<FBFriendsItemInfo> GetFaceBookFriendAllForAPI()
    {
        List<FaceBookFriend> friendList = PlatformAPI.Instance.fbFriendList;

        if (isBinding())
        {
            List<FBFriendsItemInfo> result = new List<FBFriendsItemInfo>();
            for (int i = 0; i < friendList.Count; i++)
            {
                result.Add(new FBFriendsItemInfo(friendList[i]));
            }
            return result;
        }
        return null;
    }

    /// <summary>
    /// Hands out the cached list itself, not a copy, so changes made by a caller show up here too.
    /// When binding is lost the cache is emptied in place and null is returned.
    /// </summary>
    public List<FBFriendsItemInfo> GetFaceBookFriendForSever()
    {
        if (isBinding())
        {
            return FBFriendsInfoListForFriends;
        }
        FBFriendsInfoListForFriends.Clear();
        return null;
    }

    /// <summary>
    /// Unlike the friends getter, this does not check binding and never returns null here; before
    /// any server reply it is the empty list from the field initialiser.
    /// </summary>
    public List<FBFriendsItemInfo> GetFaceBookTreasureFriendsForSever()
    {
        return FBFriendInfoListForTareasure;
    }


    public int GetLikeCount()
    {
        return likeCount;
    }

    public bool ISGetThisLikeGift(int _id)
    {
        return likeGetList.Contains(_id);
    }

    public bool ISGetThisInviteGift(int _id)
    {
        return inviteGetList.Contains(_id);
    }

    public int GetCurrentTreasureBoxId()
    {
        return treasureBox;
    }
    public int GetCurrentTreasureBoxState()
    {
        return treasureBoxState;
    }
    public int GetCurrentTreasureBoxHelpNum()
    {
        return  treasureCurHelpNum;
    }

    public int GetInviteCount()
    {
        return inviteCount;
    }

    public List<PreciousAwardData> GetPreciousAwardData()
    {
        List<PreciousAwardData> result = LoaderManager.Instance.GetAllConfigData<PreciousAwardData>();
        return result;
    }

    /// <summary>
    /// Takes all like-award config entries and drops those whose id is in likeGetList, leaving only
    /// the rewards not yet claimed.
    /// </summary>
    public List<LikeAwardData> GetLikeAwardData()
    {
        List<LikeAwardData> result = LoaderManager.Instance.GetAllConfigData<LikeAwardData>();
        result.RemoveAll((a) => { return likeGetList.Contains(a.id); });
        return result;
    }

    public List<InviteAwardData> GetInviteAwardData()
    {
        List<InviteAwardData> result = LoaderManager.Instance.GetAllConfigData<InviteAwardData>();
        result.RemoveAll((a) => { return inviteGetList.Contains(a.id); });
        return result;

    }

    /// <summary>
    /// Shows the tip when the box state equals 2 or when at least one treasure friend has isHelp
    /// above zero. The loop stops at the first such friend.
    /// </summary>
    public bool hasTreasureTip()
    {
        bool help = false;
        foreach (FBFriendsItemInfo item in FBFriendInfoListForTareasure)
        {
            if (item.isHelp>0)
            {
                help = true;
                break;
            }
        }
        return treasureBoxState == 2 || help;
    }

    /// <summary>
    /// Works only on unclaimed entries. For example, with likeCount 5 and unclaimed entries
    /// requiring 3 and 10, the first entry already returns true.
    /// </summary>
    public bool hasLikeTip()
    {
        List<LikeAwardData> result = GetLikeAwardData();
        for (int i = 0; i < result.Count; i++)
        {
            LikeAwardData t = result[i];
            if (likeCount >= t.requireNum && !likeGetList.Contains(t.id))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Entries are checked in config order. The first entry with typeID 1 ends the loop and returns
    /// the binding result, so entries after it are never checked against inviteCount. Entries
    /// before it can still return true on count.
    /// </summary>
    public bool hasInviteTip()
    {
        List<InviteAwardData> result = GetInviteAwardData();
        for (int i = 0; i < result.Count; i++)
        {
            InviteAwardData t = result[i];
            // Entries of type 1 depend only on the Facebook account being bound and a token being
            // present, not on inviteCount.
            if (t.typeID == 1)
            {
                return !string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount) && !string.IsNullOrEmpty(PlatformAPI.Instance.getFacebookToken());
            }
            else
            {
                if (inviteCount >= t.requireNum && !inviteGetList.Contains(t.id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool hasTownInIconTip()
    {
        return hasTreasureTip() || hasLikeTip() || hasInviteTip();
    }

    /// <summary>
    /// Both an account binding and a current token are needed. isFaceBookEnter and isBingDingFB
    /// below each test only one of the two.
    /// </summary>
    public bool isBinding()
    {
        bool binding = !string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount) && !string.IsNullOrEmpty(PlatformAPI.Instance.getFacebookToken());
        return binding;
    }

    public bool isFaceBookEnter()
    {
        return !string.IsNullOrEmpty(PlatformAPI.Instance.getFacebookToken());
    }

    public bool isBingDingFB()
    {
        return !string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount);
    }


    public void SendFBLikeQuery()
    {
        // An empty or null token is replaced with "0", so the like query is still sent when there
        // is no Facebook login.
        string fbToken = PlatformAPI.Instance.getFacebookToken();
        if (string.IsNullOrEmpty(fbToken))
        {
            fbToken = "0";
        }
        FBLikeQueryReq request = new FBLikeQueryReq();
        request.access_token = fbToken;
        NetworkManager.Instance.SendMsgToServer(request);
    }

    public void SendFBLikeAward(int _getId)
    {
        FBLikeAwardReq tempReq = new FBLikeAwardReq();
        tempReq.awardId = _getId;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    /// <summary>
    /// Without a token nothing is sent, so FBFriendsInfoListForFriends keeps its last value.
    /// </summary>
    public void SendFBFriendsQuery()
    {
        string fbToken = PlatformAPI.Instance.getFacebookToken();
        if (!string.IsNullOrEmpty(fbToken))
        {
            FBFriendsQueryReq request = new FBFriendsQueryReq();
            request.access_token = fbToken;
            NetworkManager.Instance.SendMsgToServer(request);
        }
    }

    public void SendFBPreciousQuery()
    {
        string fbToken = PlatformAPI.Instance.getFacebookToken();
        if (string.IsNullOrEmpty(fbToken))
        {
            fbToken = "0";
        }
        FBPreciousQueryReq tempReq = new FBPreciousQueryReq();
        tempReq.access_token = fbToken;
        // The server gets the binding state as 1 or 0; the same encoding is used by the award and
        // invite requests below.
        tempReq.isBinding = isBinding() ? 1 : 0;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    public void SendFBPreciousAward()
    {
        FBPreciousAwardReq tempReq = new FBPreciousAwardReq();
        tempReq.isBinding = isBinding() ? 1 : 0;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    public void SendFBPreciousHelp(FBFriendsItemInfo _info)
    {
        FBPreciousHelpReq tempReq = new FBPreciousHelpReq();
        // The two ids sent here are the pair SetHelpState later matches against when the reply
        // arrives.
        tempReq.FBId = _info.faceBookFriend.id;
        tempReq.friendGameId = _info.teamInfo.id;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    public void SendFBInviteQuery()
    {
        FBInviteQueryReq tempReq = new FBInviteQueryReq();
        tempReq.isBinding = isBinding() ? 1 : 0;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    public void SendFBInviteAward(int _id)
    {
        FBInviteAwardReq tempReq = new FBInviteAwardReq();
        tempReq.isBinding = isBinding() ? 1 : 0;
        tempReq.awardId = _id;
        NetworkManager.Instance.SendMsgToServer(tempReq);
    }

    /// <summary>
    /// Sends four queries in a fixed order. The friends query is not part of it, and
    /// SendFBInvitedBy sends nothing unless binding holds.
    /// </summary>
    public void SendAllQuery()
    {
        SendFBPreciousQuery();
        SendFBInviteQuery();
        SendFBLikeQuery();
        SendFBInvitedBy();
    }

    public void SendFBInvitedBy()
    {
        if (isBinding())
        {
            FBInvitedByReq tempReq = new FBInvitedByReq();
            tempReq.token = PlatformAPI.Instance.getFacebookToken();
            NetworkManager.Instance.SendMsgToServer(tempReq);
        }
    }

    /// <summary>
    /// Does nothing when not bound or when the type is neither gift nor help. When isMore is true
    /// an empty list is passed instead of selectList.
    /// </summary>
    public void SendFBSelectToAPI(SelectFBFriendsWindow.FBFriendsSelectType _type, bool isMore)
    {
        if (isBinding())
        {
            // An empty string is passed as the second argument of GetLanguage for both text ids.
            string flag = string.Empty;
            if (_type == SelectFBFriendsWindow.FBFriendsSelectType.gift)
            {
                PlatformAPI.Instance.SendInviteRequest(LanguageManager.Instance.GetLanguage(10730, flag), isMore ? new List<string>() : selectList);
            }
            else if (_type == SelectFBFriendsWindow.FBFriendsSelectType.help)
            {
                PlatformAPI.Instance.SendGameRequest(LanguageManager.Instance.GetLanguage(10728, flag), isMore ? new List<string>() : selectList);
            }
        }
    }

    /// <summary>
    /// The previous claimed list is cleared before parsing. RemoveEmptyEntries means an empty mark
    /// yields an empty list. int.Parse throws on a non-numeric piece, leaving the list part-filled
    /// and firing no callbacks.
    /// </summary>
    public void SetLikeGetList(FBLikeQueryAck _msg)
    {
        likeGetList.Clear();
        string[] temp = _msg.getMark.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < temp.Length; i++)
        {
            likeGetList.Add(int.Parse(temp[i]));
        }
        // Each callback is null-checked because windows may not be subscribed; the town window is
        // also told so its tip state can be refreshed.
        if (actionLikeGetGiftList != null)
        {
            actionLikeGetGiftList();
        }
        if (actionTressureTownWindow != null)
        {
            actionTressureTownWindow();
        }

    }

    public void SetLikeCount(FBLikeCountAck _msg)
    {
        likeCount = _msg.likeCount;
        if (actionLikeCount != null)
        {
            actionLikeCount();
        }
    }

    /// <summary>
    /// A friendsJson of "0" leaves the cached list and listeners untouched. Any other value
    /// replaces the list reference, so lists handed out earlier keep the old data.
    /// </summary>
    public void SetFBFriendsForSever(FBFriendsAck _msg)
    {
        if (_msg.friendsJson == "0")
        {
            return;
        }
        FBFriendsInfoListForFriends = SetFBFriends(_msg.friendsJson);

        if (actionFriendsList != null)
        {
            actionFriendsList();
        }
    }

    /// <summary>
    /// Same "0" rule as above, applied to the treasure friend list that hasTreasureTip and
    /// SetHelpState read.
    /// </summary>
    public void SetFBTreasureFriendsForSever(FBFriendsPreciousAck _msg)
    {
        if (_msg.friendsJson == "0")
        {
            return;
        }
        FBFriendInfoListForTareasure = SetFBFriends(_msg.friendsJson);
        if (actionTressureFriendsList != null)
        {
            actionTressureFriendsList();
        }
    }


    /// <summary>
    /// All three box values are stored before the callbacks run, so listeners reading the getters
    /// see a consistent state.
    /// </summary>
    public void SetTreasureCurrentInfo(FBPreciousAck _msg)
    {
        treasureBox = _msg.boxId;
        treasureBoxState = _msg.boxType;
        treasureCurHelpNum = _msg.curHelpNum;
        if (actionTressureBox != null)
        {
            actionTressureBox();
        }
        if (actionTressureTownWindow != null)
        {
            actionTressureTownWindow();
        }
    }

    public void SetHelpState(FBPreciousHelpAck _msg)
    {
        // A friend matches only when both the Facebook id and the game id agree. Clearing isHelp
        // can switch hasTreasureTip off.
        FBFriendsItemInfo tempInfo = FBFriendInfoListForTareasure.Find((a) => { return a.faceBookFriend.id.Equals(_msg.FBId) && a.teamInfo.id == _msg.friendGameId; });
        if (tempInfo != null)
        {
            tempInfo.isHelp = 0;
        }

        // The callbacks and the notice run even when no matching friend was found.
        if (actionTressureFriendsList != null)
        {
            actionTressureFriendsList();
        }


        if (actionTressureTownWindow != null)
        {
            actionTressureTownWindow();
        }

        GameNotice.ShowNotice(772);

    }

    /// <summary>
    /// inviteCount and the claimed invite list are both replaced from the reply; the split and
    /// parse follow the same rules as SetLikeGetList.
    /// </summary>
    public void SetInviteGetGiftList(FBInviteQueryAck _msg)
    {
        inviteCount = _msg.inviteNum;
        inviteGetList.Clear();
        string[] temp = _msg.inviteMark.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < temp.Length; i++)
        {
            inviteGetList.Add(int.Parse(temp[i]));
        }
        if (actionInviteGetGiftList != null)
        {
            actionInviteGetGiftList();
        }
        if (actionTressureTownWindow != null)
        {
            actionTressureTownWindow();
        }
    }

    /// <summary>
    /// No state changes here, so inviteGetList only changes when an invite query reply goes through
    /// SetInviteGetGiftList.
    /// </summary>
    public void SetInviteGetAwardOK(FBInviteAwardAck _msg)
    {
        if (actionInviteGetGiftList != null)
        {
            actionInviteGetGiftList();
        }
    }


    /// <summary>
    /// The JSON must decode to an array of objects, or the casts throw. The eight keys read first
    /// must all be present: a missing key gives null from the Hashtable, and ToString on it throws.
    /// </summary>
    List<FBFriendsItemInfo> SetFBFriends(string friendsInfo)
    {
        List<FBFriendsItemInfo> result = new List<FBFriendsItemInfo>();
        System.Collections.ArrayList jsonArray = (System.Collections.ArrayList)XUPorterJSON.MiniJSON.jsonDecode(friendsInfo);
        for (int i = 0; i < jsonArray.Count; i++)
        {

            System.Collections.Hashtable fbFriend = (System.Collections.Hashtable)jsonArray[i];
            string FbId = fbFriend["FbId"].ToString();
            string FbName = fbFriend["FbName"].ToString();
            string FbPicture = fbFriend["FbPicture"].ToString();
            string ProfileId = fbFriend["ProfileId"].ToString();
            string ServerID = fbFriend["ServerID"].ToString();
            string Level = fbFriend["Level"].ToString();
            string Career = fbFriend["Career"].ToString();
            string ID = fbFriend["ID"].ToString();

            // Online and Request are optional; when absent, isOnLine keeps whatever TeamInfo sets
            // and isHelp stays 0.
            string Online = string.Empty;
            string Request = string.Empty;
            if (fbFriend.ContainsKey("Online"))
            {
                Online =   fbFriend["Online"].ToString();
            }

            if (fbFriend.ContainsKey("Request"))
            {
                Request =   fbFriend["Request"].ToString();
            }

            FBFriendsItemInfo tempInfo = new FBFriendsItemInfo(new FaceBookFriend());
            if (tempInfo != null)
            {
                tempInfo.faceBookFriend.id = FbId;
                tempInfo.faceBookFriend.name = FbName;
                tempInfo.faceBookFriend.picUrl = FbPicture;
                // int.Parse and long.Parse throw on non-numeric text, so one bad entry aborts the
                // whole list and the caller keeps its previous cache. ID is parsed as long to fit
                // the game id.
                tempInfo.profileId = int.Parse(ProfileId);
                tempInfo.severId = int.Parse(ServerID);
                tempInfo.teamInfo.level = int.Parse(Level);
                tempInfo.teamInfo.SetCareer(int.Parse(Career));
                tempInfo.teamInfo.id = long.Parse(ID);
                if (!string.IsNullOrEmpty(Online))
                {
                    tempInfo.teamInfo.isOnLine = int.Parse(Online);
                }
                if (!string.IsNullOrEmpty(Request))
                {
                    // The Request value becomes isHelp; any value above zero counts toward
                    // hasTreasureTip.
                    tempInfo.isHelp = int.Parse(Request);
                }
                result.Add(tempInfo);
            }

        }
        return result;
    }





}

/// <summary>
/// Pairs a platform friend record with the game-side team data and server fields filled in by
/// TreasureManager.
/// </summary>
public class FBFriendsItemInfo
{
    public FaceBookFriend faceBookFriend;
    public TeamInfo teamInfo;


    public int profileId = 0;
    public int severId = 0;

    public int isHelp = 0;

    /// <summary>
    /// Looked up in PlatformAPI.Instance.serverList on every read; returns null when no server has
    /// a matching id.
    /// </summary>
    public string severName
    {
        get
        {
            ServerItemInfo tempInfo = PlatformAPI.Instance.serverList.Find((a) => { return a.serverid == severId; });
            if (tempInfo != null)
            {
                return tempInfo.name;
            }
            return null;
        }
    }

    public UnityEngine.Texture friendsTex;


    /// <summary>
    /// The given friend is kept by reference and teamInfo always starts as a new TeamInfo, so it is
    /// never null after construction.
    /// </summary>
    public FBFriendsItemInfo(FaceBookFriend _friends)
    {
        teamInfo = new TeamInfo();
        faceBookFriend = _friends;
    }


}
