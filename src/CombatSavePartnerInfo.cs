/// <summary>
/// A fighter of the player's side as it was when the battle started (level and exp), so the
/// result can show what it gained.
/// </summary>
public class CombatSavePartnerInfo
{
    public PartnerInfo partner;
    public int level;
    public long exp;

    public CombatSavePartnerInfo(PartnerInfo _partner)
    {
        partner = _partner;
        if (_partner != null)
        {
            level = _partner.level;
            exp = _partner.exp;
        }
    }
}
