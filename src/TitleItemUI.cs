/*
 * Scroll-list row for a title. It shows the name in its quality colour, a flag when the team has
 * the title equipped, and a selection marker decided by the actionIsSelect query. Clicks are
 * passed on through actionClickTitle. OnChange redraws the row whenever the scroll view assigns
 * new Data.
 */
using System;
using UnityEngine;

public class TitleItemUI:BetterScrollObject
{
	public Action<TitleInfo> actionClickTitle;
	public Func<TitleInfo, bool> actionIsSelect;
	
	private UILabel mLabName;
	private UISprite mSprBk;

	private Transform mTrSelect;
	private Transform mTrFlag;

	protected override void OnInit ()
	{
		mLabName = transform.Find ("name").GetComponent<UILabel> ();
		mTrSelect = transform.Find ("select");
		mTrFlag = transform.Find ("flag");

		mSprBk = transform.Find ("bk").GetComponent<UISprite> ();
	}
	
	private TitleInfo nowInfo {
		get {
			if (Data != null) {
				return (TitleInfo)Data;
			}
			return null;
		}
	}
	
	
	protected override void OnChange ()
	{
		RefreshUI ();
	}
	
	public void RefreshUI ()
	{
		TitleInfo info = nowInfo;
		if (info != null) {
			mLabName.text = info.name;
			mLabName.color = info.qualityColor;
			Utils.SetActive (mTrFlag, MyTeamInfo.Instance.hasEquipTitle (info.titleID));
			if (info.hasGet) {
				mSprBk.spriteName = "List_bg_7";
			} else {
				mSprBk.spriteName = "List_bg_7";
			}
			// With no query set, the marker stays hidden.
			Utils.SetActive (mTrSelect, actionIsSelect != null && actionIsSelect (info));
		} else {
			// An empty row changes only its background; the name and markers keep their previous
			// state.
			mSprBk.spriteName = "bg4";
		}
	}
	
	public void OnClickTitle ()
	{
		// Clicks on empty rows are ignored.
		if (actionClickTitle != null && Data != null) {
			actionClickTitle (nowInfo);
		}
	}
	
}
