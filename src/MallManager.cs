/*
 * Keeps the client-side state of the player market and tells UI code when it changes. It holds the
 * main pages and searchable sub-pages built from config, a fixed set of the player's own sale
 * slots, the items on the current query page, pet stall prices, and records of other players'
 * stall partners keyed by id. Server replies arrive through the On*, Set* and Update* methods,
 * which refresh these lists and then raise the matching public Action fields, while
 * QueryMallPageInfo sends page queries out through NetworkManager. Init must run first, since it
 * sets Instance and fills the lists. Page queries and pet stall queries write into the same
 * current-item list, so the reply that arrives last decides what GetCurrentItemInfoList and
 * FinCurrentItemInfo return.
 */
using System;
using System.Collections.Generic;
using DraviLix;

//商城管理器
public class MallManager : IGameData
{
    /// <summary>
    /// Set only by Init, so it stays null until Init runs; haveReSellItem reads the slots through
    /// it rather than through this.
    /// </summary>
    public static MallManager Instance;
    /// <summary>
    /// Raised after SetMallSaleList rewrites every slot. Every event here is null-checked before it
    /// is invoked, so having no subscriber is fine; because these are public fields, assigning with
    /// = instead of += replaces any earlier handler.
    /// </summary>
    public Action actionMallSaleRefresh;
    /// <summary>
    /// Raised by UpdateMallSale with modify or add, and by OnGetMallItem with delete.
    /// </summary>
    public Action<MallSellInfo, MallSaleOpType> actionMallSaleUpdate;
    /// <summary>
    /// Arguments are the page id, the page index, show or buy (chosen from the ack's show flag) and
    /// the live current-item list.
    /// </summary>
    public Action<int, int, MallWndPage, List<MallItemInfo>> actionMallItemInfoListUpdate;
    /// <summary>
    /// Carries the page id, the compared price and a fresh list that is not stored in this manager.
    /// </summary>
    public Action<int, int, List<MallItemInfo>> actionMallCompareUpdate;
    public Action<MallBuyType> actionMallBuyResult;
    public Action actionMallSelfRefreshUpdate;
    /// <summary>
    /// Raised by OnUpdateMallItemInfo, which OnBuyMallSuccess also calls.
    /// </summary>
    public Action<MallItemInfo> actionMallItemInfoUpdate;
    //查询指定装备 卖出物品
    public Action<TipsQueryType, MallItemInfo> actionBuyItemTipsUpdate;
    /// <summary>
    /// Same as the buy-side event, but raised for the player's own sale slots.
    /// </summary>
    public Action<TipsQueryType, MallSellInfo> actionSellItemTipsUpdate;
    public Action<List<MallItemInfo>, List<MallItemInfo>> actionMallHistotyUpdate;
    /// <summary>
    /// The flag is true when a stall enters and false when it leaves.
    /// </summary>
    public Action<StallPartnerInfo, bool> actionStallPartnerChange;
    public Action<TeamInfo, List<MallItemInfo>, long> actionUpdatePetStallQuery;

    /// <summary>
    /// add means new data went into a free slot, modify means an existing listing changed, delete
    /// means a listing was taken back.
    /// </summary>
    public enum MallSaleOpType
    {
        add = 0,
        modify,
        delete
    }

    /// <summary>
    /// Public and not readonly, so changing it alters the page count computed on the next query
    /// ack.
    /// </summary>
    public static int maxMallNum = 8; //每页最大商品数

    /// <summary>
    /// Index 0 is always the home-mall entry that Init adds before the config pages.
    /// </summary>
    private List<MallMainPageInfo> mListMallMainPageInfo = new List<MallMainPageInfo>();
    /// <summary>
    /// Slot count comes from GameParamData.mallSellCount. Each read of mallSellInfoList re-sorts
    /// this list in place, so slot order by position is not stable between calls.
    /// </summary>
    private List<MallSellInfo> mListSellInfo = new List<MallSellInfo>();
    /// <summary>
    /// Flattened sub-page search entries taken from every config page; the home-mall entry adds
    /// none.
    /// </summary>
    private List<MallSearchInfo> mListMallSearchInfo = new List<MallSearchInfo>();
    private List<PetStallInfo> mListPetStallInfo = new List<PetStallInfo>();
    /// <summary>
    /// Replaced by both OnMallPageInfoUpdate and UpdatePetStallQuery.
    /// </summary>
    private List<MallItemInfo> mMallItemInfoList = new List<MallItemInfo>();
    /// <summary>
    /// Recorded when a query is sent, not when its reply arrives.
    /// </summary>
    public int mallPageID;
    public int mallPageSubType;
    /// <summary>
    /// Is 0 until the first page ack arrives and at least 1 after it.
    /// </summary>
    private int mSumPageCount;
    /// <summary>
    /// Created lazily by myStallPartnerInfo or AddMyPetStall, whichever runs first.
    /// </summary>
    private StallPartnerInfo mMyStallPartnerInfo;
    /// <summary>
    /// Other players' stalls keyed by id; only ClearPetMall empties it, and Clear leaves it
    /// untouched.
    /// </summary>
    private Dictionary<long, StallPartnerInfo> mDicStallPartnerInfo = new Dictionary<long, StallPartnerInfo>();

