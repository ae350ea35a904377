using System.Collections.Generic;

/// <summary>
/// One diamond pack of the shop (a BuyGoldData row): its price and store product, the diamonds
/// bought and the bonus diamonds (a bigger bonus and its own text on the first purchase).
/// </summary>
public class BuyGoldInfo
{
    private BuyGoldData mData;

    protected BuyGoldInfo(BuyGoldData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// One entry for every configured pack.
    /// </summary>
    public static List<BuyGoldInfo> NewBuyGoldInfo()
    {
        List<BuyGoldInfo> list = new List<BuyGoldInfo>();
        List<BuyGoldData> datas = LoaderManager.Instance.GetAllConfigData<BuyGoldData>();
        if (datas != null)
        {
            foreach (BuyGoldData data in datas)
                list.Add(new BuyGoldInfo(data));
        }
        return list;
    }

    public int Id
    {
        get { return mData.id; }
    }

    public string Icon
    {
        get { return mData.icon; }
    }

    /// <summary>
    /// Price in real money.
    /// </summary>
    public string CostMoney
    {
        get { return mData.costMoney; }
    }

    public int BuyGold
    {
        get { return mData.buyGold; }
    }

    public int FirstSendGold
    {
        get { return mData.firstSendGold; }
    }

    public int SendGold
    {
        get { return mData.sendGold; }
    }

    public string FirstText
    {
        get { return LanguageManager.Instance.GetLanguage(mData.firstText); }
    }

    public string Text
    {
        get { return LanguageManager.Instance.GetLanguage(mData.text); }
    }

    public string AndroidProductID
    {
        get { return mData.androidProductID; }
    }
}
