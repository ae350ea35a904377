/// <summary>
/// One reward egg of the colosseum: id, quality, state (1 empty, 2 ready to open, 3 hatching,
/// 4 opened) and when it hatches (server seconds).
/// </summary>
public class PAEggsInfo
{
    public int id;
    public int quality;
    public int status;
    public long left_seconds;
}
