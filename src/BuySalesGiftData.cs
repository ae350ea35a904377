using System;

/// <summary>
/// One sales gift as BuySalesGiftManager parses it from the sBuySalesGiftInfo reply.
/// </summary>
public class BuySalesGiftData
{
    public int id;
    public string beginTime;
    public int lastTime;
    public string buyItemAwardID;
    public string buyItemPrice;
    public string sendGold;
    public string picture_uibg;
    public string iosProductID;
    public string androidProductID;
    public int titleLid;
}
