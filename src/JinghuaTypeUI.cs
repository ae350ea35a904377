/*
 * Renders one essence type entry in a scrolling list, showing the localized group name from the
 * bound JinghuaExchangeData. A selection mark is shown or hidden by the owner's actionSelect
 * predicate. Data changes redraw the entry through OnChange, and clicks hand the entry back
 * through actionOnClickJinghuaType.
 */
using UnityEngine;
using System;

public class JinghuaTypeUI : BetterScrollObject
{
    /// <summary>
    /// 选中指定的精华类型
    /// </summary>
    public Func<JinghuaExchangeData, bool> actionSelect;

    public Action<JinghuaExchangeData> actionOnClickJinghuaType;

    /// <summary>
    /// 名称
    /// </summary>
    UILabel mLabName;
    /// <summary>
    /// 选中
    /// </summary>
    Transform select;

    protected override void OnInit()
    {
        mLabName = transform.Find("name").GetComponent<UILabel>();
        select = transform.Find("select");
    }

    /// <summary>
    /// Data is cast to JinghuaExchangeData, and a null Data gives null.
    /// </summary>
    public JinghuaExchangeData nowJinghuaExchangeData
    {
        get
        {
            if (Data != null)
            {
                return (JinghuaExchangeData)Data;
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
        JinghuaExchangeData data = nowJinghuaExchangeData;
        // With null Data the name label keeps its previous text, but the selection mark is still
        // hidden.
        if (data != null)
        {
            mLabName.text = LanguageManager.Instance.GetLanguage(data.groupLid);
        }

        RefreshSelect();
    }

    private void RefreshSelect()
    {
        JinghuaExchangeData data = nowJinghuaExchangeData;
        if (data != null)
        {
            // Without a predicate, the entry is never shown as selected.
            if (actionSelect != null && actionSelect(nowJinghuaExchangeData))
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
        if (actionOnClickJinghuaType != null)
        {
            // The current entry is passed on and may be null if no Data is bound.
            actionOnClickJinghuaType(nowJinghuaExchangeData);
        }
    }

}
