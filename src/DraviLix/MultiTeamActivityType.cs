using System;

namespace DraviLix
{
    //多人活动类型
    public enum MultiTeamActivityType
    {
                /// <summary>
                /// Starts at 1: guaji 1, boss 2, pvp 3.
                /// </summary>
                guaji = 1,
                boss = 2,
                pvp = 3    
    }

    /// <summary>
    /// 多人队伍属性
    /// </summary>
    [Serializable]
    public enum MultiTeamAttribute
    {
        /// <summary>
        /// Keys 0 to 6 set explicitly.
        /// </summary>
        tasktype = 0,//通用类型（采药 采矿）
        leveltype=1,//等级类型
        players=2,//团队人数
        /// <summary>
        /// 离开的玩家
        /// </summary>
        leavelist=3,
        /// <summary>
        /// 玩家带的伙伴
        /// </summary>
        partners=4,
        applycount=5,//申请数量
        online=6//在线人数
    }
}
