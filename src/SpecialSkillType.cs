/// <summary>
/// 特殊技能图标显示类型
/// </summary>
public enum SpecialSkillType
{
    normal,    //普通技能
    special,   //自定义特殊技能（真气技能）
    assist,    //辅助技能（减攻防技能）
    /// <summary>
    /// Implicit value 3; reordering members would change every stored code.
    /// </summary>
    soul      //真气技能（防止与数据表中的soul冲突）
}
