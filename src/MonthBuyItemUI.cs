using UnityEngine;

/// <summary>
/// One month card on sale in the recharge page (MonthBuyInfo): its price and buy button. The page
/// passes its scroll panel depth so the card's own panel draws above it.
/// </summary>
public class MonthBuyItemUI : BetterScrollObject
{
    public UILabel mLabCost;
    public UIPanel mPanel;

    public MonthBuyInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (MonthBuyInfo)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (nowInfo == null)
        {
            return;
        }
        mLabCost.text = nowInfo.CostMoney;
    }

    public void SetScrollDepth(int _depth)
    {
        if (mPanel != null)
        {
            mPanel.depth = _depth + 1;
        }
    }

    public void OnClickBuy()
    {
        if (nowInfo != null)
        {
            BuyGoldManager.Instance.MonthBuy(nowInfo);
        }
    }
}
