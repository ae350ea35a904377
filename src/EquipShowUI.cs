/*
 * Quick-notice entry for equipment: using it runs the base use and then puts the item on the
 * master partner.
 */
using UnityEngine;

public class EquipShowUI : ShowUI
{

    public override QuickNoticeData.FunType funType
    {
        get { return QuickNoticeData.FunType.equipput; }
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnUse()
    {
        base.OnUse();
		GameUtils.OnChangeEquip (mItem as EquipInfo, MyTeamInfo.Instance.masterPartner, true);
    }
}
