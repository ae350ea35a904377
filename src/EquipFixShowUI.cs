/*
 * Quick-notice entry for equipment repair. funType reports equipfix, and OnUse shows a notice with
 * the total repair cost of all equipment and the number of pieces to repair. The notice callback
 * checks gold again, marks the fix as not single, sends a repair request with 0 and then runs the
 * base OnUse.
 */
using UnityEngine;

/// <summary>
/// 修理装备
/// </summary>
public class EquipFixShowUI : ShowUI
{

	public override QuickNoticeData.FunType funType {
        get
        {
            return QuickNoticeData.FunType.equipfix;
        }
	}

    protected override void OnShow()
	{
		base.OnShow();

    }

    protected override void OnUse()
	{
		EquipInfo ei = mItem as EquipInfo;
		var needcost = BagManager.Instance.GetAllEquipFixCost();

        GameNotice.ShowNotice(623,result =>
         {
             if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, needcost, true))
             {
                 GameNotice.ShowNotice(4);
                 return;
             }


             EquipManager.Instance.isSingleFix = false;
             MsgManager.Instance.SendEquipFixReq(0);
             //调用父类
             base.OnUse();
         }, null, null, needcost , BagManager.Instance.GetRepareEquipCount);
	}
	
}
