/*
 * Holds three request types that each set their tag in the constructor; only HangSetPetReq adds
 * fields after the tag, namely the partner id and the state.
 */
using Message;

public class HangBuyBagReq : CSNetMsgBaseReq
{
    public HangBuyBagReq()
    {
        SetTag("cHangBuyBag");
    }

    public override string Serialize()
    {
        return this.GetTag();
    }
}

public class HangSetPetReq : CSNetMsgBaseReq
{
    public long partnerid;
    public int state;

    public HangSetPetReq()
    {
        SetTag("cHangSetPet");
    }

    public override string Serialize()
    {
        // For partnerid 5 and state 1, the text ends in " 5 1", so the two values must stay in
        // this order.
        return this.GetTag() + " " + this.partnerid + " " + this.state;
    }
}

public class HangBuyPetReq : CSNetMsgBaseReq
{
    public HangBuyPetReq()
    {
        SetTag("cHangBuyPet");
    }

    public override string Serialize()
    {
        return this.GetTag();
    }
}
