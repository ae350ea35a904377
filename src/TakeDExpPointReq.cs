/*
 * Claim request sent by ActivitydExpWindow; it serializes to its tag alone.
 */
using Message;

///领取双倍经验点
///cTakeDExpPoint
public class TakeDExpPointReq : CSNetMsgBaseReq
{
    public TakeDExpPointReq()
    {
        SetTag("cTakeDExpPoint");
    }

    public override string Serialize()
    {
        return GetTag();
    }
}
