using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Announces a pet the player has just obtained (grabbed, or given by a card). Parameters:
/// { PartnerInfo pet, GameMonthCardPetType from, bool (optional) }. A rating request held back
/// while the pet is shown pops up when the window closes.
/// </summary>
public class PetGetWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabQuality;
    public UISprite mSprQuality;

    private PartnerInfo mPartnerInfo;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPartnerInfo = (PartnerInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mPartnerInfo == null)
        {
            return;
        }
        mLabName.text = mPartnerInfo.name;
        mLabName.color = GameUtils.GetQualityColor(mPartnerInfo.quality);
        mLabQuality.text = mPartnerInfo.qualitylevel;
        mSprQuality.spriteName = mPartnerInfo.qualityIcon;
    }

    protected override void OnCloseWindow()
    {
        TownNoticeManager.Instance.commentOpenType = false;
        TownNoticeManager.Instance.ShowCommentWindow();
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetGetWindow>();
    }
}
