/// <summary>
/// While a wild pet that can be caught is on the field the battle is fought by hand (so the
/// player can catch it); once it is gone (caught, fled, dead) or the battle ends, the fight
/// mode chosen before comes back.
/// </summary>
public class CombatGrapRetoration : IRetoration
{
    private CombatFightState mFightState;

    public void OnPreRecord()
    {
        mFightState = CombatStage.Instance.combatFightState;
        if (mFightState != CombatFightState.contrl)
        {
            CombatStage.Instance.OnSetCombatFightState(CombatFightState.contrl);
        }
    }

    public void OnRetoration()
    {
        if (CombatStage.Instance != null && CombatStage.Instance.combatFightState != mFightState)
        {
            CombatStage.Instance.OnSetCombatFightState(mFightState);
        }
    }
}
