/// <summary>
/// One offer of the mystery shop (MysteryShopInfo): its MysteryShopSetData id, how many are left and how many the
/// player bought. Nothing in the code buys from it, so the row only shows the offer.
/// </summary>
public class MysteryShopItemUI : BetterScrollObject
{
    public UILabel mLabId;
    public UILabel mLabCount;
    public UILabel mLabBuyCount;

    protected override void OnChange()
    {
        MysteryShopInfo info = Data as MysteryShopInfo;
        if (info != null)
        {
            mLabId.text = info.configId.ToString();
            mLabCount.text = info.count.ToString();
            mLabBuyCount.text = info.buyCount.ToString();
        }
    }
}
