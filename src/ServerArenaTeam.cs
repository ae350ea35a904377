using System;
using System.Collections.Generic;

/// <summary>
/// One arena opponent as the server lists it for ArenaManager.OnRefreshBattePlayer.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerArenaTeam
{
    public long id;
    public int career;
    public int cloth;
    public int combatval;
    /// <summary>
    /// Greater than 0 once this opponent has been fought.
    /// </summary>
    public int hasFight;
    public int level;
    public string name;
}
