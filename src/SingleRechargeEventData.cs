/*
 * Serializable recharge event row; cardbg, price, iosProduct and androidProduct are strings, every
 * other field an integer.
 */
using System;
[Serializable]
public class SingleRechargeEventData
{
    public int id;
    public int mooncard;
    public string cardbg;
    public int mooncarddes;
    public int mooncarddes_buy;
    public int sortOrder;
    public int name;
    public int eventType;
    /// <summary>
    /// price is text, unlike the integer discountRate and rechargeTimes.
    /// </summary>
    public string price;
    public int getItem;
    public int discountRate;
    public int rechargeTimes;
    public int dailyAward;
    public int resetTime;
    public int priority;
    public string iosProduct;
    public string androidProduct;
}
