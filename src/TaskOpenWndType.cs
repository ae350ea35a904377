/// <summary>
/// 任务打开窗口类型
/// </summary>
public enum TaskOpenWndType
{
    /// <summary>
    /// 无
    /// </summary>
    none,
    /// <summary>
    /// 技能培养目录 进入技能培养界面
    /// </summary>
    career,
    /// <summary>
    /// 人物升级任务  进入技能培养界面
    /// </summary>
    master,
    /// <summary>
    /// 人物技能学习 进入技能培养界面
    /// </summary>
    masterlearnskill,
    /// <summary>
    /// 采集技能学习 进入技能培养界面
    /// </summary>
    petlearnskill,

    /// <summary>
    /// 人物技能升级任务
    /// </summary>
    masterUpskill,
    /// <summary>
    /// 宠物技能升级
    /// </summary>
    petUpskill,
    /// <summary>
    /// 打开采集子栏
    /// </summary>
    makelive,
    /// <summary>
    /// 制作药材任务
    /// </summary>
    zhiyao,
    /// <summary>
    /// 制作药石任务
    /// </summary>
    zhiyaoshi,
    /// <summary>
    /// 制作炸弹任务
    /// </summary>
    zhizhadan,
    /// <summary>
    /// 宠物经验20%
    /// </summary>
    petaddexp20,

    /// <summary>
    /// 宠物经验30%
    /// </summary>
    petaddexp30,
    /// <summary>
    /// 选择国家
    /// </summary>
    chooseCountry,

    /// <summary>
    /// 强化界面 打开打造界面
    /// </summary>
    strengWnd,
    /// <summary>
    /// 打开购买界面
    /// </summary>
    storeWnd,
    /// <summary>
    /// 图鉴
    /// </summary>
    handbookWnd,
    /// <summary>
    /// 打开宠物品质界面
    /// </summary>
    petqualityWnd,

    /// <summary>
    /// 打开元素界面
    /// </summary>
    presuremapWnd,

    /// <summary>
    /// 打开活动界面
    /// </summary>
    activityWnd,

    /// <summary>
    /// 打开背包界面
    /// </summary>
    bagWnd,

    /// <summary>
    /// 打开次元界面
    /// </summary>
    combinPetSoulWnd,
    /// <summary>
    /// 打开人物职业提升界面
    /// </summary>
    masterCareerUpWnd,
    /// <summary>
    /// 打开宠物职业提升界面
    /// </summary>
    petCareerUpWnd,
    /// <summary>
    /// 打开装备背包界面
    /// </summary>
    equipWnd,
    /// <summary>
    /// 打开坐骑卡牌界面
    /// </summary>
    petcardWnd,
    /// <summary>
    /// 打开坐骑界面
    /// </summary>
    mountWnd,
    /// <summary>
    /// 打开装备洗练界面
    /// </summary>
    equipWashWnd,
    /// <summary>
    /// 打开宠物“搭讪”功能页面
    /// </summary>
    petaddexp51,

    /// <summary>
    /// 打开宠物属性加点界面
    /// </summary>
    petaddpointWnd,
    /// <summary>
    /// 打开人物属性加点界面
    /// </summary>
    masteraddpoint,

    /// <summary>
    /// 打开宠物的升级增加亲密度任务
    /// </summary>
    petaddintificy,

    /// <summary>
    /// 打开邮件界面
    /// </summary>
    mailSaleWnd,
    /// <summary>
    /// 打开聊天界面
    /// </summary>
    chatWnd,
    /// <summary>
    /// 打开社会-帮派界面帮派界面
    /// </summary>
    guildWnd,
    /// <summary>
    /// 打开献祭界面
    /// </summary>
    petaddexp41,
    /// <summary>
    /// 获得经验20%
    /// </summary>
    petaddexp21,
    /// <summary>
    /// 宠物30级技能打造
    /// </summary>
    petSkillLevel30,
    /// <summary>
    /// 宠物40级技能打造
    /// </summary>
    petSkillLevel40,
    /// <summary>
    /// Members above take implicit values 0 to 38. This one is pinned to 40, so no member has 39,
    /// and later members count on from here: levelgiftWnd is 41, mallkuangshi 54. Adding two
    /// members above this line would push petSkillLevel40 to 40 as well, giving two names one
    /// value.
    /// </summary>
    petaddexp65 = 40,

    /// <summary>
    /// 活动-等级礼包界面
    /// </summary>
    levelgiftWnd,

    /// <summary>
    /// 经验为300%的书晶
    /// </summary>
    shujingaddexp,
    /// <summary>
    /// 技能为你的3级 经验为更高百分比的书晶
    /// </summary>
    shujingaskill, 
    /// <summary>
    /// 本服好友可以组队
    /// </summary>
    teamWnd,
    /// <summary>
    /// 寄居蟹组队
    /// </summary>
    singlecopy, 
    /// <summary>
    /// 被动技能 寄居蟹 自动升级
    /// </summary>
    masterbeidongskill,
    /// <summary>
    /// 50级以上的宠物坐骑50
    /// </summary>
    petSkillLevel50, 
    /// <summary>
    /// 60级以上的宠物坐骑50
    /// </summary>
    petSkillLevel60, 
    /// <summary>
    /// 70级以上的宠物坐骑50
    /// </summary>
    petSkillLevel70,
    /// <summary>
    /// 80级以上的宠物坐骑50
    /// </summary>
    petSkillLevel80,

	/// <summary>
	/// Implicit values 51 and 52, after petSkillLevel80 at 50. Add new members only at the end so
	/// these, mallmucai (53) and mallkuangshi (54) keep their codes.
	/// </summary>
	petaddexp61,
	petaddexp71,

    /// <summary>
    ///工坊-采集系统 打露珠 珍珠 60%经验
    /// </summary>
    mallmucai,
    /// <summary>
    ///工坊-采集系统 挖矿 60%经验
    /// </summary>
    mallkuangshi,
}
