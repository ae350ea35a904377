using System;
using System.Collections.Generic;

/// <summary>
/// One partner exchange count, for HandBookManager.UpdatePetExchange.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerPetExchangeData
{
    public int configid;
    public int count;
    public int partnerid;
}
