/*
 * Builds a request with no fields whose text is just its tag.
 */
using Message;

public class MopTowerReq : CSNetMsgBaseReq
{
    public MopTowerReq()
    {
        SetTag("cMopTower");
    }

    public override string Serialize()
    {
        return this.GetTag();
    }
}
