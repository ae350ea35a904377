/// <summary>
/// Sound ids (SoundTable) of the fight result jingles, played when a fight ends in a win or a loss.
/// </summary>
public enum SoundEffectID
{
    CombatWin = 105,
    CombatLose = 106,
}
