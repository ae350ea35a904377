/*
 * One scroll-list row that shows an NPC's name, description and icon. The NPC arrives wrapped in a
 * SimpleSelectInfo whose param must be an NpcInfo. A click forwards the wrapper to
 * actionClickSelect.
 */
using System;
using UnityEngine;

public class CityMapNpcSelectItemUI : BetterScrollObject
{
    public Action<SimpleSelectInfo> actionClickSelect;

    private UILabel mLabName;
    private UISprite mSpNpcIcon;
    private UILabel mDescribeTxt;

    protected override void OnInit()
    {
        mLabName = transform.Find("select/name").GetComponent<UILabel>();
        mSpNpcIcon = transform.Find("icon").GetComponent<UISprite>();
        mDescribeTxt = transform.Find("select/describe").GetComponent<UILabel>();
    }

    /// <summary>
    /// Casts the row's bound Data to SimpleSelectInfo, or gives null when nothing is bound.
    /// </summary>
    private SimpleSelectInfo nowInfo
    {
        get
        {
            if (Data != null)
                return (SimpleSelectInfo)Data;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        SimpleSelectInfo info = nowInfo;
        if (info != null)
        {
            NpcInfo npcInfo = (NpcInfo)nowInfo.param;
            mLabName.text = info.name;
            // A describeId of zero or less shows empty text instead of looking up a language
            // entry.
            mDescribeTxt.text = npcInfo.describeId > 0 ? LanguageManager.Instance.GetLanguage(npcInfo.describeId) : string.Empty;
            mSpNpcIcon.spriteName = npcInfo.icon;
        }
    }

    public void OnClickSelect()
    {
        // When no data is bound, the callback receives null.
        if (actionClickSelect != null)
            actionClickSelect(nowInfo);
    }

}
