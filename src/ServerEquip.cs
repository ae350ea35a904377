using System;
using System.Collections.Generic;

/// <summary>
/// One piece of equipment as the server sends it; BagManager.AddEquip and EquipInfo build from it.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerEquip
{
    public long id;
    public int configid;
    /// <summary>
    /// 0 when the equipment is in the bag, else the id of the partner wearing it.
    /// </summary>
    public long partnerid;
    public string attributeid;
    public int durable;
    public int exchange_unlock_time;
    public string jewelid;
    public int quality;
    public int strengthen;
    public string tempwashid;
    public long validterm;
    public string washid;
}
