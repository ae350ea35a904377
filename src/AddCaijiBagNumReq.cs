/*
 * Builds a request with no fields; its text is the tag followed by one trailing space.
 */
using Message;

public class AddCaijiBagNumReq : CSNetMsgBaseReq
{

    public AddCaijiBagNumReq()
    {
        SetTag("cLiveSkillCaijiBagAdd");
    }

    public override string Serialize()
    {
        return this.GetTag() + " ";
    }
}
