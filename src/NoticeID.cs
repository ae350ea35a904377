/// <summary>
/// GameNotice ids of the bag's selling and using notices.
/// </summary>
public static class NoticeID
{
    public const int equip_sell_no = 20201;       // the item cannot be sold back
    public const int equip_sell_sure = 20202;     // confirm selling the equipment
    public const int sell_sure_gold = 20203;      // confirm selling for gold
    public const int sell_sure = 20204;           // confirm selling
    public const int summmary_not_mall = 20205;   // a time-limited item
}
