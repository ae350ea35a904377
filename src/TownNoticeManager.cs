/*
 * Routes in-town notifications from server acks and local events to the UI, mostly through the
 * public Action fields. Acks that have a handler registered in Init are parked in a list, one per
 * concrete type, until ShowTownNotice runs their handlers; the combat flag and the pause flag
 * decide which of them may run. Award, combat and survival notices wait in queues, announcements
 * wait in a sorted list, and each Show call shows at most one entry. Quick-use and bag-add entries
 * notify listeners at once unless notices are paused, and PauseShowNotice(false) offers them
 * again. Init must run first, since it sets Instance and fills the handler table.
 */
using System;
using System.Collections.Generic;
using Message;
using DraviLix;
using UnityEngine;

/// <summary>
/// Instance is assigned in Init, not in the constructor, so it stays null until Init has run.
/// </summary>
public class TownNoticeManager : IGameData
{
    public static TownNoticeManager Instance;

    /// <summary>
    /// One entry of the handler table filled by RegisterMsgHandler and keyed by the exact ack type.
    /// ShowTownNotice reads its two flags to decide whether a parked ack may be handled now.
    /// </summary>
    private class NoticeType
    {
        public Action<SCNetMsgBaseAck> callback;
        /// <summary>
        /// When true, the handler may run while ShowTownNotice is called with _incombat set; when
        /// false, the ack waits until it is called outside combat.
        /// </summary>
        public bool inCombat;
        /// <summary>
        /// When true, the ack is held while mbPauseNotice is set. In Init only PetTimesAck is
        /// registered this way.
        /// </summary>
        public bool pauseNotice;
        public NoticeType(Action<SCNetMsgBaseAck> _callback, bool _incombat, bool _pauseNotice)
        {
            callback = _callback;
            inCombat = _incombat;
            pauseNotice = _pauseNotice;
        }
    };
    // 注册的
    private Dictionary<Type, NoticeType> mDicNoticeCallBack = new Dictionary<Type, NoticeType>();

    public Action actionAwardNotice;
    /// <summary>
    /// Fired by AddTownNotice after every add or replace, and by PauseShowNotice when notices are
    /// resumed.
    /// </summary>
    public Action actionTownNoticeUpdate;
    public Action<TipsQueryType,BagObjectInfo> actionShowItemTips;
    public Action<int,Vector3> actionFreeClick;
    public Action<long> actionCancelRingTask;
    public Action actionAnnounceNotice;
    public Action actionShowAnnounveProview;

    public Action actionShowAnnounveSend;
    public Action actionCommentShow;
    public Action actionRefreshMenuProFlag;
    public Action<QuickNoticeData> actionQuickUse;
    public Action<BagItemAddData> actionBagItemAdd;
    public Action<int, int> actionNpcTalkNext;
    public Action<int, long> actionGrabPetResult;

    /// <summary>
    /// Only written through SetmKindIsClose here; nothing in this class reads it.
    /// </summary>
    public bool mKindIsClose = true;                   //邀请停止收取队伍信息事件
    public bool commentIsOpen = false;
    /// <summary>
    /// OnPetTimesAck sets this to true. While it is true, an OpenCommentAck whose type is not 1
    /// does not open the comment window.
    /// </summary>
    public bool commentOpenType = false;   //能否再点评打开, 当时为true的时候,不能再次弹出点评  
   

    /// <summary>
    /// Five-ring accept entries, newest first. OnFiveRingTaskAcceptAck fills it and
    /// ShowFiveRingAcceptList takes entries from the front.
    /// </summary>
    public List<TeamInfo> mTeamInfoList = new List<TeamInfo>() ;
    /// <summary>
    /// A buffered notice: a notice id plus optional parameters. paramList == null selects the plain
    /// ShowNotice path in the Show methods, and a non-empty info selects ShowNoticeExcludeSystem.
    /// </summary>
    private class NoticeNode
    {
        public int id;
        public List<string> paramList;  // 参数
        public string info;
        public string originParam;      // 原样存一份参数
    };

    /// <summary>
    /// A parked ack in mListAck. msg is replaced in place when a newer ack of the same type
    /// arrives.
    /// </summary>
    protected class TownNoticeNode
    {
        public Type type;
        public SCNetMsgBaseAck msg;
        public TownNoticeNode(Type _type, SCNetMsgBaseAck _msg)
        {
            type = _type;
            msg = _msg;
        }
    };

    /// <summary>
    /// FIFO of award notices, drained one per ShowAwardNotice. AddAwardNotice trims it to
    /// GameUtils.maxNoticeNum.
    /// </summary>
    private Queue<NoticeNode> mQuNotice = new Queue<NoticeNode>();        //奖励
    /// <summary>
    /// FIFO filled by AddCombatNotice and drained by ShowCombatNotice, with no size limit.
    /// </summary>
    private Queue<NoticeNode> mCombatNotice = new Queue<NoticeNode>();

    /// <summary>
    /// FIFO with no size limit, filled by AddSurvivalNotice and drained one per ShowSurvivalNotice.
    /// </summary>
    private Queue<NoticeNode> mQuSurvivalNoticeNode = new Queue<NoticeNode>();  //生存闯关

    // 不能显示的协议类型
    private List<TownNoticeNode> mListAck = new List<TownNoticeNode>();

    // 神圣公告
    public List<AnnuonceNotice> mListAnnounceSystem = new List<AnnuonceNotice>();  //神圣公告通知

    public bool mAnnounceState = true;   //是否显示公告(实际按上一条公告实现)
    public bool mSurvivalState = true;   //是否显示生存提示  
    /// <summary>
    /// Static, so it is shared by all instances and never reset here. Each OnOpenCommentLater call
    /// raises it, which makes the next wait longer.
    /// </summary>
    protected static int lateCount = 0;

    public int curLevel { get { return mCurLevel; } }

    private int mCurLevel = 0;

    public float curExpRate { get { return mCurExpRate; } }

    private float mCurExpRate;
    /// <summary>
    /// Menu types queued through SetShowMenuEffect; duplicates are kept.
    /// </summary>
    private List<MasterMenuType> mListMenuEffect = new List<MasterMenuType>();
    public static CommentOpenType openType;

