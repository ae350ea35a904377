/*
 * Report kinds pair an outcome with the atk or def side, and wins also record changed or not
 * changed; pet egg states start at empty = 1.
 */
namespace DraviLix
{
    /// <summary>
    /// 比武战报类型
    /// </summary>
    public enum PABattleHistoryType
    {
        fail_atk = 0,
        fail_def = 1,
        win_changed_atk = 2,
        win_not_changed_atk = 3,
        win_changed_def = 4,
        win_not_changed_def = 5
    }

    /// <summary>
    /// 宠物蛋状态
    /// </summary>
    public enum PAEggStatus
    {
        empty = 1,
        init = 2, //未孵化
        hatching = 3,//孵化中
        hatched = 4
    }
}
