using System;
using Ionic.Zlib;
using ProtoBuf;
using LitJson;

namespace DraviLix
{
    [Serializable]
    public enum SkillType
    {
        initiative = 0,
        passive,
        soul,
        /// <summary>
        /// count gives the number of real members, 3, and must stay last.
        /// </summary>
        count,
    }
    public enum TargetConditonJudgeType
    {
        equal = 0,  //等于
        greaterOrEqual = 1,  //大于等于
    };
    public enum TargetConditon
    {
        /// <summary>
        /// Starts at 1 with explicit values, so reordering the lines does not change the ids.
        /// </summary>
        career_skill = 1,	//职业技能数量
        pet_skill = 2,		//宠物技能数量
        gaizaho = 3,		//改造次数
        yongYao = 4,		//拥药次数
        qiangHua = 5,		//强化装备
        chongZhu = 6,		//重铸装备
        paiMai = 7,			//派埋
        jinJie = 8,			//进阶
        zuoQi_level = 9,	//坐骑等级
        shop_buy = 10,		//商城购买
        zuoQi_xunShou = 11,	//坐骑寻兽
        have_equip = 12,	//拥有装备
        fengYin_level = 13,	//宠物封印等级
        pet_count = 14,	//宠物数量

    };
    public enum TargetCountChangeType
    {
        /// <summary>
        /// addCount adds to the stored count; setCount replaces it.
        /// </summary>
        addCount = 0,  //加
        setCount = 1,  //设
    };

    public enum TargetSideType
    {
        Other = 0,
        Our = 1,
    }
    public enum TargetFindType
    {
        random = 0,//随机
        opposite = 1,//相对位置
        special = 2,//指定位置

    }

}
