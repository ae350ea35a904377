/// <summary>
/// Data module of the rolling combat-value display (战斗力滚动). Nothing in the client reads it
/// yet; it is registered so the module list stays whole. Instance is set only in Init.
/// </summary>
public class CombatValueSrocllManager : IGameData
{
    public static CombatValueSrocllManager Instance;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
    }
}
