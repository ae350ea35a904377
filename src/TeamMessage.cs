/*
 * Defines five team request types; each fixes its tag in the constructor and overrides Serialize
 * to join the tag and its fields with single spaces. Four of them put a player id first, and
 * TeamAgreeCallBackReq sends only its tag.
 */
using Message;

public class TeamSetStatusReq : CSNetMsgBaseReq
{
    public long playerid;
    public int leave;
    public TeamSetStatusReq()
    {
        SetTag("cTeamSetStatus");
    }

    public override string Serialize()
    {
        // For playerid 42 and leave 1, this returns the tag followed by " 42 1".
        return this.GetTag() + " " + playerid + " " + leave;
    }
}

public class TeamCallBackReq : CSNetMsgBaseReq
{
    public long playerid;
    public TeamCallBackReq()
    {
        SetTag("cTeamCallBack");
    }
    public override string Serialize()
    {
        return this.GetTag() + " " + playerid;
    }
}

public class TeamAcceptLeadReq : CSNetMsgBaseReq
{
    public long playerid;
    public int accept;

    public TeamAcceptLeadReq()
    {
        SetTag("cTeamAcceptLead");
    }

    public override string Serialize()
    {
        return this.GetTag() + " " + playerid + " " + accept;
    }
}

public class TeamAgreeCallBackReq : CSNetMsgBaseReq
{
    public TeamAgreeCallBackReq()
    {
        SetTag("cTeamAgreeCallBack");
    }

    public override string Serialize()
    {
        return this.GetTag();
    }
}

public class TeamModifyPosReq : CSNetMsgBaseReq
{
    public long playerid;
    public int left;
    public TeamModifyPosReq()
    {
        SetTag("cTeamModifyPos");
    }

    public override string Serialize()
    {
        // left is written as its integer value after the player id, so playerid 7 with left 2
        // gives the tag followed by " 7 2".
        return this.GetTag() + " " + playerid + " " + left;
    }
    
}
