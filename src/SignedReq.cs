/*
 * Parameterless request; Serialize returns only the tag set in its constructor.
 */
using Message;

///请求累计签到
///cSigned
public class SignedReq : CSNetMsgBaseReq
{
    public SignedReq()
    {
        SetTag("cSigned");
    }
	
	public override string Serialize()
	{
		return GetTag();
	}
}
