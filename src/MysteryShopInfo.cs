/// <summary>
/// One offer of the mystery shop (a MysteryShopSetData row) with the counts the server reports:
/// how many are left and how many the player bought.
/// </summary>
public class MysteryShopInfo
{
    private MysteryShopSetData mData;

    public int count;
    public int buyCount;

    protected MysteryShopInfo(MysteryShopSetData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the offer has no config row.
    /// </summary>
    public static MysteryShopInfo NewMysteryShopInfo(int _id)
    {
        MysteryShopSetData data = LoaderManager.Instance.GetConfigData<MysteryShopSetData>(_id);
        return data != null ? new MysteryShopInfo(data) : null;
    }

    public int configId
    {
        get { return mData.id; }
    }

    public void SetCount(int _count, int _buyCount)
    {
        count = _count;
        buyCount = _buyCount;
    }
}
