/*
 * Turns each text line from the server into a typed ack object and hands it to the game manager
 * that owns that data; it also builds the client's requests and sends them. For an incoming line,
 * the first token names the ack class, the remaining tokens go to its OnDeserialize, and the
 * parsed ack is routed through a handler table filled once. A failure at any stage is logged and
 * only that line is dropped. A little state is shared between lines: the id of the battle last
 * entered, an auto pet battle start waiting for its recorded turns, and the mbEnterGame flag,
 * which separates the initial role load from later updates. Each Send method fills one request and
 * passes it to NetworkManager, sending "0" for an empty text field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Message;
using DraviLix;

//--------------------------------------------------------------
//-
//- Class:MsgManager
//-
//- Notes: 消息总管理
//-        收：服务器发来的一行 "sTag f1 f2 ..." 按tag找到对应的 SCNetMsgBaseAck 子类，
//-            OnDeserialize 之后交给对应管理器的方法
//-        发：各 SendXxx 组装请求并通过 NetworkManager 发送
//-
//--------------------------------------------------------------

/// <summary>
/// The one message hub. InitMsg builds, once, the map from tag to ack class (every
/// SCNetMsgBaseAck subclass of this assembly, keyed by the tag its constructor sets) and the
/// table of handlers. ProcessMsg splits a line on single spaces, creates the ack named by the
/// first token, hands it the remaining tokens and passes it to its handler. Acks whose type
/// TownNoticeManager registers go to TownNoticeManager.AddTownNotice.
/// Server lines carry no checksum.
/// </summary>
public class MsgManager
{
    /// <summary>
    /// Created on first access to Instance. The constructor does no work, so the tables come from
    /// InitMsg, which ProcessMsg also calls when they are still missing.
    /// </summary>
    private static MsgManager mInstance;
    public static MsgManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new MsgManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Raised when the server answered the account login; MyTeamInfo.id is then the role id, or
    /// 0 when the account has no role on this server yet.
    /// </summary>
    public Action loginSuccess;
    /// <summary>
    /// Raised when the role data has been loaded (UserAck).
    /// </summary>
    public Action enterGameSuccess;
    /// <summary>
    /// Raised with the create-role reply; state is a CreateUserState.
    /// </summary>
    public Action<CreateUserAck> actionCreateUser;

    /// <summary>
    /// Only a plain space separates fields. A double space yields an empty field, which
    /// OnDeserialize receives as it is.
    /// </summary>
    private static readonly char[] defineSpaceSplitChar = new char[] { ' ' };
    /// <summary>
    /// The battle last started by the server.
    /// </summary>
    private long mCombatId;
    /// <summary>
    /// An auto pet battle's start, kept until its recorded turns arrive.
    /// </summary>
    private CombatStartAck mAutoPetStart;

    /// <summary>
    /// Maps the tag an ack's constructor sets to that ack's class. Only InitAckType adds entries,
    /// and the map is never changed after it.
    /// </summary>
    private Dictionary<string, Type> mDicAckType;
    /// <summary>
    /// Keyed by the exact ack class found through the tag. A handler registered for a base class
    /// therefore never catches its subclasses; each class needs its own entry.
    /// </summary>
    private Dictionary<Type, Action<SCNetMsgBaseAck>> mDicHandler;

    /// <summary>
    /// True between the role-data reply (UserAck) and the next login; items and equipment that
    /// arrive before it are the initial load and raise no new-item notices.
    /// </summary>
    private bool mbEnterGame = false;

    public MsgManager()
    {
    }

    public void InitMsg()
    {
        // Both tables are built together, so a non-null mDicAckType means the handlers exist too,
        // and repeated calls return at once.
        if (mDicAckType != null)
        {
            return;
        }
        mDicAckType = new Dictionary<string, Type>();
        mDicHandler = new Dictionary<Type, Action<SCNetMsgBaseAck>>();
        InitAckType();
        InitHandler();
    }

    private void InitAckType()
    {
        Type[] types;
        try
        {
            // GetTypes throws when some types cannot load. The exception's Types still holds the
            // types that did load, with null in place of each failed one, which is why the loop
            // tests for null.
            types = typeof(MsgManager).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            types = e.Types;
        }

        Type baseType = typeof(SCNetMsgBaseAck);
        foreach (Type type in types)
        {
            // Only concrete subclasses qualify; the base class itself and abstract classes are
            // skipped.
            if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type) || type == baseType)
            {
                continue;
            }
            // An instance is needed to read the tag, so a class without a public parameterless
            // constructor is never mapped and its lines are reported as unknown.
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }

            // This instance exists only to ask for its tag. ProcessMsg creates a fresh one for
            // every line.
            SCNetMsgBaseAck ack = (SCNetMsgBaseAck)Activator.CreateInstance(type);
            string tag = ack.GetTag();
            // A class whose constructor sets no tag can never be reached by any line.
            if (string.IsNullOrEmpty(tag))
            {
                continue;
            }

            Type other;
            // When two classes share a tag, the class met first in the assembly's type order keeps
            // it, and each later one is logged and skipped.
            if (mDicAckType.TryGetValue(tag, out other))
            {
                Debug.LogError("MsgManager repeat tag = " + tag + " " + other.Name + " " + type.Name);
                continue;
            }
            mDicAckType.Add(tag, type);
        }
    }

    private void Register<T>(Action<T> _handler) where T : SCNetMsgBaseAck
    {
        // The wrapper casts the ack back to T. Registering one type twice keeps the later handler,
        // because the indexer overwrites.
        mDicHandler[typeof(T)] = (SCNetMsgBaseAck ack) => { _handler((T)ack); };
    }

    /// <summary>
    /// These acks wait in TownNoticeManager until the town or combat screen can show them (the
    /// types it registers in its Init).
    /// </summary>
    private void RegisterTownNotice<T>() where T : SCNetMsgBaseAck
    {
        // The ack is passed on whole; no field is read here.
        mDicHandler[typeof(T)] = (SCNetMsgBaseAck ack) => { TownNoticeManager.Instance.AddTownNotice(ack); };
    }

    /// <summary>
    /// Handles one line from the server.
    /// </summary>
    public void ProcessMsg(string _msg)
    {
        // Null or empty lines are ignored. A line of only spaces still reaches the lookup, with an
        // empty first token, and is logged as unknown.
        if (string.IsNullOrEmpty(_msg))
        {
            return;
        }
        if (mDicAckType == null)
        {
            // Lazy setup, so lines that arrive before an explicit InitMsg are still handled.
            InitMsg();
        }

        // Example: the line "T 12 abc" gives the tokens T, 12 and abc. T picks the class, and 12
        // and abc become its fields.
        string[] tokens = _msg.Split(defineSpaceSplitChar);
        Type type;
        // Split always returns at least one element, so tokens[0] exists. An unmapped tag is
        // logged as a warning and the line is dropped.
        if (!mDicAckType.TryGetValue(tokens[0], out type))
        {
            Debug.LogWarning("MsgManager unknown msg = " + _msg);
            return;
        }

        // Everything after the tag, in order. A bare tag gives an empty array, not null.
        string[] datas = new string[tokens.Length - 1];
        Array.Copy(tokens, 1, datas, 0, datas.Length);

        // A new ack for each line, so no field value carries over from one line to the next.
        SCNetMsgBaseAck ack = (SCNetMsgBaseAck)Activator.CreateInstance(type);
        try
        {
            // Parse errors, such as too few fields or a malformed number, stop here. The whole
            // line is logged and its handler is never called.
            ack.OnDeserialize(datas);
        }
        catch (Exception e)
        {
            Debug.LogError("MsgManager bad msg = " + _msg + "\n" + e);
            return;
        }

        Action<SCNetMsgBaseAck> handler;
        // A mapped tag with no handler only goes to Debuger.Log, not to Unity's warning or error
        // log; the ack has already been parsed by then.
        if (!mDicHandler.TryGetValue(type, out handler))
        {
            Debuger.Log("MsgManager no handler msg = " + _msg);
            return;
        }

        // A failing handler is logged, so the lines after it are still handled.
        try
        {
            // Exceptions thrown by manager code, including a failed int.Parse inside a handler,
            // end here.
            handler(ack);
        }
        catch (Exception e)
        {
            Debug.LogError("MsgManager handle msg = " + _msg + "\n" + e);
        }
    }

    /// <summary>
    /// Fills mDicHandler, one group of acks per game area. The lambdas read each manager's Instance
    /// when a line arrives, not when they are registered, so the managers need not exist yet.
    /// </summary>
    private void InitHandler()
    {
        // 登录、角色
        Register<AccountAck>(OnAccountAck);
        Register<CreateUserAck>(OnCreateUserAck);
        Register<UserAck>(OnUserAck);
        Register<UserAttrAck>(OnUserAttrAck);
        Register<HeartAck>(OnHeartAck);
        Register<KickAck>(OnKickAck);
        Register<EnterMapAck>(OnEnterMapAck);
        Register<QueryFigureAck>(a => RoalInfoManager.Instance.SetFbIcon(a.info));

        // 地图、NPC
        Register<PlayerEnterAck>(a => NetPlayerManager.Instance.OnEntryMap(a));
        Register<PlayerLeaveAck>(a => NetPlayerManager.Instance.OnLeaveMap(a));
        Register<MoveAck>(a => NetPlayerManager.Instance.OnMove(a.id, a.pos));
        Register<NpcAppearAck>(a => NpcManager.Instance.OnNpcAppear(a));
        Register<NpcDisappearAck>(a => NpcManager.Instance.OnNpcDisAppear(a));
        Register<NpcAttrAck>(OnNpcAttrAck);
        Register<NpcAwardAttrAck>(a => NpcManager.Instance.UpdateNpcAwardAttribute(a.configid, (NpcAwardAttribute)a.attr, a.value));
        // Each rank ack replaces the whole damage-rank list rather than adding to it.
        Register<BossDamageRankAck>(a => GuildManager.Instance.bossDamageRankList = a.GetDamageRankInfoList());
        Register<MyBossDamageAck>(a => GuildManager.Instance.myBossDamage = a.value);
        Register<ConnectPKAck>(a => MainGame.Instance.ChangeServer(a));
        Register<PVPEnlistAck>(a => MainGame.Instance.OnStartChangeServer((ServiceMapType)a.npvpType));
        Register<CrossCombatStateAck>(a => LiveDekaronManager.Instance.SetState((CrossCombatState)a.state, a.time));
        Register<CrossCombatAttrAck>(a => LiveDekaronManager.Instance.SetCrossCombatAttribute(a.id, (CrossCombatAttribute)a.attr, a.value));
        Register<CrossQueryRankAck>(a => LiveDekaronManager.Instance.UpdateRank(a.rankList));
        Register<StartOpenBoxAck>(a => LiveDekaronManager.Instance.OnStartOpenBox(a.npcid));

        // 战斗
        Register<CombatStartAck>(a => OnCombatStartAck(a, null));
        // Turns that arrive with no stored start are dropped. A stored start is used once and
        // cleared either way, so a second AutoPetBattleAck does nothing.
        Register<AutoPetBattleAck>(a => { if (mAutoPetStart != null) OnCombatStartAck(mAutoPetStart, a); mAutoPetStart = null; });
        // Besides the battle id it is filed under, the start result takes nothing from the ack.
        Register<WinCombatStartAck>(a => AddWinResult(a.combatid, new WinCombatStartResult()));
        Register<WinWaitAck>(a => AddWinResult(a.combatid, a.GetWinWaitResult()));
        // Ready states are dropped when no combat stage exists, unlike the start, wait, turn and
        // end results, which AddWinResult saves for later.
        Register<WinReadyAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.SetWaitReady(a.GetWinReadyResult()); });
        // Turn and end results are filed under mCombatId, the battle last entered through
        // OnCombatStartAck.
        Register<BattleTurnResultAck>(a => AddWinResult(mCombatId, a.GetWinTurnResult()));
        Register<CombatResultAck>(a => AddWinResult(mCombatId, a.GetWinCombatResult()));
        Register<CombatSyncAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnCombatSync(a.combat); });
        Register<CombatSyncFailAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnCombatSyncFail(); });
        Register<CombatGiveUpAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnCombatGiveUp(a.combatid, a.success); });

        // 战斗结算
        Register<LevelResultAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnShowResult(a); });
        Register<ArenaResultAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnShowResult(a); });
        Register<ArenaQueryAck>(a => ArenaManager.Instance.OnRefreshBattePlayer(a.GetTeamList(), a.state, a.worldRefreshCD));
        Register<ArenaBoxStateAck>(a => ArenaManager.Instance.OnRefreshBoxState(a.state));
        Register<ArenaKillBoxDelayAck>(a => ArenaManager.Instance.OnResetBoxCDByIndex(a.boxID));
        Register<ArenaHistoryQueryAck>(a => ArenaManager.Instance.OnRefreshHistoryInfo(a.history));
        Register<CrossCrFightResultAck>(a => { if (CombatStage.Instance != null) CombatStage.Instance.OnShowResult(a); });
        Register<LevelAck>(a => HangUpManager.Instance.updateCopyInfo(a));
        Register<HangStateAck>(a => HangUpManager.Instance.OnUpdateHangUpState(HangUpInfo.NewHangUpInfoList(a)));
        Register<HangResultAck>(a => HangUpManager.Instance.OnHangResult(a));

        // 伙伴、技能
        Register<PetAck>(OnPetAck);
        Register<PetCatchAck>(a => TownNoticeManager.Instance.OnGrabPetResult(a.itemid, a.petid));
        Register<PetDisbandAck>(a => MyTeamInfo.Instance.RemovePartner(a.petid));
        Register<DisbandQueryAck>(a => MyTeamInfo.Instance.SetPetDisbandQuery(a));
        Register<PetAddGrowPointAck>(a => MyTeamInfo.Instance.AddPointUpdateSuccess());
        Register<PetUpdateStarAck>(a => MyTeamInfo.Instance.CareerUpdateSuccess(a.id));
        Register<PetAttrAck>(OnPetAttrAck);
        Register<PokedexQueryAck>(a => HandBookManager.Instance.UpdateGetFlag(a.info));
        Register<PartnerCollectAttrAck>(a => HandBookManager.Instance.OnUpdatePartnerCollectAttr(a.race, a.attr, a.value));
        Register<PetExchangeQueryAck>(a => HandBookManager.Instance.UpdatePetExchange(a.GetExchangeList()));
        Register<PetExchangeNumAck>(a => HandBookManager.Instance.UpdatePetExchangeNum(a.configid, a.num));
        Register<HorseAck>(a => MountManager.Instance.UpdateMount(a.id, a.configid, a.level, a.exp, a.career, a.skills));
        Register<HorseAttrAck>(a => MountManager.Instance.UpdateMountAttribute(a.id, a.attr, a.value));
        Register<SkillAck>(OnSkillAck);
        Register<SkillSoulAck>(OnSkillSoulAck);
        Register<SkillStateAck>(OnSkillStateAck);
        Register<SkillUpAck>(OnSkillUpAck);
        Register<SkillDelAck>(OnSkillDelAck);
        Register<SkillLockAck>(OnSkillLockAck);

        // 背包、装备
        Register<ItemAck>(a => BagManager.Instance.UpdateItem(a.id, a.configid, a.count, (Place)a.place, a.unlocktime, !mbEnterGame));
        Register<ItemAttrAck>(a => BagManager.Instance.UpdateItemAttribute(a.id, (ItemAttribute)a.attr, a.value));
        // Like ItemAck and TaskAck, passes true until UserAck has arrived and false after it,
        // taking the value from mbEnterGame at the moment the line is handled.
        Register<EquipAck>(a => BagManager.Instance.AddEquip(a.equip, !mbEnterGame));
        Register<EquipAttrAck>(a => BagManager.Instance.UpdateEquipAttr(a.id, (EquipAttribute)a.attr, a.value));
        Register<EquipDelAck>(a => BagManager.Instance.DeleEquip(a.id));
        Register<ItemLotteryAck>(a => BagManager.Instance.SetLotteryItemList(a));
        Register<ItemCombinAck>(a => CombinManager.Instance.OnCombinSuccess(a.configid));
        // The result reaches only a listener that has set actionStrengthenResult; with none set,
        // it is dropped. EquipUpAck below works the same way.
        Register<EquipStrengthenAck>(a => { if (EquipManager.Instance.actionStrengthenResult != null) EquipManager.Instance.actionStrengthenResult(a); });
        Register<EquipUpAck>(a => { if (EquipManager.Instance.actionEquipUpAck != null) EquipManager.Instance.actionEquipUpAck(a); });
        Register<EquipFixAck>(a => BagManager.Instance.FixEquipSuccess());
        // Opens the window at once, with the map id as its only parameter.
        Register<TreasureMapAck>(a => UIManager.Instance.OpenWindowByParamList<TreasureMapWindow>(new List<object>() { a.id }));

        // 生活技能、采集
        Register<LiveSkillAck>(a => LiveManager.Instance.AddLiveSkill(a.data));
        Register<LiveSkillDelAck>(a => LiveManager.Instance.DelLiveSkill(a.configid));
        Register<LiveSkillAttrAck>(a => LiveManager.Instance.OnUpdateLiveSkillAttribute(a.configid, (LiveSkillAttribute)a.attr, a.value));
        Register<LiveSkillCaijiAck>(a => LiveManager.Instance.OnCaijiSuccess());

        // 任务
        Register<TaskAck>(a => TaskManager.Instance.AddTask(a.task, !mbEnterGame));
        Register<TaskAttrAck>(a => TaskManager.Instance.UpdateTaskAttr(a.id, (TaskAttr)a.attr, a.value));
        Register<TaskFinishAck>(a => TaskManager.Instance.FinishTask(a.id));
        Register<TaskDelAck>(a => TaskManager.Instance.DeleteTask(a.id));

        // 商城、商店
        Register<MallQueryAck>(a => MallManager.Instance.OnMallPageInfoUpdate(a));
        Register<MallSameAck>(a => MallManager.Instance.OnMallCompareUpdate(a));
        Register<MallSaleAck>(a => MallManager.Instance.UpdateMallSale(a.data));
        Register<MallSelfAck>(a => MallManager.Instance.SetMallSaleList(a.GetSaleDataList()));
        Register<MallGetAck>(a => MallManager.Instance.OnGetMallItem(a.mallid));
        // The sell history and the buy history are converted by the same helper and passed
        // together.
        Register<MallRecordAck>(a => MallManager.Instance.OnUpdateMallHistory(MallRecordAck.ToMallItemInfoList(a.sellinfo), MallRecordAck.ToMallItemInfoList(a.buyinfo)));
        // The result number is cast to MallBuyType without a range check.
        Register<MallBuyAck>(a => MallManager.Instance.OnBuyMallSuccess((MallBuyType)a.result, a.GetServerMallItemData()));
        Register<TipsQueryAck>(OnTipsQueryAck);
        Register<PetStallEnterAck>(a => MallManager.Instance.OnPetStallEnter(a));
        Register<PetStallLeaveAck>(a => MallManager.Instance.OnPetStallLeave(a));
        Register<MyStallAck>(a => MallManager.Instance.AddMyPetStall(a));
        Register<PetStallAck>(a => MallManager.Instance.UpdateMyPetStall(a));
        Register<PetStallAttrAck>(a => MallManager.Instance.OnPetStallAttrUpdate(a.id, (PetStallAttribute)a.attr, a.value));
        Register<PetStallQueryAck>(a => MallManager.Instance.UpdatePetStallQuery(a.GetTeamInfo(), a.GetServerMallItemDataList(), a.lefttime));
        Register<MysteryShopInfoAck>(a => MysteryShopManager.Instance.UpdateShopInfo(a));
        Register<ShopBuyCountAck>(a => ShopManager.Instance.UpdateBuyCount(a.configid, a.count));
        // One ack type serves two queries, told apart by petconfigid.
        Register<PetShopQueryAck>(a =>
        {
            List<ServerPetShopData> list = PetShopQueryAck.ParseServerPetShopDataList(a.info);
            // A petconfigid of 0 sets the player's own shop list. Any other value is one page of a
            // query, with its page number and total page count.
            if (a.petconfigid == 0)
                PetShopManager.Instance.SetMyPetShopList(list);
            else
                PetShopManager.Instance.OnPetShopPage(a.page, a.sumPage, list);
        });
        Register<PetShopSaleAck>(a => PetShopManager.Instance.UpdateMyPetShop(a.data));
        // A purchase and a take-back both remove the shop entry by its id.
        Register<PetShopBuyAck>(a => PetShopManager.Instance.RemovePetShop(a.petshopid));
        Register<PetShopGetAck>(a => PetShopManager.Instance.RemovePetShop(a.petshopid));

        // 充值
        Register<RechargeAck>(a => BuyGoldManager.Instance.RechargeCallBack(a.result));
        Register<MonthBuyGoldInfoAck>(a => BuyGoldManager.Instance.MonthBuyInfoCallBack(a));
        Register<MonthBuySwitchAck>(a => BuyGoldManager.Instance.UpdateMonthBuyIsOpen(a));
        Register<DepositPackageQueryAck>(a => BuyGoldManager.Instance.SetAllSingleRechargeInfo(a));
        Register<DepositPackageAck>(a => BuyGoldManager.Instance.SetBuySingleRechargeInfo(a));
        Register<BuySalesGiftInfoAck>(a => BuySalesGiftManager.Instance.UpdateBuySalesGiftInfo(a.buySalesGiftInfo));
        Register<BuySalesGiftSwitchAck>(a => BuySalesGiftManager.Instance.IsOpenBuySalesGift(a));

        // 活动
        Register<ActivityFindExpInfoAck>(a => ActivityManager.Instance.SetExpBack(a));
        Register<ActivityFindExpSuccAck>(a => ActivityManager.Instance.UpdateFindExpBackInfo(a));
        Register<GrabRedEnvelopeAck>(a => ActivityManager.Instance.RedEnvData(a));
        Register<PacketStringAck>(a => ActivityManager.Instance.RefreshRedEnvDataWhenStartUp(a));
        Register<sDoubleActInfoAck>(a => ActivityManager.Instance.UpdateDexpActivityInfo(a));
        Register<GameTargetAck>(a => GameTargetManager.Instance.RefreshTargetInfo(a.GetTargetList()));
        Register<PvpCombatResultAck>(a => PvpActivityManager.Instance.OnPvpCombatResult(a));
        Register<PVPQueryAck>(a => PvpActivityManager.Instance.UpdatePvpActivityInfo((PvpActivityType)a.npvpType, a.combatCount, a.winCount, a.score));
        Register<CrWndAck>(OnCrWndAck);
        Register<CrMatchAck>(a => PvpActivityManager.Instance.SetCrMatchTeam(a.myTeam, a.otherTeam));
        Register<CrLoadingAck>(a => PvpActivityManager.Instance.OnCrLoadingUpdate(a.id, a.rate));
        Register<PvpServerActivityStateAck>(a => PvpActivityManager.Instance.UpdatePvpServerActivityState((PvpServerActivity)a.type, (CrossKingFightState)a.state, a.endTime, a.roundInfo));
        Register<KingCombatQueryAck>(a => PvpActivityManager.Instance.UpdateKingCombatPlayers((PvpServerActivity)a.type, a.myList, a.otherList));
        Register<PADailyBonusAck>(a => ColosseumManager.Instance.OnDailyBonusAck(a));
        Register<PABattleAck>(a => ColosseumManager.Instance.OnPABattleAck(a));
        Register<PAGroupLevelUpAck>(a => ColosseumManager.Instance.PAGroupLevelUp(a));
        // Player info is set before the eggs, both from the same reply.
        Register<PAQueryAck>(a => { ColosseumManager.Instance.UpdatePlayerInfo(a.playerInfo, a.players); ColosseumManager.Instance.SetEggs(a.eggs); });
        Register<PAEggAck>(a => ColosseumManager.Instance.UpdateEgg(a.egg));
        Register<MatrixQueryAck>(a => ColosseumManager.Instance.OnFormUpdate(a.form));
        Register<PABattleHistoryAck>(a => ColosseumManager.Instance.OnHistoryInfoUpdate(a.history));
        Register<TowerInfoAck>(a => ClimbTowerManager.Instance.OnTowerInfoAck(a));
        Register<QuitTowerVoteAck>(a => ClimbTowerManager.Instance.OnTeamVoteQuit(a));
        Register<ConfirmTowerVoteAck>(a => ClimbTowerManager.Instance.OnTeamVoteConfirm(a.playerId));

        // 聊天、公告
        Register<ChatAck>(a => ChatManager.Instance.AddChatInfo(a));
        Register<BroadcastAck>(a => ChatManager.Instance.AddChatInfo(a));
        Register<TextAck>(OnTextAck);
        Register<ChallengeAck>(a => PKManager.Instance.OnPKChallenge(a));
        Register<TeamTalkAck>(a => TownNoticeManager.Instance.OnTeamTalk(a.storyid, a.step));

        // 排行
        Register<RankAck>(a => RankManager.Instance.OnRankAck(a));
        Register<TitleAck>(a => TitleManager.Instance.UpdateTitleInfo(a.title));

        // 队伍
        Register<TeamInfoAck>(a => MultiTeamManager.Instance.OnTeamInfoAck(a));
        Register<TeamAttrAck>(a => MultiTeamManager.Instance.OnTeamAttrAck(a));
        // Creating a team and joining one both end in OnTeamJoin with the team id.
        Register<TeamCreateAck>(a => MultiTeamManager.Instance.OnTeamJoin(a.teamid));
        Register<TeamJoinAck>(a => MultiTeamManager.Instance.OnTeamJoin(a.teamid));
        Register<TeamMatchAck>(a => MultiTeamManager.Instance.OnTeamMatchAck(a));

        // 好友、查看玩家
        Register<FriendsAck>(a => FriendsManager.Instance.OnFriendsAck(a));
        Register<FriendsRecommendAck>(a => FriendsManager.Instance.OnFriendsRecommendAck(a));
        Register<FriendAddAck>(a => FriendsManager.Instance.OnFriendAddAck(a));
        Register<FriendDelAck>(a => FriendsManager.Instance.DelFriend(a.friendType, a.id));
        Register<FriendStateAck>(a => FriendsManager.Instance.OnFriendStateAck(a));
        Register<FriendAttrAck>(a => FriendsManager.Instance.OnFriendAttrAck(a));
        Register<ViewPlayerAck>(OnViewPlayerAck);
        Register<BriefViewPlayerAck>(a => RoalInfoManager.Instance.SetBriefTeamInfo(a));

        // 邮件
        Register<MailBreifAck>(OnMailBreifAck);
        Register<MailDelAck>(a => MailManager.Instance.DeleteMail(a.id));
        Register<MailNewAck>(a => MailManager.Instance.RefreshMailPoint());

        // 帮派
        Register<GuildAck>(a => GuildManager.Instance.UpdateGuildInfo(a));
        Register<GuildNoticeAck>(a => GuildManager.Instance.ShowGuildNotice(a));
        Register<GuildInviteAck>(a => GuildManager.Instance.GuildInviteAck(a));
        Register<GuildJoinAck>(a => GuildManager.Instance.OnGuildJionSuccess(a.name));
        Register<GuildLevelUpdateAck>(a => GuildManager.Instance.OnGuildLevelSuccess(a.guildid));
        Register<GuildJoinListAck>(OnGuildJoinListAck);
        Register<GuildConfirmJoinAck>(OnGuildConfirmJoinAck);
        Register<GuildOnlineListAck>(OnGuildOnlineListAck);
        // A member list arrives as a clear, then member acks, then an end, and each step calls its
        // own GuildManager method.
        Register<GuildMemberClearAck>(a => GuildManager.Instance.ClearGuildMemberList());
        Register<GuildMemberAck>(a => GuildManager.Instance.SetGuildMemberList(a.guildid, a.GetGuildMemberList()));
        Register<GuildMemberEndAck>(a => GuildManager.Instance.EndGuildMemberList());
        Register<GuildAttrAck>(OnGuildAttrAck);
        Register<GuildListAck>(a => GuildManager.Instance.ShowGuildInfoList(a.GetGuildInfoList()));
        Register<GuildTalentAck>(OnGuildTalentAck);
        // The attribute may arrive as a number or as a member name; ParseEnum accepts both.
        Register<GuildTalentAttrAck>(a => GuildManager.Instance.UpdateGuildTalentAttribute(a.configid, ParseEnum<GuildTalentAttribute>(a.name), a.value));
        Register<GuildHistoryAck>(a => GuildManager.Instance.AddEventList(a.GetGuildEventItemDataList()));
        // Reaches only a listener set on viewOtherGuildPurpose; with none set, the purpose is
        // dropped.
        Register<GuildGetPurposeAck>(a => { if (GuildManager.Instance.viewOtherGuildPurpose != null) GuildManager.Instance.viewOtherGuildPurpose(a.purpose); });
        Register<TimeNoticeAck>(a => TimeNoticeManager.Instance.UpdateTimeNoticeActivity((TimeNoticeActivityType)a.type, a.count, a.state, a.endtime));

        // FaceBook
        Register<FBLikeCountAck>(a => TreasureManager.Instance.SetLikeCount(a));
        Register<FBLikeQueryAck>(a => TreasureManager.Instance.SetLikeGetList(a));
        Register<FBFriendsAck>(a => TreasureManager.Instance.SetFBFriendsForSever(a));
        Register<FBPreciousAck>(a => TreasureManager.Instance.SetTreasureCurrentInfo(a));
        Register<FBFriendsPreciousAck>(a => TreasureManager.Instance.SetFBTreasureFriendsForSever(a));
        Register<FBPreciousHelpAck>(a => TreasureManager.Instance.SetHelpState(a));
        Register<FBInviteQueryAck>(a => TreasureManager.Instance.SetInviteGetGiftList(a));
        Register<FBInviteAwardAck>(a => TreasureManager.Instance.SetInviteGetAwardOK(a));

        // TownNoticeManager.Init 注册的类型
        RegisterTownNotice<TeamCallBackAck>();
        // These acks are queued whole. FiveRingTaskCancelAck and the two vote acks among them take
        // handlers of their own.
        RegisterTownNotice<TeamChargeLeadAck>();
        RegisterTownNotice<TeamInviteAck>();
        RegisterTownNotice<TeamApplyAck>();
        RegisterTownNotice<TeamTaskQueryAck>();
        RegisterTownNotice<PvpMatchStartAck>();
        RegisterTownNotice<PvpActivityStartAck>();
        RegisterTownNotice<PlayerQueryAck>();
        RegisterTownNotice<TriggerHeroghostAck>();
        RegisterTownNotice<FiveRingTaskInviteAck>();
        RegisterTownNotice<FiveRingTaskAcceptAck>();
        RegisterTownNotice<FiveRingTaskDoneAck>();
        // A cancel removes the waiting ring-task notice by id instead of queuing a new one.
        Register<FiveRingTaskCancelAck>(a => TownNoticeManager.Instance.CancelTaskRingNotice(a.id));
        RegisterTownNotice<CrossActivityAck>();
        // Both vote kinds share OnTeamVoteAck. It takes the base class, and a method with a
        // base-class parameter converts to Action<T> for each subclass.
        Register<EnterTowerVoteAck>(OnTeamVoteAck);
        Register<ComfirmCrossServAck>(OnTeamVoteAck);
        RegisterTownNotice<CrossKingFightAwardAck>();
        RegisterTownNotice<CrossActivityEndAck>();
        RegisterTownNotice<PetTimesAck>();
        RegisterTownNotice<OpenCommentAck>();
        RegisterTownNotice<PickBoxPlayerAck>();
        RegisterTownNotice<AwardCircleTaskAck>();
        RegisterTownNotice<SealedToBoxAck>();
    }

    #region 收到消息的处理

    private void OnAccountAck(AccountAck _ack)
    {
        // Cleared first, so items, equipment and tasks that follow a fresh login count as the
        // initial load again. The id is set before loginSuccess so listeners can read it.
        mbEnterGame = false;
        MyTeamInfo.Instance.id = _ack.id;
        if (loginSuccess != null)
        {
            loginSuccess();
        }
    }

    private void OnCreateUserAck(CreateUserAck _ack)
    {
        // A refused name carries no id, and the id from the login stays.
        if (_ack.id != 0)
        {
            MyTeamInfo.Instance.id = _ack.id;
        }
        if (actionCreateUser != null)
        {
            actionCreateUser(_ack);
        }
    }

    private void OnUserAck(UserAck _ack)
    {
        // The id is set and mbEnterGame raised before anything else, so the activity data, the
        // guide and the enterGameSuccess listeners all see the entered state.
        MyTeamInfo.Instance.id = _ack.id;
        mbEnterGame = true;
        // Bad liveness data is logged but does not keep the player out of the game.
        try
        {
            ActivityManager.Instance.AddActivity(_ack);
        }
        catch (Exception e)
        {
            Debug.LogError("MsgManager liveness info = " + _ack.livenessinfo + " " + _ack.livenessweekinfo + "\n" + e);
        }
        // Runs even when the liveness data failed, because that failure is caught above.
        GuideManager.Instance.InitStartGuild();
        if (enterGameSuccess != null)
        {
            enterGameSuccess();
        }
    }

    /// <summary>
    /// Example: an ack with idx 4 sets ackHeartIndex to 5.
    /// </summary>
    private void OnHeartAck(HeartAck _ack)
    {
        // HeartConn sends the next beat once the ack index has caught up with the send index.
        NetworkManager.Instance.ackHeartIndex = _ack.idx + 1;
    }

    private void OnKickAck(KickAck _ack)
    {
        // Only stored; this class does nothing else with a kick.
        GameNotice.kickoutCode = _ack.code;
        GameNotice.kickoutParam = _ack.param;
    }

    /// <summary>
    /// The battle the server has started: the combat stage is entered on its combat map. An auto
    /// pet battle first waits for its recorded turns, which the stage then plays by itself.
    /// </summary>
    private void OnCombatStartAck(CombatStartAck _ack, AutoPetBattleAck _allBattleMsg)
    {
        // The level is checked first, so a start for an unknown level is dropped, and nothing is
        // stored even for an auto pet battle.
        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(_ack.levelid);
        if (levelInfo == null)
        {
            Debug.LogError("MsgManager combat start, can not find level id = " + _ack.levelid);
            return;
        }
        if (_ack.battleType == WinBattleType.autopet && _allBattleMsg == null)
        {
            // A newer auto pet start replaces one still waiting. mCombatId keeps the previous
            // battle until the turns arrive.
            mAutoPetStart = _ack;
            return;
        }
        // Set only when the stage is actually entered. From then on, results that carry no id
        // count as this battle's.
        mCombatId = _ack.combatid;
        CombatChangeArgs args = _ack.GetCombatChangeArgs();
        // Null for an ordinary battle; for an auto pet battle, it holds the recorded turns.
        args.allBattleMsg = _allBattleMsg;
        MainGame.Instance.ToCombatStage(levelInfo, args);
    }

    /// <summary>
    /// A result of the running battle (turn and end results carry no id: they belong to the last
    /// battle started) goes to the combat stage, or is kept until the stage is up.
    /// </summary>
    private void AddWinResult(long _combatid, WinResult _result)
    {
        // Without a stage, any result is saved under its battle id. With a stage, the result is
        // chosen by its runtime type, and a WinResult of any kind other than these four reaches
        // nothing.
        CombatStage stage = CombatStage.Instance;
        if (stage == null)
        {
            CombatStage.AddSaveWinResult(_combatid, _result);
        }
        else if (_result is WinCombatStartResult)
        {
            stage.SetCombatStart((WinCombatStartResult)_result);
        }
        else if (_result is WinWaitResult)
        {
            stage.SetWaitTurn((WinWaitResult)_result);
        }
        else if (_result is WinTurnResult)
        {
            stage.SetCombatTurn((WinTurnResult)_result);
        }
        else if (_result is WinCombatResult)
        {
            stage.SetCombatSuccess((WinCombatResult)_result);
        }
    }

    private void OnEnterMapAck(EnterMapAck _ack)
    {
        // An unknown level leaves both the position and the map unchanged.
        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(_ack.levelid);
        if (levelInfo == null)
        {
            Debug.LogError("MsgManager enter map, can not find level id = " + _ack.levelid);
            return;
        }
        // The position is stored before EnterToMap, so it is already in place when the map is
        // entered.
        MyTeamInfo.Instance.position = _ack.pos;
        MainGame.Instance.EnterToMap(levelInfo, _ack.line);
    }

    /// <summary>
    /// The player's Cr record; the window opens when the player entered (isentry 1).
    /// </summary>
    private void OnCrWndAck(CrWndAck _ack)
    {
        // All five values are stored before OnCrWndUpdate, so the window reads the new ones. Any
        // isentry other than 1 means the player did not enter.
        MyTeamInfo.Instance.crRemainTime = _ack.remaintime;
        MyTeamInfo.Instance.crWinFight = _ack.winfight;
        MyTeamInfo.Instance.crWinRate = _ack.winrate;
        MyTeamInfo.Instance.crCrown = _ack.crown;
        MyTeamInfo.Instance.crCrownRank = _ack.crownrank;
        PvpActivityManager.Instance.OnCrWndUpdate(_ack.isentry == 1);
    }

    /// <summary>
    /// Stores the value as the attribute's registered type (GameUtils.GetTeamAttributeType);
    /// attributes that TeamInfo keeps in their own fields go through their properties, and the
    /// liveness lists go to ActivityManager; the detector's end also goes to HandBookManager.
    /// </summary>
    private void OnUserAttrAck(UserAttrAck _ack)
    {
        MyTeamInfo info = MyTeamInfo.Instance;
        string value = _ack.value;
        // Attributes with their own storage are handled first. A return ends there; a break goes
        // on to the type switch, so the value is also stored as a team attribute.
        switch (_ack.attr)
        {
            case TeamAttribute.liveness_info:
            case TeamAttribute.liveness_week_info:
            case TeamAttribute.liveness_award:
                // The whole ack is passed on, so ActivityManager parses these three values itself.
                ActivityManager.Instance.UpdateAttribute(_ack, _ack.attr);
                return;
            case TeamAttribute.career:
                // Numbers go through int.Parse or long.Parse, which throw on a malformed value.
                // ProcessMsg's handler catch then logs the line and keeps only the fields already
                // stored.
                info.SetCareer(int.Parse(value));
                return;
            case TeamAttribute.level:
                info.level = int.Parse(value);
                return;
            case TeamAttribute.exp:
                info.exp = long.Parse(value);
                return;
            case TeamAttribute.maxexp:
                info.maxExp = long.Parse(value);
                return;
            case TeamAttribute.guild_name:
                info.guildName = value;
                return;
            case TeamAttribute.use_title:
                info.useTitle = value;
                return;
            case TeamAttribute.petname:
                info.petName = value;
                return;
            case TeamAttribute._team:
                info.teamid = long.Parse(value);
                return;
            case TeamAttribute._teampos:
                info.teamPos = int.Parse(value);
                return;
            case TeamAttribute._teamstate:
                info.teamState = (TeamStateType)int.Parse(value);
                return;
            case TeamAttribute.holiday_gift_time:
                info.holiday_gift_time = long.Parse(value);
                return;
            case TeamAttribute.detector_item_time:
                HandBookManager.Instance.detectorItemTime = long.Parse(value);
                // Break, not return, so the time is also stored on the team under its registered
                // type.
                break;
            case TeamAttribute.guild_join:
                info.guildJionList = ParseLongList(value);
                return;
            case TeamAttribute.dexp_point_pool:
                info.nowDExpCount = int.Parse(value);
                // The three dexp counts are also kept in their own fields and then stored by type.
                // For example, "30" for dexp_point_pool sets nowDExpCount to 30, and the type
                // switch then stores 30 again.
                break;
            case TeamAttribute.dexp_point_pool_sys:
                info.canGetDExpCount = int.Parse(value);
                break;
            case TeamAttribute.dexp_point_buy_count:
                info.dExpBuyCount = int.Parse(value);
                break;
            case TeamAttribute.guide_fun:
                // The open functions, one bit per GuideFunType.
                info.SetTeamLongAttribute(_ack.attr, long.Parse(value));
                FuncManager.Instance.guideFunFlag = long.Parse(value);
                return;
        }

        // Example: an attribute registered as LONG with the value "1200" goes to
        // SetTeamLongAttribute as 1200. Anything registered as neither STRING nor LONG is parsed
        // as an int.
        switch (GameUtils.GetTeamAttributeType(_ack.attr))
        {
            case MagicStructType.STRING:
                info.SetTeamStringAttribute(_ack.attr, value);
                break;
            case MagicStructType.LONG:
                info.SetTeamLongAttribute(_ack.attr, long.Parse(value));
                break;
            default:
                info.SetTeamAttribute(_ack.attr, int.Parse(value));
                break;
        }
    }

    private void OnNpcAttrAck(NpcAttrAck _ack)
    {
        // An unknown name makes ParseEnum throw, and the line is logged.
        NpcAttribute attr = ParseEnum<NpcAttribute>(_ack.name);
        NpcManager.Instance.UpdateNpcAttribute(_ack.id, attr, _ack.value);
    }

    private PartnerInfo FindMyPartner(long _partnerid)
    {
        // Only the player's own partners are searched. A miss is logged as an error, and every
        // caller then does nothing.
        PartnerInfo partner = MyTeamInfo.Instance.GetPartnerInfo(_partnerid);
        if (partner == null)
        {
            Debug.LogError("MsgManager can not find partner id = " + _partnerid);
        }
        return partner;
    }

    /// <summary>A partner's snapshot; a change of its hang-up state is told to HangUpManager.</summary>
    private void OnPetAck(PetAck _ack)
    {
        ServerPet pet = _ack.GetServerPet();
        // The old hang state is read before AddPartner, so the comparison is against the state
        // before this snapshot. A partner seen for the first time never notifies HangUpManager.
        PartnerInfo old = MyTeamInfo.Instance.GetPartnerInfo(pet.id);
        bool hang = old != null && old.inHangUp;
        PartnerInfo partner = MyTeamInfo.Instance.AddPartner(pet);
        if (old != null && hang != partner.inHangUp)
            HangUpManager.Instance.OnUpdatePartnerHangUpState(partner, partner.inHangUp);
    }

    /// <summary>
    /// One attribute of a partner; each goes through its setter, so the windows hear of it.
    /// </summary>
    private void OnPetAttrAck(PetAttrAck _ack)
    {
        PartnerInfo partner = FindMyPartner(_ack.id);
        if (partner == null)
        {
            return;
        }
        switch (_ack.attr)
        {
            case WinAttributeType.level:
                // Values arrive as long. Every attribute except exp and stargrow is narrowed to
                // int, which keeps only the low 32 bits of a larger number.
                partner.level = (int)_ack.value;
                break;
            case WinAttributeType.exp:
                partner.exp = _ack.value;
                break;
            case WinAttributeType.intimacy:
                partner.intimacy = (int)_ack.value;
                break;
            case WinAttributeType.crystalnum:
                partner.crystalNum = (int)_ack.value;
                break;
            case WinAttributeType.stargrow:
                partner.SetGrowStar(_ack.value);
                break;
            case WinAttributeType.petsoulskillcount:
                partner.petsoulSkillCount = (int)_ack.value;
                break;
            case WinAttributeType.tamecount:
                partner.tameCount = (int)_ack.value;
                break;
            case WinAttributeType.tametime:
                partner.tameTime = (int)_ack.value;
                break;
            default:
                // An unlisted attribute is only logged; nothing is stored.
                Debug.LogWarning("MsgManager PetAttrAck not handled attr = " + _ack.attr);
                break;
        }
    }

    /// <summary>
    /// SkillAck and SkillStateAck both go through AddSkill; only SkillSoulAck uses AddPetSoulSkill.
    /// </summary>
    private void OnSkillAck(SkillAck _ack)
    {
        ServerSkill skill = _ack.GetSkill();
        PartnerInfo partner = FindMyPartner(skill.partnerid);
        if (partner != null)
        {
            partner.AddSkill(skill);
        }
    }

    private void OnSkillSoulAck(SkillSoulAck _ack)
    {
        ServerSkill skill = _ack.GetSkill();
        PartnerInfo partner = FindMyPartner(skill.partnerid);
        if (partner != null)
        {
            partner.AddPetSoulSkill(skill);
        }
    }

    private void OnSkillStateAck(SkillStateAck _ack)
    {
        ServerSkill skill = _ack.GetSkill();
        PartnerInfo partner = FindMyPartner(skill.partnerid);
        if (partner != null)
        {
            partner.AddSkill(skill);
        }
    }

    private void OnSkillUpAck(SkillUpAck _ack)
    {
        PartnerInfo partner = FindMyPartner(_ack.partnerid);
        if (partner != null)
        {
            partner.UpdateSkillLevel(_ack.skillid, _ack.level);
        }
    }

    private void OnSkillDelAck(SkillDelAck _ack)
    {
        PartnerInfo partner = FindMyPartner(_ack.partnerid);
        if (partner != null)
        {
            // The drop is reported only when TakeOffSkill returns a skill.
            SkillInfo skill = partner.TakeOffSkill(_ack.skillid);
            if (skill != null)
            {
                SkillManager.Instance.OnSkillDropSuccess(skill);
            }
        }
    }

    private void OnSkillLockAck(SkillLockAck _ack)
    {
        PartnerInfo partner = FindMyPartner(_ack.partnerid);
        if (partner != null)
        {
            // Only soul skills are searched, so a lock for any other skill id does nothing.
            SkillInfo skill = partner.GetPetSoulSkill().Find(s => s.id == _ack.skillid);
            if (skill != null)
            {
                // A soul skill's place is its lock (isOn).
                skill.isOn = _ack.islock == 1;
                // islock is passed on raw, while isOn is true only for 1.
                SkillManager.Instance.OnLeanLockSuccess(skill, _ack.islock);
            }
        }
    }

    private void OnTipsQueryAck(TipsQueryAck _ack)
    {
        TipsQueryType type = (TipsQueryType)_ack.queryType;
        // The query type picks the receiver: mall buy, mall buy icon and mall sell go to
        // MallManager, and every other type goes to TownNoticeManager. An item that is neither
        // equipment nor a partner is ignored in every case.
        bool isEquip = (ItemType)_ack.itemType == ItemType.equip;
        bool isPartner = (ItemType)_ack.itemType == ItemType.partner;
        switch (type)
        {
            case TipsQueryType.mallBuy:
            case TipsQueryType.mallBuyIcon:
                if (isEquip)
                    MallManager.Instance.OnMallBuyEquipTipsUpdate(type, _ack.queryParam, _ack.equip);
                else if (isPartner)
                    MallManager.Instance.OnMallBuyPartnerTipsUpdate(type, _ack.queryParam, _ack.pet);
                break;
            case TipsQueryType.mallSell:
                if (isEquip)
                    MallManager.Instance.OnMallSellEquipTipsUpdate(type, _ack.queryParam, _ack.equip);
                else if (isPartner)
                    MallManager.Instance.OnMallSellPartnerTipsUpdate(type, _ack.queryParam, _ack.pet);
                break;
            default:
                if (isEquip)
                {
                    TownNoticeManager.Instance.OnShowItemTips(type, EquipInfo.NewEquipInfo(_ack.equip, null));
                }
                else if (isPartner)
                {
                    // A PartnerInfo is built from the config id and then filled from the snapshot.
                    // A config id that gives null shows no tips.
                    PartnerInfo partner = PartnerInfo.NewPartnerInfo(_ack.pet.configid, null, _ack.pet.id);
                    if (partner != null)
                    {
                        partner.UpdatePartnerInfo(_ack.pet);
                        TownNoticeManager.Instance.OnShowPartnerTips(type, partner);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// A team vote (tower entry or cross-server login) starts in ClimbTowerManager, and its
    /// confirm window waits in TownNoticeManager.
    /// </summary>
    private void OnTeamVoteAck(SCNetMsgBaseAck _ack)
    {
        // The vote is started before its confirm notice is queued.
        ClimbTowerManager.Instance.OnTeamVoteStart();
        TownNoticeManager.Instance.AddTownNotice(_ack);
    }

    /// <summary>
    /// The notice's type picks the queue: announcements scroll in the announcement bar, survival
    /// notices go to their own queue, everything else (or an unknown id) is an award notice.
    /// </summary>
    private void OnTextAck(TextAck _ack)
    {
        // A notice id missing from the config falls through to the award queue.
        GameNoticeData data = LoaderManager.Instance.GetConfigData<GameNoticeData>(_ack.id);
        if (data != null && data.noticeType == GameNoticeType.announce)
        {
            TownNoticeManager.Instance.AddAnnounceNotice(_ack);
        }
        else if (data != null && data.noticeType == GameNoticeType.survival)
        {
            TownNoticeManager.Instance.AddSurvivalNotice(_ack);
        }
        else
        {
            TownNoticeManager.Instance.AddAwardNotice(_ack);
        }
    }

    private void OnViewPlayerAck(ViewPlayerAck _ack)
    {
        // Life skills are set first, because SetAttr opens the player info window.
        foreach (ServerLiveSkillData data in _ack.GetServerLiveSkillDataList())
        {
            RoalInfoManager.Instance.AddLiveSkill(data);
        }
        RoalInfoManager.Instance.SetAttr(_ack);
    }

    private void OnMailBreifAck(MailBreifAck _ack)
    {
        // A short mail line is dropped by the ack itself (notwrong false).
        if (!_ack.notwrong)
        {
            return;
        }
        // A mail the player holds comes again when its state changed (an attachment taken); AddMail keeps
        // the first copy, so the new state is set on it.
        MailInfo held = MailManager.Instance.GetAllMailList().Find(m => m.id == _ack.id);
        if (held != null)
        {
            MailManager.Instance.OnModifyMail(held, (MailStatus)_ack.state);
        }
        else
        {
            MailManager.Instance.AddMail(_ack);
        }
        // Runs after either branch, so the mail view is refreshed once per line.
        MailManager.Instance.UpdateMail();
    }

    private void OnGuildTalentAck(GuildTalentAck _ack)
    {
        foreach (ServerGuildTalentdData data in _ack.GetServerGuildTalentdDataList())
        {
            GuildManager.Instance.AddGuildTalentInfo(data);
        }
    }

    private void OnGuildJoinListAck(GuildJoinListAck _ack)
    {
        // An unknown guild id drops the list.
        GuildInfo guild = GuildManager.Instance.GetGuildInfo(_ack.guildid);
        if (guild != null)
        {
            // Replaces the whole applicant list rather than merging.
            guild.appyNumberList = _ack.GetGuildAppyNumberList();
        }
    }

    private void OnGuildConfirmJoinAck(GuildConfirmJoinAck _ack)
    {
        GuildInfo guild = GuildManager.Instance.GetGuildInfo(_ack.guildid);
        if (guild != null)
        {
            // Removes the applicant by account id; an unknown guild is ignored.
            guild.RemoveAppyNumber(_ack.idAccount);
        }
    }

    private void OnGuildOnlineListAck(GuildOnlineListAck _ack)
    {
        GuildInfo guild = GuildManager.Instance.GetGuildInfo(_ack.guildid);
        if (guild != null)
        {
            // The info is in the "id,id,..." form, with "0" for none, that ParseLongList reads.
            guild.onlineList = ParseLongList(_ack.info);
        }
    }

    /// <summary>
    /// Attributes of the player's own guild; name is a GuildAttribute name or number.
    /// </summary>
    private void OnGuildAttrAck(GuildAttrAck _ack)
    {
        // Only the player's own guild is updated; with no guild, the ack is dropped.
        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        if (guild == null)
        {
            return;
        }
        GuildAttribute attr = ParseEnum<GuildAttribute>(_ack.name);
        switch (attr)
        {
            case GuildAttribute.name:
                // The line is split on plain spaces, so a single field can hold none. The name
                // goes through ReplaceToSmallSpace before it is stored.
                guild.name = GameUtils.ReplaceToSmallSpace(_ack.value);
                break;
            case GuildAttribute.notice:
                guild.notice = _ack.value;
                break;
            case GuildAttribute.purpose:
                guild.purpose = _ack.value;
                break;
            case GuildAttribute.onlinelist:
                guild.onlineList = ParseLongList(_ack.value);
                break;
            case GuildAttribute.topDuration:
                guild.SetTopEndTime(long.Parse(_ack.value));
                break;
            case GuildAttribute.language:
                guild.guildLanguage = int.Parse(_ack.value);
                break;
            case GuildAttribute.icon:
                guild.GuildIconId = int.Parse(_ack.value);
                break;
            case GuildAttribute.needCombine:
                guild.NeedCombin = int.Parse(_ack.value);
                break;
            default:
                // Every other attribute is parsed as an int and stored through SetValue.
                guild.SetValue(attr, int.Parse(_ack.value));
                break;
        }
    }

    /// <summary>
    /// "id,id,..." (or "0" for none) as a list.
    /// </summary>
    private static List<long> ParseLongList(string _info)
    {
        List<long> list = new List<long>();
        // Example: "5,9" gives 5 and 9, while "0", "" or null give an empty list.
        if (string.IsNullOrEmpty(_info) || _info == "0")
        {
            return list;
        }
        // Empty entries are dropped, so "5,,9" also gives 5 and 9. A part that is not a number
        // throws.
        string[] ids = _info.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string id in ids)
        {
            list.Add(long.Parse(id));
        }
        return list;
    }

    /// <summary>
    /// An enum member given by number or by name.
    /// </summary>
    private static T ParseEnum<T>(string _value)
    {
        int num;
        // A number maps straight to the enum value even when no member has it; "3" becomes (T)3.
        // Enum.Parse matches names case-sensitively and throws on an unknown name.
        if (int.TryParse(_value, out num))
        {
            return (T)Enum.ToObject(typeof(T), num);
        }
        return (T)Enum.Parse(typeof(T), _value);
    }

    #endregion

    #region 发送

    private void Send<T>(T _req) where T : CSNetMsgBaseReq
    {
        // Every request below goes out through this one call.
        NetworkManager.Instance.SendMsgToServer<T>(_req);
    }

    /// <summary>
    /// The first request of a connection: the serial starts over at 1.
    /// </summary>
    public void SendAccountReq(AccountInfo _account)
    {
        // The serial is reset before the request is built, so this request is the first one
        // numbered on the new connection.
        NetworkManager.Instance.InitSerialNum();
        AccountReq req = new AccountReq();
        req.accountId = _account.accountId;
        req.platform = _account.platform;
        req.token = _account.token;
        // An empty name is sent as "0", as with the other optional text fields below. A real name
        // goes through ReplaceToBigSpace before sending.
        req.accountName = string.IsNullOrEmpty(_account.accountName) ? "0" : GameUtils.ReplaceToBigSpace(_account.accountName);
        Send(req);
    }

    /// <summary>
    /// The first request on the PK server's connection: the serial starts over at 1.
    /// </summary>
    public void SendPkLoginReq(long _account, long _idActor, string _idKey, string _name, int _type)
    {
        NetworkManager.Instance.InitSerialNum();
        PkLoginReq req = new PkLoginReq();
        req.account = _account;
        req.idActor = _idActor;
        req.idKey = _idKey;
        req.name = _name;
        req.type = _type;
        Send(req);
    }

    /// <summary>
    /// _transfer is true when moving to another map, false when going back to the map left for a
    /// battle.
    /// </summary>
    public void SendEnterMapReq(int _levelid, bool _transfer)
    {
        EnterMapReq req = new EnterMapReq();
        req.sceneid = _levelid;
        // 1 for a transfer, 0 for the return to the map left for a battle.
        req.flag = _transfer ? 1 : 0;
        Send(req);
    }

    public void SendChangeLanguageReq(int _language)
    {
        ChangeLanguageReq req = new ChangeLanguageReq();
        req.language = _language;
        Send(req);
    }

    /// <summary>
    /// _id is the friend for a personal line or the target team; _talktype/_time mark a voice
    /// line and its seconds; _info is the chat payload.
    /// </summary>
    public void SendChatRep(ChatChannel _channel, long _id, int _talktype, int _time, string _info, long _teamid, long _guildId, int _multiteamLevelId, int _isFastChat)
    {
        ChatReq req = new ChatReq();
        req.channel = (int)_channel;
        req.id = _id;
        req.talktype = _talktype;
        req.time = _time;
        req.info = _info;
        req.teamid = _teamid;
        req.guildId = _guildId;
        req.multiteamLevelId = _multiteamLevelId;
        req.isFastChat = _isFastChat;
        // The language is read from the settings when the request is sent; the caller does not
        // pass it.
        req.language = (int)GameSetting.languagePackage;
        Send(req);
    }

    public void SendShareReq()
    {
        Send(new ShareReq());
    }

    /// <summary>
    /// _ids as "id,id,..." with the figure type (QueryFigureType name); the reply is sQueryFigure.
    /// </summary>
    public void SendQueryIconMsg(List<long> _ids, string _type)
    {
        QueryFigureReq req = new QueryFigureReq();
        req.type = _type;
        // Example: ids 3 and 8 go out as "3,8", and a null or empty list as "0".
        req.ids = (_ids == null || _ids.Count == 0) ? "0" : JoinList(_ids);
        Send(req);
    }

    // ---------------- 任务 NPC ----------------

    public void SendAcceptTaskReq(int _tasktype, int _taskconfigid)
    {
        AcceptTaskReq req = new AcceptTaskReq();
        req.tasktype = _tasktype;
        req.taskconfigid = _taskconfigid;
        Send(req);
    }

    public void SendTaskCompleteReq(int _tasktype)
    {
        TaskCompleteReq req = new TaskCompleteReq();
        req.tasktype = _tasktype;
        Send(req);
    }

    public void SendSubmitTaskReq(NpcInfo _npc, ItemType _itemtype, int _itemid, long _id)
    {
        SubmitTaskReq req = new SubmitTaskReq();
        req.npcid = NpcWireId(_npc);
        req.itemtype = (int)_itemtype;
        req.itemid = _itemid;
        req.id = _id;
        Send(req);
    }

    /// <summary>
    /// The NPC as the server knows it: its instance id when the server made it (sNpcAppear, a
    /// positive id), its config id for the level's own NPCs that the client makes (negative ids).
    /// </summary>
    private static long NpcWireId(NpcInfo _npc)
    {
        if (_npc == null)
        {
            return 0;
        }
        // Example: id 105 sends 105, id -3 sends the npcID, and id 0 also sends the npcID, because
        // only positive ids count.
        return _npc.id > 0 ? _npc.id : _npc.npcID;
    }

    public void SendTaskProgressReq(int _progressid)
    {
        TaskProgressReq req = new TaskProgressReq();
        req.progressid = _progressid;
        Send(req);
    }

    public void SendTriggerNpcReq(NpcInfo _npc, int _funtype)
    {
        TriggerNpcReq req = new TriggerNpcReq();
        req.npcid = NpcWireId(_npc);
        req.funtype = _funtype;
        Send(req);
    }

    public void SendTitleGetReq(int _titleid)
    {
        TitleGetReq req = new TitleGetReq();
        req.titleid = _titleid;
        Send(req);
    }

    public void SendSignReq()
    {
        Send(new SignReq());
    }

    public void SendHolidayGiftReq(int _id)
    {
        HolidayGiftReq req = new HolidayGiftReq();
        req.id = _id;
        Send(req);
    }

    // ---------------- 战斗 关卡 挂机 ----------------

    public void SendBattleStartReq(int _levelid, long _targetid)
    {
        BattleStartReq req = new BattleStartReq();
        req.levelid = _levelid;
        req.targetid = _targetid;
        Send(req);
    }

    public void SendLevelChallengeReq(int _levelid, NpcInfo _npc, int _type)
    {
        // A null NPC sends 0 as its id.
        SendLevelChallengeReqByID(_levelid, _npc == null ? 0 : _npc.id, _type);
    }

    public void SendLevelChallengeReqByID(int _levelid, long _npcid, int _type)
    {
        LevelChallengeReq req = new LevelChallengeReq();
        req.levelid = _levelid;
        req.npcid = _npcid;
        req.type = _type;
        Send(req);
    }

    public void SendWatchMatch(bool _watch, long _combatid)
    {
        WatchMatchReq req = new WatchMatchReq();
        req.type = _watch ? 1 : 0;
        req.combatid = _combatid;
        Send(req);
    }

    public void SendCombatRecordReq(int _levelid)
    {
        CombatRecordReq req = new CombatRecordReq();
        req.levelid = _levelid;
        Send(req);
    }

    /// <summary>
    /// Stops hang-up.
    /// </summary>
    public void SendHangBeginReq()
    {
        // Stopping sends start 0 with configid 0.
        SendHangBeginReq(0, false);
    }

    /// <summary>
    /// Starts hang-up on the chapter level.
    /// </summary>
    public void SendHangBeginReq(int _configid)
    {
        SendHangBeginReq(_configid, true);
    }

    public void SendHangBeginReq(int _configid, bool _start)
    {
        HangBeginReq req = new HangBeginReq();
        req.start = _start ? 1 : 0;
        req.configid = _configid;
        Send(req);
    }

    public void SendHangSetPetReq(long _partnerid, bool _hang)
    {
        HangSetPetReq req = new HangSetPetReq();
        req.partnerid = _partnerid;
        req.state = _hang ? 1 : 0;
        Send(req);
    }

    public void SendMopTowerReq()
    {
        Send(new MopTowerReq());
    }

    public void SendPKKingFinishExitReq()
    {
        Send(new PKKingFinishExitReq());
    }

    public void SendPVPStartMatchReq(PvpActivityType _type, bool _start)
    {
        PVPStartMatchReq req = new PVPStartMatchReq();
        req.npvpType = (int)_type;
        req.start = _start ? 1 : 0;
        Send(req);
    }

    public void SendPvpActivityStartReq(PvpActivityType _type, bool _start)
    {
        PvpActivityStartReq req = new PvpActivityStartReq();
        req.npvpType = (int)_type;
        req.start = _start ? 1 : 0;
        Send(req);
    }

    // ---------------- 伙伴 技能 坐骑 ----------------

    public void SendPetFollowReq(long _petid)
    {
        PetFollowReq req = new PetFollowReq();
        req.petid = _petid;
        Send(req);
    }

    public void SendPetSetStateReq(long _petid, PartnerCombatState _state)
    {
        PetSetStateReq req = new PetSetStateReq();
        req.petid = _petid;
        req.state = (int)_state;
        Send(req);
    }

    public void SendSkillUpReq(long _skillid, int _uplevel)
    {
        SkillUpReq req = new SkillUpReq();
        req.skillid = _skillid;
        req.uplevel = _uplevel;
        Send(req);
    }

    public void SendHorseGetReq(long _id, bool _ride)
    {
        HorseUseReq req = new HorseUseReq();
        req.id = _id;
        req.ride = _ride ? 1 : 0;
        Send(req);
    }

    // ---------------- 道具 装备 ----------------

    /// <summary>
    /// _partnerid is the partner (or mount) the item is used on, 0 for the player; _type 1 for a
    /// partner, 2 for a mount.
    /// </summary>
    public void SendUseItemReq(ItemInfo _item, int _num, long _partnerid = 0, int _type = 1)
    {
        // A null _item throws here, before anything is sent.
        ItemUseReq req = new ItemUseReq();
        req.id = _item.id;
        req.num = _num;
        req.partnerid = _partnerid;
        req.type = _type;
        Send(req);
    }

    public void SendItemSaleReq(IEnumerable<BagObjectInfo> _list)
    {
        StringBuilder sb = new StringBuilder();
        // Each object becomes "type,id,count", joined by ';' with no trailing separator. Two
        // stacks give "t,55,3;t,60,1", where t is the item type's number, and an empty list gives
        // "0".
        foreach (BagObjectInfo info in _list)
        {
            if (sb.Length > 0)
            {
                sb.Append(';');
            }
            sb.Append((int)info.itemType).Append(',').Append(info.id).Append(',').Append(info.count);
        }
        ItemSaleReq req = new ItemSaleReq();
        req.info = sb.Length == 0 ? "0" : sb.ToString();
        Send(req);
    }

    /// <summary>
    /// Moves the gathered (CAIJI_BAG) or hang-up (GUAJI_BAG) items into the bag.
    /// </summary>
    public void SendToBag(Place _place)
    {
        LiveSkillHarvestReq req = new LiveSkillHarvestReq();
        req.place = (int)_place;
        Send(req);
    }

    /// <summary>
    /// Puts the equipment on the partner, or takes it off when the partner wears it.
    /// </summary>
    public void SendEquipUseReq(EquipInfo _equip, long _partnerid, bool _fromBag)
    {
        EquipUseReq req = new EquipUseReq();
        req.equipid = _equip.id;
        req.partnerid = _partnerid;
        req.frombag = _fromBag ? 1 : 0;
        Send(req);
    }

    public void SendEquipStrengthenReq(long _equipid, bool _useProtect)
    {
        EquipStrengthenReq req = new EquipStrengthenReq();
        req.equipid = _equipid;
        req.useProtect = _useProtect ? 1 : 0;
        Send(req);
    }

    /// <summary>
    /// Quality up (cEquipUp without protection).
    /// </summary>
    public void SendEquipUpReq(long _equipid)
    {
        EquipUpReq req = new EquipUpReq();
        req.equipid = _equipid;
        // Protection is never requested here; only strengthening takes a protection flag.
        req.useProtect = 0;
        Send(req);
    }

    /// <summary>
    /// _equipid 0 repairs every piece.
    /// </summary>
    public void SendEquipFixReq(long _equipid)
    {
        EquipFixReq req = new EquipFixReq();
        req.equipid = _equipid;
        Send(req);
    }

    /// <summary>
    /// _skilllv is the life skill (configid*100+level), 0 for none; _info the chosen jewels
    /// "id,id,id" or "0"; _bindtype which materials may be used.
    /// </summary>
    public void SendItemCombinReq(int _skilllv, int _configid, string _info, int _bindtype)
    {
        ItemCombinReq req = new ItemCombinReq();
        // Example: life skill config 12 at level 3 gives skilllv 1203. With no jewels chosen, "0"
        // is sent.
        req.skilllv = _skilllv;
        req.configid = _configid;
        req.info = string.IsNullOrEmpty(_info) ? "0" : _info;
        req.bindtype = _bindtype;
        Send(req);
    }

    public void SendCancelDetectorReq()
    {
        Send(new CancelDetectorReq());
    }

    public void SendCloseBidiReq()
    {
        Send(new CloseBidiReq());
    }

    /// <summary>
    /// Starts gathering (_skilllv = configid*100+level, _matpos the material) or stops it.
    /// </summary>
    public void SendLiveSkillCaijiReq(bool _start = false, int _skilllv = 0, int _matpos = 0)
    {
        LiveSkillCaijiReq req = new LiveSkillCaijiReq();
        // Called with no arguments, it sends type 0 with zeros, which stops gathering.
        req.type = _start ? 1 : 0;
        req.skilllv = _skilllv;
        req.matpos = _matpos;
        Send(req);
    }

    // ---------------- 商店 商城 摆摊 ----------------

    public void SendBuyItemReq(int _configid, int _num)
    {
        BuyItemReq req = new BuyItemReq();
        req.configid = _configid;
        req.num = _num;
        Send(req);
    }

    public void SendTipsQuery(TipsQueryType _type, long _param, ItemType _itemType, long _itemId)
    {
        TipsQueryReq req = new TipsQueryReq();
        req.queryType = (int)_type;
        req.queryParam = _param;
        req.itemType = (int)_itemType;
        req.itemId = _itemId;
        Send(req);
    }

    public void SendMallForeverReq(long _mallid)
    {
        MallForeverReq req = new MallForeverReq();
        req.mallid = _mallid;
        Send(req);
    }

    public void SendMallGetReq(long _mallid)
    {
        MallGetReq req = new MallGetReq();
        req.mallid = _mallid;
        Send(req);
    }

    /// <summary>
    /// Lists an item, equipment or partner (type 1 of cMallSale); the server finds the object by
    /// its id.
    /// </summary>
    public void SendMallSaleReq(long _id, ItemType _itemType, int _price, int _num)
    {
        MallSaleReq req = new MallSaleReq();
        req.id = _id;
        // type is always 1, whatever kind of object _id names.
        req.type = 1;
        req.price = _price;
        req.num = _num;
        Send(req);
    }

    public void SendPetStallReq(long _partnerid, Vector3 _pos, string _name)
    {
        PetStallReq req = new PetStallReq();
        req.partnerid = _partnerid;
        // Coordinates go out in tenths, truncated toward zero: x 12.37 becomes 123, and -0.15
        // becomes -1.
        req.x = (int)(_pos.x * 10);
        req.y = (int)(_pos.y * 10);
        req.z = (int)(_pos.z * 10);
        // Text sent inside a space-separated line goes through ReplaceToBigSpace first; the stall
        // setting value below does the same.
        req.name = GameUtils.ReplaceToBigSpace(_name);
        Send(req);
    }

    public void SendPetStallSetReq(PetStallAttribute _attr, string _value)
    {
        PetStallSetReq req = new PetStallSetReq();
        req.type = (int)_attr;
        req.value = GameUtils.ReplaceToBigSpace(_value);
        Send(req);
    }

    public void SendPetStallFinishReq()
    {
        Send(new PetStallFinishReq());
    }

    public void SendPetStallQueryReq(long _id)
    {
        PetStallQueryReq req = new PetStallQueryReq();
        req.id = _id;
        Send(req);
    }

    // ---------------- 充值 ----------------

    public void SendTakeRechargeAwardReq(int _id)
    {
        TakeRechargeAwardReq req = new TakeRechargeAwardReq();
        req.id = _id;
        Send(req);
    }

    public void SendMonthBuyGoldInfoReq()
    {
        Send(new MonthBuyGoldInfoReq());
    }

    public void SendBuySalesGiftInfoReq()
    {
        Send(new BuySalesGiftInfoReq());
    }

    // ---------------- 好友 邮件 查看玩家 ----------------

    public void SendFriendApplyReq(long _id, string _info)
    {
        FriendApplyReq req = new FriendApplyReq();
        req.id = _id;
        // An empty message is sent as "0".
        req.info = string.IsNullOrEmpty(_info) ? "0" : _info;
        Send(req);
    }

    public void SendFriendAddReq(long _id, bool _agree)
    {
        FriendAddReq req = new FriendAddReq();
        req.id = _id;
        req.type = _agree ? 1 : 0;
        Send(req);
    }

    /// <summary>
    /// _black true blacklists the player, false takes them off the blacklist.
    /// </summary>
    public void SendFriendBlackReq(long _id, bool _black)
    {
        FriendBlackReq req = new FriendBlackReq();
        req.id = _id;
        // true sends type 0, and false sends type 1.
        req.type = _black ? 0 : 1;
        Send(req);
    }

    public void SendPlayerQueryReq(long _id, PlayerQueryType _type, OperateFrom _from)
    {
        PlayerQueryReq req = new PlayerQueryReq();
        req.id = _id;
        req.type = (int)_type;
        req.operateFromtype = (int)_from;
        Send(req);
    }

    /// <summary>
    /// type is the MailOperate value (read 0, award 1, del 2).
    /// </summary>
    public void SendMailOperateReq(long _id, MailOperate _op)
    {
        MailOperateReq req = new MailOperateReq();
        req.id = _id;
        req.type = (int)_op;
        Send(req);
    }

    /// <summary>
    /// type is the MailOperate value (read 0, award 1, del 2).
    /// </summary>
    public void SendMailQuickOperateReq(MailOperate _op)
    {
        MailQuickOperateReq req = new MailQuickOperateReq();
        req.type = (int)_op;
        Send(req);
    }

    // ---------------- 帮派 ----------------

    /// <summary>
    /// _guildid 0 asks for the guild list.
    /// </summary>
    public void SendGuildQueryReq(long _guildid)
    {
        GuildQueryReq req = new GuildQueryReq();
        req.guildid = _guildid;
        Send(req);
    }

    public void SendGuildGetPurpose(int _guildid)
    {
        GuildGetPurposeReq req = new GuildGetPurposeReq();
        req.guildid = _guildid;
        Send(req);
    }

    public void SedGuildConfirmJoinReq(long _id, bool _agree)
    {
        GuildConfirmJoinReq req = new GuildConfirmJoinReq();
        req.id = _id;
        // 1 agrees, 0 refuses.
        req.agree = _agree ? 1 : 0;
        Send(req);
    }

    public void SendGuildIdentitySetReq(long _id, int _identity)
    {
        GuildIdentitySetReq req = new GuildIdentitySetReq();
        req.id = _id;
        req.identity = _identity;
        Send(req);
    }

    /// <summary>
    /// The player's own id leaves the guild, another member's id expels that member.
    /// </summary>
    public void SendGuildLeaveReq(long _id)
    {
        GuildLeaveReq req = new GuildLeaveReq();
        req.id = _id;
        Send(req);
    }

    public void SendGuildCombineReq(bool _combine)
    {
        GuildCombineReq req = new GuildCombineReq();
        req.type = _combine ? 1 : 0;
        Send(req);
    }

    public void SendGuildActivitiesReq(int _id)
    {
        GuildActivitiesReq req = new GuildActivitiesReq();
        req.id = _id;
        Send(req);
    }

    // ---------------- 队伍 ----------------

    public void SendTeamApplyReq(long _teamid)
    {
        TeamApplyReq req = new TeamApplyReq();
        req.teamid = _teamid;
        Send(req);
    }

    public void SendTeamInviteReq(long _id)
    {
        TeamInviteReq req = new TeamInviteReq();
        req.id = _id;
        // A plain invite always sends levelstr "0".
        req.levelstr = "0";
        Send(req);
    }

    public void SendTeamSetStatusReq(long _playerid, TeamStateType _state)
    {
        TeamSetStatusReq req = new TeamSetStatusReq();
        req.playerid = _playerid;
        // The team state's number goes into the field named leave.
        req.leave = (int)_state;
        Send(req);
    }

    public void SendTeamAgreeCallBackReq()
    {
        Send(new TeamAgreeCallBackReq());
    }

    public void SendTeamAcceptLeadReq(long _playerid, bool _accept)
    {
        TeamAcceptLeadReq req = new TeamAcceptLeadReq();
        req.playerid = _playerid;
        req.accept = _accept ? 1 : 0;
        Send(req);
    }

    public void SendTeamMatchReq(int _tasktype, string _levelstr, bool _match)
    {
        TeamMatchReq req = new TeamMatchReq();
        req.tasktype = _tasktype;
        // "0" when no levels are given.
        req.levelstr = string.IsNullOrEmpty(_levelstr) ? "0" : _levelstr;
        req.match = _match ? 1 : 0;
        Send(req);
    }

    public void SendTeamInfoReq()
    {
        Send(new TeamInfoReq());
    }

    public void SendTeamTalkReq(int _storyid, int _step)
    {
        TeamTalkReq req = new TeamTalkReq();
        req.storyid = _storyid;
        req.step = _step;
        Send(req);
    }

    #endregion

    private static string JoinList(List<long> _list)
    {
        // Comma-joined with no trailing comma. An empty list gives "", so callers send "0" for
        // none instead.
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _list.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            sb.Append(_list[i]);
        }
        return sb.ToString();
    }
}
