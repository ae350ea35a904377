/// <summary>
/// LanguageTable ids of the bag window's button and hint texts.
/// </summary>
public static class OtherText
{
    public const int confimsell = 20301;          // confirm the sale
    public const int cancelsell = 20302;          // cancel the sale
    public const int bagsell = 20303;             // sell
    public const int rightbagselectitem = 20304;  // pick items to sell in the bag
    public const int emptysellitemtip = 20305;    // nothing to sell
    public const int make = 20306;                // make
    public const int bagcombin = 20307;           // combine
    public const int bagdouse = 20308;            // use
}
