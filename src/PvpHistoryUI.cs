/*
 * A scroll-list item that writes one history entry's text into its name label. An empty item
 * leaves the label as it was.
 */
using UnityEngine;
using DraviLix;

public class PvpHistoryUI : BetterScrollObject
{
	private UILabel mLabName = null;

	protected override void OnInit()
	{
		Transform tr = transform.Find("data");
		mLabName = tr.Find("name").GetComponent<UILabel>();
	}
	
	public PvpActivityHistoryInfo nowPartnerInfo
	{
		get
		{
			if(Data != null)
			{
				// Data is cast directly, so items in this list must hold PvpActivityHistoryInfo.
				return (PvpActivityHistoryInfo)Data;
			}
			return null;
		}
	}
	
	protected override void OnChange()
	{
		RefreshUI ();
	}
	
	public void RefreshUI()
	{
		PvpActivityHistoryInfo info = nowPartnerInfo;
		if (info != null) 
		{
			mLabName.text = info.strInfo;
		}
	}
}
