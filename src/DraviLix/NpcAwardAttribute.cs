using System;

namespace DraviLix
{
    [Serializable]
    public enum NpcAwardAttribute
    {
      count=0   //数量

    }
    /// <summary>
    /// NPC删除种类
    /// </summary>
   [Serializable]
    public enum NpcDeleteType
    {
       /// <summary>
       /// bySystem is 0, so an unset reason reads as a system delete.
       /// </summary>
       bySystem=0,//系统删除
       hpZero=1, //血量为0删除
       numberZero=2,//次数为0
       timeOver=3,//时间结束
       award=4,//boss领取奖励删除
       towerMaster=5//小怪自动追着主角打
    }
}
