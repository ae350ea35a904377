/// <summary>
/// A model's actions. Each member's name is also the name of its animation clip
/// (GameUtils.modleActionTypeStr is filled from these names by value), so the names are data.
/// Values index that 15-slot table: 0 (Stand) and 3 (Run) double as a mount's stand and run clips,
/// 11 (Create) is the one-off pose of the partner shown on role creation.
/// </summary>
public enum ModleActionType
{
    Stand = 0,
    Attack1 = 1,
    Attack2 = 2,
    Run = 3,
    Hurt = 4,
    Death = 5,
    Win = 6,
    Defend = 7,
    Walk = 8,
    StandNormal = 9,
    Struggle = 10,
    Create = 11,
    MountStand = 12,
    MountRun = 13,
}
