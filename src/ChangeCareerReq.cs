/*
 * Builds a career-change request whose text is the tag followed only by careerid.
 */
using Message;

public class ChangeCareerReq : CSNetMsgBaseReq
{
    public int type;
    public int careerid;


    public ChangeCareerReq()
    {
        SetTag("cChangeCareer");
    }

    public override string Serialize()
    {
        return this.GetTag() + " " + this.careerid;
    }
}
