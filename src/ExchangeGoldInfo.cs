/// <summary>
/// 兑换金币
/// </summary>
public class ExchangeGoldInfo
{
    ExchangeGoldData mData = null;
    public int baojiValue = 0;
    public int showIndex = 0;
    public ExchangeGoldInfo(ExchangeGoldData _data)
    {
        mData = _data;
    }

    public ExchangeGoldData exchangeGoldData
    {
        get
        {
            return mData;
        }
    }

    /// <summary>
    /// Example: gold 100, team level 10, param 5, baojiValue 2 gives (100 + 50) × 2 = 300;
    /// baojiValue starts at 0, so the result is 0 until it is set.
    /// </summary>
    public int getGold
    {
        get
        {
            return (mData.gold + MyTeamInfo.Instance.level * mData.param) * baojiValue;
        }
    }
}
