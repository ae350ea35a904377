/*
 * Shows one PVP activity, chosen by the window param, with the player's team slots, combat stats,
 * match history and award boxes. OnInitWindow builds the UI once: team slots from a prefab, one
 * page per activity type that has a child, and award nodes cloned from node0. OnOpenWindow shows
 * the matching page, draws cached data from PvpActivityManager, then sends PVPQueryReq; manager
 * and team events, filtered by activity type or team id, redraw the affected parts. Matching,
 * award claims and closing send their requests through MsgManager or NetworkManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class PvpActivityWindow : MyWindow
{
    /// <summary>
    /// Flag shown only when the player has multi-team info.
    /// </summary>
    private Transform mTrTeamHead = null;
    /// <summary>
    /// Set from the window params; selects the visible page and filters activity events.
    /// </summary>
    private PvpActivityType mPvpActivityType;

    /// <summary>
    /// Holds only the activity types that have a same-named child under "page".
    /// </summary>
    private Dictionary<PvpActivityType, Transform> mDicTranPage = new Dictionary<PvpActivityType, Transform>();
    private List<CommonMultiTeamUI> mListCommonMultiTeamUI = new List<CommonMultiTeamUI>();

    private UILabel mLabCombatCount = null;
    private UILabel mLabWinCount = null;
    private UILabel mLabScorce = null;
    private UILabel mLabCD = null;
    private Transform mTrStart = null;
    private Transform mTrNoHistory = null;
    private BetterScrollView mHistoryScroll = null;
    private List<AwardUI> mListAwardUI = new List<AwardUI>();

    #region MyWindow
    protected override void OnInitWindow()
    {
        mTrTeamHead = transform.Find("teamheadflag");
        Transform tr_team_contain = transform.Find("partner");
        // Creates one team slot per MultiTeamManager.maxTeamNum from the prefab, each routing
        // clicks to OnClickTeamPos.
        for (int i = 0; i < MultiTeamManager.maxTeamNum; ++i)
        {
            GameObject partnerObj = LoaderManager.Instance.GetUIPrefab("CommonMultiTeamUI");
            Utils.SetTransParent(partnerObj, tr_team_contain.transform);

            CommonMultiTeamUI ui = partnerObj.GetComponent<CommonMultiTeamUI>();
            ui.actionClickTeamPos = OnClickTeamPos;

            mListCommonMultiTeamUI.Add(ui);
        }

        Transform tr_page = transform.Find("page");
        foreach (PvpActivityType _type in Enum.GetValues(typeof(PvpActivityType)))
        {
            // The enum name is the child's path, so renaming a value hides its page.
            Transform tr = tr_page.Find("" + _type.ToString());
            if (tr != null)
            {
                mDicTranPage.Add(_type, tr);
            }
        }

        Transform tr_data = transform.Find("data");
        mLabCombatCount = tr_data.Find("count/value").GetComponent<UILabel>();
        mLabWinCount = tr_data.Find("wincount/value").GetComponent<UILabel>();
        mLabScorce = tr_data.Find("point/value").GetComponent<UILabel>();
        mLabCD = tr_data.Find("cd").GetComponent<UILabel>();
        // The cd label starts hidden.
        Utils.SetActive(mLabCD, false);
        mTrStart = tr_data.Find("start");

        mTrNoHistory = transform.Find("nohistory");
        mHistoryScroll = transform.Find("historyscroll").GetComponent<BetterScrollView>();

        Transform tr_award = transform.Find("award");
        Transform target_node = tr_award.Find("node0");
        // Existing children node0, node1 and so on are reused and missing ones cloned from node0;
        // with awardBoxNum 5 and only node0 to node2, two clones are added.
        for (int i = 0; i < PvpActivityManager.awardBoxNum; ++i)
        {
            Transform tr_node = tr_award.Find("node" + i);
            if (tr_node == null)
            {
                GameObject obj = Instantiate(target_node.gameObject) as GameObject;
                Utils.SetTransParent(obj, tr_award);
                tr_node = obj.transform;
            }

            AwardUI ui = new AwardUI(tr_node);
            UIEventListener listener = UIEventListener.Get(ui.iconBtn.gameObject);
            // The listener stores the 1-based box index, so the box at i 0 sends index 1 to
            // OnClickGetAward.
            listener.parameter = i + 1;
            listener.onClick = OnClickGetAward;

            mListAwardUI.Add(ui);
        }
    }
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPvpActivityType };
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first param is read as an int and converted to the activity type.
        mPvpActivityType = (PvpActivityType)((int)_params[0]);
    }
    protected override void OnOperateRelatedWindow()
    {

    }
    protected override void OnOpenWindow()
    {
        foreach (var kvp in mDicTranPage)
        {
            // Only the page for the current activity type is shown.
            Utils.SetActive(kvp.Value, kvp.Key == mPvpActivityType);
        }

        // With a team, team data is requested first and the team-info handlers redraw the slots;
        // without one, slots are drawn right away.
        if (MyTeamInfo.Instance.teamid > 0)
        {
            MsgManager.Instance.SendTeamInfoReq();
        }
        else
        {
            OnRefreshTeamUI();
        }

        OnRefreshAward();
        OnRefreshPvpInfo();
        OnRefreshHistory();

        // Cached values are drawn first and the query reply refreshes them through
        // OnPvpActivityUpdate and OnPvpHistoryUpdate.
        PVPQueryReq _msg = new PVPQueryReq();
        _msg.npvpType = (int)mPvpActivityType;
        NetworkManager.Instance.SendMsgToServer(_msg);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MultiTeamManager.Instance.actionMultiTeamInfoChange += OnMultiTeamInfoChange;
        MultiTeamManager.Instance.actionMultiTeamAttributeChange += OnMultiTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange += OnCombatPartnerChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
        MultiTeamManager.Instance.actionTeamAssistPartnerChange += OnTeamAssistPartnerChange;
        PvpActivityManager.Instance.actionPvpActivityUpdate += OnPvpActivityUpdate;
        PvpActivityManager.Instance.actionPvpHistoryUpdate += OnPvpHistoryUpdate;
    }

    protected override void OnUnRegister()
    {
        MultiTeamManager.Instance.actionMultiTeamInfoChange -= OnMultiTeamInfoChange;
        MultiTeamManager.Instance.actionMultiTeamAttributeChange -= OnMultiTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange -= OnCombatPartnerChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
        MultiTeamManager.Instance.actionTeamAssistPartnerChange -= OnTeamAssistPartnerChange;
        PvpActivityManager.Instance.actionPvpActivityUpdate -= OnPvpActivityUpdate;
        PvpActivityManager.Instance.actionPvpHistoryUpdate -= OnPvpHistoryUpdate;
    }


    protected override void OnUpdate()
    {

    }
    #endregion

    #region ui message
    public void OnClickClose()
    {
        // Sends the activity start request with false before closing.
        MsgManager.Instance.SendPvpActivityStartReq(mPvpActivityType, false);

        UIManager.Instance.CloseWindow<PvpActivityWindow>();
    }
    #endregion

    #region refresh
    /// <summary>
    /// Each slot gets the team, its index and whether the activity is 1v1, and my_team may be null.
    /// </summary>
    void OnRefreshTeamUI()
    {
        MultiTeamInfo my_team = MultiTeamManager.Instance.GetMyMultiTeamInfo();
        if (my_team == null)
        {
            Utils.SetActive(mTrTeamHead, false);
        }
        else
        {
            Utils.SetActive(mTrTeamHead, true);
        }
        for (var i = 0; i < mListCommonMultiTeamUI.Count; ++i)
        {
            mListCommonMultiTeamUI[i].SetMultiTeamInfo(my_team, i, mPvpActivityType == PvpActivityType.pvp1v1);
        }

        // In 5v5 the start button is grey only for a team member who is not the head; OnClickMatch
        // blocks the same case.
        if (mPvpActivityType == PvpActivityType.pvp5v5)
        {
            if (!MyTeamInfo.Instance.hasTeam || MyTeamInfo.Instance.isTeamHead)
            {
                Utils.SetGrey(mTrStart, false);
            }
            else
            {
                Utils.SetGrey(mTrStart, true);
            }
        }
        else
        {
            Utils.SetGrey(mTrStart, false);
        }

    }
    void OnRefreshLeaveState()
    {
        for (var i = 0; i < mListCommonMultiTeamUI.Count; ++i)
        {
            mListCommonMultiTeamUI[i].OnRefreshLeaveState();
        }
    }
    void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            // Redraws only when the team id becomes 0, i.e. the player has left; joining is
            // covered by the multi-team info events.
            case TeamAttribute._team:
                if (MyTeamInfo.Instance.teamid == 0)
                {
                    OnRefreshTeamUI();
                }
                break;
        }
    }
    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // A change to the pvpaward attribute redraws the award boxes, including after a claim.
            case TeamAttribute.pvpaward:
                OnRefreshAward();
                break;
        }
    }

    void OnTeamAssistPartnerChange()
    {
        OnRefreshTeamUI();
    }
    void OnCombatPartnerChange()
    {
        OnRefreshTeamUI();
    }
    void OnMultiTeamInfoChange(MultiTeamInfo _info)
    {
        // Events for other teams are ignored.
        if (_info.teamID == MyTeamInfo.Instance.teamid)
        {
            OnRefreshTeamUI();
        }
    }
    void OnMultiTeamAttributeChange(MultiTeamInfo _info, MultiTeamAttribute _type)
    {
        if (_info.teamID == MyTeamInfo.Instance.teamid)
        {
            switch(_type)
            {
                // Player or partner changes redraw the whole slot set, while leave-list changes
                // update only the leave state.
                case MultiTeamAttribute.players:
                case MultiTeamAttribute.partners:
                    OnRefreshTeamUI();
                    break;
                case MultiTeamAttribute.leavelist:
                    OnRefreshLeaveState();
                    break;
            }
        }
    }

    /// <summary>
    /// Holds references only, so writing through a list copy such as mListAwardUI[i].nameLab still
    /// changes the shared label.
    /// </summary>
    struct AwardUI
    {
        public Transform tr;
        public UIButton iconBtn;
        public UILabel nameLab;
        public AwardUI(Transform _tr)
        {
            tr = _tr;
            iconBtn = tr.Find("icon").GetComponent<UIButton>();
            nameLab = tr.Find("name").GetComponent<UILabel>();
        }
    }

    void OnRefreshAward()
    {
        // Each box index is 1-based, matching the listener parameter set in OnInitWindow.
        PvpActivityInfo info = PvpActivityManager.Instance.FindPvpActivityInfo(mPvpActivityType);
        for (var i = 0; i < mListAwardUI.Count; ++i)
        {
            int index = i + 1;
            PVPAwardData data = info.GetAwardData(index);
            // Without award data the box keeps its previous name.
            if (data != null)
            {
                mListAwardUI[i].nameLab.text = LanguageManager.Instance.GetLanguage(data.nameLid);
            }
            // Checked in this order: not claimable is grey, claimed shows the second sprite, and
            // claimable but unclaimed shows the first sprite in color.
            if (!info.CanGetAward(index))
            {
                mListAwardUI[i].iconBtn.normalSprite = "baoxiang1";
                mListAwardUI[i].iconBtn.SetGrey(true);
            }
            else if (info.HasGetAward(index))
            {
                mListAwardUI[i].iconBtn.normalSprite = "baoxiang2";
                mListAwardUI[i].iconBtn.SetGrey(false);
            }
            else
            {
                mListAwardUI[i].iconBtn.normalSprite = "baoxiang1";
                mListAwardUI[i].iconBtn.SetGrey(false);
            }
        }
    }
    /// <summary>
    /// Any slot opens the multi-team window; which slot was clicked is not used.
    /// </summary>
    void OnClickTeamPos(CommonMultiTeamUI _ui)
    {
        UIManager.Instance.OpenWindow<MultiTeamWindow>();
    }
    void OnPvpActivityUpdate(PvpActivityType _type, PvpActivityInfo _info)
    {
        if (mPvpActivityType == _type)
        {
            OnRefreshPvpInfo();
        }
    }
    void OnPvpHistoryUpdate(PvpActivityType _type)
    {
        if (mPvpActivityType == _type)
        {
            OnRefreshHistory();
        }
    }
    void OnRefreshPvpInfo()
    {
        // Shows the cached count, wins and score for this activity type.
        PvpActivityInfo info = PvpActivityManager.Instance.FindPvpActivityInfo(mPvpActivityType);

        mLabCombatCount.text = info.combatCount.ToString();
        mLabWinCount.text = info.winCount.ToString();
        mLabScorce.text = info.score.ToString();
    }
    void OnRefreshHistory()
    {
        PvpActivityInfo info = PvpActivityManager.Instance.FindPvpActivityInfo(mPvpActivityType);
        // Replaces the whole history list, scrolls back to the top and shows the placeholder when
        // the list is empty.
        mHistoryScroll.ClearData();
        mHistoryScroll.AddItemList(info.historyList);
        mHistoryScroll.ResetPosition();
        Utils.SetActive(mTrNoHistory, info.historyList.Count == 0);
    }
    #endregion

    #region ui message
    public void OnClickMatch()
    {
        // A non-head member in a 5v5 team cannot start matching; everyone else can.
        if (mPvpActivityType == PvpActivityType.pvp5v5 && MyTeamInfo.Instance.hasTeam && !MyTeamInfo.Instance.isTeamHead)
        {
            return;
        }

        MsgManager.Instance.SendPVPStartMatchReq(mPvpActivityType, true);
    }
    public void OnClickOpenRank()
    {
        UIManager.Instance.OpenWindowByParamList<RankWindow>(
            new List<object>() { (int)RankType.pvp });
    }
    void OnClickGetAward(GameObject _go)
    {
        UIEventListener ui_listener = UIEventListener.Get(_go);
        // Reads the 1-based box index stored in OnInitWindow.
        int index = (int)ui_listener.parameter;

        PvpActivityInfo info = PvpActivityManager.Instance.FindPvpActivityInfo(mPvpActivityType);
        // Uses the same order as OnRefreshAward: unclaimable shows notice 292, already claimed
        // shows 293, and otherwise a claim request is sent.
        if (!info.CanGetAward(index))
        {
            GameNotice.ShowNotice(292);
        }
        else if (info.HasGetAward(index))
        {
            GameNotice.ShowNotice(293);
        }
        else
        {
            PVPAwardGetReq _msg = new PVPAwardGetReq();
            _msg.npvpType = (int)mPvpActivityType;
            _msg.idx = index;
            NetworkManager.Instance.SendMsgToServer(_msg);
        }
    }
    #endregion
}
