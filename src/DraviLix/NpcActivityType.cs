using System;


namespace DraviLix
{
    /// <summary>
    /// npc活动类型
    /// </summary>
    [Serializable]
    public enum NpcActivityType
    {
        /// <summary>
        /// Starts at 1; 0 matches no activity type.
        /// </summary>
        once =1,//一次，领取后npc直接掉
        once_every_week = 2,//随机npc场景内出现--周
        manual = 3,//按剧本展示或消失
        mess = 4,//固定时间出现，按人数出现
        random = 5//随机
    }
     

  
    /// <summary>
    /// NPC属性
    /// </summary>
    [Serializable]
    public enum NpcAttribute
    {
        /// <summary>
        /// battle_id is key 0.
        /// </summary>
        battle_id = 0,
        add_exp_count = 1
    }
}
