using System;

/// <summary>
/// 采集技能
/// </summary>
namespace DraviLix
{
    /// <summary>
    /// 制作类型
    /// </summary>
    [Serializable]
    public enum LiveCareerOpType
    {
        /// <summary>
        /// 完成任务升级
        /// </summary>
        up=1,
        /// <summary>
        /// 直接换成对应的
        /// </summary>
        change=2
    }
    /// <summary>
    /// 技能属性
    /// </summary>
    [Serializable]
    public enum LiveSkillAttribute
    {
		/// <summary>
		/// Keys 0 to 2 set explicitly.
		/// </summary>
		level=0,  //技能等级
		proficiency=1,//熟练度
		stage=2 //技能阶段
	}
    /// <summary>
    /// 采集类型
    /// </summary>
    [Serializable]
    public enum LiveSkillType
    {
		/// <summary>
		/// Codes 1, 4, 5, 7; no member has 0, 2, 3 or 6.
		/// </summary>
		caiji=1, 
		wuqi=4, 
        fangju=5,  
        shipin=7,
        none=0, find=2
    }
}