    /// <summary>
    /// Appends to the lists without clearing them, so a second call without Clear in between
    /// duplicates every entry.
    /// </summary>
    public void Init()
    {
        Instance = this;
        List<MallMainPageData> _list = LoaderManager.Instance.GetAllConfigData<MallMainPageData>();
        // The home entry is added without collecting search info from it, so search never returns
        // home-mall sub-pages.
        mListMallMainPageInfo.Add(new MallMainPageInfo(0));//家园商城只有一级菜单
        foreach(MallMainPageData _data in _list)
        {
            MallMainPageInfo mmp = new MallMainPageInfo(_data.id);
            mListMallMainPageInfo.Add(mmp);
            mListMallSearchInfo.AddRange(mmp.GetMallSearchInfoList());
        }

        //出售栏
        for (int i = 0; i < GameParamData.Instance.mallSellCount; i++)
        {
            // Slot indexes start at 1, and the sort uses them as its final tie-breaker.
            MallSellInfo _si = new MallSellInfo(i+1);
            mListSellInfo.Add(_si);
        }

        //宠物摊位价格
        List<PetStallData> _pl = LoaderManager.Instance.GetAllConfigData<PetStallData>();
        foreach (PetStallData psd in _pl)
        {
            mListPetStallInfo.Add(PetStallInfo.NewPetStallInfo(psd));
        }
        
    }

    /// <summary>
    /// Sale slots, main pages, search info and pet stall prices are cleared, but stall partners
    /// are kept, so calling Init again rebuilds the cleared lists.
    /// </summary>
    public void Clear()
    {
        // The current-item list, the page count and the player's own stall record also survive
        // this call.
        mListMallMainPageInfo.Clear();
        mListSellInfo.Clear();
        mListMallSearchInfo.Clear();
        mListPetStallInfo.Clear();
    }
	
