/// <summary>
/// 活动类型
/// </summary>
namespace DraviLix
{
    /// <summary>
    /// Starts at 1: bornfire 1, boss 2, box 3.
    /// </summary>
    public enum GuildActivitiesType
    {
        bornfire=1,  //篝火
        boss=2,      //帮派BOSS
        box=3       //宝箱
    }
}
