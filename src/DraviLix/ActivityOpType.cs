using System;

namespace DraviLix
{
    /// <summary>
    /// 活动阶段
    /// </summary>
    public enum ActivityOpType
    {
        holiday = 1, //节日活动
        single = 2, //每日活动(单人)
        team = 3, //每日活动(组队)
        guild = 4,//公会活动
        week = 5,    //周活动
        /// <summary>
        /// over and canget have no match in ActivityTypeField, which stops at 5.
        /// </summary>
        over = 6,         //当前活动结束   
        canget = 7//当前活动可领取奖
    }

    /// <summary>
    /// 活动类型
    /// </summary>
    [System.Serializable]
    public enum ActivityTypeField
    {
        /// <summary>
        /// Same codes 1 to 5 as ActivityOpType.
        /// </summary>
        festival = 1,     //节日活动
        daily_single = 2, //每日活动(单人)
        daily_team = 3,   //每日活动(组队)
        guild = 4,        //公会活动
        weekly = 5,       //周活动
    }
}
