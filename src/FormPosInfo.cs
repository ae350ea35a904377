/// <summary>
/// One place of a battle formation: the partner id standing there and its position.
/// </summary>
public class FormPosInfo
{
    public long id;
    public int pos;
}
