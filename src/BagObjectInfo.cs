using UnityEngine;
using DraviLix;
using System.Collections.Generic;

/// <summary>
/// Something that can lie in a bag slot, be listed on the market or be given as a reward: an
/// item (ItemInfo), a piece of equipment (EquipInfo) or a partner (BagPartnerInfo). The instance
/// keeps its id, stack count and place; everything about its kind comes from the subclass.
/// </summary>
public abstract class BagObjectInfo
{
    /// <summary>
    /// Instance id given by the server (0 for objects only shown, such as rewards).
    /// </summary>
    public long id;

    /// <summary>
    /// Stack count.
    /// </summary>
    public int count;

    /// <summary>
    /// The bag the object lies in.
    /// </summary>
    public Place place;

    protected BagObjectInfo(long _id)
    {
        id = _id;
    }

    public abstract int configID { get; }

    public abstract ItemType itemType { get; }

    public abstract string name { get; }

    public abstract int nameId { get; }

    public abstract string icon { get; }

    public abstract IconType iconType { get; }

    public abstract string des { get; }

    /// <summary>
    /// Name of the object's kind as shown in tips.
    /// </summary>
    public abstract string showTypeName { get; }

    public abstract int quality { get; }

    /// <summary>
    /// Price when sold to the system.
    /// </summary>
    public abstract int price { get; }

    public abstract int mallPage { get; }

    public abstract int mallPageSubType { get; }

    /// <summary>
    /// Reference price on the market (0 when the seller types the price).
    /// </summary>
    public abstract int initTradePrice { get; }

    /// <summary>
    /// Lowest market price before the quality factor (0 when none).
    /// </summary>
    public abstract int minMallPrice { get; }

    public abstract bool isBind { get; }

    public abstract bool isRare { get; }

    /// <summary>
    /// Bag page and sub page the object is sorted into.
    /// </summary>
    public abstract int pageType { get; }

    public abstract int subPageType { get; }

    public abstract int needLevel { get; }

    /// <summary>
    /// The needed level as the game shows levels.
    /// </summary>
    public abstract int showLevel { get; }

    /// <summary>
    /// Shop item that sells this object (0 when none).
    /// </summary>
    public abstract int buyShopItemID { get; }

    /// <summary>
    /// Growth a mount gets from eating it.
    /// </summary>
    public abstract int mountEatValue { get; }

    public abstract ItemLockType LockType { get; }

    public virtual int combatValue
    {
        get { return 0; }
    }

    public string qualitySpriteName
    {
        get { return GameUtils.GetQualityIconName(quality); }
    }

    public Color qualityColor
    {
        get { return GameUtils.GetQualityColor(quality); }
    }

    /// <summary>
    /// Percent applied to the lowest market price, by quality (GameParamData.qualityCoeff).
    /// </summary>
    public int qualityCoeff
    {
        get
        {
            List<int> coeff = Utils.GetIntListByComma(GameParamData.Instance.qualityCoeff);
            if (coeff != null && quality >= 0 && quality < coeff.Count)
            {
                return coeff[quality];
            }
            return 0;
        }
    }
}
