using System;

namespace DraviLix
{
    //选择位置类型
    [Serializable]
    public enum LevelPositionType
    {
		aoto = 0, //归正区域内自动配置坐标 互相冲突的选项，不能使用AND配合 
		mob = 1,  //配置怪物区域的合理坐标
		stall = 2, //摊位生成点
		treasure = 3,  //吉宝生成点
		treasuremob = 4,//吉宝怪物生成区域随机
		treasuremobboss = 5 //吉宝怪物生成boss
    }

    //选择随机类型
    [Serializable]
    public enum LevelRadomType
    {
        /// <summary>
        /// Sole member is 1.
        /// </summary>
        treasure = 1   //吉宝   
    }

    //选择模式：互相冲突的选项，不能使用AND配合
    [Serializable]
    public enum LevelType
    {
		/// <summary>
		/// Values 1 to 4; since they can't be combined, store one value, not flags.
		/// </summary>
		town = 1,      //归正选择： //任务类型【1.0无标记】：需要用此标记，表示此对象是没有行为标记的可以使用AddNpc 或者 领取任务，城镇NPC的禁用和还原使用此标记
		guild = 2,     //选择类型：野外宝箱【2.0野外场景】、
		field = 3,       //选择类型：帮派BOSS、篝火【3.0野外场景】、
		combat = 4      //选择类型：活动场景等动态地图数据生成入口、摄像机移动随机点等【4.0野外场景】、    
    }
}
