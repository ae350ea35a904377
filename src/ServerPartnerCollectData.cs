using System;
using System.Collections.Generic;

/// <summary>
/// The partner-collection state the server sends to PartnerCollectInfo.UpdateInfo.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerPartnerCollectData
{
    public string flag;
    public int num;
}
