/*
 * A scroll-list item for one exchange group: it shows the group's localized name and a selection
 * mark. The owner supplies actionSelect to decide the highlight and actionOnClickPofaType to react
 * to a click, so the item never holds selection state itself.
 */
using UnityEngine;
using System;

public class PofaTypeUI : BetterScrollObject
{
	public Func<PofaSoulExchangeData, bool> actionSelect = null;
	public Action<PofaSoulExchangeData> actionOnClickPofaType = null;
	
	public PofaSoulExchangeData nowPofaSoulExchangeData
	{
		get
		{
			if(Data != null)
			{
				return (PofaSoulExchangeData)Data;
			}
			return null;
		}
	}
	
	private UILabel mLabName = null;
	private Transform select = null;

	protected override void OnInit()
	{
		mLabName = transform.Find("name").GetComponent<UILabel>();
		select = transform.Find("select");
	}
	
	protected override void OnChange()
	{
		RefreshUI ();
	}
	
	
	public void RefreshUI()
	{
		PofaSoulExchangeData info = nowPofaSoulExchangeData;
		if (info != null) 
		{
			mLabName.text = LanguageManager.Instance.GetLanguage(info.groupLid);
		}
		RefreshSelect();
	}

	private void RefreshSelect()
	{
		PofaSoulExchangeData info = nowPofaSoulExchangeData;
		if(info != null)
		{
			// The mark shows only with data, a select test and a true result; any missing piece
			// hides it.
			if (actionSelect != null && actionSelect(nowPofaSoulExchangeData)) 
			{
				Utils.SetActive(select, true);
			} 
			else 
			{
				Utils.SetActive(select, false);
			}
		}
		else
		{
			Utils.SetActive(select, false);
		}
	}
	
	public void OnClickChoose()
	{
		if (actionOnClickPofaType != null) 
		{
			// The current data is handed over as is, and can be null for an empty item.
			actionOnClickPofaType (nowPofaSoulExchangeData);
		}
	}
}
