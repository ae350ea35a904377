using System.Collections.Generic;

/// <summary>
/// One recharge gift (a RechargeData row): the first-recharge gift (id FirstBuyId) or a gift for
/// recharging a total amount. Type 1 counts the whole recharge history, type 2 the diamonds
/// recharged (recharge_buy_gold); NeedId is the gift that must be reached first. A special gift
/// shows a model (modeID) or a mount (mountID) with its text.
/// </summary>
public class GiftBuyInfo
{
    public const int FirstBuyId = 1;

    private RechargeData mData;
    private AwardInfo mAward;

    protected GiftBuyInfo(RechargeData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// One entry for every configured gift.
    /// </summary>
    public static List<GiftBuyInfo> NewGiftBuyInfo()
    {
        List<GiftBuyInfo> list = new List<GiftBuyInfo>();
        List<RechargeData> datas = LoaderManager.Instance.GetAllConfigData<RechargeData>();
        if (datas != null)
        {
            foreach (RechargeData data in datas)
                list.Add(new GiftBuyInfo(data));
        }
        return list;
    }

    public int Id
    {
        get { return mData.id; }
    }

    public int Type
    {
        get { return mData.type; }
    }

    /// <summary>
    /// Recharge total that unlocks the gift.
    /// </summary>
    public int CostMoney
    {
        get { return mData.costMoney; }
    }

    public int NeedId
    {
        get { return mData.needId; }
    }

    public AwardInfo Award
    {
        get
        {
            if (mAward == null)
                mAward = AwardInfo.NewAwardInfo(mData.award);
            return mAward;
        }
    }

    public bool hasSpecialAward
    {
        get { return mData.specialAward > 0; }
    }

    public int modeID
    {
        get { return mData.modeID; }
    }

    public int mountID
    {
        get { return mData.mountID; }
    }

    public string modeLanguage
    {
        get { return LanguageManager.Instance.GetLanguage(mData.modeLid); }
    }
}
