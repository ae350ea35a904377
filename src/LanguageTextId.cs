/// <summary>
/// Text ids of the mount page: the RidingHorses_*Ride/StateR/LL/NL and TeamAttri_ZLNB_Upgrade
/// texts are LanguageTable ids (read with LanguageManager.GetLanguage); the others are
/// GameNotice ids (shown with GameNotice.ShowNotice or passed to GameUtils.IsServerPk).
/// </summary>
public static class LanguageTextId
{
    public const int RidingHorses_Ride = 20101;              // mount: ride
    public const int RidingHorses_StateR = 20102;            // mount: riding now
    public const int RidingHorses_LL = 20103;                // mount: needs level {0}
    public const int RidingHorses_NL = 20104;                // rank up: needs level {0}
    public const int TeamAttri_ZLNB_Upgrade = 20105;         // rank up: needs quality {0}
    public const int FIGHTING_NOT_PAIMAI = 20106;            // not on a server PK map
    public const int DonotHaveEnough = 20107;                // not enough items
    public const int RidingHorses_Lup = 20108;               // mount reached level {0}
    public const int TeamAttri_TJCL_NoEnough = 20109;        // not enough upgrade material
    public const int RidingHorses_UpgradeR = 20110;          // confirm the mount upgrade
    public const int TeamAttri_ZLNB_UpgradeFirst = 20111;    // raise the career rank first
}
