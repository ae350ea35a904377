/*
 * Renders one gem type entry in a scrolling list, showing the localized group name from the bound
 * GemCombinData. A selection mark is shown or hidden by the owner's actionSelect predicate. Data
 * changes trigger a redraw through OnChange, and clicks hand the entry back through
 * actionOnClickGemType.
 */
using System;
using UnityEngine;

public class JewelTypeUI : BetterScrollObject
{
    /// <summary>
    /// 选中指定的宝石类型
    /// </summary>
    public Func<GemCombinData, bool> actionSelect;

    public Action<GemCombinData> actionOnClickGemType;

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

    public GemCombinData nowGemCombinData
    {
        get
        {
            if (Data != null)
            {
                return (GemCombinData)Data;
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
        GemCombinData gemCombinData = nowGemCombinData;
        // With null Data the name label keeps its previous text, but the selection mark is still
        // hidden.
        if (gemCombinData != null)
        {
            mLabName.text = LanguageManager.Instance.GetLanguage(gemCombinData.groupLid);
        }

        RefreshSelect();
    }

    private void RefreshSelect()
    {
        GemCombinData gemCombinData = nowGemCombinData;
        if (gemCombinData != null)
        {
            // Without a predicate, the entry is never shown as selected.
            if (actionSelect != null && actionSelect(nowGemCombinData))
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
        if (actionOnClickGemType != null)
        {
            // The current entry is passed on and may be null if no Data is bound.
            actionOnClickGemType(nowGemCombinData);
        }
    }

}
