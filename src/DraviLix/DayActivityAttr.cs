namespace DraviLix
{
    /// <summary>
    /// 每日活动
    /// </summary>
    public enum DayActivityAttr
    {
        /// <summary>
        /// count is key 0, buy key 1.
        /// </summary>
        count = 0,
        buy = 1
    }

    /// <summary>
    /// 每日活动
    /// </summary>
    public enum DayActivityType
    {
        /// <summary>
        /// Starts at 1; 0 matches no daily activity.
        /// </summary>
        climbtower = 1, //登塔
        arena = 2, //擂台  
        biwu = 3,//比武
        falan_circle = 4, //法轮
        treasuremap = 5, //宝图任务
        hero = 6,    //勇者士兵
        career = 7,//职业任务
        mowu = 8,  //魔物强袭
        mowang = 9,//魔王袭击
        pet_arena = 10,//宠物比武
        hangup = 11,//挂机

    }
}
