using System;
using System.Collections.Generic;

/// <summary>
/// The world-boss red envelope state that ActivityManager keeps and the town and combat windows show.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerRedEnvelopeData
{
    /// <summary>
    /// Time stamp of the next reset; 0 when none is scheduled.
    /// </summary>
    public long nextResetTs;
    public int table_id;
    public int pack_Num;
    /// <summary>
    /// A ShopCostType value: the currency the envelope pays in.
    /// </summary>
    public int pack_Type;
    public int pack_Value;
    public int red_envelope_count;
}
