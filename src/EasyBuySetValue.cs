/*
 * Shows one currency or point counter. RefreshUI stores the type, loads its IntegralTableData by
 * the type's integer value to get the icon, and writes the matching MyTeamInfo amount with group
 * separators. Only mallmoney and money show the add button. RefreshTmpValue later rewrites the
 * label from the stored type, subtracting SkillManager's pending amounts, and does so only for
 * gold and mallmoney.
 */
using UnityEngine;

public class EasyBuySetValue : MonoBehaviour
{
    public Transform tr;
    public UISprite icon;
    public UILabel value;
    public Transform btn;

	//属性
	private EasyBuyType mType;


    public EasyBuySetValue(Transform _tr)
    {
        
    }

    public void RefreshUI(EasyBuyType _type)
    {
        // Stored before the config check, so RefreshTmpValue knows the type even when no config
        // row exists.
        mType = _type;
        IntegralTableData integralTableData = LoaderManager.Instance.GetConfigData<IntegralTableData>((int)_type);
        // With no config row, the icon, the button and the label keep whatever they showed before.
        if (integralTableData == null)
        {
            return;
        }

        icon.SetAtlasAndSpriteName(integralTableData.atlas, integralTableData.icon);
        // Hidden first and shown again only for mallmoney and money, so a reused counter never
        // keeps the button from an earlier type.
        Utils.SetActive(btn,false);
        switch (_type)
        {
            case EasyBuyType.gold:
                // "N0" prints whole numbers with the current culture's group separators, e.g.
                // 1234567 as 1,234,567.
                value.text = MyTeamInfo.Instance.gold.ToString("N0");
                break;
            case EasyBuyType.mallmoney:
                value.text = MyTeamInfo.Instance.mallMoney.ToString("N0");
                Utils.SetActive(btn, true);
                break;
            case EasyBuyType.money:
                value.text = MyTeamInfo.Instance.money.ToString("N0");
                Utils.SetActive(btn, true);
                break;
            case EasyBuyType.vp:
                // vp shows current over maximum, e.g. 45/120.
                value.text = MyTeamInfo.Instance.vp.ToString("N0") + "/" + MyTeamInfo.Instance.maxVp.ToString("N0");
                break;
            case EasyBuyType.guildcontribution:
                value.text = MyTeamInfo.Instance.guildContribution.ToString("N0");
                break;
			case EasyBuyType.guildcup:
				value.text = MyTeamInfo.Instance.GetShopCostValue(DraviLix.ShopCostType.trophy).ToString("N0");
				break;
            case EasyBuyType.honor:
                 value.text = MyTeamInfo.Instance.honor.ToString("N0");
                break;
            case EasyBuyType.kind:
                value.text = MyTeamInfo.Instance.kindPoint.ToString("N0");
                break;
            case EasyBuyType.petPoint:
                value.text = MyTeamInfo.Instance.petPoint.ToString("N0");
                break;
            default:
                break;
        }
    }

    //刷新临时属性
    public void RefreshTmpValue(int _value)
    {
        // Gold left after the pending skill cost. It can be negative: 500 gold with a cost of 700
        // gives -200.
        int mynum = MyTeamInfo.Instance.gold - SkillManager.Instance.GetSkillTmpValue;
        int mallMoney = SkillManager.Instance.GetSkillTmpMallMoneyValue;
        switch (mType)
        {
            case EasyBuyType.gold:
                // Zero or negative remaining gold is shown as 0.
                if (mynum > 0)
                {
                    value.text = (mynum).ToString("N0");
                }
                else
                {
                    value.text = "0";
                }

                break;
            case EasyBuyType.mallmoney:
                if (mynum > 0)
                {
                    value.text = (MyTeamInfo.Instance.mallMoney - mallMoney).ToString("N0");
                }
                else
                {
                    // Here a gold shortfall is also taken off mall money. With mynum -200, 1000
                    // mall money and 100 pending, the label reads 1000 - 200 - 100 = 700.
                    value.text = (MyTeamInfo.Instance.mallMoney + mynum - mallMoney).ToString("N0");
                }

                break;
        }
    }
}
