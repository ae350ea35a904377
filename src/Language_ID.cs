/// <summary>
/// GameNotice ids of the task panel's hints.
/// </summary>
public enum Language_ID
{
    GUILD_TASK = 20501,            // join a guild first
    TREASURE_FALL_TIP = 20502,     // the treasure monsters are on the world map
    DEFINE_MOB_INVAD_TIP = 20503,  // the invaders are on the world map
}