    /// <summary>
    /// The enum values match the raw OpenCommentAck.type, so the cast in OnOpenCommentAck maps 1 to
    /// upStarOpen.
    /// </summary>
    public enum CommentOpenType
    {
        none = -1,
        petOpen = 0,
        upStarOpen,
    }
    public TownNoticeManager()
    {

    }
    /// <summary>
    /// Registers the handlers ShowTownNotice dispatches to. Acks of any other type can be parked
    /// with AddTownNotice but are never handled.
    /// </summary>
    public void Init()
    {
        Instance = this;

        // The four team prompts, TeamTaskQueryAck and PlayerQueryAck pass true, so they can pop up
        // during combat. Most other registrations take the default false and wait for a non-combat
        // ShowTownNotice.
        RegisterMsgHandler<TeamCallBackAck>(OnTeamCallBackRefresh, true);
        RegisterMsgHandler<TeamChargeLeadAck>(OnTeamChargeLeadRefresh, true);
        RegisterMsgHandler<TeamInviteAck>(OnTeamInviteRefresh, true);
        RegisterMsgHandler<TeamApplyAck>(OnTeamApplyRefresh, true);

        RegisterMsgHandler<TeamTaskQueryAck>(OnTeamTaskQueryAck, true);
        RegisterMsgHandler<PvpMatchStartAck>(OnPvpMatchStartAck, false);
        RegisterMsgHandler<PvpActivityStartAck>(OnPvpActivityStartAck, false);

        RegisterMsgHandler<PlayerQueryAck>(OnPlayerQueryAck, true);

        RegisterMsgHandler<TriggerHeroghostAck>(OnTriggerHeroghostAck);
        RegisterMsgHandler<FiveRingTaskInviteAck>(OnFiveRingTaskInviteAck);
        RegisterMsgHandler<FiveRingTaskAcceptAck>(OnFiveRingTaskAcceptAck);
        RegisterMsgHandler<FiveRingTaskDoneAck>(OnFiveRingTaskDoneAck);

        RegisterMsgHandler<CrossActivityAck>(OnCrossActivityAck);
        RegisterMsgHandler<EnterTowerVoteAck>(OnEnterTowerVoteAck);
        RegisterMsgHandler<ComfirmCrossServAck>(OnComfirmCrossServAck);
        RegisterMsgHandler<CrossKingFightAwardAck>(OnCrossKingFightAwardAck);

        RegisterMsgHandler<CrossActivityEndAck>(OnCrossActivityEndAck);
        // The only registration with pauseNotice true, so a pet result is held while
        // PauseShowNotice(true) is in effect.
        RegisterMsgHandler<PetTimesAck>(OnPetTimesAck, false, true);

        RegisterMsgHandler<OpenCommentAck>(OnOpenCommentAck);

        RegisterMsgHandler<PickBoxPlayerAck>(OnPickBoxPlayerAck);
        RegisterMsgHandler<AwardCircleTaskAck>(OnAwardCircleTaskAck);
        RegisterMsgHandler<SealedToBoxAck>(OnSealedToBoxAck);
    }

    /// <summary>
    /// T is used only for typeof(T). Registering the same type again overwrites the earlier entry
    /// instead of adding a second handler.
    /// </summary>
    protected void RegisterMsgHandler<T>(Action<SCNetMsgBaseAck> _callback,bool _incombat = false,bool _pauseNotice = false) where T : SCNetMsgBaseAck, new()
    {
        mDicNoticeCallBack[typeof(T)] = new NoticeType(_callback,_incombat,_pauseNotice);
    }

    public void Clear()
    {

    }

    /// <summary>
    /// Comparison for List.Sort over announcements, ascending by the priority of their
    /// GameNoticeData, so lower values move to the front. For example, priorities 5, 1, 3 sort to
    /// 1, 3, 5. Entries with equal priority compare as 0.
    /// </summary>
    private int CommonSortCompare(AnnuonceNotice _a , AnnuonceNotice _b)
    {
        GameNoticeData a = _a.mGameNoticeData;
        GameNoticeData b = _b.mGameNoticeData;

        int priorityA = a.priority;
        int priorityB = b.priority;

        if (priorityA != priorityB)
        {
            // List.Sort is not stable, so announcements with equal priority may not keep their
            // order of arrival.
            return priorityA.CompareTo(priorityB);
        }

        return priorityB.CompareTo(priorityA);

    }

    public void FireFreeClik(int _type, Vector3 _pos)
    {
        if (actionFreeClick != null)
        {
            actionFreeClick(_type, _pos);
        }
    }

    /// <summary>
    /// Keeps at most one pending ack per concrete type. A newer ack of a type already parked
    /// overwrites the old message at the same position, so its place in the dispatch order is kept.
    /// </summary>
    public void AddTownNotice(SCNetMsgBaseAck _msg)
    {
        bool has = false;
        Type type = _msg.GetType();
        for (int i = 0; i < mListAck.Count; i++)
        {
            if (mListAck[i].type == type)
            {
                mListAck[i].msg = _msg;
                has = true;
                break;
            }
        }
        if (!has)
        {
            mListAck.Add(new TownNoticeNode(type, _msg));
        }

        if (actionTownNoticeUpdate != null)
        {
            actionTownNoticeUpdate();
        }
    }


    /// <summary>
    /// Matches only the exact runtime type, not base types. Returns the first match, or null when
    /// nothing of that type is parked.
    /// </summary>
    protected SCNetMsgBaseAck GetTownNotice(Type _type)
    {
        for (int i = 0; i < mListAck.Count; i++)
        {
            if (mListAck[i].type == _type)
            {
                return mListAck[i].msg;
            }
        }

        return null;
    }

    public bool RemoveTownNotice(Type _type)
    {
        return mListAck.RemoveAll(a => a.type == _type) > 0;
    }

