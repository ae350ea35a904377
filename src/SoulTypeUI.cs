/*
 * A scroll-list item that shows the group name of one `SoulCombinData` and a selection marker. The
 * owner supplies `actionSelect` to decide the marker and `actionOnClickSoulType` to receive
 * clicks.
 */
using UnityEngine;
using System;
using DraviLix;

public class SoulTypeUI : BetterScrollObject
{
	public Func<SoulCombinData, bool> actionSelect;
	public Action<SoulCombinData> actionOnClickSoulType;

	private UILabel mLabName;
	private Transform select;

	protected override void OnInit() {
		mLabName = transform.Find("name").GetComponent<UILabel>();
		select = transform.Find("select");
	}

	/// <summary>
	/// Casts the item's bound `Data`; null while nothing is bound.
	/// </summary>
	public SoulCombinData nowSoulCombinData {
		get {
			if(Data != null) {
				return (SoulCombinData)Data;
			}
			return null;
		}
	}

	protected override void OnChange() {
		RefreshUI();
	}

	public void RefreshUI()
	{
		SoulCombinData combindata = nowSoulCombinData;
		if(combindata != null) {
			mLabName.text = LanguageManager.Instance.GetLanguage(combindata.groupLid);
		}
		RefreshSelect();
	}

	/// <summary>
	/// The marker shows only when data is bound and `actionSelect` is set and returns true for it.
	/// </summary>
	private void RefreshSelect() {
		SoulCombinData soul = nowSoulCombinData;
		if(soul != null) {
			if(actionSelect != null && actionSelect(nowSoulCombinData)) {
				Utils.SetActive(select, true);
			} else {
				Utils.SetActive(select, false);
			}
		} else {
			Utils.SetActive(select, false);
		}
	}

	public void OnClickChoose()
	{
		if(actionOnClickSoulType != null) {
			// The bound data is passed on even when it is null.
			actionOnClickSoulType(nowSoulCombinData);
		}
	}
}
