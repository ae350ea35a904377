using System;

namespace DraviLix
{
    /// <summary>
    /// 帮派属性
    /// </summary>
    [Serializable]
    public enum GuildAttribute
    {
        /// <summary>
        /// Keys 0 to 18, each set explicitly.
        /// </summary>
        name = 0,
        rank = 1,
        level = 2,
        prestige = 3, //威望
        founds = 4,   //神石
        number = 5,  //数量
        master = 6,
        jion_state = 7,
        purpose = 8,
        notice = 9,
        appynumber = 10,
        onlinelist = 11,
        bosslevel = 12,
        topDuration = 13,
        needCombine = 14,
        /// <summary>
        /// old协议号32780，没有语种的概念。
        /// </summary>
        language = 15,
        country = 16,
        icon = 17,
		guild_trophy = 18
    }
	/// <summary>
	/// 帮派身份类型
	/// </summary>
	public enum GuildIdentity
	{
		/// <summary>
		/// Ranks start at 1 with head; 0 matches no identity.
		/// </summary>
		head = 1,    //帮主
		subhead = 2,  //副帮主
		master = 3,   //长老
		common = 4    //弟子
	}
	/// <summary>
	/// 加入帮派类型
	/// </summary>
	public enum GuildJionType
	{
		/// <summary>
		/// apply is 0, the default join type.
		/// </summary>
		apply = 0,
		immediately = 1
	}

    /// <summary>
    /// 帮派天赋属性
    /// </summary>
    [Serializable]
    public enum GuildTalentAttribute
    {
        level = 0    //天赋等级
    }
}
