/*
 * Tracks the player's recharge, gift-pack, month-card and single-recharge state on the client, and
 * sends purchases to the platform SDK. Gold packs and the first-recharge and enhanced gift packs
 * are built lazily from config factories and filtered against the claimed-award bit mask in
 * MyTeamInfo. Month-card and single-recharge state comes from server acks and is cached in fields
 * that the query methods read. A purchase calls PlatformAPI.doSdkPay with a product id, and
 * getProductInfo later maps that id back to a ProductInfo. Init must run before Instance is used,
 * and after each update the Action callbacks tell listening windows to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DraviLix;

public class BuyGoldManager :IGameData
{
    /// <summary>
    /// Tags a RechargeNotify call: RechargeCallBack passes DiamondBuy with the int result, and
    /// MonthBuyInfoCallBack passes MonthInfo with monthBuyInfoMonth.
    /// </summary>
    public enum BackPage
    {
        DiamondBuy,
        GiftBuy,
        MonthInfo,
        MonthBuy,
    }

    public System.Action<BackPage, object> RechargeNotify;//充值/购买元宝回调通知  

    public System.Action actionUpdateRechargePoint;
    /// <summary>
    /// Set by Init and static, so it stays null until Init runs.
    /// </summary>
    public static BuyGoldManager Instance;
    /// <summary>
    /// Loaded on the first GetBuyItemInfo call; while it stays empty, every call reloads it from
    /// config.
    /// </summary>
    List<BuyGoldInfo> mBuyGoldItem = new List<BuyGoldInfo>();
    public System.Action<BuyGoldInfo> actionBuyGoldItemUpdate; 

    // 月卡购买是否开启 服务器控制 
    public static bool MonthBuyIsOpen = false;
    
    /// <summary>
    /// Enhanced packs, leaving out the first-recharge id and any pack already claimed when the
    /// cache was built; reads filter claimed ones out again.
    /// </summary>
    List<GiftBuyInfo> mAddBuyItem = new List<GiftBuyInfo>();
    /// <summary>
    /// Holds only entries whose Id equals GiftBuyInfo.FirstBuyId.
    /// </summary>
    List<GiftBuyInfo> mOnceBuyItem= new List<GiftBuyInfo>();
    /// <summary>
    /// Replaced as a whole by MonthBuyInfoCallBack; GetMonthBuyInfo returns null while it is empty.
    /// </summary>
    List<MonthBuyInfo> mMonthBuyItem = new List<MonthBuyInfo>();
    //月卡是否开启 -1：没有购买过, 0：没有开启购买, 1:1号开启, 2:2号开启... 30:30号开启
    //月卡是否开启服务器通知
    public static int monthBuyInfoMonth = -1;

    /// <summary>
    /// Keyed by event id; SetAllSingleRechargeInfo clears and rebuilds it, and
    /// SetBuySingleRechargeInfo updates one entry at a time.
    /// </summary>
    Dictionary<int, SingleRechargeBuyInfo> singleRechargeBuy = new Dictionary<int, SingleRechargeBuyInfo>();
    public System.Action actionSingleRechargeToTownWnd;
    public System.Action actionSingleRecharge;
    /// <summary>
    /// Filled from DepositPackageQueryAck; HasOpen* only test for a value above zero, while
    /// TimeCount subtracts GameTime.CurrentTime from it.
    /// </summary>
    private int dayBuyTime;
    private int monthBuyTime;
    /// <summary>
    /// Each is created once by TimeCount and never replaced; when it fires, it asks the server for
    /// the single-recharge packages again.
    /// </summary>
    private Timer timerDay;
    private Timer timerMonth;

    /// <summary>
    /// Instance is set before the preloads, and both preloads read MyTeamInfo.Instance, so that
    /// object must already exist.
    /// </summary>
    public void Init()
    {
        Instance = this;
        GetAddBuyInfo();
        GetOnceBuyInfo();
    }

    public void Clear()
    {

    }

    /// <summary>
    /// 获取礼包列表
    /// </summary>
    /// <returns></returns>
    public List<BuyGoldInfo> GetBuyItemInfo()
    {
        // An empty result from config is not cached as loaded, so the next call tries again.
        if (mBuyGoldItem.Count == 0)
        {
            mBuyGoldItem = BuyGoldInfo.NewBuyGoldInfo();
        }
        return mBuyGoldItem;
    }

    /// <summary>
    /// 获取可购买的加强礼包列表
    /// </summary>
    public List<GiftBuyInfo> GetAddBuyInfo()
    {
        // Each gift Id is a bit index into this mask, and a set bit means the award is claimed.
        long showOpe = MyTeamInfo.Instance.recharge_award_bit;
        // The cache is built once; a pack claimed later stays cached, and the FindAll below hides
        // it. For example, once bit 3 is set, id 3 drops out of the result without a rebuild.
        if (mAddBuyItem.Count == 0)
        {
            // 首冲礼包 id==1 , 读取 AddBuyData 时、屏蔽 id==1 的数据
            List<GiftBuyInfo> buyInfo = GiftBuyInfo.NewGiftBuyInfo();
            if (buyInfo != null)
            {
                foreach (GiftBuyInfo item in buyInfo)
                {
                    if (item.Id != GiftBuyInfo.FirstBuyId && !Utils.HasBitFlag(showOpe, item.Id))
                    {
                        mAddBuyItem.Add(item);
                    }
                }
            }
        }
        return mAddBuyItem.FindAll((a) =>
        {
            if (a != null)
            {
                return !Utils.HasBitFlag(showOpe, a.Id);
            }
            else
            {
                return false;
            }
        });
    }

    /// <summary>
    /// 获取首冲礼包
    /// </summary>
    public List<GiftBuyInfo> GetOnceBuyInfo()
    {
        // Built once; if config has no first-recharge entry, it is rebuilt on every call.
        if (mOnceBuyItem.Count == 0)
        {
            List<GiftBuyInfo> buyInfo = GiftBuyInfo.NewGiftBuyInfo();
            if (buyInfo != null)
            {
                foreach (GiftBuyInfo item in buyInfo)
                {
                    if (item.Id == GiftBuyInfo.FirstBuyId)
                    {
                        mOnceBuyItem.Add(item);
                    }
                }
            }
        }
        return mOnceBuyItem;
    }


    /// <summary>
    /// Callers get null, not an empty list, until the server has sent month-card info.
    /// </summary>
    public List<MonthBuyInfo> GetMonthBuyInfo()
    {
        if (mMonthBuyItem.Count != 0)
            return mMonthBuyItem;
        else
            return null;
    }

    /// <summary>
    /// Returns the raw value, coded as in the comment on monthBuyInfoMonth.
    /// </summary>
    public int IsCloseMonthBuy()
    {
        return monthBuyInfoMonth;
    }

    //首冲是否全部领奖
    public bool IsOnceBuyGetOver()
    {       
        // Returns true as soon as any first-recharge item is covered by recharge_history and its
        // award bit is set.
        foreach (GiftBuyInfo item in mOnceBuyItem)
        {
            if (item.CostMoney <= MyTeamInfo.Instance.recharge_history && Utils.HasBitFlag(MyTeamInfo.Instance.recharge_award_bit, item.Id))
            {
                return true;
            }
        }
        return false;
    }

    //返回带坐骑的礼包ID，为0则无效
    public int GetOnceMountID()
    {
        // Reads config fresh on each call and returns the first non-first-recharge item with
        // mountID above zero, in config order.
        List<GiftBuyInfo> buyInfo = GiftBuyInfo.NewGiftBuyInfo();
        if (buyInfo != null)
        {
            foreach (GiftBuyInfo item in buyInfo)
            {
                if (item.Id != GiftBuyInfo.FirstBuyId && item.mountID > 0)
                {
                    return item.Id;
                }
            }
        }
        return 0;
    }

    public void UpdateRechargePoint() 
    {
        if (actionUpdateRechargePoint != null)
        {
            actionUpdateRechargePoint();
        }
    }

    public void UpdateMonthBuyIsOpen(MonthBuySwitchAck msg)
    {
        // A positive month opens buying but leaves monthBuyInfoMonth unchanged; zero also sets it
        // to 0; a negative value only closes buying.
        MonthBuyIsOpen = msg.month > 0;
        if (msg.month == 0) 
        {
            monthBuyInfoMonth = 0;
        }
        UpdateRechargePoint();          
    }

    /// <summary>
    ///是否显示首冲礼包领奖标记 
    /// </summary>
    /// <returns></returns>
    public bool GetHasPoint(BuyPage page)
    {
        // Decides whether a page shows the claimable mark. The addBuy branch checks cost against
        // recharge_buy_gold and oneBuy checks it against recharge_history; an item counts only if
        // its award bit is unset. Example: CostMoney 30, recharge_history 50, bit unset gives
        // true.
        long showOpe = MyTeamInfo.Instance.recharge_award_bit;

        switch (page)
        {
            case BuyPage.buy:
                return false;
            case BuyPage.addBuy:
                foreach (GiftBuyInfo item in mAddBuyItem)
                {
                    if (item.CostMoney <= MyTeamInfo.Instance.recharge_buy_gold && !Utils.HasBitFlag(showOpe, item.Id))
                    {
                        return true;
                    }
                }
                return false;
            case BuyPage.oneBuy:
                foreach (GiftBuyInfo item in mOnceBuyItem)
                {
                    if (item.CostMoney <= MyTeamInfo.Instance.recharge_history && !Utils.HasBitFlag(MyTeamInfo.Instance.recharge_award_bit, item.Id))
                    {
                        return true;
                    }
                }
                return false;
            case BuyPage.monthBuy:
                return false;
            default:
                // Any other page value combines the oneBuy and addBuy checks, scanning both cached
                // lists in full; it relies on Init having filled them.
                bool start = false;
                bool add = false;
                foreach (GiftBuyInfo item in mOnceBuyItem)
                {
                    if (item.CostMoney <= MyTeamInfo.Instance.recharge_history && !Utils.HasBitFlag(MyTeamInfo.Instance.recharge_award_bit, item.Id))
                    {
                        start = true;
                    }
                }
                foreach (GiftBuyInfo item in mAddBuyItem)
                {
                    if (item.CostMoney <= MyTeamInfo.Instance.recharge_buy_gold && !Utils.HasBitFlag(showOpe, item.Id))
                    {
                        add = true;
                    }
                }
                return (start || add);
        }
    }
    /// <summary>
    ///增强型购买礼包
    /// </summary>
    /// <param name="id"></param>
    public void SendGiftBuy(int id)
    {
        // Only sends the claim request; the award bit mask is updated elsewhere.
        MsgManager.Instance.SendTakeRechargeAwardReq(id);
    }

    /// <summary>
    /// 购买月卡
    /// </summary>
    public void MonthBuy(MonthBuyInfo monthBuyInfo)
    {
        // A positive value is compared with the current month, which is parsed from the "MM"
        // format. Example: "07" parses to 7; a stored 7 goes on to pay, while a stored 6 refreshes
        // month info, shows a notice and stops.
        if (monthBuyInfoMonth > 0)
        {
            string strDay = GameTime.GetCurDataTime(GameTime.CurrentTime).ToString("MM");
            // The two comparisons together just mean the two month numbers differ.
            if (int.Parse(strDay) - monthBuyInfoMonth > 0 || int.Parse(strDay) - monthBuyInfoMonth < 0)
            {
                MsgManager.Instance.SendMonthBuyGoldInfoReq();
                GameNotice.ShowNotice(626);
                return;
            }
        }
        else
        {
            // -1 and 0 each show their own notice; any other negative value returns silently.
            if (monthBuyInfoMonth == -1)
            {
                GameNotice.ShowNotice(625);
            }
            else if (monthBuyInfoMonth == 0)
            {
                GameNotice.ShowNotice(624);
            }
            return;
        }
        // Reached only when the stored month equals the current month.
        PlatformAPI.Instance.doSdkPay(monthBuyInfo.AndroidProductID);
    }


    /// <summary>
    /// 购买元宝
    /// </summary>
    /// <param name="buyGoldInfo"></param>
    public void RechargeBuy(BuyGoldInfo buyGoldInfo)
    {
        // The result comes back through RechargeCallBack, which notifies RechargeNotify.
        PlatformAPI.Instance.doSdkPay(buyGoldInfo.AndroidProductID);
    }

    /// <summary>
    /// 购买限时礼包
    /// </summary>
    public void SalesGiftBuy(string productId)
    {
        PlatformAPI.Instance.doSdkPay(productId);
    }

    /// <summary>
    /// 奖励发放
    /// </summary>
    public void SendAward(string product, string orderId = null)
    {
        // orderId must be decimal integer text, because int.Parse throws on null or non-numeric
        // input.
        ProductInfo info = getProductInfo(product);
        MoneySDKCheckReq msg = new MoneySDKCheckReq();
        msg.platformOrderId = int.Parse(orderId);

        NetworkManager.Instance.SendMsgToServer(msg);
    }

    public ProductInfo getProductInfo(string productId)
    {
        // Sources are searched in order: gold-pack config, cached month cards, the current sales
        // gift, then product config. The first match wins and sets buyType, and null means no
        // source has the id.
        List<BuyGoldData> listAll = LoaderManager.Instance.GetAllConfigData<BuyGoldData>();
        BuyGoldData data = listAll.Find((o)=>
        {
            return o.androidProductID == productId;
        });
        
        if(data != null)
            return new ProductInfo(data.id, data.androidProductID, data.costMoney.ToString(), ProductInfo.TYPE_RECHARGE);

        //月卡
        if (mMonthBuyItem != null)
        {
            // Searches only what the last MonthBuyInfoCallBack cached, so month cards are unknown
            // here before that ack.
            MonthBuyInfo monthBuyData = mMonthBuyItem.Find((o) =>
            {
                return o.AndroidProductID == productId;
            });
            if (monthBuyData != null)
                return new ProductInfo(monthBuyData.Id, monthBuyData.AndroidProductID, monthBuyData.CostMoney.ToString(), ProductInfo.TYPE_MONTHBUY);
        }        

        //特惠礼包
        BuySalesGiftInfo buySalesInfo = BuySalesGiftManager.Instance.GetCurBuySalesGiftInfo();
        // For a sales gift, the id is the array index and the price comes from BuyItemPriceList at
        // that index, so the two arrays must stay parallel.
        if (buySalesInfo != null)
        { 
            int index = System.Array.IndexOf(buySalesInfo.BuyItemAndoidProductList, productId);
            if (index > -1)
                return new ProductInfo(index, buySalesInfo.BuyItemAndoidProductList[index], buySalesInfo.BuyItemPriceList[index], ProductInfo.TYPE_GIFTBUY);
        }

        //礼包道具
        List<ProductData> productDatas = LoaderManager.Instance.GetAllConfigData<ProductData>();
        // Here buyType comes from config rather than from a ProductInfo constant.
        ProductData productData = productDatas.Find((o) =>
        {
            return o.androidProductID == productId;
        });
        if (productData != null)
            return new ProductInfo(productData.id, productData.androidProductID, productData.costMoney.ToString(), productData.buyType);
        return null;
    }

    //获取某商品显示的价格
    public string GetProductPrice(BuyGoldInfo data)
    {
        // Prefers the store's localized price string and falls back to "$" plus the configured
        // cost, so CostMoney 5 gives "$5".
        string productId = data.AndroidProductID;
        string productPrice = PlatformAPI.Instance.GetProductPrice(productId);
        if (!string.IsNullOrEmpty(productPrice))
            return productPrice;
        return "$" + data.CostMoney.ToString();
    }

    //获取某商品显示的价格
    public string GetMonthProductPrice(MonthBuyInfo data)
    {
        string productId = data.AndroidProductID;
        string productPrice = PlatformAPI.Instance.GetProductPrice(productId);
        if (!string.IsNullOrEmpty(productPrice))
            return productPrice;
        return "$" + data.CostMoney.ToString();
    }

    /// <summary>
    /// 充值回调
    /// </summary>
    public void RechargeCallBack(int result)
    {
        // Only result 1 consumes the order; every result, boxed as object, is still passed to
        // RechargeNotify.
        if(result == 1)
           PlatformAPI.Instance.consumeOrder(); 
        if (RechargeNotify != null)
        {
            RechargeNotify(BackPage.DiamondBuy, result);
        }
    }

    // 刷新月卡信息回调
    public void MonthBuyInfoCallBack(MonthBuyGoldInfoAck msg)
    {
        // Replaces the cache; the notify passes monthBuyInfoMonth, which this ack does not change.
        List<MonthBuyInfo> monthBuyInfo = MonthBuyInfo.NewGiftBuyInfo(msg);
        mMonthBuyItem = monthBuyInfo;
        if (RechargeNotify != null)
        {
            RechargeNotify(BackPage.MonthInfo, monthBuyInfoMonth);
        }
    }

    /// <summary>
    /// 获取产品列表
    /// </summary>
    /// <returns></returns>
    public List<string> getProductList()
    {
        // Collects the Android product ids of all product config rows in config order, duplicates
        // included.
        List<string> productList = new List<string> ();
        List<ProductData> products = LoaderManager.Instance.GetAllConfigData<ProductData>();

        for (var i = 0; i < products.Count; i++)
        {
            ProductData vo = products[i] as ProductData;
            productList.Add(vo.androidProductID);
        }
        return productList;
    }

    public List<SingleRechargeEventInfo> GetSingleRechargeEventInfoType(SingleRechargeWindow.SingleRechargePage _type)
    {
        // Keeps events whose EventType equals the page's int value and sorts them by ascending
        // sortOrder. List.Sort is unstable, so ties may come out in any order.
        List<SingleRechargeEventInfo> _tempconfigListAll=SingleRechargeEventInfo.GetSingleRechargeEventInfo();
        List<SingleRechargeEventInfo> list = new List<SingleRechargeEventInfo>();
        foreach (SingleRechargeEventInfo info in _tempconfigListAll)
        {
            if (info.EventType  == (int)_type)
            {
                list.Add(info);
            }
        }
        list.Sort((SingleRechargeEventInfo a, SingleRechargeEventInfo b) =>
        {
            return a.sortOrder.CompareTo(b.sortOrder);
        });
        return list;
    }

    public SingleRechargeEventInfo GetSingleRechargeEventCurPrompt()
    {
        // Leaves out month cards and walks events by ascending Priority. It returns the first one
        // never bought or bought fewer than RechargeTimes: with RechargeTimes 3, a buyCount of 2
        // is returned and 3 is skipped. It returns null when every event is used up.
        List<SingleRechargeEventInfo> _tempconfigListAll = SingleRechargeEventInfo.GetSingleRechargeEventInfo();
        _tempconfigListAll.RemoveAll((a) => { return a.isMonthCard; });
        _tempconfigListAll.Sort((SingleRechargeEventInfo a, SingleRechargeEventInfo b) =>
        {
            return a.Priority.CompareTo(b.Priority);
        });

        // 判断是否买过
        for (int i = 0; i < _tempconfigListAll.Count; i++)
        {
            if (!singleRechargeBuy.ContainsKey(_tempconfigListAll[i].Id))
            {
                return _tempconfigListAll[i];
            }
            else
            {
                SingleRechargeBuyInfo _tempSingleRechargeBuyInfo=null;
                singleRechargeBuy.TryGetValue(_tempconfigListAll[i].Id,out _tempSingleRechargeBuyInfo);
                if (_tempSingleRechargeBuyInfo.buyCount < _tempconfigListAll[i].RechargeTimes)
                {
                    return _tempconfigListAll[i];
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// True only when the id is in config, a record exists and buyCount has reached RechargeTimes;
    /// an unknown id gives false.
    /// </summary>
    public bool IsBuyOver(int _id)
    {
        List<SingleRechargeEventInfo> _tempconfigListAll = SingleRechargeEventInfo.GetSingleRechargeEventInfo();
        SingleRechargeEventInfo _temp = _tempconfigListAll.Find((a) => { return a.Id==_id; });
        if (_temp != null)
        {
            SingleRechargeBuyInfo _tempSingleRechargeBuyInfo=null;
            if(singleRechargeBuy.ContainsKey(_temp.Id))
            {
                singleRechargeBuy.TryGetValue(_temp.Id, out _tempSingleRechargeBuyInfo);
                if (_tempSingleRechargeBuyInfo.buyCount >= 0 && _tempSingleRechargeBuyInfo.buyCount >= _temp.RechargeTimes)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //月卡购买过没
    public bool isBuyMonthCard(int monthCardId)
    {
        // Any record counts, whatever its buy count.
        return singleRechargeBuy.ContainsKey(monthCardId);
    }

    // 是否领取月卡
    public bool HasGetMonthCard(int id)
    {
        // True only for an existing record whose buyCount is 0.
        if (singleRechargeBuy.ContainsKey(id))
        {
            SingleRechargeBuyInfo _tempSingleRechargeBuyInfo = null;
            singleRechargeBuy.TryGetValue(id, out _tempSingleRechargeBuyInfo);
            return _tempSingleRechargeBuyInfo.buyCount == 0;
        }
        return false;
    }

    //是否有月卡可以领取
    public int GetMonthCardCount()
    {
        // Counts month-card events that have a record with buyCount 0.
        List<SingleRechargeEventInfo> _tempconfigListAll = SingleRechargeEventInfo.GetSingleRechargeEventInfo();
        int num = 0;
        foreach (SingleRechargeEventInfo info in _tempconfigListAll)
            if (info.isMonthCard)
                if (singleRechargeBuy.ContainsKey(info.Id))
                {
                    SingleRechargeBuyInfo _tempSingleRechargeBuyInfo = null;
                    singleRechargeBuy.TryGetValue(info.Id, out _tempSingleRechargeBuyInfo);
                    if (_tempSingleRechargeBuyInfo.buyCount == 0)
                        ++num;
                }
        return num;
    }

    //特惠礼包是否开启
    public bool HasOpenDayBuy()
    {
        return dayBuyTime > 0;
    }

    //单笔充值
    public bool HasOpenMonthBuy()
    {
        return monthBuyTime > 0;
    }

    public string DayBuyTimes()
    {
        return TimeCount(dayBuyTime, false);
    }

    public string MonthBuyTimes()
    {
        return TimeCount(monthBuyTime, true);
    }

    /// <summary>
    /// Remaining seconds are split into days, hours, minutes and seconds. Example: 90061 gives 1,
    /// 1, 1, 1, shown as "01d 01:01:01" in month form and "01:01:01" in day form, which drops the
    /// days. On the first call of each kind that still has time left, it also starts that kind's
    /// refresh timer.
    /// </summary>
    private string TimeCount(long _endTime,bool _isMonth=false)
    {
        long _temp = _endTime - GameTime.CurrentTime;
        // Once the time is up, a fixed zero string is returned and no timer is created.
        if (_temp <= 0)
        {
            return _isMonth? "00 : 00 : 00 : 00" : " 00 : 00 : 00";
        }
        int DD = (int)(_temp / 86400);
        int HH = (int)(_temp % 86400 / 3600);
        int MM = (int)(_temp % 3600) / 60;
        int SS = (int)(_temp % 60);

        if (timerDay == null&&!_isMonth)
        {
            timerDay = Timer.CreateTimer();
            timerDay.Start(_temp, () => { Instance.SendQueryDepositPackage(); });
        }
        if (timerMonth == null && _isMonth)
        {
            timerMonth = Timer.CreateTimer();
            timerMonth.Start(_temp, () => { Instance.SendQueryDepositPackage(); });
        }

        return  (_isMonth?DD.ToString("00")+"d ":string.Empty) + HH.ToString("00") + ":" + MM.ToString("00") + ":" + SS.ToString("00") ;
    }
    //月卡剩余时间
    public DateTime GetMonthCardLastTime(int id)
    {
        // An unknown id gives GetCurDataTime(0).
        if(singleRechargeBuy.ContainsKey(id))
            return GameTime.GetCurDataTime(singleRechargeBuy[id].endTime);

        return GameTime.GetCurDataTime(0);
    }

    //单笔充值购买次数
    public int GetBuySingleItemCount(int _id)
    {
        // Returns 0 for an id with no record.
        SingleRechargeBuyInfo _temp = null;
        if (singleRechargeBuy.ContainsKey(_id))
        {
            singleRechargeBuy.TryGetValue(_id, out _temp);
            return _temp.buyCount;
        }
        return 0;
    }

    public string GetSingleRechargeProductPrice(SingleRechargeEventInfo data)
    {
        // Same fallback as GetProductPrice, using Price.
        string productId = data.AndroidProduct ;
        string productPrice = PlatformAPI.Instance.GetProductPrice(productId);
        if (!string.IsNullOrEmpty(productPrice))
            return productPrice;
        return "$" + data.Price.ToString();
    }

    /// <summary>
    /// 请求所有的单笔充值
    /// </summary>
    public void SendQueryDepositPackage()
    {
        // The TimeCount timers also call this when a countdown ends.
        QueryDepositPackageReq msg = new QueryDepositPackageReq();
        NetworkManager.Instance.SendMsgToServer(msg);
    }

    /// <summary>
    /// 使用月卡
    /// </summary>
    /// <param name="id"></param>
    public void SendUseMonthCard(int id)
    {
        // A missing record leaves _result at 0, so the request is sent only for a record whose
        // endTime is still in the future.
        long _result = 0;
        if(singleRechargeBuy.ContainsKey(id))
            _result = singleRechargeBuy[id].endTime;
        if (_result <= GameTime.CurrentTime)
            return;
        UseMonthCardReq msg = new UseMonthCardReq();
        msg.id = id;
        NetworkManager.Instance.SendMsgToServer(msg);
    }


    /// <summary>
    /// 设置单笔充值信息
    /// </summary>
    /// <param name="msg"></param>
    public void SetAllSingleRechargeInfo(DepositPackageQueryAck msg)
    {
        // The times are stored before the parse. resultStr splits on the semicolon char into
        // entries; each entry splits on the comma char into id and data, and data splits on the
        // slash char into buyCount and an optional endTime. Empty or "0" leaves the map empty and
        // fires no callbacks. A repeated id makes Dictionary.Add throw.
        dayBuyTime = msg.dayResidueTime;
        monthBuyTime = msg.monthResidueTime;
        // Clearing first means ids missing from the new ack disappear.
        singleRechargeBuy.Clear();
        if (!string.IsNullOrEmpty(msg.resultStr) && msg.resultStr != "0") 
        {
            string[] sigleRechargeList = msg.resultStr.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);

            SingleRechargeBuyInfo _tempBuyInfo = null;
            for (int i = 0; i < sigleRechargeList.Length; i++)
            {
                string[] temp = sigleRechargeList[i].Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                int _id = int.Parse(temp[0]);
                string[] data = temp[1].Split(WinUtils.defineSlashSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                int _buyCount = int.Parse(data[0]);
                _tempBuyInfo = new SingleRechargeBuyInfo();
                _tempBuyInfo.id = _id;
                _tempBuyInfo.buyCount = _buyCount;
                // With no end-time part, endTime stays 0.
                if (data.Length > 1)
                    _tempBuyInfo.endTime = long.Parse(data[1]);
                singleRechargeBuy.Add(_id, _tempBuyInfo);
            }
            if (actionSingleRecharge != null)
                actionSingleRecharge();
            if (actionSingleRechargeToTownWnd != null)
                actionSingleRechargeToTownWnd();
        }
    }

    /// <summary>
    /// 设置单笔充值购买
    /// </summary>
    /// <param name="msg"></param>
    public void SetBuySingleRechargeInfo(DepositPackageAck msg)
    {
        int _tempMsg = 0;
        // buyCount uses the same count[/endTime] form. A new id gets a fresh record, while an
        // existing record keeps its old endTime when none is sent.
        string[] data = msg.buyCount.Split(WinUtils.defineSlashSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        _tempMsg = int.Parse(data[0]);
        SingleRechargeBuyInfo _temp = null;
        if (singleRechargeBuy.ContainsKey(msg.id))
        {
            _temp = singleRechargeBuy[msg.id];
        }
        else
        {
            _temp=new SingleRechargeBuyInfo();
            _temp.id = msg.id;
            singleRechargeBuy.Add(msg.id,_temp);
        }
        _temp.buyCount = _tempMsg;
        if (data.Length > 1)
            _temp.endTime = long.Parse(data[1]);
        if (actionSingleRecharge != null)
            actionSingleRecharge();
        if (actionSingleRechargeToTownWnd != null)
            actionSingleRechargeToTownWnd();
    }
}

/// <summary>
/// One record per single-recharge id; endTime is 0 when the server sent none.
/// </summary>
public class SingleRechargeBuyInfo 
{
    public int id;
    public int buyCount;
    public long endTime;
}

/// <summary>
/// costMoney is text because sales-gift prices are stored as strings. buyType is one of the
/// constants, except for product config rows, which supply their own.
/// </summary>
public class ProductInfo
{
    public const int TYPE_RECHARGE = 1;
    public const int TYPE_MONTHBUY = 2;
    public const int TYPE_GIFTBUY = 3;
    public const int TYPE_ITEMBUY = 4;
    public int id;
    public string productId;
    public string costMoney;
    public int buyType;
    public ProductInfo(int id, string productId, string costMoney, int buyType)
    { 
        this.id = id;
        this.productId = productId;
        this.costMoney = costMoney;
        this.buyType = buyType;
    }
}
