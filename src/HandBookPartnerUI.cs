/*
 * Shows one partner card in the handbook list. Its widgets are wired in the inspector rather than
 * found in OnInit. Binding a PartnerInfo fills the name, quality, icon and element display, and
 * then repositions the grid so that its children are laid out again.
 */
using System;
using UnityEngine;

public class HandBookPartnerUI : BetterScrollObject
{
	public UILabel mLabName;

	public UISprite mSprQuality;

	public UISprite mSprIcon;

	public UILabel mLabLevel;

	public UIGrid mGrid;

	public WuxingBehaviour mWuxingBh;

	public Action<PartnerInfo> actionClickPartner;

	protected override void OnInit()
	{
	}

	public PartnerInfo nowInfo
	{
		get
		{
			if (Data != null)
			{
				return (PartnerInfo)Data;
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
		PartnerInfo partnerInfo = nowInfo;
		if (partnerInfo != null)
		{
			mLabName.text = partnerInfo.name;
			mSprQuality.spriteName = partnerInfo.qualityIcon;
			mSprIcon.spriteName = partnerInfo.icon;
			// The unlock level shows only while the master partner's level is below the partner's
			// grab level, and it is formatted through GetLevelUpShowLevel.
			if (MyTeamInfo.Instance.masterPartner.level < partnerInfo.canGrapLevel)
			{
				Utils.SetActive(mLabLevel, true);
				mLabLevel.text = string.Empty + GameUtils.GetLevelUpShowLevel(partnerInfo.canGrapLevel);
			}
			else
			{
				Utils.SetActive(mLabLevel, false);
			}
			mWuxingBh.SetPartnerInfo(partnerInfo);
			mGrid.Reposition();
			RefreshGetState();
		}
	}

	public void RefreshGetState()
	{
		PartnerInfo partnerInfo = nowInfo;
		if (partnerInfo != null)
		{
		}
	}

	public void OnClickView()
	{
		if (actionClickPartner != null && Data != null)
		{
			actionClickPartner(nowInfo);
		}
	}
}
