using System;
using UnityEngine;

/// <summary>
/// One pet card (MasterWuXingData) in the pet card list: icon, frame and name, a mark on the card
/// in use and a lock while the player's level is too low. Clicking passes the card id to
/// actionClickCard.
/// </summary>
public class PetCardUI : BetterScrollObject
{
    public Action<int> actionClickCard;

    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabName;
    public Transform mTrUse;
    public Transform mTrLock;

    public MasterWuXingData nowWuxingData
    {
        get
        {
            if (Data != null)
            {
                return (MasterWuXingData)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        MasterWuXingData data = nowWuxingData;
        if (data == null)
        {
            return;
        }
        mSprIcon.spriteName = data.icon;
        mSprRare.spriteName = GameUtils.GetQualityIconName(data.quality);
        mLabName.text = LanguageManager.Instance.GetLanguage(data.name);
        mLabName.color = GameUtils.GetQualityColor(data.quality);
        Utils.SetActive(mTrUse, MyTeamInfo.Instance.petCard == data.id);
        Utils.SetActive(mTrLock, MyTeamInfo.Instance.level < data.needLevel);
    }

    public void OnClickCard()
    {
        if (nowWuxingData != null && actionClickCard != null)
        {
            actionClickCard(nowWuxingData.id);
        }
    }
}
