namespace DraviLix
{
    /// <summary>
    /// 等待指令：a turn's command phase opens. curTime and nowTime are server times in ticks; when
    /// curTime is positive the phase began curTime - nowTime earlier (a reconnect into a running
    /// turn), and the client's countdown is shortened by that much.
    /// </summary>
    public class WinWaitResult : WinResult
    {
        public int turnCount;
        public long curTime;
        public long nowTime;

        public WinWaitResult() { }

        public override WinResultType resultType
        {
            get { return WinResultType.wait; }
        }
    }
}