    /// <summary>
    /// Drops a parked invite or accept only when its id equals _id; an ack with another id stays.
    /// The listener is told about the cancel whether or not anything was removed.
    /// </summary>
    public void CancelTaskRingNotice(long _id)
    {
        SCNetMsgBaseAck msg = GetTownNotice(typeof(FiveRingTaskInviteAck));
        if (msg != null)
        {
            // The cast cannot fail because AddTownNotice keys each node by the message's own
            // runtime type.
            FiveRingTaskInviteAck taskInviteAck = (FiveRingTaskInviteAck)msg;
            if (taskInviteAck.id == _id)
            {
                RemoveTownNotice(typeof(FiveRingTaskInviteAck));
            }
        }
        msg = GetTownNotice(typeof(FiveRingTaskAcceptAck));
        if (msg != null)
        {
            FiveRingTaskAcceptAck taskAcceptAck = (FiveRingTaskAcceptAck)msg;
            if (taskAcceptAck.id == _id)
            {
                RemoveTownNotice(typeof(FiveRingTaskAcceptAck));
            }
        }
        if (actionCancelRingTask != null)
        {
            actionCancelRingTask(_id);
        }
    }

    public void ShowTownNotice(bool _incombat)
    {
        // The index moves forward only when an entry is kept. After RemoveAt(i), the next entry
        // has shifted into slot i.
        for (int i = 0; i < mListAck.Count;)
        {
            NoticeType type;
            // An ack type with no handler stays parked until RemoveTownNotice removes it or a
            // newer ack of the same type replaces it.
            if (mDicNoticeCallBack.TryGetValue(mListAck[i].type, out type))
            {
                if (type.callback != null)
                {
                    // Example: during combat (_incombat true) a TeamInviteAck (inCombat true) is
                    // handled, while a PvpMatchStartAck (inCombat false) stays for a later call
                    // outside combat.
                    if (type.inCombat || !_incombat)
                    {
                        // Held only when the handler asked for pausing and PauseShowNotice(true)
                        // is in effect.
                        if (!type.pauseNotice || !mbPauseNotice)
                        {
                            type.callback(mListAck[i].msg);
                            // Removed after the callback returns, so a handled ack is shown only
                            // once.
                            mListAck.RemoveAt(i);
                            continue;
                        }
                    }
                }
                ++i;
            }
            else
            {
                ++i;
            }
        }
    }

    private void OnTeamCallBackRefresh(SCNetMsgBaseAck _ack)
    {
        TeamCallBackAck _netAck = (TeamCallBackAck)_ack;

        // Notice 182 takes two delegates. The first sets this player's team status to inteam; the
        // second sends the agree-to-call-back request. The sender's name fills the text.
        GameNotice.ShowNotice(182, delegate(object a) {
            MsgManager.Instance.SendTeamSetStatusReq(MyTeamInfo.Instance.id, TeamStateType.inteam);
        }, delegate(object a) {
            MsgManager.Instance.SendTeamAgreeCallBackReq();
        }, null, _netAck.name);
    }

    private void OnTeamChargeLeadRefresh(SCNetMsgBaseAck _ack)
    {
        TeamChargeLeadAck msg = (TeamChargeLeadAck)_ack;
        // The lambdas capture msg, so the reply targets the player who offered leadership even if
        // the prompt is answered later.
        GameNotice.ShowNotice(177, delegate(object a) {
            // Accepting is sent only if the player still has a team when answering. Declining is
            // always sent.
            if (MyTeamInfo.Instance.teamid != 0)
            {
                MsgManager.Instance.SendTeamAcceptLeadReq(msg.playerid, true);
            }
        }, delegate (object a)
        {
            MsgManager.Instance.SendTeamAcceptLeadReq(msg.playerid, false);
        }, null, msg.name);
    }

    private void OnTeamInviteRefresh(SCNetMsgBaseAck _ack)
    {
        TeamInviteAck msg = (TeamInviteAck)_ack;
        GameNotice.ShowNotice(3101, delegate(object a) {
            // Replies 1 from the first delegate and 0 from the second.
            SendTeamInviteJoin(msg, 1);
        }, delegate(object a) {
            SendTeamInviteJoin(msg, 0);
        }, null, msg.name);
    }

