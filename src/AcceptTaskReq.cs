/*
 * Builds a task-accept request whose text is the tag, then the task type, then the config id.
 */
using Message;

public class AcceptTaskReq : CSNetMsgBaseReq
{
    public int tasktype;
    public int taskconfigid;

    public AcceptTaskReq()
    {
        SetTag("cAcceptTask");
    }

    public override string Serialize()
    {
        return this.GetTag() + " " + tasktype + " " + taskconfigid;
    }
}
