namespace DraviLix
{
    /// <summary>
    /// 领取奖励的玩家
    /// </summary>
    public enum AwardStyle
    {
        /// <summary>
        /// none is 0, the default; except leaves out the player's own.
        /// </summary>
        none = 0,
        except = 1//除自己外的玩家
    }
}