    /// <summary>
    /// Echoes playerid, tasktype and levelstr from the invite so the server can match the reply to
    /// it.
    /// </summary>
    private static void SendTeamInviteJoin(TeamInviteAck _msg, int _state)
    {
        TeamInviteJoinReq req = new TeamInviteJoinReq();
        req.playerid = _msg.playerid;
        req.tasktype = _msg.tasktype;
        req.levelstr = _msg.levelstr;
        req.state = _state;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    private void OnTeamApplyRefresh(SCNetMsgBaseAck _ack)
    {
        TeamApplyAck msg = (TeamApplyAck)_ack;
        // Same two-delegate pattern as the invite. The applicant's name and level fill notice
        // 3102, and the reply is keyed only by playerid.
        GameNotice.ShowNotice(3102, delegate(object a) {
            SendTeamApplyJoin(msg.playerid, 1);
        }, delegate(object a) {
            SendTeamApplyJoin(msg.playerid, 0);
        }, null, msg.name, msg.level);
    }

    private static void SendTeamApplyJoin(long _playerid, int _state)
    {
        TeamApplyJoinReq req = new TeamApplyJoinReq();
        req.playerid = _playerid;
        req.state = _state;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    private void OnTeamTaskQueryAck(SCNetMsgBaseAck _ack)
    {
        TeamTaskQueryAck ack = (TeamTaskQueryAck)_ack;
        // Builds the team view from the ack before opening the join window. The target text goes
        // through GameUtils.ReplaceToSmallSpace first.
        MultiTeamInfo info = new MultiTeamInfo(ack.teamid);
        info.TaskType = ack.tasktype;
        info.LevelType = ack.leveltype;
        info.SetTeamPlayerInfo(ack.players);
        info.curTurn = ack.curturn;
        UIManager.Instance.OpenWindowByParamList<MultiTeamJionWindow>(new List<object>() { info, GameUtils.ReplaceToSmallSpace(ack.teamTarget) });
    }

    private void OnPvpMatchStartAck(SCNetMsgBaseAck _ack)
    {
        PvpMatchStartAck ack = (PvpMatchStartAck)_ack;
        // start > 0 opens the matching window for the pvp type. Zero or a negative value closes
        // it.
        if (ack.start > 0)
        {
            UIManager.Instance.OpenWindowByParam<PvpMatchingWindow>((PvpActivityType)ack.npvpType);
        }
        else
        {
            UIManager.Instance.CloseWindow<PvpMatchingWindow>();
        }
    }

    private void OnPvpActivityStartAck(SCNetMsgBaseAck _ack)
    {
    }

    private void OnPlayerQueryAck(SCNetMsgBaseAck _ack)
    {
        PlayerQueryAck ack = (PlayerQueryAck)_ack;
        // Dispatches on the query type, and for friendsOperate on where the query came from. Cases
        // with no body take no action.
        switch ((PlayerQueryType)ack.type)
        {
            case PlayerQueryType.chat:
                {
                    TeamInfo info = ack.GetTeamInfo();
                    // The player is added as a local contact before the window opens, so the
                    // contact page opened with that id can show them.
                    FriendsManager.Instance.AddLocalLocalContactTeam(info);
                    UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.friend , FriendListType.contact ,info.id });
                    break;
                }
            case PlayerQueryType.rank:
                {
                    TeamInfo info = ack.GetTeamInfo();
                    // Opened with OperateFrom.chat as its origin, the same as the
                    // OperateFrom.other case below.
                    UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object>() { info, OperateFrom.chat });

                    break;
                }
            case PlayerQueryType.friendsOperate:
                {
                    switch ((OperateFrom)ack.operateFromtype)
                    {
                        case OperateFrom.townPlayer:
                            break;
                        case OperateFrom.chat:
                            {
                                ChatManager.Instance.OpenFriendsOperateWindow(ack);
                                break;
                            }
                        case OperateFrom.firend:
                            {
                                    
                                FriendsManager.Instance.OpenFriendsOperateWindow(ack);
                                 
                                break;
                            }
                        case OperateFrom.other:
                            {
                                TeamInfo info = ack.GetTeamInfo();
                                UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object>() { info, OperateFrom.chat });
                                break;
                            }

                        case OperateFrom.guildJoinList:
                            {
                                break;
                            }
                        default:
                            break;
                    }
                    break;
                }
            case PlayerQueryType.fiveRingTaskPlayer:
                {

                    break;
                }
            default:
                break;
        }
    }

    private void OnTriggerHeroghostAck(SCNetMsgBaseAck _ack)
    {
        TriggerHeroghostAck ack = (TriggerHeroghostAck)_ack;
        // The window takes its list parameters by position: npcid, endtime, cd.
        UIManager.Instance.OpenWindowByParamList<TriggerHeroghostWindow>(new List<object>() { ack.npcid, ack.endtime, ack.cd });
    }

    private void OnFiveRingTaskInviteAck(SCNetMsgBaseAck _ack)
    {
        FiveRingTaskInviteAck ack = (FiveRingTaskInviteAck)_ack;
        TeamInfo info = new TeamInfo();
        info.id = ack.id;
        info.name = ack.name;
        info.level = ack.level;
        info.clotheID = ack.nClothes;
        info.career = ack.career;

        // The invite is shown at once in match mode. The accept below is stored instead, and shown
        // later in bematch mode.
        UIManager.Instance.OpenWindowByParamList<KindWindow>(new List<object>() { KindWindow.KindMatchType.match, info });
    }

    public void SetmKindIsClose(bool _isclose)
    {
        mKindIsClose = _isclose;
    }

    private void OnFiveRingTaskAcceptAck(SCNetMsgBaseAck _ack)
    {
        FiveRingTaskAcceptAck ack = (FiveRingTaskAcceptAck)_ack;
        TeamInfo info = new TeamInfo();
        info.id = ack.id;
        info.name = ack.name;
        info.level = ack.level;
        info.clotheID = ack.nClothes;
        info.career = ack.career;
        // Newest accepts go to the front, and the list is trimmed from the back to
        // GameUtils.maxKindNum.
        mTeamInfoList.Insert(0, info);
        // Example with a cap of 3: the list [C, B, A] receives D and becomes [D, C, B]; the oldest
        // accept is dropped.
        while (mTeamInfoList.Count > GameUtils.maxKindNum)
        {
            mTeamInfoList.RemoveAt(mTeamInfoList.Count - 1);
        }
    }

    private void OnFiveRingTaskDoneAck(SCNetMsgBaseAck _ack)
    {
        // Without a team nothing is shown.
        if (MyTeamInfo.Instance.hasTeam == false)
        {
            return;
        }
        GameNotice.ShowNotice(708, delegate(object a) {
            MultiTeamInfo multiTeamInfo = MultiTeamManager.Instance.GetMyMultiTeamInfo();
            // Takes the member at team position 1 as the leader. No friend request is sent when
            // that is the player themselves.
            long leaderID = multiTeamInfo.GetTeamByPos(1).id;
            if (leaderID == MyTeamInfo.Instance.id)
            {
                return;
            }
            FriendApplyReq req = new FriendApplyReq();
            req.id = leaderID;
            NetworkManager.Instance.SendMsgToServer<FriendApplyReq>(req);
            GameNotice.ShowNotice(54);    // 好友申请已发送
        });
    }

    /// <summary>
    /// 这个方法用于显示仙山奇缘活动 组队匹配情况
    /// </summary>
    public void ShowFiveRingAcceptList()
    {
        // Takes the newest stored accept and removes it, so repeated calls go from newest to
        // oldest until the list is empty.
        if (mTeamInfoList.Count > 0)
        {
            TeamInfo info = mTeamInfoList[0];
            mTeamInfoList.RemoveAt(0);
            UIManager.Instance.OpenWindowByParamList<KindWindow>(new List<object>() { KindWindow.KindMatchType.bematch, info});
        }
    }

    //服务器 跨服通知 (需同意登陆服务器)
    private void OnCrossActivityAck(SCNetMsgBaseAck _ack)
    {
        CrossActivityAck ack = (CrossActivityAck)_ack;
        // Picks the confirm text by activity type. The cr type returns without a prompt. An
        // unknown type logs an error and falls back to the same text as livedekaron.
        int noticeId = 0;
        switch ((ServiceMapType)ack.type)
        {
            case ServiceMapType.king:
                noticeId = 523;
                break;
            case ServiceMapType.guildfight:
                noticeId = 524;
                break;
            case ServiceMapType.livedekaron:
                noticeId = 473;
                break;
            case ServiceMapType.cr:
                return;
            default:
                Debug.LogError("type is none!");
                noticeId = 473;
                break;
        }
        // The first delegate sends CrossLoginReq type 1 and the second sends type 0.
        GameNotice.ShowNotice(noticeId, delegate(object a) {
            CrossLoginReq req = new CrossLoginReq();
            req.type = 1;
            NetworkManager.Instance.SendMsgToServer<CrossLoginReq>(req);
        }, delegate(object a) {
            CrossLoginReq req = new CrossLoginReq();
            req.type = 0;
            NetworkManager.Instance.SendMsgToServer<CrossLoginReq>(req);
        });
    }

    //服务器 跨服通知: 登塔投票确认
    private void OnEnterTowerVoteAck(SCNetMsgBaseAck _ack)
    {
        EnterTowerVoteAck ack = (EnterTowerVoteAck)_ack;
        // The raw type is cast to TeamPlayerConfirmType before it is handed to the confirm window.
        UIManager.Instance.OpenWindowByParam<ClimbTowerConfirmWindow>((TeamPlayerConfirmType)ack.type);
    }

    //服务器 跨服通知: 跨服登陆影响范围确认
    private void OnComfirmCrossServAck(SCNetMsgBaseAck _ack)
    {
        ComfirmCrossServAck ack = (ComfirmCrossServAck) _ack;
        UIManager.Instance.OpenWindowByParam<ClimbTowerConfirmWindow>(ack.type);
    }

    private void OnCrossKingFightAwardAck(SCNetMsgBaseAck _ack)
    {
        CrossKingFightAwardAck ack = (CrossKingFightAwardAck)_ack;
        // Only 1 counts as success; any other value opens the fail window.
        if (ack.success == 1)
        {
            UIManager.Instance.OpenWindowByParam<PvpCombatSuccessWindow>(ack);
        }
        else
        {
            UIManager.Instance.OpenWindowByParam<PvpCombatFailWindow>(ack);
        }
    }

    private void OnCrossActivityEndAck(SCNetMsgBaseAck _ack)
    {
        MainGame.Instance.GoBackOwnServer();
    }

    private void OnPetTimesAck(SCNetMsgBaseAck _ack)
    {
        // Registered with pauseNotice, so this runs only while notices are not paused. Setting
        // commentOpenType stops a later OpenCommentAck from opening a second popup.
        PetTimesAck ack = (PetTimesAck) _ack;

        UIManager.Instance.OpenWindowByParamList<PetGetWindow>(new List<object>() { MyTeamInfo.Instance.GetPartnerInfo(ack.id), ack.type });
        commentOpenType = true;
    }

    public void OnShowItemTips(TipsQueryType _type,BagObjectInfo _info)
    {
        // Only equip and item types open a tip window; any other item type does nothing.
        if (_info.itemType == ItemType.equip)
        {
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { _info, EquipTipsOpenType.nobtn, null });
        }
        else if (_info.itemType == ItemType.item)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _info, ItemTipsOpenType.notbag ,  true, null, true });
        }
    }

    public void OnShowPartnerTips(TipsQueryType _type, PartnerInfo _partner)
    {
        UIManager.Instance.OpenWindowByParam<PartnerTipsWindow>(_partner);
    }

    //生存闯关通知
    public void AddSurvivalNotice(TextAck _msg)
    {
        // Keeps the raw param string as originParam and splits it into paramList only when it is
        // non-empty. An empty param leaves paramList null, which selects the plain ShowNotice path
        // later.
        NoticeNode node = new NoticeNode();
        node.id = (int)_msg.id;
        node.originParam = _msg.param;
        if (!string.IsNullOrEmpty(_msg.param))
        {
            node.paramList = GameUtils.GetServerParamList(_msg.param);
        }
        mQuSurvivalNoticeNode.Enqueue(node);
    }

    public void AddAwardNotice(TextAck _msg)
    {
        NoticeNode node = new NoticeNode();
        node.id = (int) _msg.id;
        node.originParam = _msg.param;
        if (!string.IsNullOrEmpty(_msg.param))
        {
            node.paramList = GameUtils.GetServerParamList(_msg.param);
        }
        // The new node is enqueued before trimming, so when the queue is full the oldest notice is
        // dropped, not the new one. Example with a cap of 5: a sixth add drops the first.
        mQuNotice.Enqueue(node);

        while (mQuNotice.Count > GameUtils.maxNoticeNum)
        {
            mQuNotice.Dequeue();
        }

        if (actionAwardNotice != null)
        {
            actionAwardNotice();
        }
    }

    /// <summary>
    /// Called with no extra arguments, _object is an empty array, not null, so paramList becomes an
    /// empty list and the notice goes down the parameter path. Only an explicit null leaves
    /// paramList null.
    /// </summary>
    public void AddNoticeNode(int _id, params object[] _object)
    {
        NoticeNode node = new NoticeNode();
        node.id = _id;
        if (_object != null)
        {
            node.paramList = new List<string>();
            for (int i = 0; i < _object.Length; i++)
            {
                // Each argument is turned into text with ToString, so a null element throws
                // NullReferenceException.
                node.paramList.Add(_object[i].ToString());
            }
        } 
        // This path does not trim, so the queue can grow past GameUtils.maxNoticeNum until the
        // next AddAwardNotice trims it.
        mQuNotice.Enqueue(node);

        if (actionAwardNotice != null)
        {
            actionAwardNotice();
        }
    }

    public bool AnnounceListIsEmpty()
    {
        if (mListAnnounceSystem.Count > 0)
        {
            return false;
        }

        return true;
    }

    public void AddAnnounceNotice(TextAck _msg)
    {
        AnnuonceNotice node = new AnnuonceNotice();
        node.id = (int)_msg.id;
        node.originParam = _msg.param;
        if (!string.IsNullOrEmpty(_msg.param))
        {
            node.paramList = GameUtils.GetServerParamList(_msg.param);
        }
        // Appended first and then re-sorted, so the new entry ends up wherever its priority puts
        // it.
        mListAnnounceSystem.Add(node);

        // A missing config skips only the sort here; the listener is still told.
        GameNoticeData gameNoticeData = LoaderManager.Instance.GetConfigData<GameNoticeData>(_msg.id);
        if (gameNoticeData != null && gameNoticeData.broadcastType != 3)
        {
            mListAnnounceSystem.Sort(CommonSortCompare);
        }
        
        if (actionAnnounceNotice != null)
        {
            actionAnnounceNotice();
        }
    }

    /// <summary>
    /// Unlike the TextAck overload, a missing config here logs an error and returns before the
    /// listener is told, although the node has already been added.
    /// </summary>
    public void AddAnnounceNotice(int _id, string _name, string _text, ChatInfo info, float textX = 0.0f, bool insert = false)
    {
        AnnuonceNotice node = new AnnuonceNotice();
        node.id = _id;
        node.originParam = _text;
        node.name = _name;
        node.chatInfo = info;
        node.textX = textX;
        if (!string.IsNullOrEmpty(node.originParam))
        {
            node.paramList = GameUtils.GetServerParamList(node.originParam);
        }
        if (!insert)
        {
            mListAnnounceSystem.Add(node);
        }
        else
        {
            // insert=true puts the node at the front, but the sort below can still move it unless
            // the config's broadcastType is 3.
            mListAnnounceSystem.Insert(0, node);
        }
       

        GameNoticeData gameNoticeData = LoaderManager.Instance.GetConfigData<GameNoticeData>(_id);
        if (gameNoticeData == null)
        {
            Debug.LogError("can not find noticeid = " + _id);
            return;
        }

        if (gameNoticeData.broadcastType != 3)
        {
            mListAnnounceSystem.Sort(CommonSortCompare);
        }

        if (actionAnnounceNotice != null)
        {
            actionAnnounceNotice();
        }
    }

    public void ShowAnnounceProview()
    {
        if (actionShowAnnounveProview != null)
        {
            actionShowAnnounveProview();
        }
    }

    public void ShowAnnounceSend()
    {
        if (actionShowAnnounveSend != null)
        {
            actionShowAnnounveSend();
        }
    }

    public void SetAnnounceState(bool _istrue)
    {
        mAnnounceState = _istrue;
    }

    /// <summary>
    /// Shows at most one survival notice per call; an empty queue does nothing.
    /// </summary>
    public void ShowSurvivalNotice()
    {
        if (mQuSurvivalNoticeNode.Count > 0)
        {
            NoticeNode node = mQuSurvivalNoticeNode.Dequeue();
            if (node.paramList == null)
            {
                if (string.IsNullOrEmpty(node.info))
                {
                    GameNotice.ShowNotice(node.id);
                }
                else
                {
                    GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
                }
            }
            else
            {
                // Only a notice with exactly two parameters is reformatted, and only when its
                // second parameter is "3", "5" or "10".
                if (node.paramList.Count == 2)
                {
                    // Builds a count-to-id map from the shutdown setting: items are split by
                    // WinUtils.defineSemicolonSplitChar and each item is read as comma-separated
                    // ints, the first being the key and the second the value. Example:
                    // "3,100;5,200" becomes {3:100, 5:200}.
                    string[] items = SurvivalChallengeData.Instance.shutdown.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<int, int> syFormat = new Dictionary<int, int>();
                    for (int i = 0; i < items.Length; i++)
                    {
                        List<int> _idlist = Utils.GetIntListByComma(items[i]);
                        // Dictionary.Add throws on a repeated key, and an item with fewer than two
                        // numbers throws on the index.
                        syFormat.Add(_idlist[0], _idlist[1]);
                    }
                    if (node.paramList[1] == "3")
                    {
                        node.originParam = FormatSkillNumString(syFormat, node, 3);
                    }
                    if (node.paramList[1] == "5")
                    {
                        node.originParam = FormatSkillNumString(syFormat, node, 5);
                    }
                    if (node.paramList[1] == "10")
                    {
                        node.originParam = FormatSkillNumString(syFormat, node, 10);
                    }
                }
                if (string.IsNullOrEmpty(node.info))
                {
                    // The survival path passes no name, no chat info and a textX of 0, unlike
                    // ShowAnnounceNotice.
                    GameNotice.ShowNoticeWithChat(node.id, null, null, null, node.originParam, string.Empty, null, 0.0f, node.paramList.ToArray());
                }
                else
                {
                    GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
                }
            }
        }
    }

    //格式化 S35003_6401,3,P122,1001

    string FormatSkillNumString(Dictionary<int,int> _dic, NoticeNode node, int _skillcount)
    {
        // Splits the first parameter at WinUtils.defineUnderLineSplitChar. A first parameter with
        // no separator is left as it is.
        string[] nameArr = node.paramList[0].Split(WinUtils.defineUnderLineSplitChar, StringSplitOptions.RemoveEmptyEntries);
        if (nameArr.Length > 1)
        {
            // The part after the separator is parsed as a long and reduced mod 10000. Example:
            // "S35003_6401" becomes "[S6401]S35003", which is then colored red. A non-numeric part
            // throws FormatException.
            node.paramList[0] = "[S" + long.Parse(nameArr[1]) % 10000 + "]" + nameArr[0];
            node.paramList[0] = GameUtils.GetColorFormatString(node.paramList[0], new Color(1, 0, 0));
        }
        // When the map has an entry for _skillcount, its value is appended to paramList and all
        // parameters are joined with commas. Example with {3:100}: the list [name, "3"] becomes
        // [name, "3", "100"] and originParam becomes "name,3,100".
        if (_dic.ContainsKey(_skillcount))
        {
            string linkidList = string.Empty;
            node.paramList.Add(_dic[_skillcount].ToString());
            for(int i=0;i<node.paramList.Count;i++)
            {
                linkidList = linkidList + "," + node.paramList[i];
            }
            // Each element is added with a leading comma, so trimming removes the first one; empty
            // parameters at either end are trimmed as well.
            node.originParam = linkidList.Trim(new char[] {','});
        }

        // paramList has been rewritten in place either way. Without a map entry, originParam keeps
        // its previous value.
        return node.originParam;
        
    }

    public void SetSurvivalState(bool _istrue)
    {
        mSurvivalState = _istrue;
    }

    public void ShowAnnounceNotice()
    {
        if (mListAnnounceSystem.Count > 0)
        {
            // Announcements are taken from the front, so their order after the last sort decides
            // what is shown next.
            AnnuonceNotice node = mListAnnounceSystem[0];
            mListAnnounceSystem.RemoveAt(0);
            // Cleared on every show; SetAnnounceState is the only method here that sets it again.
            mAnnounceState = false;
            if(node.paramList == null)
            {
                if (string.IsNullOrEmpty(node.info))
                {
                    GameNotice.ShowNotice(node.id);
                }
                else
                {
                    GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
                }
            }
            else
            {  
                if (string.IsNullOrEmpty(node.info))
                {
                    GameNotice.ShowNoticeWithChat(node.id, null, null, null, node.originParam, node.name, node.chatInfo, node.textX, node.paramList.ToArray());
                }
                else
                {
                    GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
                }
            }
        }
    }

    /// <summary>
    /// Same branching as ShowAnnounceNotice, except that the parameter path passes no name, chat
    /// info or offset.
    /// </summary>
    public void ShowAwardNotice()
    {
        if (mQuNotice.Count > 0)
        {
            NoticeNode node = mQuNotice.Dequeue();

            if (node.paramList == null)
            {
                if (string.IsNullOrEmpty(node.info))
                {
                    GameNotice.ShowNotice(node.id);
                }
                else
                {
                    GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
                }
            }
            else if (string.IsNullOrEmpty(node.info))
            {
                GameNotice.ShowNoticeWithChat(node.id, null, null, null, node.originParam, string.Empty, null, 0.0f, node.paramList.ToArray());
            }
            else
            {
                GameNotice.ShowNoticeExcludeSystem(node.id, node.info);
            }
        }
    }

    public void AddCombatNotice(int _notid, List<string> _paramList)
    {
        NoticeNode node = new NoticeNode();
        node.id = _notid;
        // Stores the caller's list itself, not a copy, so later changes by the caller show up when
        // the notice is displayed.
        node.paramList = _paramList;
        mCombatNotice.Enqueue(node);
    }

    public void ShowCombatNotice()
    {
        if (mCombatNotice.Count > 0)
        {
            NoticeNode node = mCombatNotice.Dequeue();

            if (node.paramList == null)
            {
                GameNotice.ShowNotice(node.id);
            }
            else
            {
                // Combat notices with parameters use plain ShowNotice with the parameter array,
                // not the chat variant.
                GameNotice.ShowNotice(node.id,null,null,null,node.paramList.ToArray());
            }
        }
    }

    public void SetShowMenuEffect(MasterMenuType type)
    {
        mListMenuEffect.Add(type);
    }

    /// <summary>
    /// Returns the live list, so a caller's changes also change the list here.
    /// </summary>
    public List<MasterMenuType> GetShowMenuEffect()
    {
        return mListMenuEffect;
    }

    public void ClearShowMenuEffect()
    {
        mListMenuEffect.Clear();
    }

    public void SetLevelExp(int _level, float _exprate)
    {
        mCurLevel = _level;
        mCurExpRate = _exprate;
    }

    #region 点评
    public void OnOpenCommentAck(SCNetMsgBaseAck _ack)
    {
        OpenCommentAck ack = (OpenCommentAck) _ack;
        
        commentIsOpen = true;
        // Type 1 only records openType (upStarOpen) and opens nothing. Any other type opens the
        // window unless OnPetTimesAck has set commentOpenType.
        if(ack.type == 1)
        {
            openType = (CommentOpenType)ack.type;
        }
        else
        {
            if (!commentOpenType)
            {
                ShowCommentWindow();
            }
        }            
    }

    public void OnOpenCommentLater()
    {

        // The wait grows geometrically: it is commentLater raised to the power lateCount. Example:
        // with commentLater 2, the third call gives 2*2*2 = 8, and Timer.Start receives 480.
        lateCount++;
        int waittime = 1;
        for (int i = 0; i < lateCount; i++)
        {
            waittime *= GameParamData.Instance.commentLater;
        }
        Timer _timer = Timer.CreateTimer();
        // When the timer fires it notifies actionCommentShow directly, without checking
        // commentIsOpen.
        _timer.Start(waittime * 60, () =>
               {
                   if (actionCommentShow != null)
                   {
                       actionCommentShow();
                   }
               });
    }
    public void ShowCommentWindow()
    {
        bool isNewVersion = false;
        // Nothing is shown until an OpenCommentAck has set commentIsOpen; when it is set,
        // actionCommentShow is fired.
        if (commentIsOpen)
        {
            if (isNewVersion)
            {
                if(GameParamData.Instance.commentIos == 1)
                {
                    if(actionCommentShow != null)
                    {
                        actionCommentShow();
                    }
                   
                }
                
            }
            else 
            {
                if (actionCommentShow != null)
                {
                    actionCommentShow();
                }
              
            }
          
        }
        
        
        
    }
