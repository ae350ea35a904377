/*
 * Defines two store request types: one writes a mall id after its tag, and the other sends only
 * its tag.
 */
using Message;

public class MallForeverReq : CSNetMsgBaseReq
{
    public long mallid;
    public MallForeverReq()
    {
        SetTag("cMallForever");
    }

    public override string Serialize()
    {
        return this.GetTag() + " " + mallid;
    }
}

public class MallRecordReq : CSNetMsgBaseReq
{
    public MallRecordReq()
    {
        SetTag("cMallRecord");
    }

    public override string Serialize()
    {
        return this.GetTag();
    }
}
