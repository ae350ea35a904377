using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Another player's pet stall seen in town: the stall's name, notice and remaining time, with a
/// way to the market where its pets are listed. Parameter: { StallPartnerInfo stall }.
/// </summary>
public class PetMallWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabContent;
    public UILabel mLabLeftTime;

    private StallPartnerInfo mStallPartnerInfo;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mStallPartnerInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mStallPartnerInfo = (StallPartnerInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
        RefreshLeftTime();
    }

    private void RefreshUI()
    {
        if (mStallPartnerInfo == null)
        {
            return;
        }
        mLabName.text = mStallPartnerInfo.name;
        mLabContent.text = mStallPartnerInfo.hasContent ? mStallPartnerInfo.contentStr : string.Empty;
        RefreshLeftTime();
    }

    private void RefreshLeftTime()
    {
        if (mStallPartnerInfo != null)
        {
            mLabLeftTime.text = GameUtils.FormatSecondToTimeStr((int)mStallPartnerInfo.leftTime);
        }
    }

    /// <summary>
    /// The stall's pets are market listings; the market opens on its buy page.
    /// </summary>
    public void OnClickView()
    {
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.mall, MallWndPage.buy });
        OnClickClose();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetMallWindow>();
    }
}
