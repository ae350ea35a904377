/// <summary>
/// Bits of the free-click type that TownStage.TriggleClick returns and TownNoticeManager passes
/// to actionFreeClick.
/// </summary>
public enum TownNoticeType
{
    targetPlayer = 32,  // another player was tapped (TownTargetWindow opens for them)
}
