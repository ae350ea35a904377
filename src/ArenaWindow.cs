/*
 * Drives the arena screen: it asks the server for the arena state when opened, then redraws its
 * three opponent groups, reward boxes, score bar and countdowns as manager and team events come
 * in. OnInitWindow must run first, because it builds the box countdowns, the world refresh
 * countdown and the slot anchors that every later refresh reads. RefreshCurGroup spawns opponent
 * items for each group and places them around a hidden sample's position. It destroys them on the
 * next rebuild or on close. A box group value of 0, 1 or 2, carried by each box's click listener,
 * selects the golden, silver or copper box, team transform 1, 2 or 3, and award config id group
 * plus one. Event handlers are attached in OnRegisterEvent and removed one for one in
 * OnUnRegister.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ArenaWindow : MyWindow
{

    [SerializeField]
    Transform mTrData;
    [SerializeField]
    Transform mTrGroup;

    [SerializeField]
    UILabel mLabMyRank;
    [SerializeField]
    UILabel mLabMyHonnour;
    [SerializeField]
    UILabel mLabLeftCount;

    [SerializeField]
    UIButton mbtnArenaRule;

    [SerializeField]
    UIButton mbtnArenaHistroy;

    [SerializeField]
    UILabel mLabRewardMoney;
    [SerializeField]
    UILabel mLabRewardExp;

    [SerializeField]
    UILabel mLabBarTitle;
    [SerializeField]
    UILabel mLabScoreValue;
    [SerializeField]
    UIProgressBar mBarScore;
    [SerializeField]
    Transform mTrNow;
    [SerializeField]
    Transform mTrNext;
    [SerializeField]
    UILabel mLabNowName;
    [SerializeField]
    UILabel mLabNowValue;
    [SerializeField]
    UILabel mLabNextName;
    [SerializeField]
    UILabel mLabNextValue;
    [SerializeField]
    Transform mTrTeam1;
    [SerializeField]
    Transform mTrTeam2;
    [SerializeField]
    Transform mTrTeam3;
    /// <summary>
    /// The samples are hidden in OnInitWindow and only their local positions are kept, as anchors
    /// for each group's five-slot opponent layout.
    /// </summary>
    [SerializeField]
    Transform mTrSampleOfTeam1;
    [SerializeField]
    Transform mTrSampleOfTeam2;
    [SerializeField]
    Transform mTrSampleOfTeam3;
    /// <summary>
    /// Anchor for group 1's slots, copied from mTrSampleOfTeam1 in OnInitWindow; RefreshCurGroup
    /// offsets every group 1 item from it.
    /// </summary>
    private Vector2 mPosTeamUIofTeam1;
    private Vector2 mPosTeamUIofTeam2;
    private Vector2 mPosTeamUIofTeam3;

    /// <summary>
    /// Box countdowns indexed by box group: 0 golden, 1 silver, 2 copper. OnInitWindow fills them
    /// in that order, so the index equals the group value carried by each box's click listener.
    /// </summary>
    private List<CDUI> mListBoxCDManagers = new List<CDUI>();
    /// <summary>
    /// Box icons indexed by box group; this same list object is handed to ArenaManager in
    /// OnInitWindow, so both share it.
    /// </summary>
    [SerializeField]
    private List<UISprite> mListBoxSprite = new List<UISprite>();
    /// <summary>
    /// Ordered opposite to the groups: element i gets group 2 - i, so element 0 opens the copper
    /// box.
    /// </summary>
    [SerializeField]
    private List<UIEventListener> mListGetBoxListener = new List<UIEventListener>();
    [SerializeField]
    private List<UILabel> mListArenaBoxCDLabels = new List<UILabel>();
    /// <summary>
    /// The result labels and the three tween lists below are indexed by box group. RefreshBoxState
    /// disables the tweens and OnBoxCDOverChangeText enables them again.
    /// </summary>
    [SerializeField]
    private List<UILabel> mListArenaBoxReusults = new List<UILabel>();
    [SerializeField]
    private List<TweenColor> mListArenaBoxTweColor = new List<TweenColor>();
    [SerializeField]
    private List<TweenScale> mListArenaBoxTweScale = new List<TweenScale>();
    [SerializeField]
    private List<TweenPosition> mListArenaBoxTwePos = new List<TweenPosition>();
    //Team
    // 1 : 一团
    // 2 : 二团
    // 3 : 三团
    private List<ArenaTeamItemUI> mListTeam1 = new List<ArenaTeamItemUI>();
    /// <summary>
    /// Each team list holds the items currently spawned under its team transform, hidden overflow
    /// items included, so ClearAndDestroyListElements can remove them all before a rebuild or on
    /// close.
    /// </summary>
    private List<ArenaTeamItemUI> mListTeam2 = new List<ArenaTeamItemUI>();
    private List<ArenaTeamItemUI> mListTeam3 = new List<ArenaTeamItemUI>();

    [SerializeField]
    private UISprite mSprBoxIcon1;
    [SerializeField]
    private UISprite mSprBoxIcon2;
    [SerializeField]
    private UISprite mSprBoxIcon3;
    [SerializeField]
    private UIEventListener mListenerBox1;
    [SerializeField]
    private UIEventListener mListenerBox2;
    [SerializeField]
    private UIEventListener mListenerBox3;

    [SerializeField]
    private CDUI mCopperBoxCD;
    [SerializeField]
    private CDUI mSilverBoxCD;
    [SerializeField]
    private CDUI mGoldenBoxCD;

    [SerializeField]
    private Transform mTrRefreshtime;
    [SerializeField]
    private Transform mTrRefreshCDTime;
    /// <summary>
    /// Countdown to the next world refresh; when it runs out it calls OnAutoRefreshArena, which
    /// queries the server again.
    /// </summary>
    private CDUI mWorldRefreshCD;


    /// <summary>
    /// Only saved to and restored from the window parameter list.
    /// </summary>
    private int mCurGroup = 0;

    /// <summary>
    /// One title label per award config row, found by path in OnInitWindow and rewritten by
    /// RefreshCurGroup.
    /// </summary>
    private List<UILabel> mListArenaTeamTitle
    = new List<UILabel>();


    /// <summary>
    /// Loaded once in OnInitWindow; RefreshCurGroup reads row i for title i, and the title count is
    /// taken from this list's count.
    /// </summary>
    private List<ArenaAwardData> mListArenaAwardData
        = new List<ArenaAwardData>();

    #region 消息函数
    protected override void OnInitWindow()
    {
        // Award rows are loaded first because the title loop below uses their count.
        mListArenaAwardData = LoaderManager.Instance.GetAllConfigData<ArenaAwardData>();

        // The refresh timer's listener carries 0 as its parameter.
        mTrRefreshtime.GetComponent<UIEventListener>().parameter = 0;
        // A normal countdown with no sprite and index 0; when it runs out, the lambda ignores its
        // arguments and starts the automatic refresh.
        mWorldRefreshCD = new CDUI(null, mTrRefreshtime, mTrRefreshCDTime, 0, (object[] a) =>
        {
            OnAutoRefreshArena(0);
        }, CDType.normal);

        // Each sample's position is saved before the sample is hidden, so the anchor holds even
        // though the sample is never shown.
        mPosTeamUIofTeam1 = mTrSampleOfTeam1.localPosition;
        Utils.SetActive(mTrSampleOfTeam1,false);
        mPosTeamUIofTeam2 = mTrSampleOfTeam2.localPosition;
        Utils.SetActive(mTrSampleOfTeam2, false);
        mPosTeamUIofTeam3 = mTrSampleOfTeam3.localPosition;
        Utils.SetActive(mTrSampleOfTeam3, false);

        // Runs from 1, so the child names are Team1, Team2 and so on; each must exist under
        // mTrGroup with a Label child, since Find returns null otherwise.
        for (int i = 1; i <= mListArenaAwardData.Count; i++)
        {
            string strGoPath = "Team" + i + "/Label";
            UILabel label = mTrGroup.Find(strGoPath).GetComponent<UILabel>();
            mListArenaTeamTitle.Add(label);
        }

        // With three listeners, element 0 gets group 2, element 1 gets 1 and element 2 gets 0, all
        // sharing one click handler.
        for (int i = 0; i < mListGetBoxListener.Count; i++)
        {
            //i是参数，不会改变，但是i越大，箱子越高级
            mListGetBoxListener[i].parameter = 2 - i;
            mListGetBoxListener[i].onClick = OnClickGetBox;
        }

        // Each countdown takes its index from the matching listener's group, here 2 for copper,
        // and drives the getBox node under its team transform. All three report expiry through
        // OnBoxCDOverChangeText.
        mCopperBoxCD = new CDUI(mListBoxSprite[2], mTrTeam3.Find("box/getBox"), mTrTeam3.Find("box/getBox/cdTime"), (int)mListGetBoxListener[0].parameter, (object[] a) =>
        {
            OnBoxCDOverChangeText(a);
        }, CDType.singleUnit);
        mSilverBoxCD = new CDUI(mListBoxSprite[1], mTrTeam2.Find("box/getBox"), mTrTeam2.Find("box/getBox/cdTime"), (int)mListGetBoxListener[1].parameter, (object[] a) =>
        {
            OnBoxCDOverChangeText(a);
        }, CDType.singleUnit);

        mGoldenBoxCD = new CDUI(mListBoxSprite[0], mTrTeam1.Find("box/getBox"), mTrTeam1.Find("box/getBox/cdTime"), (int)mListGetBoxListener[2].parameter, (object[] a) =>
        {
            OnBoxCDOverChangeText(a);
        }, CDType.singleUnit);

        // Added golden, silver, copper so the list index equals the box group; OnClickGetBox and
        // RefreshBoxState index this list directly by group.
        mListBoxCDManagers.Add(mGoldenBoxCD);
        mListBoxCDManagers.Add(mSilverBoxCD);
        mListBoxCDManagers.Add(mCopperBoxCD);

        ArenaManager.Instance.ArenaBoxesSprite = mListBoxSprite;
    }

    protected override List<object> OnGetWndParamList()
    {
        // Only the current group is stored, as the single element.
        return new List<object>() { mCurGroup };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // A null or empty list leaves mCurGroup unchanged; a first element that is not a boxed int
        // makes the unboxing cast throw.
        if (_params != null && _params.Count > 0)
        {
            mCurGroup = (int)_params[0];
        }
    }

    protected override void OnOpenWindow()
    {
        // The query goes out before RefreshUI, so RefreshUI shows the values already held locally;
        // opponent groups and boxes are drawn only when OnBattlePlayerUpdate or OnRefreshBoxState
        // run.
        ArenaQueryReq reqMsg = new ArenaQueryReq();
        NetworkManager.Instance.SendMsgToServer<ArenaQueryReq>(reqMsg);

        //刷新UI
        RefreshUI();
    }

    //关联窗口操作
    protected override void OnOperateRelatedWindow()
    {
        // The related buy window opens in normal mode and receives this window's mbIndependent
        // flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this,new List<object>() { EasyBuyOpType.normal,mbIndependent});
    }

    protected override void OnRegisterEvent()
    {
        // Every subscription here has a matching removal in OnUnRegister; a handler added here but
        // not removed there stays attached to the singleton after the window closes.
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;

        ActivityManager.Instance.actionActivityInfoUpdate += OnActivityInfoUpdate;

        ArenaManager.Instance.actionBattlePlayerUpdate += OnBattlePlayerUpdate;

        ArenaManager.Instance.actionRefreshBoxState += OnRefreshBoxState;

        MyTeamInfo.Instance.masterPartner.actionAttributeChange += OnAttributeChange;
    }

    protected override void OnUpdate()
    {
        // Only active countdowns are ticked, each once per window update, including the world
        // refresh countdown below.
        for (int i = 0;i < mListBoxCDManagers.Count;i++)
        {
            if (mListBoxCDManagers[i].IsActived)
            {
                mListBoxCDManagers[i].OnUpdate();
            }
        }

        if (mWorldRefreshCD.IsActived)
        {
            mWorldRefreshCD.OnUpdate();
        }
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;

        ActivityManager.Instance.actionActivityInfoUpdate -= OnActivityInfoUpdate;

        ArenaManager.Instance.actionBattlePlayerUpdate -= OnBattlePlayerUpdate;
        ArenaManager.Instance.actionRefreshBoxState -= OnRefreshBoxState;
        MyTeamInfo.Instance.masterPartner.actionAttributeChange -= OnAttributeChange;
    }

    protected override void OnCloseWindow()
    {
        // Destroys every spawned opponent item, so a reopened window starts from empty lists.
        ClearAndDestroyListElements(mListTeam1);
        ClearAndDestroyListElements(mListTeam2);
        ClearAndDestroyListElements(mListTeam3);
    }

    // 自动刷新竞技场
    // useless是避免editor中placement的参数为空报错
    public void OnAutoRefreshArena(int useless = 0)
    {
        // 自动刷新要消耗魔晶
        Action action = () =>
        {
            ArenaQueryReq reqMsg = new ArenaQueryReq();
            NetworkManager.Instance.SendMsgToServer<ArenaQueryReq>(reqMsg);
        };

        // When a box can be collected, the refresh goes through a confirmation that shows
        // refreshMallMoney. Confirming checks for that much mallmoney and only then sends the
        // query. Without a collectable box, the query goes out at once with no prompt.
        if (ArenaManager.Instance.hasBoxCanGet)
        {
            GameNotice.ShowNotice(81, (object a) =>
            {
                if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, GameParamData.Instance.refreshMallMoney, true))
                {
                    return;
                }
                action();

            }, null, null, GameParamData.Instance.refreshMallMoney.ToString());
        }
        else
        {
            action();
        }

    }

    // 当对手信息刷新时候调用
    private void OnBattlePlayerUpdate(List<TeamInfo> _list)
    {
        // A rebuild needs at least arenaBattePlayerNum opponents for each of the arenaGroupNum
        // groups; a shorter list only logs an error and leaves the current items in place.
        if (_list.Count >= ArenaManager.arenaBattePlayerNum * ArenaManager.arenaGroupNum)
        {
            RefreshCurGroup();

			// The guide is updated only after the groups have been rebuilt.
			GuideManager.Instance.UpdateGuide();
        }
        else
        {
            UnityEngine.Debug.LogError("Arena BattePlayerNum NotEnough!!");
        }
        
    }

    private void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        // arenapoint changes are ignored; score changes redraw the bar and level labels; rank
        // changes rewrite the rank label from MyTeamInfo rather than from _new.
        switch (_attr)
        {
            case TeamAttribute.arenapoint:
                break;
            case TeamAttribute.arenascore:
                RefreshArenaScore();
                break;
            case TeamAttribute.arenarank:
                mLabMyRank.text = "" + MyTeamInfo.Instance.arenaRank;
                break;
            default:
                break;
        }
    }

    private void OnTeamLongAttributeChange(TeamAttribute _attr,long _old,long _new)
    {
        // Only arenarefreshtime matters here; it restarts the world refresh countdown.
        if (_attr == TeamAttribute.arenarefreshtime)
        {
            RefreshWorldRefreshTime();
        }        
    }

    private void OnActivityInfoUpdate(ActivityInfo _info, DayActivityAttr _attr)
    {
        // Only arena activity updates touch the count label, written as leftCount over maxCount.
        if(_info.activityType == DayActivityType.arena)
        {
            mLabLeftCount.text = _info.leftCount.ToString() + "/" + _info.maxCount;
        }

    }

    private void OnAttributeChange(WinAttributeType _attr, int _old, int _new)
    {
        switch (_attr)
        {

            case WinAttributeType.combatValue:
                {
                }
                break;
            default:
                break;
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ArenaWindow>();
    }

    private void OnRefreshBoxState(List<int> _statelist)
    {
        // The state list is not read; RefreshBoxState asks ArenaManager about each box itself.
        RefreshBoxState();
    }
    #endregion


    public void OnClickShop()
    {
        UIManager.Instance.OpenWindowByParam<ShopWindow>(GameParamData.Instance.arenaShopID);
    }

    public void OnClickRank()
    {
        UIManager.Instance.OpenWindowByParamList<RankWindow>(new List<object>() { 6 });
    }

    public void OnClickHistory()
    {
        UIManager.Instance.OpenWindow<ArenaHistoryWindow>();
    }

    public void OnClickRule()
    {
        // Text 9117 is shown centred in a tips window at the origin.
        string strTips = LanguageManager.Instance.GetLanguage(9117);
        UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>() { strTips,Vector3.zero,TipsShowSideType.center});
    }

    // 点击箱子,箱子的根节点有一个UIEventListener，有一个值为它的下标
    // 判断是否免费开箱子
    public void OnClickGetBox(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        // The listener's parameter is the box group set in OnInitWindow; config ids are one-based,
        // so group 0 reads row 1.
        int curGroup = (int)listener.parameter;
        ArenaAwardData configData = LoaderManager.Instance.GetConfigData<ArenaAwardData>(curGroup + 1);

        // Order matters: an already opened box is rejected first. A collectable box is then either
        // opened for free once its countdown is over or offered a paid skip. Anything else gets
        // notice 82.
        if (ArenaManager.Instance.HasGetAwardBox(curGroup)) // 已打开过箱子的不可点击
        {
            GameNotice.ShowNotice(84);
            return;
        }

        if (ArenaManager.Instance.CanGetBox(curGroup))// 可打开的箱子
        {
            if (mListBoxCDManagers[curGroup].hasCdOver)
            {
                // reqMsg.idx is the box group, and the town window's box reminder is refreshed
                // right after the request is sent.
                ArenaAwardBoxReq reqMsg = new ArenaAwardBoxReq();
                reqMsg.idx = curGroup;
                NetworkManager.Instance.SendMsgToServer<ArenaAwardBoxReq>(reqMsg);
                ArenaManager.Instance.OnRefreshBoxReminderOnTownWindow();

            }
            else
            {
                //判断金钱是否足够
                int stringID = 515 - curGroup;
                // The remaining time in minutes is floored at 1, so a zero reading still costs one
                // unit. The notice id above is 515 - group: 515 for golden, 514 for silver, 513
                // for copper.
                int restMinute = System.Math.Max(1, mListBoxCDManagers[curGroup].AllRestHours * 60 + mListBoxCDManagers[curGroup].GetRestMinutes);


                int needMoney = 0;
                // The cost is the number of started oneTime blocks times needMoney, rounded up.
                // With oneTime 30 and needMoney 10, 95 minutes gives 3 blocks plus 1 for the
                // remainder, so 40; 90 minutes gives exactly 3 blocks, so 30; the 1-minute floor
                // gives 10.
                if (restMinute % configData.oneTime > 0)
                {
                    needMoney = (restMinute / configData.oneTime + 1) * configData.needMoney;
                }
                else
                {
                    needMoney = (restMinute / configData.oneTime) * configData.needMoney;
                }

                // The skip request is sent only from the confirm callback, after hasEnoughMoney
                // passes for the computed amount; the dialog shows the formatted time and the
                // cost.
                Action action = () =>
                {
                    ArenaKillBoxDelayReq reqMsg = new ArenaKillBoxDelayReq();
                    reqMsg.boxID = curGroup;
                    NetworkManager.Instance.SendMsgToServer<ArenaKillBoxDelayReq>(reqMsg);
                };
                GameNotice.ShowNotice(stringID, (object a) =>
                {
                    if (!GameUtils.hasEnoughMoney(ShopCostType.money, needMoney, true))
                    {
                        return;
                    }
                    action();
                }, null, null, new object[] { GameUtils.FormatMinuteToTimeStr(restMinute), needMoney.ToString() });

            }

        }
        else
        {
            GameNotice.ShowNotice(82);
        }
    }

    private void OnClickChangepPlayer(TeamInfo _team)
    {
        // Gathering and hang-up each block the challenge. Their confirm callbacks only end that
        // state and close its window, so the player must click again to challenge.
        if (MyTeamInfo.Instance.isCaiJi)
        {
            GameNotice.ShowNotice(160, (object a) =>
            {
                MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
                UIManager.Instance.CloseWindow<LiveSkillWindow>();
            });
            return;
        }
        if (MyTeamInfo.Instance.isHangUp)
        {
            GameNotice.ShowNotice(503, (object a) =>
            {
                MsgManager.Instance.SendHangBeginReq();
                UIManager.Instance.CloseWindow<HangUpWindow>();
            });
            return;
        }
        // An opponent for which HasFight is true only gets notice 83.
        if (ArenaManager.Instance.HasFight(_team.id))
        {
            GameNotice.ShowNotice(83);
        }
        else if (MyTeamInfo.Instance.arenaGetEXPCount == 5 && MyTeamInfo.Instance.HasNoticedWhenAwardCountAchieveTen == 0)
        {
            // When arenaGetEXPCount is exactly 5 and the flag is still 0, the flag is set before
            // the dialog appears, so this prompt shows once even if dismissed; the challenge is
            // sent only on confirm.
            MyTeamInfo.Instance.HasNoticedWhenAwardCountAchieveTen = 1;
            GameNotice.ShowNotice(516,(object a) => 
            {
                LevelInfo curLevlInfo = MainGame.Instance.GetCurLevelInfo();
                if (curLevlInfo != null)
                {
                    ArenaChallengeReq reqMsg = new ArenaChallengeReq();
                    reqMsg.sceneid = curLevlInfo.pkLevelId;
                    reqMsg.id = _team.id;
                    NetworkManager.Instance.SendMsgToServer<ArenaChallengeReq>(reqMsg);
                }
            });
        }
        else
        {
            // Without current level info no challenge is sent; the scene id comes from the current
            // level's pkLevelId.
            LevelInfo curLevlInfo = MainGame.Instance.GetCurLevelInfo();
            if (curLevlInfo != null)
            {
                ArenaChallengeReq reqMsg = new ArenaChallengeReq();
                reqMsg.sceneid = curLevlInfo.pkLevelId;
                reqMsg.id = _team.id;
                NetworkManager.Instance.SendMsgToServer<ArenaChallengeReq>(reqMsg);
            }
        }
    }

    public void OnClickRefresh()
    {
        Action action = () =>
        {
            ArenaRefreshReq reqMsg = new ArenaRefreshReq();
            NetworkManager.Instance.SendMsgToServer<ArenaRefreshReq>(reqMsg);
        };

        // Both branches charge through a confirmation priced at refreshMallMoney. They differ in
        // the notice id, and the second also shows notice 8 when the money check fails.
        if(ArenaManager.Instance.hasBoxCanGet)
        {
            GameNotice.ShowNotice(81, (object a) => 
            {
                if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, GameParamData.Instance.refreshMallMoney, true))
                {
                    return;
                }

                action();

            }, null, null, GameParamData.Instance.refreshMallMoney.ToString());
        }
        else
        {
            GameNotice.ShowNotice(517, (object a) =>
            {
                if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, GameParamData.Instance.refreshMallMoney, true))
                {
                    GameNotice.ShowNotice(8);
                    return;
                }
                else
                {
                    action();
                }
                
            }, null, null, GameParamData.Instance.refreshMallMoney.ToString());
        }
    }

    private void RefreshCurGroup()
    {
        for (int i = 0; i < mListArenaTeamTitle.Count; i++)
        {
            // Each title uses its award row's boxNameLid, with arenaLevel - 1 as the format
            // argument.
            mListArenaTeamTitle[i].text = LanguageManager.Instance.GetLanguage(mListArenaAwardData[i].boxNameLid, MyTeamInfo.Instance.arenaLevel - 1);
        }

        for (int i = 0; i < mArenaTeamAmount; i++)
        {
            List<TeamInfo> teamInfos = ArenaManager.Instance.GetBattleTeamList(i);
            // Opponents not yet fought (0) go before fought ones (1), then by ascending id; for
            // example, ids 7 (fought), 3 and 9 (not fought) become 3, 9, 7. The list from
            // GetBattleTeamList is sorted in place.
            teamInfos.Sort((TeamInfo a, TeamInfo b) =>
            {
                int fighta = ArenaManager.Instance.HasFight(a.id) ? 1 : 0;
                int fightb = ArenaManager.Instance.HasFight(b.id) ? 1 : 0;
                if(fighta != fightb)
                {
                    return fighta.CompareTo(fightb);
                }

                return a.id.CompareTo(b.id);
            });

            List<ArenaTeamItemUI> tempList = new List<ArenaTeamItemUI>();
            foreach (TeamInfo team in teamInfos)
            {
                // Each opponent gets its own item from GetUIPrefab, parented to its group's team
                // transform, wired to OnClickChangepPlayer and refreshed before layout.
                GameObject prefab = LoaderManager.Instance.GetUIPrefab("ArenaTeamItemUI");
                ArenaTeamItemUI ati = prefab.GetComponent<ArenaTeamItemUI>();
                ati.TeamInfo = team;
                ati.actionClickTeamInfo = OnClickChangepPlayer;
                
                if (i == 0)
                {
                    Utils.SetTransParent(prefab, mTrTeam1);
                }
                else if (i == 1)
                {
                    Utils.SetTransParent(prefab, mTrTeam2);
                }
                else if (i == 2)
                {
                    Utils.SetTransParent(prefab, mTrTeam3);
                }

                ati.RefreshUI();

                tempList.Add(ati);
            }

            int index = 0;
            Vector2 postemp1 = mPosTeamUIofTeam1;
            Vector2 postemp2 = mPosTeamUIofTeam2;
            Vector2 postemp3 = mPosTeamUIofTeam3;
            // Each case destroys its group's previous items before adding the new ones, so only
            // one set exists per group.
            switch (i + 1)
            {
                case 1:
                    {
                        ClearAndDestroyListElements(mListTeam1);
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            tempList[j].transform.SetParent(mTrTeam1);
                            if (j == 0)
                            {

                                // Five slots form two rows around the anchor. Items 0 and 1 sit
                                // mHeight above, half a width left and right; items 2 to 4 sit on
                                // the anchor row at -mWidth, 0 and +mWidth. With the defaults 90
                                // and 80, item 0 lands at anchor + (-45, 80) and item 4 at anchor
                                // + (90, 0); the Vector2 converts to a Vector3 with z 0.
                                tempList[j].transform.localPosition = mPosTeamUIofTeam1 + new Vector2(-mWidth/2,mHeight);
                            }
                            if (j == 1)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam1 + new Vector2(mWidth/2, mHeight);
                            }
                            if (j == 2)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam1 + new Vector2(-mWidth, 0);
                            }
                            if (j == 3)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam1 + new Vector2(0, 0);
                            }
                            if (j == 4)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam1 + new Vector2(mWidth, 0);
                            }
                            // Items beyond the fifth stay in the list but are hidden, so they are
                            // still destroyed on the next rebuild.
                            if (j > 4)
                            {
                                Utils.SetActive(tempList[j].transform, false);
                            }
                        }

                        mListTeam1.AddRange(tempList);
                    }
                    break;
                case 2:
                    {
                        ClearAndDestroyListElements(mListTeam2);
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            tempList[j].transform.SetParent(mTrTeam2);
                            if (j == 0)
                            {

                                // Same slot layout as group 1, anchored at the group 2 sample's
                                // position.
                                tempList[j].transform.localPosition = mPosTeamUIofTeam2 + new Vector2(-mWidth / 2, mHeight);
                            }
                            if (j == 1)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam2 + new Vector2(mWidth / 2, mHeight);
                            }
                            if (j == 2)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam2 + new Vector2(-mWidth, 0);
                            }
                            if (j == 3)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam2 + new Vector2(0, 0);
                            }
                            if (j == 4)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam2 + new Vector2(mWidth, 0);
                            }
                            if (j > 4)
                            {
                                Utils.SetActive(tempList[j].transform, false);
                            }
                        }

                        mListTeam2.AddRange(tempList);
                    }
                    break;
                case 3:
                    {
                        ClearAndDestroyListElements(mListTeam3);
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            tempList[j].transform.SetParent(mTrTeam3);
                            if (j == 0)
                            {

                                // Same slot layout again, anchored at the group 3 sample's
                                // position.
                                tempList[j].transform.localPosition = mPosTeamUIofTeam3 + new Vector2(-mWidth / 2, mHeight);
                            }
                            if (j == 1)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam3 + new Vector2(mWidth / 2, mHeight);
                            }
                            if (j == 2)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam3 + new Vector2(-mWidth, 0);
                            }
                            if (j == 3)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam3 + new Vector2(0, 0);
                            }
                            if (j == 4)
                            {
                                tempList[j].transform.localPosition = mPosTeamUIofTeam3 + new Vector2(mWidth, 0);
                            }
                            if (j > 4)
                            {
                                Utils.SetActive(tempList[j].transform, false);
                            }
                        }

                        mListTeam3.AddRange(tempList);
                    }
                    break;

                default:
                    break;
            }

            index = 0;
            // The world countdown and the box states are refreshed at the end of every group pass.
            RefreshWorldRefreshTime();
            RefreshBoxState();
        }
    }

    private void RefreshWorldRefreshTime()
    {
        // Restarts the world countdown from ArenaWorldRefreshCD plus 3 seconds.
        mWorldRefreshCD.SetCDTimeBySeconds(ActivityManager.Instance.ArenaWorldRefreshCD + 3);
    }

    private void RefreshBoxState()
    {
        for (int i = 0; i < mArenaTeamAmount; i++)
        {
            ArenaAwardData configData = LoaderManager.Instance.GetConfigData<ArenaAwardData>(i + 1);
            // A missing row logs and returns, leaving this box and any later boxes unrefreshed.
            if (configData == null)
            {
                Debuger.LogError("Can not find the awarddata id = " + (i + 1));
                return;
            }

            // 有CD BoxName就看不到了， 没CD的BoxName就能看到。反之亦然。
            int restMinute = ArenaManager.Instance.IsBoxHasCD(i);
            // A nonzero value from IsBoxHasCD hides the result label and restarts the box
            // countdown from that value; zero shows the label.
            if (restMinute != 0)
            {
                Utils.SetActive(mListArenaBoxReusults[i].transform, false);
                mListBoxCDManagers[i].SetCDTimeBySeconds(restMinute);
            }
            else
            {
                Utils.SetActive(mListArenaBoxReusults[i].transform, true);
            }

            // Text priority is: collectable with its countdown over, then already opened, then not
            // collectable. The last two also stop the box's tweens. A box that is collectable but
            // still counting down keeps its previous text.
            if (ArenaManager.Instance.CanGetBox(i) && mListBoxCDManagers[i].hasCdOver)
            {
                mListArenaBoxReusults[i].text = LanguageManager.Instance.GetLanguage(6528);
            }
            else if (ArenaManager.Instance.HasGetAwardBox(i))
            {
                mListArenaBoxReusults[i].text = LanguageManager.Instance.GetLanguage(222);
                // 暂停动画
                mListArenaBoxTweColor[i].enabled = false;
                mListArenaBoxTwePos[i].enabled = false;
                mListArenaBoxTweScale[i].enabled = false;
            }
            else if (!ArenaManager.Instance.CanGetBox(i))
            {
                mListArenaBoxReusults[i].text = LanguageManager.Instance.GetLanguage(6527);
                //暂停动画
                mListArenaBoxTweColor[i].enabled = false;
                mListArenaBoxTwePos[i].enabled = false;
                mListArenaBoxTweScale[i].enabled = false;
            }

            // The countdown label is shown exactly when the value is nonzero.
            Utils.SetActive(mListArenaBoxCDLabels[i].transform, !(restMinute == 0)); ;

            int boxState = ArenaManager.Instance.GetBoxProcess(i);
            // Opened boxes show the open icon and text 222 on the countdown label; the others show
            // the closed icon.
            if (ArenaManager.Instance.HasGetAwardBox(i))
            {
                mListBoxSprite[i].spriteName = configData.openicon;
                mListArenaBoxCDLabels[i].text = LanguageManager.Instance.GetLanguage(222);
            }
            else
            {
                mListBoxSprite[i].spriteName = configData.icon;
            }

        }
    }

    private void OnBoxCDOverChangeText(object[] param)
    {
        // param[0] is read as the box group and param[1] as a sprite; only the group is used
        // below, to pick the result label and tweens.
        int index = (int)param[0];
        UISprite spriteReturn = (UISprite)param[1];

        // 只要关系到cd的切换，就要设置成能看到
        Utils.SetActive(mListArenaBoxReusults[index].transform, true);
        // Shows text 6528 and restarts the tweens that RefreshBoxState stopped.
        mListArenaBoxReusults[index].text = LanguageManager.Instance.GetLanguage(6528);

        // 打开UI动画
        mListArenaBoxTweColor[index].enabled = true;
        mListArenaBoxTwePos[index].enabled = true;
        mListArenaBoxTweScale[index].enabled = true;
    }

    private void RefreshUI()
    {
        mLabMyRank.text = "" + MyTeamInfo.Instance.arenaRank;

        ActivityInfo info = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_arena);
        // This shows arenaGetEXPCount over the activity maximum, while OnActivityInfoUpdate later
        // writes leftCount over maxCount to the same label.
        mLabLeftCount.text = MyTeamInfo.Instance.arenaGetEXPCount.ToString() + "/" + info.maxCount;
        mLabMyHonnour.text = MyTeamInfo.Instance.arenaScore.ToString();

        RefreshArenaAward();
        RefreshArenaScore();
    }

    private void RefreshArenaAward()
    {
        LevelUpData levelUpData = LoaderManager.Instance.GetConfigData<LevelUpData>(MyTeamInfo.Instance.level);
        ArenaLevelData arenaLevelData = LoaderManager.Instance.GetConfigData<ArenaLevelData>(MyTeamInfo.Instance.arenaLevelData.id);

        if (levelUpData != null && arenaLevelData != null)
        {
            // Rewards scale the level table's base values by the arena level's factors in tenths,
            // with integer division: circleTaskExp 1200 and arenaexp 15 give 1200 * 15 / 10 =
            // 1800.
            mLabRewardExp.text = (levelUpData.circleTaskExp * arenaLevelData.arenaexp / 10).ToString();
            mLabRewardMoney.text = (levelUpData.gold * arenaLevelData.arenaGold / 10).ToString();
        }
        else
        {
            // If either config is missing, both reward labels are hidden.
            Utils.SetActive(mLabRewardExp, false);
            Utils.SetActive(mLabRewardMoney, false);
        }
    }

    private void RefreshArenaScore()
    {
        mLabScoreValue.text = MyTeamInfo.Instance.arenaScore.ToString();

        ArenaLevelData curLevelData = MyTeamInfo.Instance.arenaLevelData;
        if (curLevelData != null)
        {
            mLabNowName.text = LanguageManager.Instance.GetLanguage(curLevelData.nameLid);
            mLabNowValue.text = curLevelData.startPoint.ToString();
        }

        // The next level is the config row with the following id; when it is absent, the
        // next-level panel is hidden below.
        ArenaLevelData nextLevelData = LoaderManager.Instance.GetConfigData<ArenaLevelData>(curLevelData.id + 1);
        // Progress is the score's offset from startPoint over the level's width, both ends
        // included. With startPoint 100, endPoint 199 and score 150 it is 50 / 100 = 0.5; at score
        // 199 it is 99 / 100 = 0.99.
        mBarScore.value = (float)(MyTeamInfo.Instance.arenaScore - curLevelData.startPoint) / (curLevelData.endPoint - curLevelData.startPoint + 1);

        // The bar title is the name of the config row for the current arena level id.
        int nameID = LoaderManager.Instance.GetConfigData<ArenaLevelData>(MyTeamInfo.Instance.arenaLevelData.id).nameLid;
        mLabBarTitle.text = LanguageManager.Instance.GetLanguage(nameID);

        if (nextLevelData != null)
        {
            Utils.SetActive(mTrNext, true);

            mLabNextName.text = LanguageManager.Instance.GetLanguage(nextLevelData.nameLid);
            mLabNextValue.text = nextLevelData.startPoint.ToString();
        }
        else
        {
            Utils.SetActive(mTrNext, false);
        }
    }

    private void ClearAndDestroyListElements(List<ArenaTeamItemUI> list)
    {
        // Destroys each item's GameObject, then empties the list, so the same items are never
        // destroyed twice.
        foreach (ArenaTeamItemUI item in list)
        {
            GameObject.Destroy(item.gameObject);
        }
        list.Clear();
    }

    public void OnClickDesBtn1()
    {
        // The three description buttons open the award window with 1, 2 and 3 in turn.
        UIManager.Instance.OpenWindowByParam<ArenaAwardWindow>(1);
    }

    public void OnClickDesBtn2()
    {
        UIManager.Instance.OpenWindowByParam<ArenaAwardWindow>(2);
    }

    public void OnClickDesBtn3()
    {
        UIManager.Instance.OpenWindowByParam<ArenaAwardWindow>(3);
    }

    /// <summary>
    /// Number of groups walked by RefreshCurGroup and RefreshBoxState; each per-box list must have
    /// at least this many elements.
    /// </summary>
    readonly int mArenaTeamAmount = 3;
    /// <summary>
    /// Public, so Unity serializes them and the inspector can override these defaults; they set the
    /// horizontal and vertical slot spacing.
    /// </summary>
    public float mWidth = 90;
    public float mHeight = 80;

}
