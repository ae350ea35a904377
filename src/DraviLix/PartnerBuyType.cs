using System;

namespace DraviLix
{
    /// <summary>
    /// Starts at 1; 0 matches no buy type.
    /// </summary>
    public enum PartnerBuyType
    {
        /// <summary>
        /// 魔币
        /// </summary>
        mana = 1,
        /// <summary>
        /// 银币
        /// </summary>
        money = 2,

        /// <summary>
        /// VIP免费
        /// </summary>
        vip = 3,

        /// <summary>
        /// 活动赠送
        /// </summary>
        activities = 4,
    }

    /// <summary>
    /// 图鉴属性
    /// </summary>
    [Serializable]
    public enum PartnerCollectAttribute
    {
       num=0,  //数量
       flag=1 //最大等级标记,不减少
    }

    /// <summary>
    /// 宠物的战斗状态（备注：自动遇怪也会导致出整场景宠物持续收到消息，注意自动遇怪的原场景的隐藏）
    /// </summary>
	[Serializable]
	public enum PartnerCombatState
	{
		/// <summary>
		/// 空闲
		/// </summary>
		free = 0,

        /// <summary>
        /// 助战
        /// </summary>
        assist = 1,
		
        /// <summary>
        /// 出战
        /// </summary>
        combat = 2
	}

    [Serializable]
    public enum PartnerGetPlace
    {
        /// <summary>
        /// challenge is 0, so an unset place reads as challenge.
        /// </summary>
        challenge=0,//挑战
        buy=1,//购买
        get=2,//领取
    }
    public enum PartnerSortType
    {
        /// <summary>
        /// define is 0; assistdefine is 4, the assist-list default.
        /// </summary>
        define = 0,//默认
        level = 1,//等级
        career = 2,//职业
        combatvalue = 3,//战斗力
        assistdefine = 4//助战默认
    }
}
