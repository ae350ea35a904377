/*
 * Renders one row of a scrolling gold-exchange list. OnInit caches the info label and the baoji
 * block, and OnChange fills them from the row's ExchangeGoldInfo.
 */
using UnityEngine;

public class ExchangeGoldItemUI : BetterScrollObject
{
    UILabel mLabInfo = null;

    Transform mTrBaoji = null;
    UILabel mLabBaojiValue = null;
    protected override void OnInit()
    {
        mLabInfo = transform.Find("info").GetComponent<UILabel>();
        mTrBaoji = transform.Find("baoji");
        mLabBaojiValue = mTrBaoji.Find("value").GetComponent<UILabel>();
    }

    protected override void OnChange()
    {
        // A null Data leaves the row as it was.
        ExchangeGoldInfo expItem = (ExchangeGoldInfo)Data;
        if (expItem != null)
        {
            mLabInfo.text = LanguageManager.Instance.GetLanguage(14, expItem.showIndex.ToString(), expItem.exchangeGoldData.cost.ToString(), expItem.getGold.ToString());
            // The baoji block appears only for values above 1; values of 1 or less hide it.
            if (expItem.baojiValue > 1)
            {
                Utils.SetActive(mTrBaoji, true);
                mLabBaojiValue.text = GameUtils.GetCombatValueStr(expItem.baojiValue);
            }
            else
            {
                Utils.SetActive(mTrBaoji, false);
            }

        }
    }
}
