namespace DraviLix
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum FiveRingTaskType
    {
        /// <summary>
        /// Starts at 1; 0 matches no task type.
        /// </summary>
        match = 1,  //五环比赛
        invate = 2, //邀赛
        accepted = 3 //应邀
    }
}