	/// <summary>
	/// Returns true when any sale slot holds an item whose quality is at least the quality of
	/// PetStallData config 1. Reading mallSellInfoList re-sorts the slots as a side effect.
	/// </summary>
	public bool canPetStall()
	{	
		PetStallData _obj = LoaderManager.Instance.GetConfigData<PetStallData>(1);
        List<MallSellInfo> _list = mallSellInfoList;
		foreach (MallSellInfo it in _list)
		{
			if (it.sellItemInfo != null && it.sellItemInfo.quality >= _obj.quality)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// 获得商城主页数组
    /// </summary>
    /// <returns></returns>
    public List<MallMainPageInfo> mainPageInfoList
    {
        get { return mListMallMainPageInfo; }
    }

    /// <summary>
    /// 获得所有的出售栏位数据
    /// </summary>
    public List<MallSellInfo> mallSellInfoList
    {
        // Sorts the shared list in place on every read and returns that same list, not a copy.
        get
        {
            // Ordering keys, from first to last: occupied before empty, collectable (isGet) first,
            // expired (isOverTime) first, shown first, smaller leftTime, smaller showTime, then
            // index. For example, two occupied shown slots with leftTime 30 and 90 come out with
            // the 30 one first. List.Sort is unstable, but the index tie-breaker gives a fixed
            // order as long as indexes are distinct.
            mListSellInfo.Sort(delegate(MallSellInfo a, MallSellInfo b)
            {
                // Empty maps to 1 and compares ascending, which moves empty slots to the end.
                var _a = a.isEmpty ? 1 : 0;
                int _b = b.isEmpty ? 1 : 0;
                if (_a != _b)
                {
                    return _a.CompareTo(_b);
                }
                int _c = a.isGet ? 1 : 0;
                int _d = b.isGet ? 1 : 0;
                if (_c != _d)
                {
                    // The arguments are swapped, so true sorts before false; the next two keys do
                    // the same.
                    return _d.CompareTo(_c);
                }
                int _e = a.isOverTime ? 1 : 0;
                int _f = b.isOverTime ? 1 : 0;
                if (_e != _f)
                {
                    return _f.CompareTo(_e);
                }
                int _g = a.isShow ? 1 : 0;
                int _h = b.isShow ? 1 : 0;
                if (_g != _h)
                {
                    return _h.CompareTo(_g);
                }
                int _k = a.leftTime;
                int _l = b.leftTime;
                if (_k != _l)
                {
                    return _k.CompareTo(_l);
                }
                int _m = a.showTime;
                int _n = b.showTime;
                if (_m != _n)
                {
                    return _m.CompareTo(_n);
                }
                return a.index.CompareTo(b.index);
            });


            return mListSellInfo;
        }
    }

    /// <summary>
    /// 已上架物品的数量
    /// </summary>
    /// <returns></returns>
    public int GetSellCount()
    {
        // Counts occupied slots without sorting the list.
        int _count = 0;
        foreach (var _info in mListSellInfo)
        {
            if (!_info.isEmpty)
            {
                _count++;
            }
        }
        return _count;
    }

    /// <summary>
    /// 根据唯一ID获得摊位信息
    /// </summary>
    /// <param name="_mallid"></param>
    /// <returns></returns>
    public MallSellInfo FindMallSellInfo(long _mallid)
    {
        // Returns the first slot with this mallid, or null. UpdateMallSale calls it with 0 to pick
        // a slot to fill.
        return mListSellInfo.Find(delegate(MallSellInfo a) { return (a.mallid == _mallid); });
    }

    /// <summary>
    /// 根据索引ID获得摊位物品信息
    /// </summary>
    /// <param name="_itemtype"></param>
    /// <param name="_id"></param>
    /// <returns></returns>
    public MallSellInfo FindMallSellInfoByID(ItemType _itemtype, long _id)
    {
        // The isEmpty test runs first, so sellItemInfo is never read on an empty slot.
        return mListSellInfo.Find(delegate(MallSellInfo a) { return ((!a.isEmpty) && a.sellItemInfo.itemType == _itemtype && a.sellItemInfo.id == _id); });
    }

    /// <summary>
    /// 根据物品信息查找当前已经上架的物品信息
    /// </summary>
    /// <param name="_info"></param>
    /// <returns></returns>
    public MallSellInfo FindMallSellInfoByItemInfo(BagObjectInfo _info)
    {
        return mListSellInfo.Find(delegate(MallSellInfo a) { return (a.sellItemInfo == _info); });
    }

    /// <summary>
    /// 收到所有自己的摊位数据
    /// </summary>
    /// <param name="_list"></param>
    public void SetMallSaleList(List<SeverMallSaleData> _list)
    {
        // Sorts the caller's list in place, latest overtime first. Entry i then goes into slot i
        // in the slots' current order; extra slots are emptied with null and extra entries are
        // dropped. For example, with 8 slots and 3 entries, three slots are filled and five are
        // cleared.
        _list.Sort(
            delegate(SeverMallSaleData a, SeverMallSaleData b)
            {
                return b.overtime.CompareTo(a.overtime);
            });

        for (int i = 0; i < mListSellInfo.Count;i++ )
        {
            mListSellInfo[i].UpdateInfo(i < _list.Count ? _list[i] : null);
        }

        if (actionMallSaleRefresh != null)
        {
            actionMallSaleRefresh.Invoke();
        }
    }

    /// <summary>
    /// 收到某个自己摊位数据的更新信息
    /// </summary>
    /// <param name="_data"></param>
    public void UpdateMallSale(SeverMallSaleData _data)
    {
        // A known mallid updates its slot and reports modify. An unknown one takes the first slot
        // whose mallid is 0 and reports add. If no such slot exists, the data is dropped silently
        // with no event.
        MallSellInfo _findinfo = FindMallSellInfo(_data.mallid);
        if (_findinfo != null)
        {//原已经在摊位上，有更新使用

            //刷新摊位数据
            _findinfo.UpdateInfo(_data);

            if (actionMallSaleUpdate != null)
            {
                actionMallSaleUpdate.Invoke(_findinfo, MallSaleOpType.modify);
            }
        }
        else
        {//原数据不在摊位上，找空位摆入
            _findinfo = FindMallSellInfo(0);
            if (_findinfo != null)
            {//刷新摊位数据
                _findinfo.UpdateInfo(_data);

                if (actionMallSaleUpdate != null)
                {
                    actionMallSaleUpdate.Invoke(_findinfo, MallSaleOpType.add);
                }
            }
        }
    }

    /// <summary>
    /// 当前商城查询走了多少页
    /// </summary>
    public int sumPage
    {
        get { return mSumPageCount; }
    }

    /// <summary>
    /// 按页查询
    /// </summary>
    /// <param name="_mallPageID"></param>
    /// <param name="_mallPageSubType"></param>
    /// <param name="_pageIndex"></param>
    /// <param name="_sorttype"></param>
    /// <param name="_research"></param>
    /// <param name="_isshow">是否显示在桌摊上</param>
    public void QueryMallPageInfo(int _mallPageID, int _mallPageSubType, long _pageIndex, MallPriceSortType _sorttype, bool _research,bool _isshow)
    {
        // The page id and sub-type are kept here because the reply is handled later in
        // OnMallPageInfoUpdate. Booleans are sent as 1 or 0.
        mallPageID = _mallPageID;
        mallPageSubType = _mallPageSubType;
        MallQueryReq req = new MallQueryReq();
        req.mallPageID = _mallPageID;
        req.mallPageSubType = _mallPageSubType;
        req.pageIndex = _pageIndex;
        req.sortType = (int)_sorttype;
        req.research = _research ? 1 : 0;
        req.show = _isshow ? 1 : 0;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    /**
     * 获得当前页面的物品信息 
     * return List<MallItemInfo>
     * */
    public List<MallItemInfo> GetCurrentItemInfoList()
    {
        // Returns the live list, which later acks clear and refill, so callers that keep it will
        // see its contents change.
        return mMallItemInfoList;
    }

    /**
     * 获得一个子页信息
     * */
    public MallMainPageInfo FindMallMainPageData(int _mallpage)
    {
        // The main page is the sub-page id divided by 100 with integer division; for example, 1203
        // gives 12, and any id from 0 to 99 gives the home entry 0.
        int mainPageID = _mallpage / 100;
        return mListMallMainPageInfo.Find(delegate(MallMainPageInfo a) { return a.mainPageID == mainPageID; });
    }

    /**
     * 获得当前商品信息 
     * return MallItemInfo
     * */
    public MallItemInfo FinCurrentItemInfo(long _maillid)
    {
        // Searches only the current page, or the pet stall results if they arrived last. Returns
        // null when nothing matches.
        return mMallItemInfoList.Find(delegate(MallItemInfo a) { return a.mallid == _maillid; });
    }

    public void OnUpdateMallItemInfo(ServerMallItemData _data)
    {
        // Updates for items that are not on the current list are ignored and raise no event.
        MallItemInfo _info = FinCurrentItemInfo(_data.mallid);
        if (_info != null)
        {
            _info.UpdateInfo(_data);
            //抛出物品数据更新消息
            if (actionMallItemInfoUpdate != null)
            {
                actionMallItemInfoUpdate.Invoke(_info);
            }
        }
    }

    /**
     * 收到所有当前商城数据的查询结果 
     * return List<MallItemInfo>
     * */
    public void OnMallPageInfoUpdate(MallQueryAck _msg)
    {
        // Rebuilds the current list from the ack, creating a new MallItemInfo for each entry
        // instead of reusing the old ones.
        mMallItemInfoList.Clear();
        List<ServerMallItemData> _slist = _msg.GetServerMallItemDataList();
        foreach (ServerMallItemData _msd in _slist)
        {
            MallItemInfo _mif = new MallItemInfo(_msd.mallid);
            _mif.UpdateInfo(_msd);
            mMallItemInfoList.Add(_mif);
        }
        // Ceiling division: a sumCount of 17 with 8 per page gives 2 plus 1, so 3 pages. A
        // sumCount of 0 gives 0, which is then raised to 1.
        mSumPageCount = _msg.sumCount / maxMallNum;
        if (_msg.sumCount % maxMallNum != 0)
        {
            mSumPageCount += 1;
        }

        if (mSumPageCount <= 0)
        {
            mSumPageCount = 1;
        }

        //抛出当前商城数据更新消息
        if (actionMallItemInfoListUpdate != null)
        {
            actionMallItemInfoListUpdate.Invoke(_msg.pageID, _msg.pageIndex, _msg.show > 0 ? MallWndPage.show :MallWndPage.buy ,mMallItemInfoList);
        }
    }

    /**
     * 收到当前查询比较的物品列表
     * */
    public void OnMallCompareUpdate(MallSameAck _msg)
    {
        // Builds its own list and leaves the current page list unchanged.
        List<ServerMallItemData> _slist = _msg.GetServerMallItemDataList();
        List<MallItemInfo> _milist = new List<MallItemInfo>();
        foreach (ServerMallItemData _msd in _slist)
        {
            MallItemInfo _mif = new MallItemInfo(_msd.mallid);
            _mif.UpdateInfo(_msd);
            _milist.Add(_mif);
        }

        //抛出数据更新消息
        if (actionMallCompareUpdate != null)
        {
            actionMallCompareUpdate.Invoke(_msg.pageID, _msg.price,_milist);
        }
    }

    /// <summary>
    /// 收到购买请求成功的请求
    /// </summary>
    /// <param name="_buyresult"></param>
    public void OnBuyMallSuccess(MallBuyType _buyresult, ServerMallItemData _data)
    {
        // The item is updated before the result event fires, so handlers see the refreshed data.
        if (_data != null)
        {
            OnUpdateMallItemInfo(_data);
        }
        if (actionMallBuyResult != null)
        {
            actionMallBuyResult.Invoke(_buyresult);
        }
    }

    /// <summary>
    /// 收到取回摊位物品的消息
    /// </summary>
    /// <param name="_mailid"></param>
    public void OnGetMallItem(long _mailid)
    {
        // UpdateInfo(null) empties the slot. An unknown id is ignored and raises no event.
        MallSellInfo _info = FindMallSellInfo(_mailid);
        if (_info != null)
        {
            _info.UpdateInfo(null);
            //抛出数据删除消息
            if (actionMallSaleUpdate != null)
            {
                actionMallSaleUpdate.Invoke(_info, MallSaleOpType.delete);
            }
        }
    }

    /// <summary>
    /// 收到自己查看别人的摊位刷新的消息
    /// </summary>
    public void OnMallSelfRefreshUpdate()
    {
        if (actionMallSelfRefreshUpdate != null)
        {
            actionMallSelfRefreshUpdate.Invoke();
        }
    }

    /// <summary>
    /// 根据关键字查询一个匹配的商城子页列表
    /// </summary>
    /// <param name="_key"></param>
    /// <returns></returns>
    public List<MallSearchInfo> FindMallSearchInfoByKey(string _key)
    {
        // Uses case-sensitive ordinal substring matching. Entries with a null or empty subName
        // never match, an empty key matches every other entry, and a null key throws as soon as a
        // non-empty subName is checked.
        return mListMallSearchInfo.FindAll(delegate(MallSearchInfo a)
        {
            if (!string.IsNullOrEmpty(a.subName) && a.subName.Contains(_key))
            {
                return true;
            }
            return false;
        });
    }

    /// <summary>
    /// 收到查询到的装备消息 购买
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_mallid"></param>
    /// <param name="_se"></param>
    public void OnMallBuyEquipTipsUpdate(TipsQueryType _type, long _mallid, ServerEquip _se)
    {
        // Acts only when the item is on the current list and holds an EquipInfo; otherwise it does
        // nothing and raises no event.
        MallItemInfo _info = FinCurrentItemInfo(_mallid);
        if (_info != null && _info.sellItemInfo != null && _info.sellItemInfo is EquipInfo)
        {
            ((EquipInfo)_info.sellItemInfo).UpdateEquip(_se, null);
            if (actionBuyItemTipsUpdate != null)
            {
                actionBuyItemTipsUpdate.Invoke(_type, _info);
            }
        }
    }

    /// <summary>
    /// 收到查询到的伙伴消息 购买
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_mallid"></param>
    /// <param name="_pet"></param>
    public void OnMallBuyPartnerTipsUpdate(TipsQueryType _type, long _mallid, ServerPet _pet)
    {
        // Same as the equipment version, but it requires a BagPartnerInfo and refreshes its
        // partner data.
        MallItemInfo _info = FinCurrentItemInfo(_mallid);
        if (_info != null && _info.sellItemInfo != null && _info.sellItemInfo is BagPartnerInfo)
        {
            ((BagPartnerInfo)_info.sellItemInfo).partnerInfo.UpdatePartnerInfo(_pet);
            if (actionBuyItemTipsUpdate != null)
            {
                actionBuyItemTipsUpdate.Invoke(_type, _info);
            }
        }
    }

    /// <summary>
    /// 收到查询到的装备消息 出售
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_mallid"></param>
    /// <param name="_se"></param>
    public void OnMallSellEquipTipsUpdate(TipsQueryType _type, long _mallid, ServerEquip _se)
    {
        // Looks up the player's own sale slot by mallid instead of the current page list.
        MallSellInfo _info = FindMallSellInfo(_mallid);
        if (_info != null && _info.sellItemInfo != null && _info.sellItemInfo is EquipInfo)
        {
            ((EquipInfo)_info.sellItemInfo).UpdateEquip(_se, null);
            if (actionSellItemTipsUpdate != null)
            {
                actionSellItemTipsUpdate.Invoke(_type, _info);
            }
        }
    }

    /// <summary>
    /// 收到查询到的伙伴消息 出售
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_mallid"></param>
    /// <param name="_pet"></param>
    public void OnMallSellPartnerTipsUpdate(TipsQueryType _type, long _mallid, ServerPet _pet)
    {
        // Partner version of the sale-slot lookup, with the same BagPartnerInfo guard.
        MallSellInfo _info = FindMallSellInfo(_mallid);
        if (_info != null && _info.sellItemInfo != null && _info.sellItemInfo is BagPartnerInfo)
        {
            ((BagPartnerInfo)_info.sellItemInfo).partnerInfo.UpdatePartnerInfo(_pet);
            if (actionSellItemTipsUpdate != null)
            {
                actionSellItemTipsUpdate.Invoke(_type, _info);
            }
        }
    }

    /// <summary>
    /// Passes both lists straight to the subscriber without storing them.
    /// </summary>
    public void OnUpdateMallHistory(List<MallItemInfo> _selllist, List<MallItemInfo> _buylist)
    {
        if (actionMallHistotyUpdate != null)
        {
            actionMallHistotyUpdate.Invoke(_selllist, _buylist);
        }
    }

    public List<PetStallInfo> petStallInfoList
    {
        get { return mListPetStallInfo; }
    }

    /// <summary>
    /// 根据配置ID获取价格数据
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public PetStallInfo GetPetStallInfo(int _configid)
    {
        // Returns the first price entry with this config id, or null.
        return mListPetStallInfo.Find(delegate(PetStallInfo a) { return a.configID == _configid; });
    }

	//查看是否有可收银的位置
	public bool haveCanGetMoney()
	{
		// Each loop step reads mallSellInfoList, which re-sorts the slots on every access, but the
		// result is simply whether any slot has isGet set.
		for (int i=0;i<mallSellInfoList.Count;i++)
		{
			if(mallSellInfoList[i].isGet)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// 查看上架窗口中是否还有物品可以放入空挡
    /// </summary>
    /// <param name="_type"></param>
    public bool haveCanSellItem(MallSellWindow.MallSellPage _type, bool ShowNotices = false)
    {
        // The partner page depends only on haveCanSellPet, which runs twice when notices are
        // shown.
        if (_type == MallSellWindow.MallSellPage.partner)
        {
            if (ShowNotices && !haveCanSellPet())
            {
                GameNotice.ShowNotice(507, null, null, null, new object[0]);//没有英灵物品可以上架
            }
            return haveCanSellPet();
        }
        else
        {
            BagManager _bm = BagManager.Instance;
            // Every other page scans the bag's market list for entries locked as canSell.
            List<BagObjectInfo> _list = _bm.GetMallInfoList();
            foreach (BagObjectInfo _info in _list)
            {
                if (_info.LockType == ItemLockType.canSell)
                {
                    switch (_type)
                    {
                        case MallSellWindow.MallSellPage.item:
                            // The cast to ItemInfo happens only after itemType is confirmed as
                            // item. Pet cards are excluded here and belong to the card page.
                            if (_info.itemType == ItemType.item && ((ItemInfo)_info).subType != DraviLix.ItemSubType.petcard)
                            {
                                return true;
                            }
                            break;
                        case MallSellWindow.MallSellPage.equip:
                            if (_info.itemType == ItemType.equip)
                            {
                                return true;
                            }
                            break;
                        case MallSellWindow.MallSellPage.card:
                            if (_info.itemType == ItemType.item && ((ItemInfo)_info).subType == DraviLix.ItemSubType.petcard)
                            {
                                return true;
                            }
                            break;
                    }
                }
            }
            // Reached only when nothing matched, so each page shows its own "nothing to sell"
            // notice id.
            if (ShowNotices)
            {
                switch (_type)
                {
                    case MallSellWindow.MallSellPage.partner:
                        {
                            GameNotice.ShowNotice(507, null, null, null, new object[0]);
                            break;
                        }
                    case MallSellWindow.MallSellPage.card:
                        {
                            GameNotice.ShowNotice(611, null, null, null, new object[0]);
                            break;
                        }
                    case MallSellWindow.MallSellPage.equip:
                        {
                            GameNotice.ShowNotice(610, null, null, null, new object[0]);
                            break;
                        }
                    case MallSellWindow.MallSellPage.item:
                        {
                            GameNotice.ShowNotice(506, null, null, null, new object[0]);
                            break;
                        }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 查看已上架的物品中可否重新上架
    /// </summary>
    /// <param name="_type"></param>
    public bool haveReSellItem(MallSellWindow.MallSellPage _type)
    {
        // Reading mallSellInfoList re-sorts the slots. Item and card are told apart by the petcard
        // sub-type, just as in haveCanSellItem.
        List<MallSellInfo> _list = MallManager.Instance.mallSellInfoList;
        switch (_type)
        {
            case MallSellWindow.MallSellPage.item:
                return _list.Find(
                       delegate(MallSellInfo a) 
                       {
                           return ((a.sellItemInfo != null) && 
                               (a.sellItemInfo.itemType == ItemType.item) &&
                               !(((ItemInfo)a.sellItemInfo).subType == DraviLix.ItemSubType.petcard));
                       }) != null;
            case MallSellWindow.MallSellPage.card:
                return _list.Find(
                       delegate(MallSellInfo a)
                       {
                           return ((a.sellItemInfo != null) &&
                               (a.sellItemInfo.itemType == ItemType.item) &&
                               (((ItemInfo)a.sellItemInfo).subType == DraviLix.ItemSubType.petcard));
                       }) != null;
            case MallSellWindow.MallSellPage.equip:
                return _list.Find(delegate(MallSellInfo a) { return (a.sellItemInfo != null && a.sellItemInfo.itemType == ItemType.equip); }) != null;
            case MallSellWindow.MallSellPage.partner:
                return _list.Find(delegate(MallSellInfo a) { return (a.sellItemInfo != null && a.sellItemInfo.itemType == ItemType.partner); }) != null;
        }
        return false;
    }

    public bool haveCanSellPet()
    {
        // A pet can be listed only if it is not the master partner, is in the free combat state,
        // is not already a stall partner, is rare and has isSellGrowth set; it must also be locked
        // as canSell.
        var list = MyTeamInfo.Instance.GetPartnerList(a => !a.isMasterPartner && a.partnerCombatState == PartnerCombatState.free && !a.isStallPartner && a.isRare && a.isSellGrowth);

        foreach (var item in list)
        {
            if (item.LockType() == ItemLockType.canSell)
            {
                return true;
            }
        }
        
        return false;
    }
    #region 宠物摊位交互
    /// <summary>
    /// 当前伙伴宠物摊位信息
    /// </summary>
    public StallPartnerInfo myStallPartnerInfo
    {
        get
        {
            // Created with the player's team id when first read. If AddMyPetStall ran first, the
            // record already uses the id from the ack.
            if (mMyStallPartnerInfo == null)
            {
                mMyStallPartnerInfo = StallPartnerInfo.NewStallPartnerInfo(MyTeamInfo.Instance, MyTeamInfo.Instance.id);
            }
            return mMyStallPartnerInfo;
        }
    }

    /// <summary>
    /// 获取宠物摊位信息列表
    /// </summary>
    /// <returns></returns>
    public List<StallPartnerInfo> GetStallPartnerInfoList()
    {
        // Returns a snapshot copy, so later enter or leave messages do not change a list that has
        // already been returned.
        return new List<StallPartnerInfo>(mDicStallPartnerInfo.Values);
    }

    /// <summary>
    /// 获取指定宠物摊位信息
    /// </summary>
    /// <returns></returns>
    public StallPartnerInfo GetStallPartnerInfo(long _id)
    {
        StallPartnerInfo _info;
        if (mDicStallPartnerInfo.TryGetValue(_id, out _info))
        {
            return _info;
        }
        return null;
    }

    /// <summary>
    /// 更新宠物摊位消息
    /// </summary>
    /// <param name="_msg"></param>
    public void OnPetStallEnter(PetStallEnterAck _msg)
    {
        // Unknown ids create a record built from the ack and raise the enter event. A repeated id
        // is only logged, and the existing record is kept.
        var _info = GetStallPartnerInfo(_msg.id);
        if (_info == null)
        {
            _info = StallPartnerInfo.NewStallPartnerInfo(null, _msg.id);
            _info.UpdateServerPetStallMsg(_msg);
            mDicStallPartnerInfo.Add(_info.id, _info);
            if (actionStallPartnerChange != null)
            {
                actionStallPartnerChange.Invoke(_info, true);
            }
        }
        else
        {
            Debuger.LogError("Have reapte PetStall id = " + _msg.id, 0);
        }
    }

    /// <summary>
    /// 某个摊位宠物下线处理
    /// </summary>
    /// <param name="_msg"></param>
    public void OnPetStallLeave(PetStallLeaveAck _msg)
    {
        // Leave messages for unknown ids are ignored and raise no event.
        var _info = GetStallPartnerInfo(_msg.id);
        if (_info != null)
        {
            mDicStallPartnerInfo.Remove(_msg.id);
            if (actionStallPartnerChange != null)
            {
                actionStallPartnerChange.Invoke(_info, false);
            }
        }
    }

    /// <summary>
    /// 更新摊位属性
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_attr"></param>
    /// <param name="_value"></param>
    public void OnPetStallAttrUpdate(long _id, PetStallAttribute _attr, string _value)
    {
        // Applies the change to another player's record and also to the player's own record when
        // the id matches, so both can be updated by a single call.
        var _info = GetStallPartnerInfo(_id);
        if (_info != null)
        {
            _info.UpdatePetStallAttribute(_attr, _value);
        }

        if (mMyStallPartnerInfo != null && mMyStallPartnerInfo.id == _id)
        {
            mMyStallPartnerInfo.UpdatePetStallAttribute(_attr, _value);
        }
    }

    /// <summary>
    /// 打开宠物摊位面板时获取自己的宠物摊位信息
    /// </summary>
    /// <param name="_msg"></param>
    public void AddMyPetStall(MyStallAck _msg)
    {
        // Creates the record with the ack's id only if none exists yet, then fills it from the
        // ack.
        if (mMyStallPartnerInfo == null)
        {
            mMyStallPartnerInfo = StallPartnerInfo.NewStallPartnerInfo(MyTeamInfo.Instance, _msg.id);
        }
        mMyStallPartnerInfo.UpdateServerPetStallMsg(_msg);
    }

    /// <summary>
    /// 更新自己的宠物摊位信息
    /// </summary>
    /// <param name="_msg"></param>
    public void UpdateMyPetStall(PetStallAck _msg)
    {
        if (mMyStallPartnerInfo != null)
        {
            // Integer division by LevelManager.levelIDBase reduces the server level id. The whole
            // update is skipped if the player's own record has not been created yet.
            mMyStallPartnerInfo.levelID = (int)(_msg.levelid / LevelManager.levelIDBase);
            mMyStallPartnerInfo.position = _msg.pos;
            mMyStallPartnerInfo.stallPartnerID = _msg.partnerid;//出售伙伴的ID
        }
    }

    /// <summary>
    /// 更新宠物摊位列表
    /// </summary>
    /// <param name="_team"></param>
    /// <param name="_list"></param>
    /// <param name="_lefttime"></param>
    public void UpdatePetStallQuery(TeamInfo _team, List<ServerMallItemData> _list, long _lefttime)
    {
        // Reuses the current-item list, replacing any page query results, so FinCurrentItemInfo
        // and the tips handlers then search the pet stall items.
        mMallItemInfoList.Clear();
        foreach(ServerMallItemData _msg in _list)
        {
            MallItemInfo _info = new MallItemInfo(_msg.mallid);
            _info.UpdateInfo(_msg);
            mMallItemInfoList.Add(_info);
        }

        if (actionUpdatePetStallQuery != null)
        {
            actionUpdatePetStallQuery.Invoke(_team, mMallItemInfoList, _lefttime);
        }
    }

    /// <summary>
    /// 退出当前场景，清除宠物摊位信息
    /// </summary>
    public void ClearPetMall()
    {
        // Clears only other players' stalls; the player's own stall record is kept.
        mDicStallPartnerInfo.Clear();
    }
    #endregion
}
