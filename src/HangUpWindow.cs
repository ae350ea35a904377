/*
 * Drives the idle hang-up window for one chapter level and one mob. It shows the level's award
 * items plus an experience entry, a countdown of how long the stored hang points last, the bonus
 * experience state, a log list, partner slots and the hang-up bag. The level and mob arrive
 * through OnSetWndParamList before OnOpenWindow, which reads team and config values and fills
 * every panel. After that, events registered on HangUpManager, BagManager and MyTeamInfo refresh
 * single panels, and OnUpdate counts both timers down while hang-up is active. Button handlers
 * send the start, stop, pet, bag and item requests through MsgManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System.Linq;

public class HangUpWindow : MyWindow
{
    public UILabel mLabRemainTime;
    /// <summary>
    /// Level being idled on; it supplies needVp, awardId, showExp and configid and is read in most
    /// refresh paths, so it must be set through OnSetWndParamList before the window opens.
    /// </summary>
    private ChapterLevelInfo mChapterLevelInfo;

    public BetterScrollView mScrollViewInfo;
    public BetterScrollView mPetHangUpScroll;
    public BetterScrollView mScrollBag;

    public UILabel mLabHangInfo;

    public UILabel mLabMobName;

    public Transform right;
    public Transform left;

    public UISprite mSprOpBtn;
    public UILabel mLabOpBtnInfo;

    public UIGrid mGridAward;

    public UILabel mLabExp;
    public Transform mTrFiveExpBtn;    //领取按钮
    public UILabel mLabFiveExpDes;

    /// <summary>
    /// Mob whose name is shown; it is saved and restored as the second window parameter, after the
    /// level.
    /// </summary>
    MobInfo mMobInfo;

    /// <summary>
    /// Hang points cached on open and on a hangpoint change; OnClickStopHangUp also reuses this
    /// value to reset the countdown.
    /// </summary>
    private int myHangValue;
    /// <summary>
    /// Seconds per hang round: the configured seek time plus the configured combat time.
    /// </summary>
    private int pertime;
    /// <summary>
    /// Countdown in seconds, computed as hang points / needVp * pertime; for example 300 points,
    /// needVp 10 and pertime 20 give 600 seconds.
    /// </summary>
    private float remaintime;
    /// <summary>
    /// Remaining bonus experience seconds; OnRefreshFiveExp reloads it from hangDoubleExpLeftTime
    /// and OnUpdate counts it down.
    /// </summary>
    private float fiveremaintime;
    private float timer;
    private int num;
    /// <summary>
    /// Partner slot widgets, collected once the partner scroll has built its objects.
    /// </summary>
    List<PartnerHangUpUI> mPartnerHangUpUI = new List<PartnerHangUpUI>();

    /// <summary>
    /// Colour of the experience label without the bonus; fiveexp below is used while the bonus is
    /// active.
    /// </summary>
    Color normalexp = new Color(0.37254903f, 0.3019608f, 0.09803922f);
    Color fiveexp = new Color(0.2784314f, 0.4862745f,0.003921569f);
    /// <summary>
    /// Cleared on open; OnUpdate calls OnRefreshFiveExp only when this is true and the bonus time
    /// has run out, and then flips it.
    /// </summary>
    private bool isnotfiveexp = false;  //免费额外经验是否到时
    /// <summary>
    /// Hooks the scroll callbacks once: each partner slot gets OnClickChoosePet as its click action
    /// and is kept in mPartnerHangUpUI, and each bag cell gets ShowItemTips; the casts expect these
    /// scrolls to build only those widget types.
    /// </summary>
    protected override void OnInitWindow()
    {
        mPetHangUpScroll.OnScrollInitFinish = (_list) => 
        {
            foreach (BetterScrollObject item in _list)
            {
                PartnerHangUpUI petUI = item as PartnerHangUpUI;
                petUI.actionClickPartner = OnClickChoosePet;
                mPartnerHangUpUI.Add(petUI);
            }
        };

        mScrollBag.OnScrollInitFinish = (_list) => 
        {
            foreach (BetterScrollObject item in _list)
            {
                HangupBagItemUI bagItem = item as HangupBagItemUI;
                bagItem.actionClickItem = ShowItemTips;
            }
        };
    }
    static string[] addStr = new string[]
    {
        ".",
        "..",
        "...",
    };
    /// <summary>
    /// Saves the level and the mob in the same order OnSetWndParamList reads them back, index 0
    /// then index 1.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        var list = new List<object>();
        list.Add(mChapterLevelInfo);
        list.Add(mMobInfo);
        return list;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mChapterLevelInfo = (ChapterLevelInfo)_params[0];
        mMobInfo = (MobInfo)_params[1];
    }

    /// <summary>
    /// Opens EasyBuyWindow alongside this window in normal mode, passing whether this window is
    /// independent.
    /// </summary>
    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this,new List<object>()
        {
            EasyBuyOpType.normal,
            mbIndependent,
        });
    }

    protected override void OnOpenWindow()
    {
        myHangValue = MyTeamInfo.Instance.hangPoint;
        int seektime = GameParamData.Instance.hangseektime;
        int combattime = GameParamData.Instance.hangcombattime;
        pertime = combattime+ seektime;
        // Same formula as the hangpoint case in OnTeamAttributeChange and in OnClickStopHangUp.
        remaintime = myHangValue / mChapterLevelInfo.needVp * pertime;
        mLabRemainTime.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
        // Log entries from an earlier session are cleared when hang-up is not currently running.
        if(!MyTeamInfo.Instance.isHangUp)
        {
            HangUpManager.Instance.ClearHangUpInfo();
        }
        mLabMobName.text =mMobInfo.name;

        AwardInfo info = AwardInfo.NewAwardInfo(mChapterLevelInfo.awardId);

        List<BagObjectInfo> mItemList = info.awardItemList;
        // Appends an experience entry with count 1, so the grid shows experience next to the
        // drops.
        mItemList.Add(ItemInfo.NewItemInfo(DraviLix.TeamAttribute.exp, 1));
        // Reuses grid children named item0, item1 and so on, and builds a FinalItemUI from the
        // prefab only when a slot of that name is missing.
        for (int i = 0; i < mItemList.Count; ++i)
        {
            var trans = mGridAward.transform.Find("item" + i);
            if (trans == null)
            {
                var obj = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                Utils.SetTransParent(obj, mGridAward.transform);
                obj.name = "item" + i;
                trans = obj.transform;
            }
            Utils.SetActive(trans, true);
            FinalItemUI item = trans.GetComponent<FinalItemUI>();
            item.SetItem(mItemList[i], mItemList[i].count, false, false, false, false, false, false);
        }
        // Hides leftover slots from a longer earlier list, checking up to item9 and stopping at
        // the first missing name; with 4 awards, item4 onward are hidden if they exist.
        for (int i = mItemList.Count; i < 10; ++i)
        {
            var trans = mGridAward.transform.Find("item" + i);
            if (trans == null)
            {
                break;
            }
            Utils.SetActive(trans, false);
        }
        isnotfiveexp = false;   //没过期
        // Reposition runs after the activation changes so the hidden slots leave no gaps.
        mGridAward.Reposition();

        // The panel refreshes below read the current team state, so they run after the level
        // fields are set.
        OnRefreshFiveExp();

        OnRefreshNotice();

        mScrollViewInfo.ResetPosition();
        OnRefreshPetBag();
        OnRefreshBag();
        OnRefreshHangState();
        OnRefreshBtn();
    }
    

    protected override void OnCloseWindow()
    {
    }

    /// <summary>
    /// Reached from OnClickStopHangUp when hang-up is active; it sends the begin request with false
    /// for this level's configid.
    /// </summary>
    private void OnClose()
    {
        if (MyTeamInfo.Instance.isHangUp)
        {
            MsgManager.Instance.SendHangBeginReq(mChapterLevelInfo.configid, false);
        }
    }

    /// <summary>
    /// Each handler added here is removed in OnUnRegister using the same delegate, so the two lists
    /// must stay matched.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        HangUpManager.Instance.actionHangUpInfoChange += OnHangUpInfoChange;
        BagManager.Instance.actionBagChange += OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        HangUpManager.Instance.actionPartnerHangUpState += OnPartnerHangUpState;
        HangUpManager.Instance.actonSetHangUpActiveTrue += OnSetHnagUpActiveTrue;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
    }

    protected override void OnUnRegister()
    {
        HangUpManager.Instance.actionHangUpInfoChange -= OnHangUpInfoChange;
        BagManager.Instance.actionBagChange -= OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        HangUpManager.Instance.actionPartnerHangUpState -= OnPartnerHangUpState;
        HangUpManager.Instance.actonSetHangUpActiveTrue -= OnSetHnagUpActiveTrue;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
    }

    /// <summary>
    /// Runs the countdowns only while hanging up, stepping by GameTime.fixDeltaTime; once
    /// remaintime is negative it returns early, which also stops the bonus countdown.
    /// </summary>
    protected override void OnUpdate()
    {
        if (MyTeamInfo.Instance.isHangUp)
        {
            if(remaintime < 0)
            {
                return;
            }
            remaintime -= GameTime.fixDeltaTime;
            mLabRemainTime.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
            if (MyTeamInfo.Instance.hangDoubleExpLeftTime > 0)   //额外经验的倒计时
            {
                fiveremaintime -= GameTime.fixDeltaTime;
                mLabFiveExpDes.text = GameUtils.FormatSecondToTimeStr((int)fiveremaintime);
            }
            else
            {
                if (isnotfiveexp)  //要切换
                {
                    OnRefreshFiveExp();
                    isnotfiveexp = !isnotfiveexp;
                }
            }
        }
    }

    /// <summary>
    /// Bag change handler: only changes of item type rebuild the hang-up bag, and other types are
    /// ignored.
    /// </summary>
    private void OnRefreshBag(ItemType _type, BagObjectInfo _item)
    {
        if (_type == ItemType.item)
        {
            OnRefreshBag();
        }
    }

    /// <summary>
    /// Builds the slot list from hanging partners other than the master. It pads with null up to
    /// openCount + boughtCount, adds nulls for the free and purchasable slots not yet reached, then
    /// inserts the master at index 0. With 2 partners, openCount 3, boughtCount 1, a free limit of
    /// 5 and a buy limit of 2, that is 2 + 2 + 2 + 1 + 1 = 8 entries.
    /// </summary>
    void OnRefreshPetBag()
    {
        List<PartnerInfo> partnerList = MyTeamInfo.Instance.GetPartnerList(
            (a) => 
            {
                return (!a.isMasterPartner && a.inHangUp);
            });
        int openCount = HangUpManager.Instance.levelOpenCount;
        int boughtCount = MyTeamInfo.Instance.hangPetBuyCount;

        for (int i = partnerList.Count, max = openCount + boughtCount; i < max; i++)
        {
            partnerList.Add(null);
        }//伙伴人数不够，填补
        for (int i = openCount; i < HangUpManager.Instance.freePartnerHangUpNum; i++)
        {
            partnerList.Add(null);
        }//解锁位置
        for (int i = boughtCount; i < HangUpManager.Instance.buyPartnerHangUpNum; i++)
        {
            partnerList.Add(null);
        }//购买位置
        partnerList.Insert(0, MyTeamInfo.Instance.masterPartner);

        mPetHangUpScroll.ClearData();
        mPetHangUpScroll.AddItemList(partnerList);
        mPetHangUpScroll.RefreshCurrent();
    }

	/// <summary>
	/// Only experience changes rebuild the partner slots; other long attributes are ignored.
	/// </summary>
	protected virtual void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
	{
        switch(_attri)
        {
            case TeamAttribute.exp:
                OnRefreshPetBag();
                break;
        }
    }

    /// <summary>
    /// Routes integer attribute changes to the panels that depend on them; a hang state change
    /// refreshes the status text, slots, log position and button together.
    /// </summary>
    private void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _now)
    {
        switch (_attri)
        {
            case TeamAttribute.hang_pet_max:
                OnRefreshPetBag();
                break;
            case TeamAttribute.hang_pet_buy_count:
                GameNotice.ShowNotice(802);
                OnRefreshPetBag();
                break;
            case TeamAttribute.is_hang_state:
                OnRefreshHangState();
                OnRefreshPetBag();
                mScrollViewInfo.ResetPosition();
                OnRefreshBtn();
                break;
            case TeamAttribute.level:
                OnRefreshPetBag();
                break;
            case TeamAttribute.hangpoint:
                // Recomputes the countdown from the new hang points with the same formula as
                // OnOpenWindow.
                myHangValue = MyTeamInfo.Instance.hangPoint;
                remaintime = myHangValue / mChapterLevelInfo.needVp * pertime;
                break;
            case TeamAttribute.hangexptime:
                OnRefreshFiveExp();
                break;
            default:
                break;
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<HangUpWindow>();
    }

    /// <summary>
    /// Opens EasyBuyWindow in live mode when HangUpManager raises its event.
    /// </summary>
    void OnSetHnagUpActiveTrue()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this,new List<object>()
        {
            EasyBuyOpType.live,
            mbIndependent
        });
    }

    /// <summary>
    /// On every log update, shows a notice if hang points have fallen below the level's needVp,
    /// then rebuilds the log list.
    /// </summary>
    void OnHangUpInfoChange(List<HangUpInfo> _list)
    {
        if (MyTeamInfo.Instance.hangPoint < mChapterLevelInfo.needVp)
        {
            GameNotice.ShowNotice(557);
        }
        OnRefreshNotice();
    }

    /// <summary>
    /// Uses blue button styling when idle and red while hanging up; only the sprite and colours
    /// change here, not the label text.
    /// </summary>
    void OnRefreshBtn()
    {
        if (!MyTeamInfo.Instance.isHangUp)
        {
            mSprOpBtn.spriteName = "blue_btn_1";
            mLabOpBtnInfo.color = GameUtils.blueBtnTextColor;
            mLabOpBtnInfo.effectColor = GameUtils.blueBtnEffectColor;
        }
        else
        {
            mSprOpBtn.spriteName = "red_btn_1";
            mLabOpBtnInfo.color = GameUtils.redBtnTextColor;
            mLabOpBtnInfo.effectColor = GameUtils.redBtnEffectColor;
        }
    }

    /// <summary>
    /// Switches the experience label between the plain showExp text and the text with " x 5"
    /// appended, and swaps which of the claim button and the countdown label is visible; a left
    /// time of zero or less counts as no bonus.
    /// </summary>
    void OnRefreshFiveExp()
    {
        fiveremaintime = MyTeamInfo.Instance.hangDoubleExpLeftTime;
        if(MyTeamInfo.Instance.hangDoubleExpLeftTime <= 0)
        {
            mLabExp.text = LanguageManager.Instance.GetLanguage(59, mChapterLevelInfo.showExp);
            fiveremaintime = MyTeamInfo.Instance.hangDoubleExpLeftTime;
            Utils.SetActive(mTrFiveExpBtn, true);
            Utils.SetActive(mLabFiveExpDes, false);
            mLabExp.color = normalexp;
        }
        else
        {
            mLabExp.text = LanguageManager.Instance.GetLanguage(59, mChapterLevelInfo.showExp + " x 5");
            mLabExp.color = fiveexp;
            Utils.SetActive(mTrFiveExpBtn, false);
            Utils.SetActive(mLabFiveExpDes, true);
            mLabFiveExpDes.text = GameUtils.FormatSecondToTimeStr((int)fiveremaintime);
        }
    }

    /// <summary>
    /// Rebuilds the log from HangUpManager.hangUplist and scrolls to the end only when the content
    /// is tall enough to scroll.
    /// </summary>
    void OnRefreshNotice()
    {
        mScrollViewInfo.ClearData();
        mScrollViewInfo.AddItemList(HangUpManager.Instance.hangUplist);
        if(mScrollViewInfo.shouldMoveVertically)
        {
            mScrollViewInfo.ToEnd();
        }
    }
    

    /// <summary>
    /// Bag cell click: casts the object to ItemInfo and opens item tips with no buttons.
    /// </summary>
    private void ShowItemTips(BagObjectInfo _info)
    {
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>()
        {
            (ItemInfo)_info,
            EquipTipsOpenType.nobtn,
            false
        });
    }

    /// <summary>
    /// Lists GUAJI_BAG items and pads them with null up to hangbagmax so empty cells are drawn; a
    /// bag already at or above that size gets no padding.
    /// </summary>
    void OnRefreshBag()
    {
        List<BagObjectInfo> itemList = BagManager.Instance.GetItemListByItemType(ItemType.item, Place.GUAJI_BAG);
        for (int i = itemList.Count; i < GameParamData.Instance.hangbagmax; i++)
        {
            itemList.Add(null);
        }
        mScrollBag.ClearData();
        mScrollBag.AddItemList(itemList);
        mScrollBag.ResetPosition();
    }

    void OnRefreshHangState()
    {
        // The text is picked by state: one language entry while hanging up and another while idle.
        mLabHangInfo.text = LanguageManager.Instance.GetLanguage(MyTeamInfo.Instance.isHangUp ? 159 : 158);
    }

    /// <summary>
    /// Toggles hang-up: when idle it starts, and when active it stops through OnClose; both timers
    /// are reset from current values first.
    /// </summary>
    public void OnClickStopHangUp()
    {
        fiveremaintime = MyTeamInfo.Instance.hangDoubleExpLeftTime;
        remaintime = myHangValue / mChapterLevelInfo.needVp * pertime;
        if(!MyTeamInfo.Instance.isHangUp)
        {
            // Without a team but while team matching, a notice is shown, and its callback cancels
            // the match before starting; otherwise starting needs at least needVp hang points.
            if (!MyTeamInfo.Instance.hasTeam && MyTeamInfo.Instance.isTeamMatch)
            {
                GameNotice.ShowNotice(656, (_obj) =>
                {
                    MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, false);
                    MsgManager.Instance.SendHangBeginReq(mChapterLevelInfo.configid);
                });
            }
            else
            {
                if (MyTeamInfo.Instance.hangPoint < mChapterLevelInfo.needVp)
                {
                    GameNotice.ShowNotice(557);
                    return;
                }
                MsgManager.Instance.SendHangBeginReq(mChapterLevelInfo.configid);
            }
            // Shown after either start branch; the branch with too few points returns before
            // reaching it.
            GameNotice.ShowNotice(355);
        }
        else
        {
            OnClose();
        }
    }

	/// <summary>
	/// Lists partners not yet hanging, sorted by level, and shows a notice if there are none.
	/// Otherwise it opens the chooser with a callback that sends a set-pet request with true for
	/// the picked partner, plus a position offset from this transform.
	/// </summary>
	public void OnClickChoosePet()
	{
        List<PartnerInfo> partnerList = MyTeamInfo.Instance.GetNotHangUpPartnerInfo(PartnerSortType.level);
        if (partnerList.Count == 0)
        {
            GameNotice.ShowNotice(588);
            return;
        }
        System.Action<PartnerInfo> _action = (_p) =>
        {
            MsgManager.Instance.SendHangSetPetReq(_p.id,true);
        };
        UIManager.Instance.OpenWindowByParamList<ChooseHangUpPartnerWindow>(new List<object>()
        {
            _action,
            Utils.GetOffPosition(transform, transform)
        });
    }

    /// <summary>
    /// Any partner state change rebuilds the slots; the arguments are not used.
    /// </summary>
    private void OnPartnerHangUpState(PartnerInfo _p, bool _state)
    {
        OnRefreshPetBag();
    }

    /// <summary>
    /// Moves the hang-up bag contents to the main bag with one request; an empty hang-up bag shows
    /// a notice instead.
    /// </summary>
    public void OnClickGetItem()
    {
        List<BagObjectInfo> itemList = BagManager.Instance.GetItemListByItemType(ItemType.item, Place.GUAJI_BAG);
        if (itemList.Count == 0)
        {
            GameNotice.ShowNotice(168);
            return;
        }
        
        MsgManager.Instance.SendToBag(Place.GUAJI_BAG);
    }

    public void OnClickFiveExpBtn()
    {
        // Looks up config item 113 in the main bag and uses one on the master partner; if none is
        // held, a notice is shown.
        ItemInfo itemInfo = BagManager.Instance.FindItemByConfigID(113, Place.BAG);
        if (itemInfo == null)
        {
            GameNotice.ShowNotice(799);
            return;
        }
        GameUtils.OnUseItem(itemInfo, 1, MyTeamInfo.Instance.masterPartner);
    }

}
