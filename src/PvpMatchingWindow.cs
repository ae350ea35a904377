/*
 * Drives a cross-server PVP matching screen with two columns of player slots, a round counter, a
 * countdown and several action buttons. OnInitWindow builds MultiTeamManager.maxTeamNum slot views
 * per side from one prefab. OnOpenWindow caches the current fight info from PvpActivityManager,
 * sends a query request, and fills the UI if that info already exists. After that, registered
 * events redraw the labels when the activity state changes and the slots when player info updates,
 * and OnUpdate rewrites the countdown every frame. The shop, rank, tips and go-back buttons do
 * nothing until fight info is cached.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PvpMatchingWindow : MyWindow
{
    /// <summary>
    /// Wraps one player slot. The constructor expects the slot to have a child "info" with "icon",
    /// "name", "level" and "career" children, each carrying the matching NGUI component.
    /// </summary>
    protected class PvpMatchingPlayerUI
    {
        public Transform tr;
        public UISprite iconSpr;
        public UILabel nameLab;
        public UILabel levelLab;
        public UILabel careerLab;

        public PvpMatchingPlayerUI(Transform _tr)
        {
            tr = _tr;
            Transform info = _tr.Find("info");
            iconSpr = info.Find("icon").GetComponent<UISprite>();
            nameLab = info.Find("name").GetComponent<UILabel>();
            levelLab = info.Find("level").GetComponent<UILabel>();
            careerLab = info.Find("career").GetComponent<UILabel>();
        }

        /// <summary>
        /// A null entry hides the slot, and any other entry shows it and overwrites every field.
        /// The level colour comes from the career config's quality, so when that config is missing
        /// the label keeps its previous colour. Only role entries get a career name; other entries
        /// get an empty career label.
        /// </summary>
        public void SetInfo(ServerKingCombatPlayerInfo _info)
        {
            if(_info == null)
            {
                Utils.SetActive(tr, false);
            }else
            {
                Utils.SetActive(tr, true);
                iconSpr.spriteName = _info.icon;
                nameLab.text = _info.showName;
                this.levelLab.text = string.Empty + GameUtils.GetPartnerShowIntLevel(_info.career, _info.level);
                CareerData cdata = LoaderManager.Instance.GetConfigData<CareerData>(_info.career);
                if (cdata != null)
                {
                    this.levelLab.color = GameUtils.GetQualityColor(cdata.qualityCount);
                }
                if (_info.isRole)
                {
                    careerLab.text = GameUtils.GetCareerNameByCareer(_info.career);
                }else
                {
                    this.careerLab.text = string.Empty;
                }
            }
        }
    }

    protected enum MatchState
    {
        waiting,        //等待开始
        matching,       //匹配期
        start,          //开始战斗
    }
    MatchState mMatchState;

    UILabel mLabRound;      
    UILabel mLabInfo;
    UILabel mLabWaitInfo;
    UILabel mLabName;

    Transform mTrView;

    /// <summary>
    /// Both lists are built once in OnInitWindow with a fixed length of maxTeamNum. RefreshPlayer
    /// walks these lists, so server entries beyond that count are never displayed.
    /// </summary>
    List<PvpMatchingPlayerUI> mListMy = new List<PvpMatchingPlayerUI>();
    List<PvpMatchingPlayerUI> mListOther = new List<PvpMatchingPlayerUI>();

    KingFightInfo mKingFightInfo;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        Transform myTrans = transform.Find("my");
        Transform otherTrans = transform.Find("other");
        // The two loops are identical except for the parent, giving each side one slot per team
        // seat.
        for (int index = 0; index < MultiTeamManager.maxTeamNum; index++ )
        {
            GameObject item = LoaderManager.Instance.GetUIPrefab("PvpMatchingPlayerUI",true);
            Utils.SetTransParent(item, myTrans);
            PvpMatchingPlayerUI ui = new PvpMatchingPlayerUI(item.transform);
            mListMy.Add(ui);
        }
        for(int index = 0; index < MultiTeamManager.maxTeamNum; index ++)
        {
            GameObject item = LoaderManager.Instance.GetUIPrefab("PvpMatchingPlayerUI",true);
            Utils.SetTransParent(item, otherTrans);
            PvpMatchingPlayerUI ui = new PvpMatchingPlayerUI(item.transform);
            mListOther.Add(ui);
        }
        mTrView = transform.Find("view");
        mLabRound = transform.Find("round").GetComponent<UILabel>();
        mLabInfo = transform.Find("info").GetComponent<UILabel>();
        mLabWaitInfo = transform.Find("waitinfo").GetComponent<UILabel>();
        mLabName = transform.Find("bk/name").GetComponent<UILabel>();
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        
    }

    protected override void OnOperateRelatedWindow()
    {

    }
    protected override void OnOpenWindow()
    {
        // This reference is cached only here. The player-info handler reads the lists from its
        // event argument, but the labels, countdown and buttons keep reading this cached object.
        mKingFightInfo = PvpActivityManager.Instance.GetCurKingFightInfo();

        //反向查询战斗队伍信息
        KingCombatQueryReq req = new KingCombatQueryReq();
        // Sent before the null check, so the query goes out on every open, even when no fight info
        // is cached yet.
        NetworkManager.Instance.SendMsgToServer(req);

        // Without cached info, the labels and slots keep their prefab state until an event
        // arrives.
        if (mKingFightInfo != null)
        {
            RefreshUI();
            RefreshPlayer(mListMy, mKingFightInfo.myList);
            RefreshPlayer(mListOther, mKingFightInfo.otherList);
        }
    }
    protected override void OnCloseWindow()
    {
        
    }

    protected override void OnRegisterEvent()
    {
        PvpActivityManager.Instance.actionCombatPlayerInfoUpdate += OnCombatPlayerInfoUpdate;
        PvpActivityManager.Instance.actionPvpServerActivityStateUpdate += this.OnPvpServerActivityStateUpdate;
    }

    protected override void OnUnRegister()
    {
        PvpActivityManager.Instance.actionCombatPlayerInfoUpdate -= OnCombatPlayerInfoUpdate;
        PvpActivityManager.Instance.actionPvpServerActivityStateUpdate -= OnPvpServerActivityStateUpdate;
    }

    /// <summary>
    /// This runs every frame and writes the countdown while the info label is active; it does
    /// nothing until fight info exists.
    /// </summary>
    protected override void OnUpdate()
    {
        // The countdown is written only outside the fight state, and the label is active only then
        // (see RefreshUI). The end state and the other states use different language entries. For
        // example, a leftTime of 125 is formatted as "02:05". This method never decrements
        // leftTime; it only reads it.
        if(mKingFightInfo != null && mLabInfo.gameObject.activeSelf && mKingFightInfo.fightState != CrossKingFightState.fight)
        {
            int totalTime = mKingFightInfo.leftTime;
            if (mKingFightInfo.fightState == CrossKingFightState.end)
            {
                mLabInfo.text = LanguageManager.Instance.GetLanguage(1599, new object[]{ (totalTime / 60).ToString("00") + ":" + (totalTime % 60).ToString("00") });
            }else
            {
                mLabInfo.text = LanguageManager.Instance.GetLanguage(1606, new object[]{ (totalTime / 60).ToString("00") + ":" + (totalTime % 60).ToString("00") });
            }
        } 
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PvpMatchingWindow>(false);
    }

    public void OnClickGoBack()
    {
        if(this.mKingFightInfo == null)
        {
            return;
        }
        // Before the end state, leaving asks for confirmation and then returns to the player's own
        // server. After the end, the exit request is sent at once with no prompt.
        if(this.mKingFightInfo.fightState != CrossKingFightState.end)
        {
            GameNotice.ShowNotice(480, (a) => { MainGame.Instance.GoBackOwnServer(); });
        }else
        {
            //跨服活动玩家退出战斗
            MsgManager.Instance.SendPKKingFinishExitReq();
        }
    }

    void RefreshUI()
    {
        if(mKingFightInfo == null)
        {
            return;
        }
        mLabName.text = mKingFightInfo.name;
        //未开始
        if((int)mKingFightInfo.fightState == (int)CrossKingFightState.wait)
        {
            Utils.SetActive(mLabRound, false);
        }else
        {
            Utils.SetActive(mLabRound, true);
            // The round label reads current/total, e.g. "2/5". It is hidden only in the wait
            // state.
            mLabRound.text = mKingFightInfo.curRound + "/" + mKingFightInfo.round;
        }
        //战斗中
        if (mKingFightInfo.fightState == CrossKingFightState.fight)
        {
            // In the fight state the wait text is set and the countdown label is hidden. In every
            // other state the wait text is cleared and the countdown is shown.
            mLabWaitInfo.text = LanguageManager.Instance.GetLanguage(4938);
            //可以观战

            Utils.SetActive(mTrView, MyTeamInfo.Instance.isMoveBySelf && mKingFightInfo.curRound < mKingFightInfo.round);
            Utils.SetActive(mLabInfo, false);
        }else
        {
            mLabWaitInfo.text = string.Empty;
            Utils.SetActive(mTrView, false);
            Utils.SetActive(mLabInfo, true);
        }
    }

    void RefreshPlayer(List<PvpMatchingPlayerUI> _uilist, List<ServerKingCombatPlayerInfo> _infolist)
    {
        // The slot count drives the loop and missing entries are padded with hidden slots. For
        // example, 5 slots and 3 infos fill slots 0 to 2 and hide slots 3 and 4. A null info list
        // hides every slot.
        for(int index = 0; index < _uilist.Count; index ++)
        {
            if(_infolist != null && index < _infolist.Count)
            {
                _uilist[index].SetInfo(_infolist[index]);
            }else
            {
                _uilist[index].SetInfo(null);
            }
        }
    }

    /// <summary>
    /// Both arguments are ignored; the labels are redrawn from the cached mKingFightInfo.
    /// </summary>
    void OnPvpServerActivityStateUpdate(PvpServerActivity _type, CrossKingFightState _state)
    {
        RefreshUI();
    }

    void OnCombatPlayerInfoUpdate(KingFightInfo _info)
    {
        RefreshPlayer(mListMy, _info.myList);
        RefreshPlayer(mListOther, _info.otherList);
    }

    public void OnClickShop()
    {
        if(mKingFightInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<ShopWindow>(new List<object>() { mKingFightInfo.shopID });
        }
    }

    public void OnClickRank()
    {
        if(mKingFightInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<RankWindow>(new List<object>(){mKingFightInfo.rankID});
        }
    }

    public void OnClickView()
    {
        // Uses the same isMoveBySelf condition that RefreshUI requires before it shows the view
        // button.
        if(MyTeamInfo.Instance.isMoveBySelf)
        {
            KingCombatWatchReq req = new KingCombatWatchReq();
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }

    void SetMatchState(MatchState _state)
    {
        mMatchState = _state;
    }

    public void OnClickTips()
    {
        if(this.mKingFightInfo == null)
        {
            return;
        }
        // The king activity uses one tip entry and every other activity uses another. The tip
        // window opens at Vector3.zero.
        string txt = LanguageManager.Instance.GetLanguage(mKingFightInfo.pvpServerActivity == PvpServerActivity.king ? 1896 : 1919);
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, txt });
    }
}
