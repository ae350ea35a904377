/*
 * Serializable shop item row: item, cost, buy limit and sellTime fields, all integers.
 */
using System;
[Serializable]
public class ShopItemData
{
    public int id;
    public int itemType;
    public int itemId;
    public int costType;
    public int costValue;
    public int buyLimitCount;
    public int buyLimitType;
    public int sellTime;
}
