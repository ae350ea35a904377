using System;

namespace DraviLix
{
    /// <summary>
    /// 设置类型
    /// </summary>
   [Serializable]
    public enum GameSettingType
    {
        /// <summary>
        /// Keys 0 to 5; the numbers in each note differ from these values.
        /// </summary>
        refuseStrangerNews = 0,     //拒绝陌生人消息
        acceptTeamInvite   = 1,     //4允许队伍邀请
        acceptQiecuo       = 2,     //5允许其它玩家切磋
        taskmatch          = 3,     //6任务匹配
        secrecy            = 4,     //49匿名状态
        firstgame          = 5      //1是否首次进入游戏
    }
}
