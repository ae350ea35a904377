/*
 * Shows one collection-award row in a scrolling list. The bound PartnerCollectAwardData supplies
 * the required count and the gold and mall-money rewards. The award button gets one of three
 * states by comparing the race's collected count with that requirement. OnInit caches the child
 * widgets under the "data" node, so it must run before OnChange, which fills the labels and then
 * sets the state.
 */
using System;
using UnityEngine;

public class HandBookCollectUI : BetterScrollObject
{
	private UILabel mLabCount;

	private UILabel mLabGold;

	private UILabel mLabMallMoney;

	private Transform mTrAward;

	private Transform mTrHasAward;

	public Action<PartnerCollectAwardData> actionClickAward;

	protected override void OnInit()
	{
		Transform transform = base.transform.Find("data");
		mLabCount = transform.Find("count").GetComponent<UILabel>();
		mLabGold = transform.Find("gold").GetComponent<UILabel>();
		mLabMallMoney = transform.Find("mallmoney").GetComponent<UILabel>();
		mTrAward = transform.Find("award");
		mTrHasAward = transform.Find("hasaward");
	}

	/// <summary>
	/// Returns null when nothing is bound; otherwise it casts Data, and the cast throws if Data
	/// holds another type.
	/// </summary>
	public PartnerCollectAwardData nowData
	{
		get
		{
			if (Data != null)
			{
				return (PartnerCollectAwardData)Data;
			}
			return null;
		}
	}

	protected override void OnChange()
	{
		RefreshUI();
	}

	private void RefreshUI()
	{
		PartnerCollectAwardData partnerCollectAwardData = nowData;
		if (partnerCollectAwardData != null)
		{
			mLabCount.text = LanguageManager.Instance.GetLanguage(367, partnerCollectAwardData.needNum.ToString());
			mLabGold.text = GameUtils.GetTeamAttributeName(DraviLix.TeamAttribute.gold) + "*" + partnerCollectAwardData.gold;
			mLabMallMoney.text = GameUtils.GetTeamAttributeName(DraviLix.TeamAttribute.mall_money) + "*" + partnerCollectAwardData.mallmoney;
			RefrestState();
		}
	}

	public void RefrestState()
	{
		PartnerCollectAwardData partnerCollectAwardData = nowData;
		if (partnerCollectAwardData != null)
		{
			// The id packs the race and the milestone together: id 3005 gives race 3 and milestone
			// 5.
			int race = partnerCollectAwardData.id / 1000;
			int milestone = partnerCollectAwardData.id % 1000;
			PartnerCollectInfo partnerCollectInfo = HandBookManager.Instance.GetPartnerCollectInfo(race);
			// If too few are collected, the button shows greyed out; if the milestone is already
			// claimed, the button hides and the claimed marker shows; otherwise the button is
			// live.
			if (partnerCollectInfo.num < partnerCollectAwardData.needNum)
			{
				Utils.SetActive(mTrAward, true);
				Utils.SetGrey(mTrAward, true);
				Utils.SetActive(mTrHasAward, false);
			}
			else if (partnerCollectInfo.HasGet(milestone))
			{
				Utils.SetActive(mTrAward, false);
				Utils.SetActive(mTrHasAward, true);
			}
			else
			{
				Utils.SetActive(mTrAward, true);
				Utils.SetGrey(mTrAward, false);
				Utils.SetActive(mTrHasAward, false);
			}
		}
	}

	public void OnClickAward()
	{
		// Ignores the click when no handler is set or no data is bound.
		if (actionClickAward != null && Data != null)
		{
			actionClickAward(nowData);
		}
	}
}
