/// <summary>
/// One nearby player as ApplyPlayerDataUI binds it. The UI reads none of its fields, so the class
/// carries none.
/// </summary>
public class ServerNearPlayerData
{
}
