/*
 * A buff that ends itself on the first non-shanbi damage reported to OnBeAttackDamage. It sets
 * mHasAttack so CanRemove reports true, and it returns an attackbuff entry that lists this buff's
 * id for removal. Damage from the maker is ignored while round is still 0.
 */
namespace DraviLix
{
    public class HunShuiBuff : WinBuff
    {
        bool mHasAttack;
        public HunShuiBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
            mHasAttack = false;
        }

        public override bool CanRemove()
        {
            return base.CanRemove() || mHasAttack;
        }

        public override WinDamage OnBeAttackDamage(WinPlayer _targeter, WinCombat _combat, WinPlayer _player, WinSkill _winskill, WinDamage _damage)
        {
            // Damage from the player who applied the buff, before any matching UpdateBuff tick,
            // does not clear it.
            if (_player == mMaker && this.round == 0)
            {
                return null;
            }
            if (_damage.damageType != DamageType.shanbi)
            {
                mHasAttack = true;
                // The nested removeBuffList initializer calls Add on the list the new WinDamage
                // already holds, so that list must exist after construction.
                return new WinDamage(_targeter.id, DamageType.attackbuff, DamageTriggle.none)
                {
                    removeBuffList= {this.buffID}
                };
            }
            return null;
        }
    }
}
