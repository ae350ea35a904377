using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 战斗结束：the ids of the winning teams and how the battle ended.
    /// </summary>
    public class WinCombatResult : WinResult
    {
        /// <summary>
        /// How the battle ended.
        /// </summary>
        public enum WCResultType
        {
            normal = 0,     //一方全灭或逃跑
            turnover = 1,   //达到最大回合数
        }

        /// <summary>
        /// What decided a battle that ran out of turns.
        /// </summary>
        public enum WCResultExtraCode
        {
            none = 0,
            livecount = 1,  //存活数量
            hprate = 2,     //剩余血量比例
        }

        public List<long> winidlist = new List<long>();
        public WCResultType wcResultType;
        public WCResultExtraCode wcResultExtraCode;
        public WinBattleType battleType;

        public WinCombatResult() { }

        public override WinResultType resultType
        {
            get { return WinResultType.over; }
        }
    }
}
