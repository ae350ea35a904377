using Ionic.Zlib;
using ProtoBuf;
using LitJson;

namespace DraviLix
{
    public enum Place
    {
        BAG = 0,		//背包格
        CAIJI_BAG, 		//采集背包格
        GUAJI_BAG,		//挂机背包格位置
        EQUIP_BAG,		//装备背包 新加
        /// <summary>
        /// Explicit 18 leaves 4 to 17 unused; MALL_PALCE follows as 19.
        /// </summary>
        PET_SHOP = 18,		//宠物城
        MALL_PALCE,		//道具城

        /// <summary>
        /// EQUIP_BEGIN and EQUIP_END are exclusive bounds: an equipment slot p satisfies
        /// EQUIP_BEGIN &lt; p &lt; EQUIP_END, i.e. 21 to 30. A new slot must go before EQUIP_END.
        /// </summary>
        EQUIP_BEGIN = 20,//装备开始标志
        WEAPON,			//武器
        HAT,			//帽子
        CLOTHES,		//衣服
        SHOES,			//鞋子
        SHIELD,			//盾牌
        HEADDRESS,		//头饰
        BRACELET,		//手镯
        EARRINGS,		//耳环
        NECKLACE,		//项链
        RING,			//戒指
        EQUIP_END,//装备结束标志
    }
}
