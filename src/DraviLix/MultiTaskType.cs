namespace DraviLix
{
    /// <summary>
    /// Task types accepted through matching, as task type ids for GameUtils.SendAcceptTask: the
    /// love task is the team five-ring task (TaskType.five_ring_team), for which SendAcceptTask
    /// opens the KindWindow matching when the player has no team.
    /// </summary>
    public static class MultiTaskType
    {
        public const int rt_love_task = (int)TaskType.five_ring_team;
    }
}
