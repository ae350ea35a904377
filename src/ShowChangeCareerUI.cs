using System;
using UnityEngine;

/// <summary>
/// One career the player can change to (CareerData): icon and name, framed while it is the chosen
/// target. Clicking makes it the target.
/// </summary>
public class ShowChangeCareerUI : BetterScrollObject
{
    public Func<CareerData> OnGetClickCareerData;
    public Action<CareerData> actionOnClickCareerIcon;

    public UISprite mSprIcon;
    public UILabel mLabName;
    public Transform mTrSelect;

    public CareerData nowData
    {
        get
        {
            if (Data != null)
            {
                return (CareerData)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        OnRefreshUI();
    }

    public void OnRefreshUI()
    {
        CareerData data = nowData;
        if (data == null)
        {
            return;
        }
        mSprIcon.spriteName = data.icon;
        mLabName.text = LanguageManager.Instance.GetLanguage(data.nameLid);
        Utils.SetActive(mTrSelect, OnGetClickCareerData != null && OnGetClickCareerData() == data);
    }

    public void OnClickCareerIcon()
    {
        if (nowData != null && actionOnClickCareerIcon != null)
        {
            actionOnClickCareerIcon(nowData);
        }
    }
}
