/// <summary>
/// 界面UI特效分类
/// </summary>
public enum UIeffectType
{
    /// <summary>
    /// 战斗-玩家UI（头顶UI 血条）
    /// </summary>
    CombatPlayerUI = 0,
    /// <summary>
    ///  技能表现特效（范围特效，替换模型，突进）
    /// </summary>
    CombatSkill,

    /// <summary>
    /// 通用剧情表现特效（碎玻璃，凿刻文字）
    /// </summary>
    CommonStory,

    /// <summary>
    /// 主界面地面捡取宝箱
    /// </summary>
    DropBox,

    /// <summary>
    /// 镜头组件内置的镜头拉近时 血条
    /// </summary>
    SubHp,

    /// <summary>
    /// 通用战斗特效（赞）
    /// </summary>
    CombatCommonEffect,

    /// <summary>
    /// 战斗说话特效（感叹号，问号）
    /// </summary>
    CombatSpeakEffect,

    /// <summary>
    /// 战斗伤害表现字体特效（死亡 乱舞）
    /// </summary>
    SpecDamage,

    /// <summary>
    /// 五行破魔特效表现组件
    /// </summary>
    CombinEffect,

    /// <summary>
    /// 五行五方向特效
    /// </summary>
    ElementEffect,

    /// <summary>
    /// 主界面 玩家名字
    /// </summary>
    TownPlayerName,

    /// <summary>
    /// 主界面 npc名字
    /// </summary>
    TownNpcName,

    /// <summary>
    /// 主界面 帮派建筑名和透明按钮
    /// </summary>
    TownGuildName,

    /// <summary>
    /// 称号特效
    /// </summary>
    TownPlayerTitle,

    /// <summary>
    /// 摊位称号
    /// </summary>
    TownPetStallTitle,

    /// <summary>
    /// Continues the implicit count: AotoFinding is 15, TeamHeadFlag 18.
    /// </summary>
    AotoFinding,

    CombatFlag,

    HangUpFlag,

    TeamHeadFlag,
    /// <summary>
    /// 主角控制器战斗怪物标记
    /// </summary>
    TownCountryIcon,

	/// <summary>
	/// DeathTime is 20 and KillCount 21.
	/// </summary>
	DeathTime,

	KillCount,
    TownTitle,
    
    NpcHp,
	/// <summary>
	/// 进度条，NPC出生的时候出现，进度未定义
	/// </summary>
	ProgressBar,
	/// <summary>
	/// 按进度显示 专门用于主城interactNPC
	/// </summary>
	NpcProgress,
    /// <summary>
    /// MasterTask 26 and SubTask 27 are last; append new kinds after them so earlier values stay
    /// fixed.
    /// </summary>
    MasterTask,
    SubTask,
    /// <summary>
    /// Combat UI that CombatStage parents to its system UI layer instead of the effect layer.
    /// </summary>
    CrCoupanel,
}
