/// <summary>
/// 战突技能类型
/// </summary>
public enum WinCtrlState
{
    /// <summary>
    /// idle is 0, so an unset state reads as idle.
    /// </summary>
    idle,  //等待（游戏初始普通状态）
    attack,      //积蓄（玩家完成战突技能施放）
    die    //爆彻（玩家在被攻击时触发战突技能）
}
