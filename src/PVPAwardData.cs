using System;

/// <summary>
/// Config row of a PvP activity award, looked up by activity type * 100 + award index
/// (PvpActivityInfo); loaded from PVPAwardTable.
/// </summary>
[Serializable]
public class PVPAwardData
{
    public int id;
    /// <summary>
    /// 0: count counts all fights; any other value: count counts wins only.
    /// </summary>
    public int type;
    public int count;
    public int nameLid;
}
