/*
 * Displays one activity row of the liveness window. BetterScrollObject's Data is read as an
 * ActivityInfo, and each change of it runs RefreshUI, which fills the name, the count and liveness
 * widgets, the reward icon grid and the state of the two action buttons. The main button's click
 * routes by activity type to a window, a server request or pathfinding to an NPC. The second
 * button handles the job, guild and share cases. The owning window sets actionOnChangeFlag and
 * actionOnClickBtn to hear back after a hang-up collect window closes or after a default activity
 * is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 活跃度窗口 某活动信息UI
/// </summary>
public class ActivityUI : BetterScrollObject
{
    /// <summary>
    /// Invoked when the collect window opened for the hang activity closes; ActivityWindow sets it
    /// so its EasyBuyWindow is reopened.
    /// </summary>
    public Action actionOnChangeFlag;
    public UILabel mLabName;
    public UILabel num;
    public UILabel mLabBtn;
    public UIButton mBtn;
    public UISprite mSprBtn;
    public UISprite mSprBk;
    public Transform mTrCount;
    public UILabel mLabOpLevel;
    public Transform mTrBtn2;
    public UILabel mLabBtn2;
    public Transform mTrLiveness;
    public UISlider mSlider;
    public UILabel mLabLiveness;

    public Transform item;
    public UIGrid mGridItem;
    public GameObject mGoItemUI;

    /// <summary>
    /// Item views bound on the last RefreshItem, in grid order; the list is emptied and rebuilt on
    /// every refresh.
    /// </summary>
    private List<ActivityItemUI> mListItemUI = new List<ActivityItemUI>();
    /// <summary>
    /// Invoked at the end of the default branch of OnClickBtn, both when a join window opens and
    /// when pathfinding starts.
    /// </summary>
    public Action actionOnClickBtn;
    protected override void OnInit()
    {
        
    }

    /// <summary>
    /// Casts the scroll item's Data: a null Data yields null, which RefreshUI, OnClickInfo and
    /// OnClickBtn check before use, and a non-null Data of another type throws
    /// InvalidCastException.
    /// </summary>
    public ActivityInfo nowActivityInfo
    {
        get
        {
            if (Data != null)
            {
                return (ActivityInfo)Data;
            }
            return null;
        }
    }

    /// <summary>
    /// Called by the base scroll object on a data change; it redraws the whole row from the new
    /// ActivityInfo.
    /// </summary>
    protected override void OnChange()
    {

        RefreshUI();
    }

    /// <summary>
    /// RefreshInfo runs before SetBtn, and both set the main and second buttons, so SetBtn's later
    /// choices decide their final visibility.
    /// </summary>
    public void RefreshUI()
    {
        if (nowActivityInfo == null)
        {
            return;
        }
        mLabName.text = nowActivityInfo.name;
        RefreshInfo();
        RefreshItem();
        SetBtn();
    }

    private void RefreshItem()
    {
        // The activity's item field is a comma-separated list of item ids; for example "101,102"
        // yields two ItemInfo entries and so two icons.
        List<int> listInfo = Utils.GetIntListByComma(nowActivityInfo.item);
        List<ItemInfo> listItemInfo = new List<ItemInfo>();
        listItemInfo.Clear();
        for(int i=0; i<listInfo.Count; i++)
        {
            ItemInfo item = ItemInfo.NewItemInfo(listInfo[i], 0);
            listItemInfo.Add(item);
        }
        mListItemUI.Clear();
        for (int i=0;i<listItemInfo.Count;i++)
        {
            // Grid children are matched by the names "ui0", "ui1" and so on. An existing child is
            // reused and only a missing one is created from mGoItemUI, so redrawing the row does
            // not pile up objects.
            Transform _item = mGridItem.transform.Find("ui" + i);
            if (_item == null)
            {
                GameObject _goItem = (GameObject.Instantiate(mGoItemUI) as GameObject);
                _goItem.name = "ui" + i;
                Utils.SetTransParent(_goItem, mGridItem.transform);
                _item = _goItem.transform;
            }
            Utils.SetActive(_item, true);
            // Each item object must carry an ActivityItemUI component, since it is used without a
            // check.
            ActivityItemUI _itemUI = _item.GetComponent<ActivityItemUI>();
            _itemUI.nowItem = listItemInfo[i];
            _itemUI.Refresh();
            mListItemUI.Add(_itemUI);
        }
        // Hides leftover children beyond the current count, stopping at the first missing name and
        // at ui99 at most; for example, with two ids and five old children, ui2 to ui4 are hidden.
        for(int i=listItemInfo.Count;i<100;i++)
        {
            Transform _item = mGridItem.transform.Find("ui"+i);
            if (_item == null)
            {
                break;
            }
            Utils.SetActive(_item, false);
        }
        // Re-lays out the grid so its positions match the children just shown and hidden.
        mGridItem.Reposition();
    }

    //刷新活动信息
    private void RefreshInfo()
    {
        // The count and liveness blocks follow the activity's own flags, whatever the player's
        // level.
        Utils.SetActive(mTrCount, nowActivityInfo.canShowPassCount);
        Utils.SetActive(mTrLiveness, nowActivityInfo.canShowSlider);
        // The liveness bar is filled only once the team level reaches needLevel; for example,
        // liveness 30 of maxLiveness 60 sets the slider to 0.5 and the label to "30/60".
        if (MyTeamInfo.Instance.level >= nowActivityInfo.needLevel)
        {
            if (nowActivityInfo.canShowSlider) 
            {
                mSlider.value = (float)nowActivityInfo.liveness / (float)nowActivityInfo.maxLiveness;
                mLabLiveness.text = nowActivityInfo.liveness + "/" + nowActivityInfo.maxLiveness;
            }
        }
        Utils.SetActive(num, nowActivityInfo.canShowPassCount);
        if(nowActivityInfo.canShowPassCount)
        {
            // A positive maxCount shows progress such as "2/5"; a maxCount of 0 or less shows
            // language text 5441 instead.
            num.text = nowActivityInfo.maxCount > 0 ? nowActivityInfo.passCount + "/" + nowActivityInfo.maxCount : LanguageManager.Instance.GetLanguage(5441);
        }
        // Once the level is met, the open-level hint is cleared and hidden. A passed activity
        // replaces the count text with language text 4211 and keeps the main button only when
        // endSub is positive.
        if(MyTeamInfo.Instance.level >= nowActivityInfo.needLevel)
        {
            mLabOpLevel.text = string.Empty;
            Utils.SetActive(mLabOpLevel, false);
            if (nowActivityInfo.isPass())
            {
                num.text = LanguageManager.Instance.GetLanguage(4211);
                Utils.SetActive(mBtn.transform, nowActivityInfo.endSub > 0);
                Utils.SetActive(mTrBtn2, false);
            }
        }
        else
        {
            // Below the required level, the hint shows language text 723 formatted with needLevel.
            Utils.SetActive(mLabOpLevel, true);
            mLabOpLevel.text = LanguageManager.Instance.GetLanguage(723, nowActivityInfo.needLevel);
        }

    }
    //设置按钮
    private void SetBtn()
    {
        // The second button starts hidden on every call, so only the career and guild cases below
        // can show it.
        Utils.SetActive(mTrBtn2, false);
        if (MyTeamInfo.Instance.level >= nowActivityInfo.needLevel)
        {
            mLabOpLevel.text = string.Empty;
            Utils.SetActive(mLabOpLevel, false);
            if (nowActivityInfo.isPass())
            {
                Utils.SetActive(mBtn.transform, nowActivityInfo.endSub > 0);
                Utils.SetActive(mTrBtn2, false);
            }
            else
            {
                // obShow sets the base visibility: 0 hides, 1 shows and 2 follows hasOpen; any
                // other value leaves the button as it was.
                switch(nowActivityInfo.obShow)
                {
                    case 0:
                        Utils.SetActive(mBtn.transform, false);
                        break;
                    case 1:
                        Utils.SetActive(mBtn.transform, true);
                        break;
                    case 2:
                        Utils.SetActive(mBtn.transform, nowActivityInfo.hasOpen);
                        break;
                }
                // Runs after the obShow switch and overrides it. Double-exp never shows the main
                // button, and a player with no job or no guild gets the second button instead,
                // labelled with language text 3482 or 4212.
                switch (nowActivityInfo.GetActivityType)
                {
                    case LivenessActivityType.activity_double_exp:
                        Utils.SetActive(mBtn.transform, false);
                        break;
                    case LivenessActivityType.task_career:
                        if (MyTeamInfo.Instance.careerType == 0)
                        {
                            Utils.SetActive(mBtn.transform, false);
                            Utils.SetActive(mTrBtn2, true);
                            mLabBtn2.text = LanguageManager.Instance.GetLanguage(3482);
                        }
                        break;
                    case LivenessActivityType.task_guild:
                        if (MyTeamInfo.Instance.guildId == 0)
                        {
                            Utils.SetActive(mBtn.transform, false);
                            Utils.SetActive(mTrBtn2, true);
                            mLabBtn2.text = LanguageManager.Instance.GetLanguage(4212);
                        }
                        break;
                }
            }
        }
        else
        {
            // Below the required level, neither button is shown.
            Utils.SetActive(mBtn.transform, false);
            Utils.SetActive(mTrBtn2, false);
        }
    }
    //点击详情
    public void OnClickInfo()
    {
        if(nowActivityInfo == null)
        {
            return;
        }

        // Opens the tips window with this row's ActivityInfo as its only parameter.
        UIManager.Instance.OpenWindowByParamList<ActivityTipsWindow>(new List<object>() { nowActivityInfo });
    }
    //点击go
    public void OnClickBtn()
    {
        // Any click is refused with a notice while curTowerNum is positive, before the activity is
        // read at all.
        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            GameNotice.ShowNotice((int)CommonTips.ttt_account_in_player_tower);
            return;
        }
        if (nowActivityInfo == null)
            return;
        switch(nowActivityInfo.GetActivityType)
        {
            case LivenessActivityType.activity_Shares:
                //分享界面
                if (!nowActivityInfo.isShare || nowActivityInfo.isPass())
                {
                    UIManager.Instance.OpenWindowByParamList<RoleInfoShareWindow>(new List<object>() { true });
                }
                break;
            case LivenessActivityType.hang:
                //挂机
                LiveSkillType skillType = LiveSkillType.caiji;
                // Takes the first skill of the collect skill list, so that list must not be empty.
                LiveSkillInfo skillInfo = LiveManager.Instance.GetMakeSkillList(skillType)[0];
                CollectLiveWindow window = UIManager.Instance.OpenWindowByParamList<CollectLiveWindow>(new List<object>() {
                                                                                                                skillInfo,
                                                                                                                CollectLiveWindow.HangUpPage.fight,
                                                                                                                skillType,
                                                                                                                true});
                // When the collect window closes, the owner's actionOnChangeFlag runs if it is
                // set.
                window.actionOnCloseWindow = () =>
                {
                    if (actionOnChangeFlag != null)
                    {
                        actionOnChangeFlag();
                    }
                };
                break;
            // Both boss types open the NPC selection window with the activity itself as the
            // parameter.
            case LivenessActivityType.mob_treasure_boss:
            case LivenessActivityType.mob_invade:
                UIManager.Instance.OpenWindowByParam<NpcSelectWindow>(nowActivityInfo);
                break;
            // Arena entry is refused while in combat or while in a team, that is, when teamid is
            // above 0.
            case LivenessActivityType.activity_arena:
                if (MainGame.Instance != null && MainGame.Instance.isInCombat)
                {
                    GameNotice.ShowNotice((int)CommonTips.beInFighting);
                    return;
                }
                if(MyTeamInfo.Instance.teamid > 0)
                {
                    GameNotice.ShowNotice((int)CommonTips.inTeamCannotGotoArena);
                    return;
                }
                UIManager.Instance.OpenWindow<ArenaWindow>();
                break;
            case LivenessActivityType.pvp_cr:
                if (MainGame.Instance != null && MainGame.Instance.isInCombat)
                {
                    GameNotice.ShowNotice((int)CommonTips.beInFighting);
                    return;
                }
                // Instead of opening a window, this asks the server for entry with isentry set to
                // 1.
                CrWndReq request = new CrWndReq();
                request.isentry = 1;
                NetworkManager.Instance.SendMsgToServer<CrWndReq>(request);

                break;
            case LivenessActivityType.activity_world_benefit://世界福利活动
                ActivityManager.Instance.GetWorldAward();
                break;
            case LivenessActivityType.colosseum:
                UIManager.Instance.OpenWindowByParamList<ColosseumWindow>(new List<object>() { ColosseumWindow.SubViewType.Fight });
                break;
            case LivenessActivityType.hangup:
                // If already hanging up, the hang-up is simply reactivated. A team with more than
                // one combat member is refused with notice 189. Otherwise the hang-up level is
                // checked against the team level before its window opens.
                if (MainGame.Instance.isInCombat)
                {
                    GameNotice.ShowNotice((int)CommonTips.beInFighting);
                    return;
                }
                if(MyTeamInfo.Instance.isHangUp)
                {
                    HangUpManager.Instance.SetHangUpActiveTrue();
                    return;
                }
                else if (MyTeamInfo.Instance.hasTeam && MultiTeamManager.Instance.GetTeamCombatNum() > 1)
                {
                    GameNotice.ShowNotice(189);
                    return;
                }
                {
                    ChapterLevelInfo levelInfo = HangUpManager.Instance.GetHangUpChapterLevelInfo();
                    if (levelInfo != null)
                    {
                        if (levelInfo.needLevel > MyTeamInfo.Instance.level)
                        {
                            GameNotice.ShowNotice((int)CommonTips.can_not_use_farest_now);
                            return;
                        }
                        MobInfo mInfo = MobInfo.NewMobInfo(levelInfo.showMobId, 0);
                        if (mInfo == null)
                        {
                            return;
                        }
                        // Any running pathfinding is cancelled and SetCauseAnLei(false) is applied
                        // before the hang-up window opens with the level and its preview mob.
                        if (LevelManager.Instance != null)
                        {
                            LevelManager.Instance.CancelFinder();
                            
                        }
                        TaskManager.Instance.SetCauseAnLei(false);
                        UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>() { levelInfo, mInfo });
                    }
                }
                break;
            default://日常 活动寻路
                {
                    // A converted NPC id of 0 means there is no NPC to walk to, so the join window
                    // opens and ActivityWindow stays open.
                    int npcID = GameUtils.GetCoversionNpcID(nowActivityInfo.npcID);
                    if (npcID == 0)
                    {//弹框
                        UIManager.Instance.OpenWindowByParam<ActivityJoinWindow>(nowActivityInfo);
                    }
                    else
                    {
                        string funid = nowActivityInfo.NpcFunId;
                        // Activities tied to a task type prefer the first triggered task of that
                        // type and follow its task logic when goTaskLogic is set; otherwise the
                        // player paths to the NPC with the activity's function id.
                        if (nowActivityInfo.taskType > 0)
                        {
                            var triggerlist = TaskManager.Instance.GetTriggerTaskList();
                            var taskinfo = triggerlist.Find((task) => { return task.GetTaskTypeInfo() != null && task.GetTaskTypeInfo().type == nowActivityInfo.taskType; });
                            if (taskinfo != null && nowActivityInfo.goTaskLogic)
                            {
                                //任务逻辑跳转
                                GameUtils.GoSimpleTaskTypeLogic(taskinfo, funid);
                            }
                            else
                            {
                                LevelManager.Instance.GoFinder(npcID, null, null, funid);
                            }
                        }
                        else
                        {
                            LevelManager.Instance.GoFinder(npcID, null, null, funid);
                        }

                        // The activity window closes only on this branch, after pathfinding or
                        // task logic has started.
                        UIManager.Instance.CloseWindow<ActivityWindow>();
                    }
                    if (actionOnClickBtn != null)
                    {
                        actionOnClickBtn();
                    }
                }
                break;
        }
    }
    //相关活动点击
    public void OnClickBtn2()
    {
        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            GameNotice.ShowNotice((int)CommonTips.ttt_account_in_player_tower);
            return;
        }
        // Only career, guild and share activities react. Having no job paths to the job NPC and
        // closes MasterWindow, having no guild opens the guild list, and share sends a share
        // request.
        if (nowActivityInfo.GetActivityType == LivenessActivityType.task_career)
        {
            if (MyTeamInfo.Instance.careerType == 0)
            {
                LevelManager.Instance.GoFinder(GameParamData.Instance.reCareerNpcID);
                UIManager.Instance.CloseWindow<MasterWindow>();
            }
        }
        else if (nowActivityInfo.GetActivityType == LivenessActivityType.task_guild)
        {
            if (MyTeamInfo.Instance.guildId == 0)
            {
                UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
            }
        }
        else if(nowActivityInfo.GetActivityType == LivenessActivityType.activity_Shares)
        {
            MsgManager.Instance.SendShareReq();
        }
    }
}
