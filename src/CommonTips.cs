/// <summary>
/// Ids of common notices in the GameNotice table, shown with GameNotice.ShowNotice((int)...).
/// </summary>
public enum CommonTips
{
    ttt_account_in_player_tower = 20001,   // the account is in the player tower
    beInFighting = 20002,                  // not while fighting
    inTeamCannotGotoArena = 20003,         // no arena while in a team
    can_not_use_farest_now = 20004,        // the far travel cannot be used now
    livenessChange = 20005,                // the liveness changed
}
