/*
 * Shows one partner-exchange row. The bound PartnerExchangeInfo supplies the partner's name,
 * index, race and icon, along with the soul cost and the remaining count. The left-time block
 * appears only for time-limited entries. OnInit finds the child widgets under "data" and must run
 * before any refresh. RefreshNum rewrites only the count label and leaves the rest of the row as
 * it was. Clicks on the view and exchange buttons go to the owner's callbacks, together with the
 * bound info.
 */
using System;
using UnityEngine;

public class HandBookExchangeUI : BetterScrollObject
{
	private UILabel mLabName;

	private UILabel mLabIndex;

	private UILabel mLabRace;

	private UILabel mLabSoul;

	private UILabel mLabCount;

	private UISprite mSprIcon;

	private Transform mTrLeftTime;

	private UILabel mLabLeftTime;

	public Action<PartnerExchangeInfo> actionClickPartner;

	public Action<PartnerExchangeInfo> actionClickExchange;

	protected override void OnInit()
	{
		Transform transform = base.transform.Find("data");
		mLabName = transform.Find("name").GetComponent<UILabel>();
		mLabIndex = transform.Find("index").GetComponent<UILabel>();
		mLabRace = transform.Find("race").GetComponent<UILabel>();
		mSprIcon = transform.Find("icon").GetComponent<UISprite>();
		mLabSoul = transform.Find("soul/value").GetComponent<UILabel>();
		mLabCount = transform.Find("count/value").GetComponent<UILabel>();
		mTrLeftTime = transform.Find("lefttime");
		// The value label is looked up under the lefttime node, so hiding that node also hides the
		// label.
		mLabLeftTime = mTrLeftTime.Find("value").GetComponent<UILabel>();
	}

	public PartnerExchangeInfo nowInfo
	{
		get
		{
			if (Data != null)
			{
				return (PartnerExchangeInfo)Data;
			}
			return null;
		}
	}

	protected override void OnChange()
	{
		RefreshUI();
	}

	public void RefreshUI()
	{
		PartnerExchangeInfo partnerExchangeInfo = nowInfo;
		if (partnerExchangeInfo != null)
		{
			mLabName.text = partnerExchangeInfo.partnerInfo.name;
			mLabIndex.text = partnerExchangeInfo.partnerInfo.indexStr;
			mLabRace.text = partnerExchangeInfo.partnerInfo.raceName;
			mSprIcon.spriteName = partnerExchangeInfo.partnerInfo.icon;
			mLabSoul.text = partnerExchangeInfo.needSoul.ToString();
			mLabCount.text = partnerExchangeInfo.leftCountStr;
			// Entries without a time limit hide the block and return early, leaving the old
			// left-time text in place.
			if (!partnerExchangeInfo.hasTimeLimit)
			{
				Utils.SetActive(mTrLeftTime, false);
				return;
			}
			Utils.SetActive(mTrLeftTime, true);
			mLabLeftTime.text = partnerExchangeInfo.leftTimeStr;
		}
	}

	public void RefreshNum()
	{
		PartnerExchangeInfo partnerExchangeInfo = nowInfo;
		if (partnerExchangeInfo != null)
		{
			mLabCount.text = partnerExchangeInfo.leftCountStr;
		}
	}

	public void OnClickView()
	{
		if (actionClickPartner != null && Data != null)
		{
			actionClickPartner(nowInfo);
		}
	}

	/// <summary>
	/// Like OnClickView, ignores the click when no callback is set or no data is bound.
	/// </summary>
	public void OnClickExchange()
	{
		if (actionClickExchange != null && Data != null)
		{
			actionClickExchange(nowInfo);
		}
	}
}
