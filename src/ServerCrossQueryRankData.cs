using System;
using System.Collections.Generic;

/// <summary>
/// One line of the cross-server challenge ranking (LiveDekaronManager.UpdateRank).
/// The ack that carries it fills the fields.
/// </summary>
public class ServerCrossQueryRankData
{
    public string name;
    public int continuekill;
    public int country;
    public int dead;
    public int exp;
    public int honor;
    public int kill;
    public int server;
}
