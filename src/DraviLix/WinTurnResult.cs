using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 回合结果：every command result of turn turnCount, in the order they are played.
    /// </summary>
    public class WinTurnResult : WinResult
    {
        public int turnCount;
        public List<WinCommandRes> turnList = new List<WinCommandRes>();

        public WinTurnResult() { }

        public override WinResultType resultType
        {
            get { return WinResultType.turn; }
        }
    }
}
