/// <summary>
/// Task sub types (TaskInfo.subType). Sub type 1 is the random-encounter (anlei) task that
/// TaskManager and LevelManager test by number.
/// </summary>
public enum TaskSubType
{
    hangup = 2,            // a hang-up task: shows the hang-up flag while it can be triggered
    guildRefreshTask = 3,  // a guild refresh task: left out of the task panel
}
