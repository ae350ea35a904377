/*
 * A scroll-list row for one partner exchange group. It shows the group's localized name, shows a
 * select marker when the owner's actionSelect callback returns true for its data, and passes its
 * data to actionOnClickPartnerType on click.
 */
using UnityEngine;
using System;


public class PartnerTypeUI : BetterScrollObject {

    public Func<PartnerExchangeNewData, bool> actionSelect;
    public Action<PartnerExchangeNewData> actionOnClickPartnerType;

    private UILabel mLabName;

    private Transform select;

    protected override void OnInit()
    {
        mLabName = transform.Find("name").GetComponent<UILabel>();
        select = transform.Find("select");
    }

    public PartnerExchangeNewData nowPartnerExchangeNewData
    { get { if (Data != null) { return (PartnerExchangeNewData)(Data); } return null; } }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        PartnerExchangeNewData typeInfo = nowPartnerExchangeNewData;
        if (typeInfo != null)
        {
            mLabName.text = LanguageManager.Instance.GetLanguage(typeInfo.groupLid);
        }
        RefreshSelect();
    }

    /// <summary>
    /// The marker stays hidden when there is no data or no callback, and a change in selection
    /// shows only after RefreshUI runs again.
    /// </summary>
    void RefreshSelect()
    {
        PartnerExchangeNewData typeInfo = nowPartnerExchangeNewData;
        if (typeInfo != null)
        {
            if (actionSelect != null && actionSelect(nowPartnerExchangeNewData))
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

    /// <summary>
    /// Forwards the row's data, which is null for a row with no bound data.
    /// </summary>
    public void OnClickChoose()
    {
        if (actionOnClickPartnerType != null)
        {
            actionOnClickPartnerType(nowPartnerExchangeNewData);
        }
    }
}
