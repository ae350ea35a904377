using System;

/// <summary>
/// Equipment operation results (strengthen, quality up) for the equipment windows, and the
/// choices the windows keep between openings. Instance is set only in Init.
/// </summary>
public class EquipManager : IGameData
{
    public static EquipManager Instance;

    /// <summary>
    /// Raised with each strengthen result.
    /// </summary>
    public Action<EquipStrengthenAck> actionStrengthenResult;
    /// <summary>
    /// Raised with each quality-up result.
    /// </summary>
    public Action<EquipUpAck> actionEquipUpAck;

    /// <summary>
    /// True while a repair of one piece is under way (false for a repair of everything), so the
    /// windows show the right repair notice.
    /// </summary>
    public bool isSingleFix;
    /// <summary>
    /// The strengthen page's "protect" choice, kept while the page is closed.
    /// </summary>
    public bool isProtectStrengthen;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        isSingleFix = false;
        isProtectStrengthen = false;
    }
}
