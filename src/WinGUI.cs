/// <summary>
/// Views that a task type opens.
/// </summary>
public class WinGUI
{
    /// <summary>
    /// Values are task type ids (TaskTypeInfo.type, DraviLix.TaskType).
    /// </summary>
    public enum eOpenViewType
    {
        Guild = 28,  // the guild view: TaskType.checkGuild
    }
}
