using System;
using System.Collections.Generic;

/// <summary>
/// One of the player's own market listings (MallManager.SetMallSaleList, MallSellInfo.UpdateInfo).
/// The ack that carries it fills the fields.
/// </summary>
public class SeverMallSaleData
{
    public long id;
    public long mallid;
    public int configid;
    /// <summary>
    /// A DraviLix.ItemType value.
    /// </summary>
    public int type;
    public int count;
    public int price;
    public int mallmoney;
    public long overtime;
    /// <summary>
    /// Greater than 0 while the listing is visible to buyers.
    /// </summary>
    public int isshow;
    public int quality;
    public int strengthenlevel;
    public int careerid;
}
