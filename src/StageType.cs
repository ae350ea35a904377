/// <summary>
/// 游戏阶段类型
/// </summary>
public enum StageType
{
    /// <summary>
    /// 启动界面
    /// </summary>
    LaunchStage,

    /// <summary>
    /// 创建角色界面
    /// </summary>
    CreateRoleStage,

    /// <summary>
    /// 登陆界面
    /// </summary>
    LoginStage,

    /// <summary>
    /// 城镇界面
    /// </summary>
    TownStage,

    /// <summary>
    /// 战斗界面
    /// </summary>
    CombatStage,

    /// <summary>
    /// 无
    /// </summary>
    None
}
