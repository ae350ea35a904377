/*
 * Drives a recharge window with four tabbed pages, each listing one category of recharge offers in
 * a shared scroll view. The current page is kept in mSingleRechargeWndPage, saved and restored
 * through the window parameter list, and changed only by OnClickPage after access checks.
 * RefreshUI syncs the tab toggles and hands off to a per-page refresh that reloads the scroll data
 * and shows the countdown label for that page. RefreshUI runs on open and on every
 * actionSingleRecharge event, while OnUpdate rewrites the visible countdown about once a second.
 * An arrow particle effect is taken from a pool on open and given back on close.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class SingleRechargeWindow : MyWindow
{
    /// <summary>
    /// Each member name must match the name of a child under pageBtnGrid, because OnInitWindow
    /// looks the tab buttons up by ToString().
    /// </summary>
    public enum SingleRechargePage
    {
        bigwelfare = 1,     //大福利
        haoli = 2,          //豪礼
        dailydeal = 3,      //每日特价
        limitmonth = 4,     //限时许愿
    }

    /// <summary>
    /// Filled once in OnInitWindow with one toggle per page, then used by RefreshUI to switch on
    /// only the toggle of the current page.
    /// </summary>
    private Dictionary<SingleRechargePage, UIToggle> mDicTranPageBtn = new Dictionary<SingleRechargePage, UIToggle>();

    SingleRechargePage mSingleRechargeWndPage;

    /// <summary>
    /// Seconds since the window started updating; together with count it spaces the countdown
    /// refresh in OnUpdate to about once per second.
    /// </summary>
    float tempNum = 0;

    public UIGrid pageBtnGrid;

    public BetterScrollView dataScroll;

    List<SingleRechargeItemUI> _singleRechargeItemUIList = new List<SingleRechargeItemUI>();

    public UILabel deaLab;

    public UILabel countdownLabMonth;

    public UILabel countdownLabDay;

    /// <summary>
    /// Next whole-second mark at which OnUpdate refreshes the countdown label; it rises by one per
    /// refresh.
    /// </summary>
    int count = 1;

    public Transform titleEffect;
    public Transform arrowEffect;

    public Transform bigwelfareArrow;

    ParticleCtrl mParticleEffect;
    UIEffect mUIEffect;

    ParticleCtrl mParticleEffect_arrow;
    UIEffect mUIEffect_arrow;

    protected override void OnInitWindow()
    {
        // Wires each tab button to OnClickPage with its page stored as the listener parameter, so
        // a single handler serves all four tabs; a missing child would make trPage null and the
        // wiring would fail here.
        foreach (SingleRechargePage i in System.Enum.GetValues(typeof(SingleRechargePage)))
        {
            var trPage = pageBtnGrid.transform.FindChild(i.ToString());
            var mOnClickPage = UIEventListener.Get(trPage.gameObject);
            mOnClickPage.parameter = i;
            mOnClickPage.onClick = OnClickPage;
            mDicTranPageBtn.Add(i, trPage.GetComponent<UIToggle>());
        }

        // Gathers the scroll items into _singleRechargeItemUIList once the scroll view has built
        // them; an item that is not a SingleRechargeItemUI is added as null.
        dataScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            foreach (var i in _list)
            {
                SingleRechargeItemUI _itemUI = i as SingleRechargeItemUI;

                _singleRechargeItemUIList.Add(_itemUI);
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        // Index 0 holds the page, matching the read in OnSetWndParamList, so the window reopens on
        // the same tab.
        return new List<object> { mSingleRechargeWndPage };
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mSingleRechargeWndPage = (SingleRechargePage)_params[0];
    }

    protected override void OnRegisterEvent()
    {
        // Every time BuyGoldManager raises actionSingleRecharge, the current page is rebuilt;
        // OnUnRegister removes the same handler.
        BuyGoldManager.Instance.actionSingleRecharge += RefreshUI; ;
    }


    protected override void OnUnRegister()
    {
        BuyGoldManager.Instance.actionSingleRecharge -= RefreshUI;
    }

    protected override void OnOpenWindow()
    {
        // The query is sent before RefreshUI, which draws at once from the data BuyGoldManager
        // already holds; newer data is drawn when actionSingleRecharge fires.
        BuyGoldManager.Instance.SendQueryDepositPackage();
        RefreshUI();
        ViewEffect();
    }

    protected override void OnUpdate()
    {
        tempNum += Time.deltaTime;

        // Example: with count at 3, the countdown refreshes on the first frame where tempNum
        // reaches 3.0, then count becomes 4; a frame longer than one second still raises count by
        // only one, so the next frames catch up.
        if (tempNum >= count)
        {
            // Only the label shown by the active page is rewritten; the big welfare and gift pages
            // have no countdown.
            if (mSingleRechargeWndPage == SingleRechargePage.dailydeal)
            {
                countdownLabDay.text = BuyGoldManager.Instance.DayBuyTimes();
            }
            else if (mSingleRechargeWndPage == SingleRechargePage.limitmonth)
            {
                countdownLabMonth.text = BuyGoldManager.Instance.MonthBuyTimes();
            }

            count++;
        }
    }

    public void OnCloseSingleRechargeWnd()
    {
        UIManager.Instance.CloseWindow<SingleRechargeWindow>();
        // The arrow effect is handed back to the pool after the close call, and RemoveEffect
        // clears the field so the next open takes a fresh one.
        RemoveEffect();
    }

    void SetArrowTips()
    {
        // The arrow next to the big welfare tab is visible only while GetMonthCardCount() is above
        // zero.
        Utils.SetActive(bigwelfareArrow, BuyGoldManager.Instance.GetMonthCardCount() > 0);
    }

    void RefreshUI()
    {
        SetArrowTips();
        foreach (var i in mDicTranPageBtn)
        {
            // Exactly one toggle is on: the one whose key equals the current page.
            i.Value.value = i.Key == mSingleRechargeWndPage;
        }

        LoadePage(mSingleRechargeWndPage);
        SetArrowTips();
    }

    void LoadePage(SingleRechargePage _page)
    {
        switch (_page)
        {
            case SingleRechargePage.bigwelfare:
                BigWelfareRefresh();
                break;
            case SingleRechargePage.haoli:
                HaoLiRefresh();
                break;
            case SingleRechargePage.dailydeal:
                DailyDealRefresh();
                break;
            case SingleRechargePage.limitmonth:
                LimitMonthRefresh();
                break;
        }
    }

    /// <summary>
    /// Switches tabs only when a different page is clicked and none of the checks below return
    /// early; a click on the current tab does nothing.
    /// </summary>
    public void OnClickPage(GameObject _go)
    {
        UIEventListener tempListener = _go.GetComponent<UIEventListener>();
        SingleRechargePage _page = (SingleRechargePage)tempListener.parameter;
        if (_page != mSingleRechargeWndPage)
        {
            // Tab switching is blocked when both PK server checks are true for the normal map
            // type.
            if (GameUtils.IsServerPk(type: DraviLix.ServiceMapType.normal) && GameUtils.IsCurLevelServerPk(type: DraviLix.ServiceMapType.normal))
            {
                return;
            }
            else
            {
                // The daily and monthly pages are reachable only while their offers are open; the
                // other two pages have no such check.
                if (_page == SingleRechargePage.dailydeal && !BuyGoldManager.Instance.HasOpenDayBuy())
                {
                    return;
                }
                else if (_page == SingleRechargePage.limitmonth && !BuyGoldManager.Instance.HasOpenMonthBuy())
                {
                    return;
                }
            }

            mSingleRechargeWndPage = _page;
            // The scroll is moved back to its start before the new page's items are loaded.
            dataScroll.ResetPosition();
            RefreshUI();
        }
    }

    void BigWelfareInit()
    {

    }

    void BigWelfareRefresh()
    {

        Utils.SetActive(countdownLabMonth, false);
        Utils.SetActive(countdownLabDay, false);

        // A null list leaves the scroll view with whatever items it last held.
        List<SingleRechargeEventInfo> _listSingleRecharge = BuyGoldManager.Instance.GetSingleRechargeEventInfoType(SingleRechargePage.bigwelfare);
        if (_listSingleRecharge != null)
        {
            // Offers that are bought out are moved to the end while both groups keep their order,
            // e.g. A, B(sold out), C, D(sold out) becomes A, C, B, D.
            List<SingleRechargeEventInfo> _isBuyOverList = _listSingleRecharge.FindAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });

            _listSingleRecharge.RemoveAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });

            _listSingleRecharge.AddRange(_isBuyOverList);

            dataScroll.ClearData();
            dataScroll.AddItemList(_listSingleRecharge);
        }
    }

    void HaoLiInit()
    {

    }

    void HaoLiRefresh()
    {
        Utils.SetActive(countdownLabMonth, false);
        Utils.SetActive(countdownLabDay, false);

        List<SingleRechargeEventInfo> _listSingleRecharge = BuyGoldManager.Instance.GetSingleRechargeEventInfoType(SingleRechargePage.haoli);
        if (_listSingleRecharge != null)
        {
            List<SingleRechargeEventInfo> _isBuyOverList = _listSingleRecharge.FindAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });

            _listSingleRecharge.RemoveAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });
            // Inserting at Count appends, giving the same sold-out-last order as the big welfare
            // page.
            _listSingleRecharge.InsertRange(_listSingleRecharge.Count, _isBuyOverList);

            dataScroll.ClearData();
            dataScroll.AddItemList(_listSingleRecharge);
        }
    }

    void DailyDealInit()
    {

    }

    void DailyDealRefresh()
    {
        Utils.SetActive(countdownLabMonth, false);
        // The daily page shows only the day countdown, which OnUpdate keeps current.
        Utils.SetActive(countdownLabDay, true);

        List<SingleRechargeEventInfo> _listSingleRecharge = BuyGoldManager.Instance.GetSingleRechargeEventInfoType(SingleRechargePage.dailydeal);
        if (_listSingleRecharge != null)
        {
            List<SingleRechargeEventInfo> _isBuyOverList = _listSingleRecharge.FindAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });

            _listSingleRecharge.RemoveAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });
            _listSingleRecharge.InsertRange(_listSingleRecharge.Count, _isBuyOverList);

            dataScroll.ClearData();
            dataScroll.AddItemList(_listSingleRecharge);
        }
    }

    void LimitMonthInit()
    {

    }


    void LimitMonthRefresh()
    {
        // The monthly page shows only the month countdown, which OnUpdate keeps current.
        Utils.SetActive(countdownLabMonth, true);
        Utils.SetActive(countdownLabDay, false);

        List<SingleRechargeEventInfo> _listSingleRecharge = BuyGoldManager.Instance.GetSingleRechargeEventInfoType(SingleRechargePage.limitmonth);
        if (_listSingleRecharge != null)
        {
            List<SingleRechargeEventInfo> _isBuyOverList = _listSingleRecharge.FindAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });

            _listSingleRecharge.RemoveAll(a => { return BuyGoldManager.Instance.IsBuyOver(a.Id); });
            _listSingleRecharge.InsertRange(_listSingleRecharge.Count, _isBuyOverList);

            dataScroll.ClearData();
            dataScroll.AddItemList(_listSingleRecharge);
        }
    }

    void ViewEffect()
    {
        RefreshSingleRechargeEffect(1048, arrowEffect, ref mParticleEffect_arrow, ref mUIEffect_arrow);
    }

    void RemoveEffect()
    {
        ReverEffect(1048, mParticleEffect_arrow, mUIEffect_arrow);
        mParticleEffect_arrow = null;
    }

    /// <summary>
    /// With an active anchor, it lazily gets the UIEffect and a particle, then turns the particle
    /// on and keeps it from being destroyed; with an inactive anchor, it gives the particle back to
    /// the pool and clears the caller's field through ref.
    /// </summary>
    void RefreshSingleRechargeEffect(int _effectId, Transform _effectPoint, ref ParticleCtrl _mParticleEffect, ref UIEffect _mUIEffect)
    {
        if (_effectPoint.gameObject.activeSelf)
        {
            if (_mParticleEffect == null)
            {
                if (_mUIEffect == null)
                {
                    _mUIEffect = GameUtils.GetUIEffect(_effectPoint.gameObject);
                }

                _mParticleEffect = GameUtils.ShowUIEffect(_mParticleEffect, _mUIEffect, _effectId);
            }

            // ShowUIEffect may yield null, in which case nothing is switched on.
            if (_mParticleEffect == null)
                return;

            _mParticleEffect.TurnOn = true;
            
            _mParticleEffect.destroy = false;

            _mParticleEffect.gameObject.SetActive(_effectPoint.gameObject.activeSelf);

        }
        else
        {
            ReverEffect(_effectId, _mParticleEffect, _mUIEffect);
            _mParticleEffect = null;
        }
    }

    public void ReverEffect(int _effectId, ParticleCtrl _mParticleEffect, UIEffect _mUIEffect)
    {
        if (_mParticleEffect != null)
        {
            // The particle goes back to the pool under the same effect id it was shown with, and
            // its material is cleared from the UIEffect when one exists.
            ParticleCtrlPool.Instance.RevertParticleCtrl(_effectId, _mParticleEffect);
            if (_mUIEffect != null)
                _mUIEffect.ClearMat(_mParticleEffect.gameObject);
            _mParticleEffect = null;
        }
    }
}
