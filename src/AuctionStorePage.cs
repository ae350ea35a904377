/*
 * Drives the auction-house tab of a shop: a row of sub-page buttons, a scrolling list of the
 * selected sub-page's items, and a tips panel showing the quantity and total price for the one
 * selected item. The owning window calls SetDepth and ResetStoreOpenParam, then OnRefreshStore,
 * which re-subscribes to item updates, rebuilds the button row and the list, and redraws the tips.
 * The selection lives in mNowShopItemInfo and the quantity in mNowNum. Every change to either ends
 * in RefreshPrice, which clamps mNowNum to 1..mMaxNum, so RefreshMaxBuyCount must run before it.
 * Item updates from ShopManager redraw the tips only when they concern the selected item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AuctionStorePage : MonoBehaviour
{
    public BetterScrollView mScrollView;
    public UIPanel mScrollPanel;

    /// <summary>
    /// Refilled each time the scroll view finishes building its cells, and used to refresh the
    /// selection and content of those cells.
    /// </summary>
    private List<ShopItemUI> mListShopItemUI = new List<ShopItemUI>();
    //菜单相关
    private List<PageUI> mListSubPage = new List<PageUI>();
    public Transform mTrEmpty;
	public Transform mTrTips;
    public Transform mTrItemLimit;
    public UILabel mLabItemLimitInfo;
    public UIGrid mGridSubPage;
    public GameObject mGoSubBtn;

    private ShopInfo mShopInfo;
    /// <summary>
    /// Index into mainPageList[0].pageList of the sub-page being shown.
    /// </summary>
    private int mSubPage;
    /// <summary>
    /// Item configID to preselect on the next list rebuild. 0 means none, and OnRefreshSubPage
    /// clears it after one use.
    /// </summary>
    private int mInitSelectBuyId;
    private int mInitSelectBuyCount;

    //Tips相关
    public UIInput mInput;
    public UILabel mLabPriceType;
    public UILabel mLabPrice;
    public UISprite mSprCostType;
    public Transform mTrItemShopTips;
    private ItemShopTips mItemShopTips;
    private PetCardShopTips mPetCardShopTips;
    public Transform mTrEquipShopTips;
    private EquipShopTips mEquipShopTips;

    /// <summary>
    /// When this is null, the tips area switches to its empty state.
    /// </summary>
    private ShopItemInfo mNowShopItemInfo;

    private int mNowNum;
    /// <summary>
    /// Highest quantity the +/- buttons and RefreshPrice allow. Once RefreshMaxBuyCount has run for
    /// a selected item, it is never below 1.
    /// </summary>
    private int mMaxNum;
	void Awake () 
    {
        //滚动容器相关
        mScrollView.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            // Cells are recycled, so isSelect compares by reference against whatever
            // mNowShopItemInfo holds when the cell draws, not when it was wired.
            mListShopItemUI.Clear();
            //刷新列表全部内容
            foreach (BetterScrollObject obj in _list)
            {
                ShopItemUI ui = (ShopItemUI)obj;
                ui.actionSelect = OnSelectShopItemInfo;
                ui.isSelect = delegate(ShopItemInfo _a)
                {
                    return _a == mNowShopItemInfo;
                };
                ui.isNeed = delegate(ShopItemInfo _a)
                {
                    return TaskManager.Instance.IsTaskShopItem(_a);
                };
                mListShopItemUI.Add(ui);
            }
        };
        // The template button stays hidden; the copies made in OnRefreshSubPage are switched on
        // one by one.
        mGoSubBtn.SetActive(false);
        //购买相关
        UIEventListener listener = UIEventListener.Get(mTrTips.Find("buy").gameObject);
        listener.onClick = OnClickBuy;
        mShopInfo = ShopManager.Instance.GetShopInfo(1);//拍卖行
        OnInitStoreTips();
        mSubPage = 0;
	}

    /// <summary>
    /// 设置深度层，从ShopWindow传入
    /// </summary>
    /// <param name="_depth"></param>
    public void SetDepth(int _depth)
    {
        mScrollPanel.depth = _depth;
    }

    /// <summary>
    /// 设置宝石屋打开时的参数，从ShopWindow传入
    /// </summary>
    /// <param name="_initSelectBuyId"></param>
    /// <param name="_initSelectBuyCount"></param>
    public void ResetStoreOpenParam(int _initSelectBuyId, int _initSelectBuyCount = 1)
    {
        mInitSelectBuyId = _initSelectBuyId;
        // A count of zero or below falls back to 1.
        if (_initSelectBuyCount > 0)
            mInitSelectBuyCount = _initSelectBuyCount;
        else
            mInitSelectBuyCount = 1;
        // The hundreds digit of the id picks the sub-page: for 12345, 12345 % 1000 = 345 and 345 /
        // 100 = 3.
        mSubPage = (mInitSelectBuyId % 1000) / 100;
    }

    /// <summary>
    /// 宝石屋初始化时的事件注册
    /// </summary>
    private void OnStoreRegisterEvent()
    {
        //商品更新事件
        ShopManager.Instance.actionShopItemUpdate += OnShopItemUpdate;
    }


    /// <summary>
    /// Also serves as the teardown call; Rever is applied to each cell from the last scroll build.
    /// </summary>
    public void OnStoreUnRegister()
    {
        //商品更新事件
        ShopManager.Instance.actionShopItemUpdate -= OnShopItemUpdate;
        foreach (ShopItemUI ui in mListShopItemUI)
        {
            ui.Rever();
        }
    }

    public void OnRefreshStore()
    {
        // Unsubscribing first keeps OnShopItemUpdate from being attached twice when the store is
        // refreshed repeatedly.
        OnStoreUnRegister();
        OnStoreRegisterEvent();
        OnRefreshSubPage();
        // Needed after OnRefreshSubPage, because its preselect branch does not redraw the tips
        // itself.
        RefreshTips();
    }

    /// <summary>
    /// 刷新菜单和list的内容
    /// </summary>
    private void OnRefreshSubPage()
    {
        ShopMainPage mainPage = mShopInfo.mainPageList[0];//拍卖行子页面就一个

        //子菜单
        int subCount = mainPage.pageCount;
        for (int iIndex = 0; iIndex < subCount; iIndex++)
        {
            PageUI subui = null;
            // Buttons in mListSubPage are reused by position and are only hidden, never destroyed.
            // New ones store their index as the listener parameter, which OnClickSubPageChange
            // reads back.
            if (iIndex < mListSubPage.Count)
            {
                subui = mListSubPage[iIndex];
            }
            else
            {
                //生成子菜单项按钮
                GameObject go = GameObject.Instantiate(mGoSubBtn) as GameObject;
                Utils.SetTransParent(go, mGridSubPage.transform);
                go.name = "node" + iIndex;
                UIEventListener listener = UIEventListener.Get(go);
                listener.onClick = OnClickSubPageChange;
                listener.parameter = iIndex;

                subui = new PageUI(go.transform);
                mListSubPage.Add(subui);
            }
            subui.SetActive(true);
            subui.SetInfo(mainPage.pageList[iIndex].pageName);
            subui.SetSelect(iIndex == mSubPage);
        }

        //多余的子菜单隐藏
        for (int index = subCount; index < mListSubPage.Count; index++)
        {
            mListSubPage[index].SetActive(false);
        }
        mGridSubPage.Reposition();

        //svlist
        ShopSubPage subPage = mainPage.pageList[mSubPage];

        //Scrollview    
        if (mInitSelectBuyId != 0)
        {            
            // Searches only the current sub-page. If no entry has that configID, the result is
            // null, and the empty tips state appears once OnRefreshStore calls RefreshTips.
            mNowShopItemInfo = subPage.itemList.Find(delegate(ShopItemInfo a)
            {
                return a.configID == mInitSelectBuyId;
            });
            RefreshMaxBuyCount();
            // Set after RefreshMaxBuyCount so the clamp in RefreshPrice below can trim it: a
            // requested 20 with mMaxNum 5 shows 5.
            mNowNum = mInitSelectBuyCount;
            mInitSelectBuyId = 0;//解决重复刷新问题
        }
        else
        {
            // Without a preselect, the first item of the sub-page is chosen and the quantity
            // starts at 1.
            mNowShopItemInfo = subPage.itemList[0];
            RefreshTips();
            RefreshMaxBuyCount();
            mNowNum = 1;
            mInitSelectBuyId = 0;
        }
        // Runs after mMaxNum and mNowNum are settled in both branches, so the count and price
        // shown match the new item.
        RefreshPrice();

        mScrollView.ClearData();
        mScrollView.AddItemList(subPage.itemList);
        // With a selection, the list scrolls to that item; otherwise it starts from the top.
        if (mNowShopItemInfo == null)
            mScrollView.ResetPosition();
        else
            mScrollView.MoveTo(mNowShopItemInfo);
    }

    /// <summary>
    /// 切换到子菜单时的事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnClickSubPageChange(GameObject _go)
    {    
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // Index stored on the button when OnRefreshSubPage created it. Clicking the page already
        // shown does nothing.
        int subPage = (int)listener.parameter;
        if (mSubPage != subPage)
        {
            mSubPage = subPage;
            OnRefreshSubPage();
        }
    }

    /// <summary>
    /// 商品更新时的事件
    /// </summary>
    /// <param name="_shop"></param>
    private void OnShopItemUpdate(ShopItemInfo _shop)
    {
        // Updates for other items are ignored. For the selected item, every cell is redrawn and
        // the limit is re-read, so a new leftCount takes effect.
        if (mNowShopItemInfo == _shop)
        {
           foreach(ShopItemUI ui in mListShopItemUI)
           {
               ui.RefreshUI();
           }
           RefreshMaxBuyCount();
           RefreshTips();
        }
    }

    //具体Type的奖励ITEM
    private ItemShopTips itemShopTips
    {
        get
        {
            // Created on first access under mTrItemShopTips and cached. The pet-card tips share
            // that parent.
            if (mItemShopTips == null)
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("ItemShopTips", true);
                Utils.SetTransParent(go, mTrItemShopTips);
                mItemShopTips = go.GetComponent<ItemShopTips>();
            }
            return mItemShopTips;
        }
    }

    private PetCardShopTips petCardShopTips
    {
        get
        {
            if (mPetCardShopTips == null)
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("PetCardShopTips", true);
                Utils.SetTransParent(go, mTrItemShopTips);
                mPetCardShopTips = go.GetComponent<PetCardShopTips>();
            }
            return mPetCardShopTips;
        }
    }

    /// <summary>
    /// 具体Type的奖励ITEM
    /// </summary>
    private EquipShopTips equipShopTips
    {
        get
        {
            // Equipment tips have their own parent, mTrEquipShopTips.
            if (mEquipShopTips == null)
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("EquipShopTips", true);
                Utils.SetTransParent(go, mTrEquipShopTips);
                mEquipShopTips = go.GetComponent<EquipShopTips>();
            }
            return mEquipShopTips;
        }
    }

    /// <summary>
    /// 宝石屋tips按钮初始化
    /// </summary>
    private void OnInitStoreTips()
    {
        //添加次数
        Transform trAdd = mTrTips.Find("add");
        // Both buttons also fire while held, with 0.1f timings passed to LongPressHelper. The step
        // size is chosen in OnClickAddNum and OnClickSubNum.
        LongPressHelper.Get(trAdd.gameObject, OnClickAddNum, 0.1f, 0.1f);
        //减少次数
        Transform trSub = mTrTips.Find("sub");
        LongPressHelper.Get(trSub.gameObject, OnClickSubNum, 0.1f, 0.1f);
    }

    private void OnSelectShopItemInfo(ShopItemInfo _shopiteminfo)
    {
        // Reselecting the current item keeps the chosen quantity; a new item resets it to 1.
        if (mNowShopItemInfo != _shopiteminfo)
        {
            mNowShopItemInfo = _shopiteminfo;
            mNowNum = 1;
            RefreshMaxBuyCount();
            RefreshTips();
            //刷新选中状态
            foreach (ShopItemUI ui in mListShopItemUI)
            {
                // Every cell's highlight is redrawn because isSelect reads mNowShopItemInfo.
                ui.RefreshSelect();
            }
        }
    }

    /// <summary>
    /// 刷新购买上限（是否限制购买/是否可以购买）
    /// </summary>
    private void RefreshMaxBuyCount()
    {
        if (mNowShopItemInfo != null)
        {
            //是否在购买限制内
            mMaxNum = GameUtils.GetBuyMaxNum(mNowShopItemInfo.costType, mNowShopItemInfo.costValue);
            if (mNowShopItemInfo.buyLimitType != DraviLix.ShopBuyLimitType.none)
                if (mNowShopItemInfo.leftCount < mMaxNum)
                    mMaxNum = mNowShopItemInfo.leftCount;

            if (mMaxNum <= 0)//如果买不起，强制先显示1
                mMaxNum = 1;
        }
    }

    /// <summary>
    /// 刷新宝石屋Tips界面
    /// </summary>
    private void RefreshTips()
    {
        if (mNowShopItemInfo == null)
        {
            Utils.SetActive(mTrTips, false);
            Utils.SetActive(mTrItemLimit, false);
            Utils.SetActive(mTrEmpty, true);
        }
        else
        {
            Utils.SetActive(mTrEmpty, false);
            // Equipment uses the equip tips. Everything else is cast to ItemInfo and split between
            // pet-card tips and plain item tips.
            if (mNowShopItemInfo.item.itemType == DraviLix.ItemType.equip)
            {
                Utils.SetActive(mTrItemShopTips, false);
                Utils.SetActive(mTrEquipShopTips, true);
                equipShopTips.SetEquip(mNowShopItemInfo.item);
            }
            else
            {
                Utils.SetActive(mTrEquipShopTips, false);
                Utils.SetActive(mTrItemShopTips, true);
                ItemInfo itemInfo = (ItemInfo)mNowShopItemInfo.item;
                if (itemInfo.subType == DraviLix.ItemSubType.petcard)
                {
                    petCardShopTips.SetTips(itemInfo);
                }
                else
                {
                    itemShopTips.SetItem(mNowShopItemInfo.item);
                }
                // Checks the fields, not the properties, so a tips variant never used is not
                // instantiated just to be hidden.
                if (mItemShopTips != null)
                {
                    Utils.SetActive(itemShopTips.transform, itemInfo.subType != DraviLix.ItemSubType.petcard);
                }
                if (mPetCardShopTips != null)
                {
                    Utils.SetActive(petCardShopTips.transform, itemInfo.subType == DraviLix.ItemSubType.petcard);
                }
            }
            if (mNowShopItemInfo.buyLimitType == DraviLix.ShopBuyLimitType.none)
            {
                Utils.SetActive(mTrTips, true);
                Utils.SetActive(mTrItemLimit, false);
            }
            else
            {
                Utils.SetActive(mTrItemLimit, true);
                mLabItemLimitInfo.text = mNowShopItemInfo.buyLimitStr;
                // For limited items, the buy controls show only while stock remains; with
                // leftCount 0, only the limit text is visible.
                Utils.SetActive(mTrTips, mNowShopItemInfo.leftCount > 0);
            }
            RefreshPrice();
        }
    }

    /// <summary>
    /// 刷新数量和总价
    /// </summary>
    private void RefreshPrice()
    {
        if (mNowShopItemInfo != null)
        {
            // The clamp also catches typed input: entering 0 shows 1, and entering 50 with mMaxNum
            // 12 shows 12.
            mNowNum = Mathf.Clamp(mNowNum, 1, mMaxNum);
            mInput.value = mNowNum.ToString();
            mLabPriceType.text = mNowShopItemInfo.costTypeStr;
            
            int needvalue = MyTeamInfo.Instance.GetShopCostValue(mNowShopItemInfo.costType);
            int price = mNowShopItemInfo.costValue * mNowNum;
            // N0 formats the total with group separators and no decimals.
            mLabPrice.text = price.ToString("N0");
            GameUtils.SetShopCostTypeIcon(mSprCostType, mNowShopItemInfo.costType);
        }
    }

    public void OnInputChange()
    {
        if (!string.IsNullOrEmpty(mInput.value))
        {
            // Empty input is skipped so a cleared field can be retyped; RefreshPrice then clamps
            // the parsed value.
            mNowNum = int.Parse(mInput.value);
            RefreshPrice();
        }
    }

    public void OnClickAddNum(GameObject _go)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        if (mNowNum < mMaxNum)
        {
            // Held presses step by 1 below 10 and by 10 from 10 on, e.g. 9→10→20. RefreshPrice
            // clamps any overshoot past mMaxNum.
            if (LongPressHelper.mbPress)
            {
                if (mNowNum < 10)
                {
                    mNowNum += 1;
                }
                else
                    mNowNum += 10;
            }
            else
                mNowNum++;
            RefreshPrice();
        }
    }

    public void OnClickSubNum(GameObject _go)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        if (mNowNum > 1)
        {
            // Held presses step down by 10 above 10 and by 1 otherwise, e.g. 25→15→5→4.
            if (LongPressHelper.mbPress)
            {
                if (mNowNum > 10)
                {
                    mNowNum -= 10;
                }
                else
                    mNowNum -= 1;
            }
            else
                mNowNum--;
            RefreshPrice();
        }
    }
    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="_go"></param>
    public void OnClickBuy(GameObject _go)
    {
        // 交易所购买超过上限限制
        if (mNowShopItemInfo.buyLimitType != DraviLix.ShopBuyLimitType.none)
            if(mNowNum > mNowShopItemInfo.leftCount)//购买商品超过数量上限
            {
                //提示："商品达到可购买上限"
                GameNotice.ShowNotice(181);
                return;           
            }
        //体力已满 不可购买体力药剂  
        if (MyTeamInfo.Instance.vp >= MyTeamInfo.Instance.maxVp && mNowShopItemInfo.item.itemType == DraviLix.ItemType.item &&  ((ItemInfo)mNowShopItemInfo.item).isVpItem)
        {
            //提示：已经达到体力上限                                                                               
            GameNotice.ShowNotice(12051);
            return;
        }
        // GameUtils.IsCanBuy judges the total for the cost type; only then is the request sent
        // with configID and count.
        int totalprice = mNowShopItemInfo.costValue * mNowNum;
        if (GameUtils.IsCanBuy(mNowShopItemInfo.costType, totalprice))
        {
            //发送消息
            MsgManager.Instance.SendBuyItemReq(mNowShopItemInfo.configID, mNowNum);
        }
    }

    /// <summary>
    /// Wraps one cloned sub-page button and expects children named name, select and select/name.
    /// The page name goes into both labels, so it reads the same whether or not the select overlay
    /// is shown.
    /// </summary>
    private class PageUI
    {
        private Transform mTr;
        UILabel mLabName;
        UILabel mLabSelectName;
        UISprite mSprSelect;
        public PageUI(Transform _tr)
        {
            mTr = _tr;
            mLabName = _tr.Find("name").GetComponent<UILabel>();
            mSprSelect = _tr.Find("select").GetComponent<UISprite>();
            mLabSelectName = _tr.Find("select/name").GetComponent<UILabel>();
        }

        public void SetActive(bool _bactive)
        {
            Utils.SetActive(mTr, _bactive);
        }

        public void SetInfo(string _name)
        {
            mLabName.text = _name;
            mLabSelectName.text = _name;
        }

        public void SetSelect(bool _select)
        {
            Utils.SetActive(mSprSelect, _select);
        }
    }

}
