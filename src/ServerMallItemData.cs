using System;
using System.Collections.Generic;

/// <summary>
/// One market listing as the server sends it (MallManager, MallItemInfo.UpdateInfo).
/// The ack that carries it fills the fields.
/// </summary>
public class ServerMallItemData
{
    public long id;
    public long mallid;
    public int quality;
    public long endtime;
    public int strengthenlevel;
    public int careerid;
    public int configid;
    public int count;
    public long ownerid;
    public int price;
    /// <summary>
    /// A DraviLix.ItemType value.
    /// </summary>
    public int type;
}
