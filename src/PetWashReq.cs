/*
 * Request serialized as its tag, followed by a space and petid.
 */
using Message;

///可以洗髓的弟子列表
///cPetWash	petid	
public class PetWashReq : CSNetMsgBaseReq
{
    public long petid;

    public PetWashReq()
    {
        SetTag("cPetWash");
    }
	
	public override string Serialize()
	{
		return GetTag()+" "+petid;
	}
}
