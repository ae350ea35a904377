/*
 * Builds a task-completion request whose text is the tag followed by the task type.
 */
using Message;

public class TaskCompleteReq : CSNetMsgBaseReq
{
    public int tasktype;

    public TaskCompleteReq()
    {
        SetTag("cTaskComplete");
    }

    public override string Serialize()
    {
        return this.GetTag() + " " + tasktype;
    }
}
