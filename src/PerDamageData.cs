using DraviLix;

/// <summary>
/// The share of one damage record shown by one hit of a multi-hit action: the number shown
/// (damage) and the hp and mp it takes (negative when restored).
/// </summary>
public class PerDamageData
{
    public int damage;
    public int subhp;
    public int submp;

    /// <summary>
    /// The whole record in one hit.
    /// </summary>
    public PerDamageData(WinDamage _damage)
    {
        damage = _damage.value;
        subhp = _damage.subhp;
        submp = _damage.submp;
    }

    public PerDamageData(int _damage, int _subhp, int _submp)
    {
        damage = _damage;
        subhp = _subhp;
        submp = _submp;
    }
}
