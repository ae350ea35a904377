//********************************************************************
// 描  述:  NPC功能实现代码
//********************************************************************
#region
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

#endregion
/// <summary>
/// A dialog window for one NPC: it shows the NPC's rendered model, name and talk text, lists the
/// NPC's function buttons in a scroll view, and routes a clicked button through OnFun to the
/// matching window, request or notice. OnSetWndParamList has to supply mNpcInfo before OnOpenWindow
/// reads it. OnCloseWindow hands the same NpcInfo back to the caller's callback, and OnUnRegister
/// releases the render camera and the button effects.
/// </summary>
public class NpcFunWindow : MyWindow
{
    public TweenScale mTweenPreview;
    public UITexture mTexPreview;
    public UILabel mLabName;
    public UILabel mLabTalk;

    /// <summary>
    /// Render camera that draws the NPC model into mTexPreview. RefreshNormalModel and
    /// RefreshStruggkeModel create it when needed, and OnUnRegister releases it after clearing the
    /// texture.
    /// </summary>
    private RenderCamera mRenderCamera;

    public BetterScrollView mScrollView;

    #region 模型光效
    public GameObject mGoUIEffect;
    /// <summary>
    /// Created on first use in GrabPet from mGoUIEffect and kept for later plays.
    /// </summary>
    protected UIEffect mUIEffect;
    #endregion
    /// <summary>
    /// Button components from the scroll view, collected in OnScrollInitFinish so OnUnRegister can
    /// revert their effects.
    /// </summary>
    private List<NpcFunUI> mListNpcFunUI = new List<NpcFunUI>();
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        // Runs when the scroll view has built its item objects; each one is wired to OnClickNpcOp
        // and given a getter for the effect ID list. Clearing first keeps the list from holding
        // stale items when the scroll view is rebuilt.
        mScrollView.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            mListNpcFunUI.Clear();
            foreach (BetterScrollObject temp in _list)
            {
                NpcFunUI comp = temp as NpcFunUI;
                comp.actionClickOp = OnClickNpcOp;
                // The lambda reads showEffectIdList each time it is called, so items see the value
                // set by the latest OnSetWndParamList, not the value at wiring time.
                comp.showEffectFlag = () => { return showEffectIdList; };
                mListNpcFunUI.Add(comp);
            }
        };
    }
    
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    /// <summary>
    /// Set by OnSetWndParamList; every display and action method here reads it, so it must be set
    /// before the window opens.
    /// </summary>
    private NpcInfo mNpcInfo;
    private Action<NpcInfo> mCallBack;
    private string effectId;
    /// <summary>
    /// Expects _params[0] as the NpcInfo and _params[1] as the close callback, which may be null.
    /// An optional _params[2] is converted with ToString and parsed with Utils.GetIntListByComma
    /// into effect IDs. With only two params, effectId becomes empty and showEffectIdList is set to
    /// null.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        mNpcInfo = (NpcInfo)_params[0];
        mCallBack = (Action<NpcInfo>)_params[1];
        if (_params.Count > 2)
        {
            effectId = _params[2].ToString();
        }
        else
        {
            effectId = string.Empty;
        }
        if (!string.IsNullOrEmpty(effectId))
        {
            showEffectIdList = Utils.GetIntListByComma(effectId);
        }
        else
        {
            showEffectIdList = null;
        }
    }
    protected override void OnOperateRelatedWindow()
    {
    }
    private List<int> showEffectIdList;

    /// <summary>
    /// True while a GrabPet sequence is running. It blocks a second sequence from starting until
    /// the last timer clears it.
    /// </summary>
    private bool mbShowing;
    private CareerData mCareerData;
    protected override void OnOpenWindow()
    {

        // Resets the preview scale that GrabPet's tween may have changed.
        mTexPreview.transform.localScale = Vector3.one;
        RefreshNormalModel();
        mLabName.text = mNpcInfo.name;
        // Chapter-level NPCs get talk text filled with four values from the chapter level config:
        // the shown required level, item names, gold and exp. Each item name is followed by a
        // space, so items A and B give "A B ". With no items, language entry 71 is used instead.
        if (mNpcInfo.npcType == NpcType.chapterLevel)
        {
            LevelInfo curleveInfo = MainGame.Instance.GetCurLevelInfo();
            ChapterLevelInfo chapterleveinfo = curleveInfo.GetChapterLevelInfo(mNpcInfo.chapterLevelID);
            string needLevel =  GameUtils.GetLevelUpShowLevel(chapterleveinfo.needLevel) + string.Empty;
            List<int> tempshowlist = Utils.GetIntListByComma(chapterleveinfo.showItem);
            string showItem = string.Empty;
            for (int i = 0; i < tempshowlist.Count; i++)
            {
                ItemInfo temp = ItemInfo.NewItemInfo(tempshowlist[i], 0);
                showItem = showItem + temp.name + " ";
            }
            if(tempshowlist.Count == 0)
            {
                showItem = LanguageManager.Instance.GetLanguage(71);
            }
            string showGold = chapterleveinfo.showGold + string.Empty;
            string showExp = chapterleveinfo.showExp + string.Empty;
            mLabTalk.text = LanguageManager.Instance.GetLanguage(mNpcInfo.nowTlakID, needLevel, showItem, showGold, showExp);
        }
        else
        {
            mLabTalk.text = LanguageManager.Instance.GetLanguage(mNpcInfo.nowTlakID);
        }

        // Replaces the scroll view's items with this NPC's function list and scrolls back to the
        // start.
        List<NpcFunInfo> funlist = ScreenButtonView();
        
        mScrollView.ClearData();
        mScrollView.AddItemList(funlist);
        mScrollView.ResetPosition();
        // When the task state allows moving to the next level inside a sealed area, the challenge
        // button is clicked automatically by a timer started with delay 1, if this NPC has that
        // button. The null check on this skips the click if the window object is gone by then.
        if (TaskManager.Instance.canCauseNextLevel && LevelManager.Instance.IsSealedArea())
        {
            NpcFunInfo info = funlist.Find(a => a.funType == NpcFunType.challenge);
            if(info != null)
            {
                Timer t = Timer.CreateTimer();
                t.Start(1, () =>
                {
                    if (this == null)
                        return;
                    OnClickNpcOp(info);
                });
            }
        }
    }

    /// <summary>
    /// Returns the NPC's function list. For the NPC whose npcID is 3, the last entry is removed
    /// when the player's guildId is 0, acting on the list that GetFunInfoList returned.
    /// </summary>
    private  List<NpcFunInfo> ScreenButtonView()
    {
        List<NpcFunInfo> funlist = mNpcInfo.GetFunInfoList();
        if(mNpcInfo.npcID == 3 && MyTeamInfo.Instance.guildId == 0)
        {
            funlist.RemoveAt(funlist.Count - 1);
        }
        return funlist;
    }
    /// <summary>
    /// Passes the NpcInfo back to the opener's callback, if the parameters supplied one.
    /// </summary>
    protected override void OnCloseWindow()
    {
        if (mCallBack != null)
        {
            mCallBack(mNpcInfo);
        }
    }

    protected override void OnRegisterEvent()
    {
    }
    protected override void OnUnRegister()
    {
        // Reverts each button's effect before the render camera is released.
        foreach (NpcFunUI temp in mListNpcFunUI)
        {
            temp.ReverEffect();
        }
        
        if (mRenderCamera != null)
        {
            // The texture reference is dropped before the camera goes back to the manager.
            mTexPreview.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }
    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<NpcFunWindow>(true);
    }

    void OnClickNpcOp(NpcFunInfo _fun)
    {
        OnFun(_fun);
    }

    /// <summary>
    /// Plays the grab-pet effect and a timed model sequence, then runs _callback. It does nothing
    /// while another sequence is showing or when no render camera exists. The timers fire in order.
    /// At 0.5 the preview switches to the struggle animation, and at 1.75 the preview tween plays
    /// forward. At 3.4 the tween reverses, the normal model returns, the particle goes back to the
    /// pool, mbShowing clears and _callback runs.
    /// </summary>
    void GrabPet(int _effectid, Action _callback)
    {
        if (mbShowing)
        {
            return;
        }
        if (mRenderCamera != null)
        {
            mbShowing = true;
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoUIEffect, 100);
            }
            ParticleCtrl effectpc = GameUtils.ShowUIEffect(null, mUIEffect, _effectid);
            // mbShowing stays true only when an effect was actually shown; otherwise no timers
            // start and _callback is not run here.
            mbShowing = effectpc != null;
            if (effectpc != null)
            {
                Timer t = Timer.CreateTimer();
                t.Start(0.5f, () =>
                {
                    if (this == null)
                        return;
                    RefreshStruggkeModel();
                });
                Timer t1 = Timer.CreateTimer();
                t1.Start(1.75f, () =>
                {
                    if (this == null)
                        return;
                    mTweenPreview.PlayForward();
                });
                Timer t2 = Timer.CreateTimer();
                t2.Start(3.4f, () =>
                {
                    if (this == null)
                        return;
                    mbShowing = false;
                    mTweenPreview.PlayReverse();
                    RefreshNormalModel();
                    ParticleCtrlPool.Instance.RevertParticleCtrl(_effectid, effectpc);
                    if (_callback != null)
                    {
                        _callback();
                    }
                });
            }
        }
    }


    /// <summary>
    /// Draws the NPC into a 768x768 render texture on the preview layer with no animation name,
    /// creating the render camera if needed. RefreshStruggkeModel does the same but passes the
    /// NPC's struggle animation name.
    /// </summary>
    private void RefreshNormalModel()
    {
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mNpcInfo, RenderTextureType.npc, string.Empty);
    }
    private void RefreshStruggkeModel()
    {
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mNpcInfo, RenderTextureType.npc, mNpcInfo.GetCurAniName(ModleActionType.Struggle));
    }

    /// <summary>
    /// Handles a clicked function button by its funType. Every type except masterTask closes this
    /// window first, and the rest of the switch still runs afterwards using mNpcInfo and _fun.
    /// Types with no case of their own go to the default branch, which sends a trigger request for
    /// the NPC with the funType as an int.
    /// </summary>
    private void OnFun(NpcFunInfo _fun)
    {
        if (_fun.funType != NpcFunType.masterTask)
        {
            UIManager.Instance.CloseWindow<NpcFunWindow>(true);
        }
        switch (_fun.funType)
        {
            // masterTask keeps the window open so the grab-pet sequence can play in its preview.
            // closeAndTask closes the window and triggers the task. It runs at once, or as
            // GrabPet's callback when the task has a non-zero grabPetEffectID.
            case NpcFunType.masterTask:
                {
                    Action closeAndTask = delegate()
                    {
                        UIManager.Instance.CloseWindow<NpcFunWindow>(true);
                        GameUtils.OnTriggleTaskInfo(mNpcInfo, _fun.taskInfo);
                    };
                    if (_fun.taskInfo != null && _fun.taskInfo.grabPetEffectID != 0)
                    {
                        GrabPet(_fun.taskInfo.grabPetEffectID, closeAndTask);
                    }
                    else
                    {
                        closeAndTask();
                    }
                }
                break;
            case NpcFunType.careerChange:
                UIManager.Instance.OpenWindow<ChangeCareerWindow>();
                break;
            case NpcFunType.careerUp:
                GameUtils.OnMasterCareerUp();
                break;
            case NpcFunType.qualityUp:
               UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object>() { MasterWindow.MasterWndPage.PetCard, 1 });
                break;
            case NpcFunType.combin:
                UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>() { MachingWindow.Machingpage.jewel, null});
                break;
            case NpcFunType.shop:
                // A param of 0 opens the shop for the player's guild level, and nothing opens if
                // there is no guild level data. Any other param is used as the shop ID.
                if (_fun.param == 0)
                {
                    GuildLevelData guildlevel = GuildManager.Instance.GetMyGuildLevelData();
                    if (guildlevel != null)
                    {
                        UIManager.Instance.OpenWindowByParam<ShopWindow>(guildlevel.shopid);
                    }
                }
                else
                {
                    UIManager.Instance.OpenWindowByParam<ShopWindow>(_fun.param);
                }
                break;
            case NpcFunType.guildTalent:
                UIManager.Instance.OpenWindow<GuildTalentWindow>();
                break;
            case NpcFunType.map:
                UIManager.Instance.OpenWindow<WorldMapWindow>();
                break;
            case NpcFunType.challenge:
                {
                    // A positive param is a talk ID. The talk window opens with auto-advance on
                    // and syncs when the player leads the team; its completion callback starts the
                    // chapter-level challenge. Otherwise the challenge starts at once.
                    if(_fun.param > 0)
                    {
                        StoryTalkInfo tempInfo = StoryTalkInfo.NewTaskTalkInfo(null, _fun.param, true, delegate(NpcInfo obj) {
                            GameUtils.OnChallengeChapterLevel(mNpcInfo.chapterLevelID, mNpcInfo.id, (int)_fun.funType);
                        });
                        tempInfo.isAotoNext = true;
                        tempInfo.needSync = MyTeamInfo.Instance.isTeamHead;
                        UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(tempInfo, true);

                    }
                    else
                    {
                        GameUtils.OnChallengeChapterLevel(mNpcInfo.chapterLevelID, mNpcInfo.id, (int)_fun.funType);
                    }

                }
                break;
            case NpcFunType.hangup:
                {
                    LevelInfo info= MainGame.Instance.GetCurLevelInfo();
                    ChapterLevelInfo chapterinfo = info.GetChapterLevelInfo(mNpcInfo.chapterLevelID);
                    if (chapterinfo != null)
                    {
                        // If the chapter level's needLevel is above the team level, notice 176 is
                        // shown and no window opens. For example, needLevel 40 with team level 35
                        // is blocked.
                        if (chapterinfo.needLevel > MyTeamInfo.Instance.level)
                        {
                            GameNotice.ShowNotice(176, null, null, null);
                            return;
                        }
                        UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>() { chapterinfo, mNpcInfo.mobInfo });
                    }
                }
                break;
            case NpcFunType.caiji:
                {
                    // Uses the first skill returned for the configured live-skill type. The window
                    // opens only when the skill level reaches collectlvlmt and the partner level
                    // reaches collectmanlvlmt. If a check fails, notice 196 is shown for the skill
                    // level, or else notice 556 for the partner level. For example, skill level 3
                    // against collectlvlmt 5 shows 196.
                    LiveSkillInfo info = LiveManager.Instance.GetMakeSkillListByLiveSkillTypeConfig(_fun.param)[0];
                    if (info.level >= mNpcInfo.collectlvlmt && MyTeamInfo.Instance.masterPartner.level >= mNpcInfo.collectmanlvlmt)
                    {
                        LiveManager.Instance.GetLiveSkillNpc(info, mNpcInfo);
                        UIManager.Instance.OpenWindowByParamList<LiveSkillWindow>(new List<object>() { info, mNpcInfo });
                    }
                    if (info.level < mNpcInfo.collectlvlmt)
                    {
                        GameNotice.ShowNotice(196);
                    }
                    else
                    {
                        if (MyTeamInfo.Instance.masterPartner.level < mNpcInfo.collectmanlvlmt)
                        {
                            GameNotice.ShowNotice(556, null, null, null, GameUtils.GetLevelUpShowLevel(mNpcInfo.collectmanlvlmt));
                        }
                    }
                }
                break;
            case NpcFunType.taskType:
                {
                    // With a task attached, that task is triggered directly. Otherwise param is a
                    // task type: a triggerable task of that type is started if one is found, and
                    // SendAcceptTask runs with param only when none is found. Param 2 also needs
                    // at least falanCircleNeedPlayer combat members. Param 19 skips the search and
                    // goes straight to SendAcceptTask.
                    if (_fun.taskInfo != null)
                    {
                        GameUtils.OnTriggleTaskInfo(mNpcInfo, _fun.taskInfo);
                    }
                    else
                    {
                        if(_fun.param == 2)
                        {
                            if(MultiTeamManager.Instance.GetTeamCombatNum() < GameUtils.falanCircleNeedPlayer)
                            {
                                List<int> temp = new List<int>();
                                temp.Add(0);
                                MultiTeamManager.Instance.ShowNotEnoughPlayerNotices(3, temp);
                                return;
                            }
                            List<TaskTriggerInfo> tempInfo = TaskManager.Instance.GetTriggerTaskList(true);
                            for (int i = 0; i < tempInfo.Count; i++)
                            {
                                if (tempInfo[i].taskInfo != null && tempInfo[i].taskInfo.taskType == _fun.param)
                                {
                                    NpcInfo target = NpcInfo.NewNPCInfo(tempInfo[i].taskInfo.targetNpcID,0);
                                    GameUtils.OnTriggerTask(tempInfo[i].taskInfo, string.Empty);
                                    return;
                                }
                            }
                        }
                        else if(_fun.param != 19)
                        {
                            List<TaskTriggerInfo> tempInfo = TaskManager.Instance.GetTriggerTaskList(true);
                            for (int i = 0; i < tempInfo.Count; i++)
                            {
                                if (tempInfo[i].taskInfo != null && tempInfo[i].taskInfo.taskType == _fun.param)
                                {
                                    NpcInfo target = NpcInfo.NewNPCInfo(tempInfo[i].taskInfo.targetNpcID,0);
                                    GameUtils.OnTriggerTask(tempInfo[i].taskInfo, string.Empty);
                                    return;
                                }
                            }
                        }
                        
                        GameUtils.SendAcceptTask(_fun.param);
                    }
                }
                break;
            case NpcFunType.title:
                {
                    MsgManager.Instance.SendTitleGetReq(_fun.param);
                }
                break;
            case NpcFunType.arena:
                {
                    UIManager.Instance.OpenWindow<ArenaWindow>();
                }
                break;
            case NpcFunType.grabpet:
                {
                    UIManager.Instance.OpenWindowByParam<GrabPetWindow>(mNpcInfo);
                }
                break;
            case NpcFunType.mall:
                {
                    UIManager.Instance.OpenWindowByParam<AuctionHouseWindow>(AuctionHousePage.mall);
                }
                break;
            case NpcFunType.viewCombat:
                if (mNpcInfo.idBattle > 0)
                {
                    MsgManager.Instance.SendWatchMatch(true, mNpcInfo.idBattle);
                }
                break;
            case NpcFunType.fiveMatch:
                GameSetting.SetGameSetting(GameSettingType.taskmatch, _fun.param > 0);
                break;
            case NpcFunType.tips:
                {
                    // The tips window opens only when language entry param has text.
                    if (!string.IsNullOrEmpty(LanguageManager.Instance.GetLanguage(_fun.param)))
                    {
                        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, LanguageManager.Instance.GetLanguage(_fun.param) });
                    }
                }

                break;
            case NpcFunType.pettame:
                {
                    PartnerInfo fightPartner = MyTeamInfo.Instance.GetFirstCombatPartner();
                    if (fightPartner != null)
                    {
                        UIManager.Instance.OpenWindowByParam<PetTameWindow>(fightPartner);
                    }
                    else
                    {
                        GameNotice.ShowNotice(283);
                    }
                }
                break;
            case NpcFunType.climbTower_entrance://爬塔入口 简单
                {
                    // In a team, confirm notice 676 is shown, and entering the easy tower waits
                    // for its confirm callback.
                    if (MyTeamInfo.Instance.hasTeam)
                    {
                       GameNotice.ShowNotice(676, (o) => { ClimbTowerManager.Instance.EnterTower(mNpcInfo, (int)_fun.funType, ClimbTowerMode.easy); });
                        return;
                    }
                    
                    if (MultiTeamManager.Instance.IsNotEnoughLevelToChangell(ClimbTowerManager.Instance.towerConfig.easyMinLevel))
                    {
                        MultiTeamManager.Instance.ShowNotEnoughLevelToChangellNotices(ClimbTowerManager.Instance.towerConfig.easyMinLevel);
                        return;
                    }
                    // When tower_level is 0 and the history level has reached the easy tower
                    // maximum, notice 751 offers a mop-up costing completeTower in mall money, and
                    // its second callback enters the tower instead. If no LevelUpData exists for
                    // the team level, the tower is entered directly.
                    if(MyTeamInfo.Instance.tower_level == 0 && MyTeamInfo.Instance.tower_history_level >= ClimbTowerManager.Instance.GetMaxTowerNum(TeamPlayerConfirmType.tower_easy))
                    {
                        LevelUpData mlevelData = LoaderManager.Instance.GetConfigData<LevelUpData>(MyTeamInfo.Instance.level);
                        if (mlevelData != null)
                        {
                            ShopCostType costType = ShopCostType.mallmoney;
                            int costValue = GameParamData.Instance.completeTower;
                            string commomc = (costValue + string.Empty);
                            string commomname = LanguageManager.Instance.GetShopCostTypeName(costType);
                            GameNotice.ShowNotice(751, (o) =>
                            {
                                if (GameUtils.hasEnoughMoney(costType, costValue))
                                {
                                    // Exp multiplier: the world-level buff adds addExpValue
                                    // percent, and double exp multiplies by dExpExpTimes. For
                                    // example, addExpValue 20 and dExpExpTimes 2 give 1.2 × 2 =
                                    // 2.4, so easyTowerExp 1000 shows 2400. The long cast
                                    // truncates any fraction.
                                    float rate = 1f;
                                    if (MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel))
                                    {
                                        rate *= (GameParamData.Instance.addExpValue + 100) / (float)100;
                                    }
                                    if (ActivityManager.Instance.CanDoubleExp(1))
                                    {
                                        ActivityInfo info = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_double_exp);
                                        rate *= info.dExpExpTimes;
                                    }
                                    long exp = (long)(mlevelData.easyTowerExp * rate);
                                    GameNotice.ShowNotice(752, (oo) => { MsgManager.Instance.SendMopTowerReq(); }, null, null, exp, mlevelData.easyTowerGold);
                                }
                            }, (o) => { ClimbTowerManager.Instance.EnterTower(mNpcInfo, (int)_fun.funType, ClimbTowerMode.easy); }, null, commomc, commomname);
                            return;
                        }
                    }
                    ClimbTowerManager.Instance.EnterTower(mNpcInfo, (int)_fun.funType, ClimbTowerMode.easy);
                }
                break;
            case NpcFunType.climbTower_entrance_hard:
                {
                    System.DateTime mServerDataTime = GameTime.ServerDataTime;
                    // The hard tower only opens on Wednesday by server time; any other day shows
                    // notice 2042.
                    if (mServerDataTime.DayOfWeek != DayOfWeek.Wednesday)
                    {
                        GameNotice.ShowNotice(2042);
                        return;
                    }
                    if (MultiTeamManager.Instance.IsNotEnoughLevelToChangell(ClimbTowerManager.Instance.towerConfig.hardMinLevel))
                    {
                        MultiTeamManager.Instance.ShowNotEnoughLevelToChangellNotices(ClimbTowerManager.Instance.towerConfig.hardMinLevel);
                        return;
                    }
                    int combatNum = MultiTeamManager.Instance.GetTeamCombatNum();
                    // With fewer combat members than TeamNumbr, a notice lists the jobs parsed
                    // from taskPart, and EnterTower runs after it as well.
                    if (combatNum < ClimbTowerManager.Instance.towerConfig.TeamNumbr)
                    {
                        var _taskpart = Utils.GetIntListByComma(_fun.taskPart);//符合条件的职业
                        MultiTeamManager.Instance.ShowNotEnoughPlayerNotices(_fun.param, _taskpart);
                    }
                    ClimbTowerManager.Instance.EnterTower(mNpcInfo, (int)_fun.funType, ClimbTowerMode.hard);
                }
                break;
            case NpcFunType.serverpvp:
                {
                    // param is cast straight to ServiceMapType.
                    ServiceMapType type = (ServiceMapType)_fun.param;
                    MainGame.Instance.StartChangeServer(type);
                }
                break;
            case NpcFunType.petshop:
                {
                    PetShopWindow.ShopPage page = PetShopWindow.ShopPage.buy;
                    UIManager.Instance.OpenWindowByParamList<PetShopWindow>(new List<object>() { page });
                }
                break;
            case NpcFunType.guildListOpen://公会列表
                {
                    UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
                }
                break;
            case NpcFunType.guildEnter://直接进入公会
                {
                    MainGame.Instance.OnBackGuild();
                }
                break;
            case NpcFunType.holidayGiftOpen:
                {
                    UIManager.Instance.OpenWindow<HolidayGiftWindow>();
                }
                break;
            case NpcFunType.convenientTeam://快速组队 npc
                {
                    // When taskPart is set, it is a comma list of level limits for the team
                    // search; otherwise a level range is picked from the player's level. The
                    // make-team window opens when the player has no team, and the invite window
                    // opens when they have one. The match request then uses the task ID and level
                    // string stored by SetMyMultiTeamList.
                    if (!string.IsNullOrEmpty(_fun.taskPart))
                    {
                        List<int> limitlist = Utils.GetIntListByComma(_fun.taskPart);
                        MultiTeamManager.Instance.SetMyMultiTeamList(_fun.param, limitlist);
                    }
                    else
                    {
                        MultiTeamManager.Instance.SetMyMultiTeamList(_fun.param, MultiTeamManager.Instance.FindLevelRandByMyLevel(_fun.param));
                    }
                    GameNotice.ShowNotice(546);
                    UIManager.Instance.OpenWindowByParam<MultiTeamWindow>(MultiTeamPage.AutoTeam);
                    if (!MyTeamInfo.Instance.hasTeam)
                    {
                        UIManager.Instance.OpenWindow<MultiTeamMakeWindow>();
                    }
                    else
                    {
                        UIManager.Instance.OpenWindow<MultiTeamInviteWindow>();
                    }
                    MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID,
                        MultiTeamManager.Instance.myMultiTeamLevelStr, true);
                }
                break;
            case NpcFunType.mysteryshop:
                {
                    UIManager.Instance.OpenWindow<MysteryShopWindow>();
                }
                break;
            case NpcFunType.combat_record:
                {
                    if(mNpcInfo != null)
                    {
                        // Asks for confirmation with notice 341 before requesting the combat
                        // record of the chapter level.
                        GameNotice.ShowNotice(341, (o) => { MsgManager.Instance.SendCombatRecordReq(mNpcInfo.chapterLevelID);});
                    }
                }
                break;
            case NpcFunType.sealed_area_entrance:
                {
                    // Players in a team get notice 502, and no request is sent.
                    if(MyTeamInfo.Instance.hasTeam)
                    {
                        GameNotice.ShowNotice(502);
                        return;
                    }
                    MsgManager.Instance.SendTriggerNpcReq(mNpcInfo, (int)_fun.funType);
                }
                break;
            case NpcFunType.sealed_area_awardpreview:
                {
                    UIManager.Instance.OpenWindow<SealeGiftWindow>();
                }
                break;
            case NpcFunType.soulrecicle:
                {
                    UIManager.Instance.OpenWindowByParamList<RecicleWindow>(new List<object>() { RecicleWindow.Reciclepage.mp, null});
                }
                break;
            default:
                MsgManager.Instance.SendTriggerNpcReq(mNpcInfo,(int)_fun.funType);
                break;
        }
    }
}
