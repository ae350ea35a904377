namespace DraviLix
{
    /// <summary>
    /// 战斗开始：the server has set the battle up; the first turn can be asked for.
    /// </summary>
    public class WinCombatStartResult : WinResult
    {
        public WinCombatStartResult() { }

        public override WinResultType resultType
        {
            get { return WinResultType.start; }
        }
    }
}
