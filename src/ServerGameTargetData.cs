using System;
using System.Collections.Generic;

/// <summary>
/// One game target the server reports to GameTargetManager.RefreshTargetInfo.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerGameTargetData
{
    public int configID;
    public int state;
    public string progress;
}
