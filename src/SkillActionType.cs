/// <summary>
/// 技能 动作类型
/// </summary>
public enum SkillActionType
{
    /// <summary>
    /// normal is 0, the default for an unset SkillActionType field.
    /// </summary>
    normal,
    remote,   //远程
    effectall,    //攻击全体播放
    effectsingle  //攻击单体播放
}

/// <summary>
/// 技能显示模式
/// </summary>
public enum SkillPage
{
    learn,
    change
}
