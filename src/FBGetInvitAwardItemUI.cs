/*
 * Shows one invitation award row from the data the scroll list assigns, and refreshes it on each
 * OnChange. The row shows invite progress and either a claimed mark or a claim button, while
 * OnClickGet checks the claim rules again before asking TreasureManager to send the claim.
 */
using UnityEngine;

/// <summary>
/// One FaceBook invitation award (InviteAwardData): the invitations it needs and a claim button while the player has invited enough friends and not yet claimed it.
/// </summary>
public class FBGetInvitAwardItemUI : BetterScrollObject
{
    public UILabel mLabRequire;
    public Transform mTrGetBtn;
    public Transform mTrHasGet;

    public InviteAwardData nowData
    {
        get
        {
            if (Data != null)
            {
                return (InviteAwardData)Data;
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
        InviteAwardData data = nowData;
        if (data == null)
        {
            return;
        }
        int count = TreasureManager.Instance.GetInviteCount();
        // For example, 3 friends invited toward an award needing 5 reads "3/5".
        mLabRequire.text = count + "/" + data.requireNum;
        bool hasGet = TreasureManager.Instance.ISGetThisInviteGift(data.id);
        Utils.SetActive(mTrHasGet, hasGet);
        Utils.SetActive(mTrGetBtn, !hasGet);
        // The claim button stays visible while greyed, so OnClickGet repeats the count check
        // itself.
        Utils.SetGrey(mTrGetBtn, count < data.requireNum);
    }

    public void OnClickGet()
    {
        InviteAwardData data = nowData;
        // Nothing is sent for a row without data, an award already claimed, or too few invites.
        if (data == null || TreasureManager.Instance.ISGetThisInviteGift(data.id) || TreasureManager.Instance.GetInviteCount() < data.requireNum)
        {
            return;
        }
        TreasureManager.Instance.SendFBInviteAward(data.id);
    }
}
