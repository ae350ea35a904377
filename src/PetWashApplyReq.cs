/*
 * Request whose wire form is its tag, one space, then petid.
 */
using Message;
using DraviLix;

//洗髓
//cPetWashApply	id	
public class PetWashApplyReq : CSNetMsgBaseReq
{
    public long petid;

    public PetWashApplyReq()
    {
        SetTag("cPetWashApply");
    }

    public override string Serialize()
    {
        return GetTag()+" "+petid;
    }
}