#endregion
    //服务器 跨服通知: 地图世界有玩家
    private void OnPickBoxPlayerAck(SCNetMsgBaseAck e)
    {
        PickBoxPlayerAck _netAck = (PickBoxPlayerAck) e;

        // Notice 23 takes only a first delegate; the sender's name fills the text.
        GameNotice.ShowNotice(23,delegate(object a) {
            LevelInfo levelInfo = MainGame.Instance.GetCurLevelInfo();
            // With no current level no challenge is sent. Otherwise the target is the sender's id
            // on that level's pkLevelId.
            if (levelInfo != null)
            {
                CrossChallengeReq req = new CrossChallengeReq();
                req.idActor = _netAck.id;
                req.levelid = levelInfo.pkLevelId;
                NetworkManager.Instance.SendMsgToServer<CrossChallengeReq>(req);
            }
        },null,null,_netAck.name);
    }

    //服务器 跨服通知: 发奖状
    private void OnAwardCircleTaskAck(SCNetMsgBaseAck e)
    {
        AwardCircleTaskAck msg = (AwardCircleTaskAck) e;

        // The work is deferred through FrameCount with a count of 2; auto-finding is cancelled
        // before the award window opens.
        FrameCount _frame = FrameCount.CreateFrameCount();
        _frame.Start(2, () =>
        {
            LevelManager.Instance.CancelAotoFinder();
            UIManager.Instance.OpenWindowByParamList<TreasureKingWindow>(new List<object>() { msg.id });
        });
    }
    private void OnSealedToBoxAck(SCNetMsgBaseAck _e)
    {
        // 查找是否有 农夫和老虎  NPC，如果有该NPC出现
        SealedToBoxAck ack = (SealedToBoxAck) _e;
        // Hands the npc id from the ack to LevelManager.
        LevelManager.Instance.GetSealedToBoxNpcId(ack.npcid);
    }

    public void OnTeamTalk(int _storyid, int _step)
    {
        // Nothing is forwarded while the player is moving by their own control.
        if (MyTeamInfo.Instance.isMoveBySelf)
        {
            return;
        }

        if (actionNpcTalkNext != null)
        {
            actionNpcTalkNext(_storyid, _step);
        }
    }

    /// <summary>
    /// Set and cleared only through PauseShowNotice. It holds handlers registered with pauseNotice
    /// and stops quick-use and bag-add listeners from being called at once.
    /// </summary>
    protected bool mbPauseNotice = false;
    /// <summary>
    /// Pausing discards nothing. On resume, listeners are asked to refresh the parked acks and are
    /// offered the top quick-use item and the oldest bag-add item.
    /// </summary>
    public void PauseShowNotice(bool _pause)
    {
        mbPauseNotice = _pause;

        if (!mbPauseNotice)
        {
            if (actionTownNoticeUpdate != null)
            {
                actionTownNoticeUpdate();
            }

            if (hasQuickUseItem)
            {
                if (actionQuickUse != null)
                {
                    // Peek, not Pop, so the item stays on the stack until a consumer calls
                    // DequeueQuickNoticeData.
                    actionQuickUse(mStackQuickNotice.Peek());
                }
            }

            if (hasShowBagAddItem)
            {
                if (actionBagItemAdd != null)
                {
                    actionBagItemAdd(mQuShowAddItem.Peek());
                }
            }
        }
        
    }

    public bool hasQuickUseItem
    {
        get { return mStackQuickNotice.Count > 0; }
    }

    /// <summary>
    /// LIFO, so the most recently pushed quick-use prompt is offered and removed first.
    /// </summary>
    private Stack<QuickNoticeData> mStackQuickNotice = new Stack<QuickNoticeData>();
    /// <summary>
    /// Pops the newest entry, or returns null when the stack is empty.
    /// </summary>
    public QuickNoticeData DequeueQuickNoticeData()
    {
        if (mStackQuickNotice.Count > 0)
        {
            return mStackQuickNotice.Pop();
        }
        return null;
    }

    private bool HasReapteQuickNotice(BagObjectInfo _info, QuickNoticeData.FunType _funtype)
    {
        // For equipfix, any pending equipfix entry counts as a repeat whatever the item, so only
        // one repair prompt can wait at a time.
        if (_funtype == QuickNoticeData.FunType.equipfix)
        {
            foreach (QuickNoticeData node in mStackQuickNotice)
            {
                if (node.funType == _funtype)
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (QuickNoticeData node in mStackQuickNotice)
            {
                // For the other kinds, a repeat needs the same bagInfo (compared with ==) and the
                // same kind.
                if (node.bagInfo == _info && node.funType == _funtype)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A repeat is ignored and not pushed. _withAction false pushes silently, leaving the entry to
    /// PauseShowNotice or to a consumer.
    /// </summary>
    public void PushQuickNotice(BagObjectInfo _info, QuickNoticeData.FunType _funtype,bool _withAction = true)
    {
        if (HasReapteQuickNotice(_info, _funtype))
        {
            return;
        }
        QuickNoticeData qucikNotice = new QuickNoticeData(_info, _funtype);
        mStackQuickNotice.Push(qucikNotice);
        // While notices are paused the entry is only stored; PauseShowNotice(false) offers the top
        // entry later.
        if (!mbPauseNotice)
        {
            if (_withAction && actionQuickUse != null)
            {
                actionQuickUse(qucikNotice);
            }
        }
    }

    /// <summary>
    /// FIFO of bag-add prompts, trimmed to GameUtils.maxNoticeNum with the oldest removed first.
    /// </summary>
    private Queue<BagItemAddData> mQuShowAddItem = new Queue<BagItemAddData>();

    public bool hasShowBagAddItem
    {
        get { return mQuShowAddItem.Count > 0; }
    }

    public BagItemAddData DequeueBagItemAddData()
    {
        if (mQuShowAddItem.Count > 0)
        {
            return mQuShowAddItem.Dequeue();
        }
        return null;
    }

    public void AddBagItemAddNotice(BagObjectInfo _item,int _addcount)
    {
        BagItemAddData node = new BagItemAddData(_item,_addcount);
        mQuShowAddItem.Enqueue(node);

        // Trimming happens after the enqueue, so when the queue is full the oldest entry is
        // dropped, not the new one.
        while (mQuShowAddItem.Count > GameUtils.maxNoticeNum)
        {
            mQuShowAddItem.Dequeue();
        }

        // The listener receives the new node, whereas PauseShowNotice offers the head of the
        // queue, which is the oldest entry still waiting.
        if (!mbPauseNotice)
        {
            if (actionBagItemAdd != null)
            {
                actionBagItemAdd(node);
            }
        }
    }

    public void OnGrabPetResult(int _configid,long _petid)
    {
        if (actionGrabPetResult != null)
        {
            actionGrabPetResult(_configid,_petid);
        }
    }
}
