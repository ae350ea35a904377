/// <summary>
/// TaskInfo.taskType values: normal tasks have no task type (TaskType.none) and so no turn text;
/// story tasks are the main line (TaskType.main_line).
/// </summary>
public enum TaskTypeID
{
    nomarl = 0,
    story = 4,
}
