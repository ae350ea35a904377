/// <summary>
/// Pages of MultiTeamWindow: the own team, and the automatic matching (quick team) page.
/// </summary>
public enum MultiTeamPage
{
    MyTeam = 0,
    AutoTeam = 1,
}
