/*
 * Builds a request that pairs a partner id with an assist position, sent as the tag, then the id,
 * then the position.
 */
using Message;

public class PetSetAssistPosReq : CSNetMsgBaseReq
{
    public long partnerid;
    public int pos;
    public PetSetAssistPosReq()
    {
        SetTag("cPetSetAssistPos");
    }
    public override string Serialize()
    {
        return this.GetTag() + " " + partnerid + " " + pos;
    }

}
