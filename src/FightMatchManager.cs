/// <summary>
/// Data module of the 1v1 championship (争霸赛). Nothing in the client reads it yet; it is
/// registered so the module list stays whole. Instance is set only in Init.
/// </summary>
public class FightMatchManager : IGameData
{
    public static FightMatchManager Instance;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
    }
}
