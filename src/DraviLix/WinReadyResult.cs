namespace DraviLix
{
    /// <summary>
    /// 准备完毕：the team ownerid has given all its commands for turn turnCount.
    /// </summary>
    public class WinReadyResult : WinResult
    {
        public int turnCount;
        public long ownerid;

        public WinReadyResult() { }

        public override WinResultType resultType
        {
            get { return WinResultType.ready; }
        }
    }
}
