using System;

namespace DraviLix
{
    /// <summary>
    /// 技能分类
    /// </summary>
    [Serializable]
    public enum PetSkillType
    {
		/// <summary>
		/// attack is 0, so an unset category reads as attack.
		/// </summary>
		attack = 0, //进攻技能
		assist = 1, //辅助技能
		soul = 2,//魂魄技能
		talent=3//天赋技能
	}

    /// <summary>
    /// 摆摊属性
    /// </summary>
    [Serializable]
    public enum PetStallAttribute
    {
        pettypeid = 0,     //摆摊宠物id

        stalltype = 1,     //摆摊类型 摊位的大小

        remaintime = 2,     //摆摊 剩余使用时限 秒

        starttime = 3,   //摆摊 开始时间 时间戳

        isstall = 4,    //是否在摆摊中 摊位是否可用

        title = 5,      //出售板title

        content = 6,     //出售版显示内容

        petid = 7,          //宠物数据
    }

    //摆摊状态
    [Serializable]
    public enum PetStallState
    {
        /// <summary>
        /// none is 0, so an unset stall state reads as not stalling.
        /// </summary>
        none = 0, //未摆摊
        stall = 1//摆摊
    }
}
