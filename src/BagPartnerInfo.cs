/*
 * Lets a partner be used wherever bag objects are used. A static factory builds a PartnerInfo from
 * a partner config id and wraps it. The overrides read name, icon, quality, prices, mall placement
 * and combat value from that partner. Values with no meaning for a partner are fixed: never bound,
 * page types 0, need level 0, no shop item, no mount value and a count of 1.
 */
using DraviLix;

/// <summary>
/// A partner handled as a bag object (reward, market listing, lottery prize): it wraps a
/// PartnerInfo made from the partner config id and reads everything through it.
/// </summary>
public class BagPartnerInfo : BagObjectInfo
{
    /// <summary>
    /// Set only by NewBagPartnerInfo. The overrides read it without a null check, so they rely on
    /// the instance having been built there.
    /// </summary>
    private PartnerInfo mPartnerInfo;

    protected BagPartnerInfo(long _id)
        : base(_id)
    {
        // A partner is a single object, so the count is fixed at 1.
        count = 1;
    }

    /// <summary>
    /// Null when the partner config does not exist.
    /// </summary>
    public static BagPartnerInfo NewBagPartnerInfo(int _configid, long _id = 0)
    {
        // The same _id goes to both the partner and the bag object.
        PartnerInfo pinfo = PartnerInfo.NewPartnerInfo(_configid, null, _id);
        if (pinfo == null)
            return null;
        BagPartnerInfo info = new BagPartnerInfo(_id);
        info.mPartnerInfo = pinfo;
        return info;
    }

    public PartnerInfo partnerInfo
    {
        get { return mPartnerInfo; }
    }

    public override int configID
    {
        get { return mPartnerInfo.configID; }
    }

    public override ItemType itemType
    {
        get { return ItemType.partner; }
    }

    public override string name
    {
        get { return mPartnerInfo.name; }
    }

    public override int nameId
    {
        get { return mPartnerInfo.nameId; }
    }

    public override string icon
    {
        get { return mPartnerInfo.icon; }
    }

    public override IconType iconType
    {
        get { return IconType.partner; }
    }

    public override string des
    {
        get { return mPartnerInfo.des; }
    }

    public override string showTypeName
    {
        // The type line shows the partner's career description.
        get { return mPartnerInfo.careerDes; }
    }

    public override int quality
    {
        get { return mPartnerInfo.quality; }
    }

    public override int price
    {
        // The bag price comes from the partner's taskPrice.
        get { return mPartnerInfo.taskPrice; }
    }

    public override int mallPage
    {
        get { return mPartnerInfo.mallPage; }
    }

    public override int mallPageSubType
    {
        get { return mPartnerInfo.mallPageSubType; }
    }

    public override int initTradePrice
    {
        get { return mPartnerInfo.initTradePrice; }
    }

    public override int minMallPrice
    {
        get { return mPartnerInfo.minMallPrice; }
    }

    public override bool isBind
    {
        get { return false; }
    }

    public override bool isRare
    {
        get { return mPartnerInfo.isRare; }
    }

    public override int pageType
    {
        get { return 0; }
    }

    public override int subPageType
    {
        get { return 0; }
    }

    public override int needLevel
    {
        get { return 0; }
    }

    public override int showLevel
    {
        // The shown level comes from the partner's showTownLevel.
        get { return mPartnerInfo.showTownLevel; }
    }

    public override int buyShopItemID
    {
        get { return 0; }
    }

    public override int mountEatValue
    {
        get { return 0; }
    }

    public override ItemLockType LockType
    {
        // Calls the partner's LockType method on every read, so the result follows the partner's
        // current state.
        get { return mPartnerInfo.LockType(); }
    }

    public override int combatValue
    {
        get { return mPartnerInfo.combatValue; }
    }
}
