/// <summary>
/// Int switch values the server sends for an offer; OPEN is the "open" state compared with
/// BuyGoldManager.IsCloseMonthBuy() (0 there means closed).
/// </summary>
public static class MultipleType
{
    public const int OPEN = 1;
}
