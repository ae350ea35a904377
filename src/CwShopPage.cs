/*
 * Shop page that shows one shop's main tabs, the item list of the chosen sub page, and a detail
 * panel with quantity and price for the selected item. The owner passes the shop id and an
 * optional item id to OnSetWndParamList and then calls OnRefreshUI; OnUnRegister removes the
 * handlers that call added. OnRefreshMainPage builds the tab buttons and always goes on to
 * OnRefreshSubPage, which picks the selected item, resets the quantity and refills the scroll
 * view. mNowShopItemInfo, mNowNum and mMaxNum are shared state: RefreshMaxBuyCount sets the cap,
 * and RefreshPrice clamps the quantity to it. The tips, the quantity buttons and the team, shop
 * and bag events all go back through these methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class CwShopPage : MonoBehaviour
{

    public BetterScrollView mScrollView;

    //右边界面
    public Transform mTrEmpty;
    public Transform mTrTips;

    public UIGrid mGridMainPage;
    public GameObject mGoMainBtn;

    private int mShopID;
    /// <summary>
    /// Item config id to preselect, or 0 for none; it is used once by OnRefreshSubPage and then
    /// reset to 0.
    /// </summary>
    private int mInitSelectBuyId;

    //礼包信息
    private ShopInfo mShopInfo;

    /// <summary>
    /// Index into mShopInfo.mainPageList; mSubPage indexes that page's pageList.
    /// </summary>
    private int mMainPage;

    private int mSubPage;

    
    public Transform mTrItemLimit;
    public UILabel mLabItemLimitInfo;


    public UIInput mInput;

    public UISprite mSprPriceType;
    public UILabel mLabPrice;

    public Transform mTrAddBtn;

    public Transform mTrSubBtn;

    public Transform mTrShopTips;


    public Transform shopItemTips;
    public Transform shopEquipTips;

    public UILabel buyLab;
    #region tips
    private ItemShopTips mItemShopTips;
    private EquipShopTips mEquipShopTips;
	private PetCardShopTips mPetCardTips;
    #endregion

    //现在选中的礼包
    private ShopItemInfo mNowShopItemInfo;

    /// <summary>
    /// Purchase quantity, kept within 1..mMaxNum by RefreshPrice; mMaxNum is at least 1 once
    /// RefreshMaxBuyCount has run with a selection.
    /// </summary>
    private int mNowNum;
    private int mMaxNum;

    /// <summary>
    /// Filled by the scroll view's init callback, so it holds only the cells built for the current
    /// item list.
    /// </summary>
    private List<ShopItemUI> mListShopItemUI = new List<ShopItemUI>();
    void Awake()
    {
        // Each cell gets delegates instead of a stored state, so it asks this page for the current
        // selection and task status every time it refreshes.
        mScrollView.OnScrollInitFinish = (list) =>
             {
                 mListShopItemUI.Clear();
                 foreach (BetterScrollObject temp in list)
                 {
                     ShopItemUI sic = (ShopItemUI)temp;
                     sic.actionSelect = OnSelectShopItemInfo;
                     sic.isSelect = delegate(ShopItemInfo _a) { return _a == mNowShopItemInfo; };
                     sic.isNeed = delegate(ShopItemInfo _a) { return TaskManager.Instance.IsTaskShopItem(_a); };
                     mListShopItemUI.Add(sic);
                 }
             };
        // The button is only a template; OnRefreshMainPage clones it, and the clones are shown
        // through PageUI.SetActive.
        mGoMainBtn.SetActive(false);

        OnInitTips();
    }

    public void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a boxed int, or the cast throws.
        mShopID = (int)_params[0];
        mShopInfo = ShopManager.Instance.GetShopInfo(mShopID);
        if (_params.Count > 1)
        {
            mInitSelectBuyId = (int)_params[1];
        }
        else
        {
            mInitSelectBuyId = 0;
        }

        // The page indexes come from the decimal digits of the preselect id: for 12345, 12345 %
        // 10000 = 2345 and 2345 / 1000 = 2, so mMainPage is 2; 12345 % 1000 = 345 and 345 / 100 =
        // 3, so mSubPage is 3.
        mMainPage = mInitSelectBuyId % 10000 / 1000;
        mSubPage = mInitSelectBuyId % 1000 / 100;

        // Every call adds the handlers again, so each call needs a matching OnUnRegister.
        OnRegisterEvent();
    }

    protected void OnOperateRelatedWindow()
    {
	}

    private void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        ShopManager.Instance.actionShopItemUpdate += OnShopItemUpdate;
        LevelManager.Instance.actionStartFinder += OnStartFinder;

        BagManager.Instance.actionBagChange += OnBagChange;
    }

    public void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        ShopManager.Instance.actionShopItemUpdate -= OnShopItemUpdate;
        LevelManager.Instance.actionStartFinder -= OnStartFinder;

        BagManager.Instance.actionBagChange -= OnBagChange;

        foreach (ShopItemUI temp in mListShopItemUI)
        {
            temp.Rever();
        }
    }

    /// <summary>
    /// Only currency attributes can change how many units are affordable. The cap is recomputed
    /// here, and the quantity is clamped to it on the next RefreshPrice.
    /// </summary>
    private void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        switch (_attr)
        {
            case TeamAttribute.guild_contribution:
            case TeamAttribute.money:
            case TeamAttribute.mall_money:
            case TeamAttribute.pit_point:
                RefreshMaxBuyCount();
                break;
        }
    }


    public void OnRefreshUI()
    {
        // The main page refresh also rebuilds the sub page and sets the selection. RefreshTips
        // runs after it because the preselect path in OnRefreshSubPage does not draw the tips
        // itself.
        OnRefreshMainPage();
        RefreshTips();
    }

    private List<PageUI> mListMainPage = new List<PageUI>();
    private List<PageUI> mListSubPage = new List<PageUI>();

    /// <summary>
    /// Existing tab buttons are reused by index and new ones are cloned only for extra pages. For
    /// example, moving from a shop with 3 pages to one with 2 hides the third button instead of
    /// destroying it.
    /// </summary>
    private void OnRefreshMainPage()
    {
        for (int i = 0; i < mShopInfo.mainPageCount; i++)
        {
            PageUI temp = null;
            if (i < mListMainPage.Count)
            {
                temp = mListMainPage[i];
            }
            else
            {
                GameObject go = (GameObject)GameObject.Instantiate(mGoMainBtn);
                Utils.SetTransParent(go, mGridMainPage.transform);
                go.name = "node" + i;
                UIEventListener mainEvent = UIEventListener.Get(go);
                mainEvent.onClick = OnClickMainPageChange;
                // The page index is stored on the listener so OnClickMainPageChange can read it
                // back from the clicked object.
                mainEvent.parameter = i;
                temp = new PageUI(go.transform);

                mListMainPage.Add(temp);
            }
            temp.SetActive(true);
            temp.SetInfo(mShopInfo.mainPageList[i].pageName);
            temp.SetSelect(i == mMainPage);
        }
        for (int i = mShopInfo.mainPageCount; i < mListMainPage.Count; i++)
        {
            mListMainPage[i].SetActive(false);
        }
        mGridMainPage.Reposition();

        OnRefreshSubPage();
    }

    private void OnRefreshSubPage()
    {
        // Both indexes must be valid for this shop, including those taken from the preselect id.
        ShopMainPage shopMainPage = mShopInfo.mainPageList[mMainPage];
        ShopSubPage shopSubPage = shopMainPage.pageList[mSubPage];

        // A preselect id with no match leaves the selection null, so the empty panel shows and the
        // scroll resets to its start. Without a preselect id the sub page must have at least one
        // item.
        if (mInitSelectBuyId != 0)
        {
            mNowShopItemInfo = shopSubPage.itemList.Find(a => a.configID == mInitSelectBuyId);
        }
        else
        {
            mNowShopItemInfo = shopSubPage.itemList[0];
            RefreshTips();
        }

        RefreshMaxBuyCount();

        // The quantity is reset after the cap is computed, so RefreshPrice clamps 1 into the valid
        // range.
        mNowNum = 1;

        RefreshPrice();

        // Preselection applies only once; later tab switches select the first item.
        mInitSelectBuyId = 0;

        mScrollView.ClearData();
        mScrollView.AddItemList<ShopItemInfo>(shopSubPage.itemList);
        if (mNowShopItemInfo == null)
        {
            mScrollView.ResetPosition();
        }
        else
        {
            mScrollView.MoveTo(mNowShopItemInfo);
        }
    }

    private void OnClickMainPageChange(GameObject _go)
    {
        UIEventListener temp = _go.GetComponent<UIEventListener>();
        int index = (int)temp.parameter;
        // A click on the current tab does nothing. Switching the main tab always returns to its
        // first sub page.
        if (mMainPage != index)
        {
            mMainPage = index;
            mSubPage = 0;
            OnRefreshMainPage();
        }
    }

    private void OnClickSubPageChange(GameObject _go)
    {
        UIEventListener temp = _go.GetComponent<UIEventListener>();
        // Reads the sub-page index back from the listener parameter, in the same way as the main
        // tabs.
        int index = (int)temp.parameter;
        if (mSubPage != index)
        {
            mSubPage = index;
            OnRefreshSubPage();
        }
    }

	public void OnClickClose()
	{
        UIManager.Instance.CloseWindow<ShopWindow>();
	}

	public void OnClose()
	{
	}

    #region 商品操作

    /// <summary>
    /// Only an update to the item on show affects the cap and the tips.
    /// </summary>
    private void OnShopItemUpdate(ShopItemInfo _shop)
    {
        if (mNowShopItemInfo == _shop)
        {
            RefreshMaxBuyCount();
            RefreshTips();
        }
    }

    /// <summary>
    /// Any bag change may alter the cap and the shown price. A change to a task item closes the
    /// whole shop window.
    /// </summary>
    private void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        RefreshMaxBuyCount();
        RefreshPrice();
        if (TaskManager.Instance.IsTaskItem(_info))
        {
            OnClickClose();
        }
    }

    private void OnStartFinder(FinderInfo _info)
    {
    }
    #endregion

    #region Tips
    /// <summary>
    /// The three tips prefabs are loaded once and start hidden; RefreshTips chooses which one is
    /// shown. The pet card tips share their parent with the item tips, and the buy button is found
    /// by its child name under mTrTips.
    /// </summary>
    private void OnInitTips()
    {
        GameObject goequip = LoaderManager.Instance.GetUIPrefab("EquipShopTips");
        Utils.SetTransParent(goequip, shopEquipTips);
        mEquipShopTips = goequip.GetComponent<EquipShopTips>();
        goequip.SetActive(false);


        GameObject goitem = LoaderManager.Instance.GetUIPrefab("ItemShopTips");
        Utils.SetTransParent(goitem, shopItemTips);
        mItemShopTips = goitem.GetComponent<ItemShopTips>();
        goitem.SetActive(false);

		//petcard tips.
		GameObject gouipet = LoaderManager.Instance.GetUIPrefab ("PetCardShopTips");
		Utils.SetTransParent (gouipet, shopItemTips);
		mPetCardTips = gouipet.GetComponent<PetCardShopTips> ();

        LongPressHelper.Get(mTrAddBtn.gameObject, OnClickAddNum);
        LongPressHelper.Get(mTrSubBtn.gameObject, OnClickSubNum);

        UIEventListener buyevent = UIEventListener.Get(mTrTips.Find("buy").gameObject);
        buyevent.onClick = OnClickBuy;
    }

    #endregion

    #region 点击
    private void OnSelectShopItemInfo(ShopItemInfo _shopiteminfo)
    {
        // Reselecting the same item keeps its quantity. A new item resets the quantity to 1, and
        // every cell redraws its highlight because isSelect compares against mNowShopItemInfo.
        if (mNowShopItemInfo != _shopiteminfo)
        {
            mNowShopItemInfo = _shopiteminfo;
            mNowNum = 1;
            RefreshMaxBuyCount();
            RefreshTips();
            foreach (ShopItemUI temp in mListShopItemUI)
            {
                temp.RefreshSelect();
            }
        }
    }
    #endregion

  
    /// <summary>
    /// The cap is what the currency affords, lowered to leftCount for limited items, then raised to
    /// at least 1. Example: affordable 50, limited with leftCount 3, gives 3; leftCount 0 gives 0,
    /// then 1. With no selection the previous cap is kept.
    /// </summary>
    void RefreshMaxBuyCount()
    {
        if (mNowShopItemInfo != null)
        {
            mMaxNum = GameUtils.GetBuyMaxNum(mNowShopItemInfo.costType, mNowShopItemInfo.costValue);
            if (mNowShopItemInfo.buyLimitType != ShopBuyLimitType.none && mNowShopItemInfo.leftCount < mMaxNum)
            {
                mMaxNum = mNowShopItemInfo.leftCount;
            }
            if (mMaxNum <= 0)
            {
                mMaxNum = 1;
            }
        }
    }
    void RefreshTips()
    {
        // With no selection, the empty placeholder replaces the whole detail panel.
        if (mNowShopItemInfo == null)
        {
            Utils.SetActive(mTrTips, false);
            Utils.SetActive(mTrEmpty, true);
        }
        else
        {
            Utils.SetActive(mTrTips, true);
            Utils.SetActive(mTrEmpty, false);
            if (mNowShopItemInfo.item.itemType == ItemType.equip)
            {
                Utils.SetActive(mItemShopTips.transform, false);
                Utils.SetActive(mPetCardTips.transform, false);
                Utils.SetActive(mEquipShopTips.transform, true);
                mEquipShopTips.SetEquip(mNowShopItemInfo.item);
            }
            else
            {
                Utils.SetActive(mEquipShopTips.transform, false);
                // Any item that is not equipment is treated as an ItemInfo; the pet card subtype
                // gets its own tips panel.
                ItemInfo item = (ItemInfo)mNowShopItemInfo.item;
				if (item.subType == ItemSubType.petcard) {
					mPetCardTips.SetTips (item);
                }
                else
                {
                    mItemShopTips.SetItem(mNowShopItemInfo.item);
                }
				Utils.SetActive(mItemShopTips.transform, item.subType != ItemSubType.petcard);
				Utils.SetActive(mPetCardTips.transform, item.subType == ItemSubType.petcard);
            }
            // The limit row and its text show only for items that have a purchase limit.
            if (mNowShopItemInfo.buyLimitType == ShopBuyLimitType.none)
            {
                Utils.SetActive(mTrItemLimit, false);
            }
            else
            {
                Utils.SetActive(mTrItemLimit, true);
               mLabItemLimitInfo.text =  mNowShopItemInfo.buyLimitStr;
            }
            RefreshPrice();
        }
    }

    void RefreshPrice()
    {
        if (mNowShopItemInfo != null)
        {
            // Clamping here keeps every caller's quantity within 1..mMaxNum before it is shown.
            mNowNum = Mathf.Clamp(mNowNum, 1, mMaxNum);
            // When the team is below the item's required level, the buy label shows the level text
            // instead of the normal label.
            if (mNowShopItemInfo.item.needLevel > MyTeamInfo.Instance.level)
            {
                buyLab.text = LanguageManager.Instance.GetLanguage(9283,GameUtils.GetLevelUpShowLevel(mNowShopItemInfo.item.needLevel));
            }
            else
            {
                buyLab.text = LanguageManager.Instance.GetLanguage(2294);
            }
            
            mInput.value = mNowNum.ToString();
            GameUtils.SetShopCostTypeIcon(mSprPriceType, mNowShopItemInfo.costType);
            int havePirce = MyTeamInfo.Instance.GetShopCostValue(mNowShopItemInfo.costType);
            // The total is the unit cost times the quantity. For example, 250 × 4 = 1000, which
            // the N0 format shows with group separators, such as "1,000".
            int needPrice = mNowShopItemInfo.costValue * mNowNum;

                mLabPrice.text = needPrice.ToString("N0");
        }
    }

    public void OnInputChange()
    {

        // An empty field is ignored, so the user can clear it while typing. RefreshPrice then
        // writes the clamped number back into the field.
        if (!string.IsNullOrEmpty(mInput.value))
        {
            int num = int.Parse(mInput.value);
            mNowNum = Mathf.Clamp(num, 1, mMaxNum);
            RefreshPrice();
        }
    }

    public void OnClickAddNum(GameObject _go)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        if (mNowNum < mMaxNum)
        {
            // Under a long press, steps of 1 are used until 10 and steps of 10 after that. For
            // example, 9 becomes 10 and then 20; an overshoot such as 25 with a cap of 20 is
            // clamped to 20 by RefreshPrice.
            if (LongPressHelper.mbPress)
            {
                if (mNowNum < 10)
                {
                    mNowNum++;
                }
                else
                {
                    mNowNum += 10;
                }
            }
            else
            {
                mNowNum++;
            }
        }
        RefreshPrice();
    }

    public void OnClickSubNum(GameObject _go)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        
        if (mNowNum > 1)
        {
            // Under a long press, steps of 10 are taken only above 10. For example, 15 becomes 5,
            // but 10 becomes 9, so the count never drops below 1.
            if (LongPressHelper.mbPress)
            {
                if (mNowNum > 10)
                {
                    mNowNum -= 10;
                }
                else
                {
                    mNowNum--;
                }
            }
            else
            {
                mNowNum--;
            }
        }
        RefreshPrice();
    }

    public void OnClickBuy(GameObject go)
    {
        // The checks run in order: the forever limit is tested first so it gets its own notice,
        // then any other limit, then the level. Only after these checks is the total cost passed
        // to IsCanBuy before the request is sent.
        if (mNowShopItemInfo.buyLimitType == ShopBuyLimitType.forever && mNowNum > mNowShopItemInfo.leftCount)
        {
            GameNotice.ShowNotice(795);
        }
            else if (mNowShopItemInfo.buyLimitType != ShopBuyLimitType.none && mNowNum > mNowShopItemInfo.leftCount)
        {
            GameNotice.ShowNotice(63);
        }
        else if (mNowShopItemInfo.item.needLevel > MyTeamInfo.Instance.level)
        {
            GameNotice.ShowNotice(583);
        }
        else
        {
            // For example, a unit cost of 250 and a quantity of 4 checks a total of 1000.
            int allCost = mNowShopItemInfo.costValue * mNowNum;
            if (GameUtils.IsCanBuy(mNowShopItemInfo.costType, allCost))
            {
                MsgManager.Instance.SendBuyItemReq(mNowShopItemInfo.configID, mNowNum);
            }
        }
    }

    /// <summary>
    /// Wraps one tab button that has a "nochoose" child and a "select" child, each with its own
    /// name label. SetSelect shows exactly one of the two.
    /// </summary>
    private class PageUI
    {
        private Transform mTr;
        private Transform mSelect;
        private UILabel mLabNcName;

        private Transform mNochoose;
        private UILabel mLabName;
        private UISprite mSprSelect;
        public PageUI(Transform _tr)
        {
            mTr = _tr;
            mNochoose = _tr.Find("nochoose");
            mLabNcName = mNochoose.Find("name").GetComponent<UILabel>();

            mSelect = _tr.Find("select");
            mLabName = mSelect.Find("name").GetComponent<UILabel>();
            mSprSelect = mSelect.GetComponent<UISprite>();
        }

        public void SetActive(bool _bactive)
        {
            Utils.SetActive(mTr, _bactive);
        }
        public void SetInfo(string _name)
        {
            mLabNcName.text = _name;
            mLabName.text = _name;
        }
        public void SetSelect(bool _select)
        {
            Utils.SetActive(mSelect, _select);
            Utils.SetActive(mNochoose, !_select);
        }

    }
}
