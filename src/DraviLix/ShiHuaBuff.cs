/*
 * Keeps the base attributeType/addValue change. While applied, it also raises the target player's
 * miaoshangxiaoguo and mmiaoshangxiaoguo attributes by 500 each, and undoes both on removal.
 */
namespace DraviLix
{
    public class ShiHuaBuff : WinBuff
    {
        public ShiHuaBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
        }

        public override void OnAddBuff()
        {
            base.OnAddBuff();
            // mTargeter is null when the target controller is not a WinPlayer. In that case only
            // the base attribute change happens.
            if (mTargeter != null)
            {
                mTargeter.AddAttributeValue(WinAttributeType.miaoshangxiaoguo, 500);
                mTargeter.AddAttributeValue(WinAttributeType.mmiaoshangxiaoguo, 500);
            }
        }

        public override void OnRemoveBuff()
        {
            base.OnRemoveBuff();
            // The check must match OnAddBuff so the same bonuses are added and then removed.
            if (mTargeter != null)
            {
                // These values must mirror those in OnAddBuff so the two 500 bonuses cancel
                // exactly.
                mTargeter.AddAttributeValue(WinAttributeType.miaoshangxiaoguo, -500);
                mTargeter.AddAttributeValue(WinAttributeType.mmiaoshangxiaoguo, -500);
            }
        }
    }
}
