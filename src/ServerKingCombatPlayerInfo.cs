using System;
using System.Collections.Generic;

/// <summary>
/// One fighter shown on the PvP king-fight matching screen.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerKingCombatPlayerInfo
{
    public int career;
    public string icon;
    /// <summary>
    /// True when the entry is a role, which is shown with its career name.
    /// </summary>
    public bool isRole;
    public int level;
    public string showName;
}
