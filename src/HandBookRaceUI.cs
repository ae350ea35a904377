/*
 * Shows one race tab in the handbook's filter list and forwards clicks to the owner. The owner
 * decides the highlight through actionIsSelect; with no callback set, the tab is never
 * highlighted.
 */
using System;
using UnityEngine;

public class HandBookRaceUI : BetterScrollObject
{
	public UILabel mLabName;

	public Transform mTrSelect;

	public UISprite mSprQuality;

	public Action<RaceInfo> actionClickRaceInfo;

	public Func<RaceInfo, bool> actionIsSelect;

	protected override void OnInit()
	{
	}

	public RaceInfo nowInfo
	{
		get
		{
			if (Data != null)
			{
				return (RaceInfo)Data;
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
		RaceInfo raceInfo = nowInfo;
		if (raceInfo != null)
		{
			// Race 0 shows a text name. Positive ids show a quality sprite named from the rare
			// config icon plus "_2". A negative id shows neither.
			Utils.SetActive(mLabName, raceInfo.raceID == 0);
			mLabName.text = raceInfo.raceName;
			Utils.SetActive(mSprQuality, raceInfo.raceID > 0);
			PartnerRareData configData = LoaderManager.Instance.GetConfigData<PartnerRareData>(raceInfo.raceID);
			if (configData != null)
			{
				mSprQuality.spriteName = configData.icon + "_2";
			}
		}
		RefreshSelect();
	}

	public void RefreshSelect()
	{
		RaceInfo raceInfo = nowInfo;
		if (raceInfo == null)
		{
			Utils.SetActive(mTrSelect, false);
		}
		else if (actionIsSelect != null && actionIsSelect(raceInfo))
		{
			Utils.SetActive(mTrSelect, true);
		}
		else
		{
			Utils.SetActive(mTrSelect, false);
		}
	}

	public void OnClickSelect()
	{
		if (actionClickRaceInfo != null && Data != null)
		{
			actionClickRaceInfo(nowInfo);
		}
	}
}
