/*
 * Shows one buyable gold package in a scroll list and starts its purchase on click. The item is
 * held in the base class's Data, and OnChange redraws it through RefreshUI.
 */
using UnityEngine;

public class BuyGoldItemUI : BetterScrollObject
{
    public UISprite mSprDiamondIcon;
	public UILabel mLabcostMoney;
	public UILabel mLabText;
	public UILabel mLabBuyGold;
	public UILabel mLabBuySendGold;


    protected override void OnInit()
    { 
		UIEventListener.Get(gameObject).onClick = OnItemClick;
    }

    public BuyGoldInfo nowBuyGoldItem { get { return Data != null ? (BuyGoldInfo)Data : null; } }
	protected override void OnChange()
    {
        RefreshUI();
    }
	public void RefreshUI()
    {
		BuyGoldInfo nowGoldItem = nowBuyGoldItem;
		if (nowGoldItem != null)
		{
			mSprDiamondIcon.spriteName = nowGoldItem.Icon;
			mLabcostMoney.text = BuyGoldManager.Instance.GetProductPrice(nowGoldItem);
			// A set bit at the item's Id in recharge_bit selects Text and SendGold; otherwise the
			// First variants are shown.
			mLabText.text = Utils.HasBitFlag(MyTeamInfo.Instance.recharge_bit, nowGoldItem.Id) ? nowGoldItem.Text : nowGoldItem.FirstText;
            mLabBuyGold.text = nowGoldItem.BuyGold.ToString("N0");
            // Visibility changes only when the bit is set: both labels then show only if SendGold
            // and FirstSendGold are both non-zero. Otherwise they keep their earlier state.
            if (Utils.HasBitFlag(MyTeamInfo.Instance.recharge_bit, nowGoldItem.Id))
            {
                Utils.SetActive(mLabBuySendGold,nowGoldItem.SendGold != 0 && nowGoldItem.FirstSendGold != 0);
                Utils.SetActive(mLabText, nowGoldItem.SendGold != 0 && nowGoldItem.FirstSendGold != 0);
            }
                
            mLabBuySendGold.text = Utils.HasBitFlag(MyTeamInfo.Instance.recharge_bit, nowGoldItem.Id) ? nowGoldItem.SendGold.ToString("N0") : nowGoldItem.FirstSendGold.ToString("N0");
        }
	}
	public void OnItemClick(GameObject go)
    {
        Debug.Log("点击获取的ID ：" + nowBuyGoldItem.Id );
        BuyGoldManager.Instance.RechargeBuy(nowBuyGoldItem);
    }
}
