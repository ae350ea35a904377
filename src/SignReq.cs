/*
 * Request with no fields; its wire form is the tag alone.
 */
using Message;

///请求签到
///cSign
public class SignReq : CSNetMsgBaseReq
{
    public SignReq()
    {
        SetTag("cSign");
    }
	
	public override string Serialize()
	{
		return GetTag();
	}
}
