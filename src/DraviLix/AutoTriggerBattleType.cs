using System;

/// <summary>
/// 登塔
/// </summary>
namespace DraviLix
{
    /// <summary>
    /// 自动寻路触发类型
    /// </summary>
    [System.Serializable]
    public enum AutoTriggerBattleType
    {
        /// <summary>
        /// none is 0, the default; step and time pick the trigger measure.
        /// </summary>
        none = 0,
        step = 1,   //步数
        time = 2    //时间
    }
}
