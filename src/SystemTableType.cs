/// <summary>
/// Game systems by id; the id is also the GameNotice shown when the system is closed on a server
/// PK map.
/// </summary>
public enum SystemTableType
{
    task = 20601,
}
