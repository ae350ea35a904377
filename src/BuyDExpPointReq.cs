/*
 * Purchase request for double-experience points; serializes as its tag, a space, then count.
 */
using Message;

///购买双倍经验点
///cBuyDExpPoint	count
public class BuyDExpPointReq : CSNetMsgBaseReq
{
    public int count;

    public BuyDExpPointReq()
    {
        SetTag("cBuyDExpPoint");
    }

    public override string Serialize()
    {
        return GetTag() + " " + count;
    }
}
