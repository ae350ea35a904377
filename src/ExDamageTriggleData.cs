using System.Collections.Generic;
using DraviLix;

/// <summary>
/// Extra damage records a fighter gets after a hit of an attack (its own buff records, counted
/// from the hit): they are applied triggleTime seconds after the attack's damage.
/// </summary>
public class ExDamageTriggleData
{
    public float triggleTime;
    public List<WinDamage> damages = new List<WinDamage>();
}
