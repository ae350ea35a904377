/*
 * Shows progress toward one like award and sends its claim. OnChange redraws from the bound data,
 * reading the like count and claimed state from TreasureManager, and OnClickGet repeats those
 * checks before sending the request.
 */
using UnityEngine;

/// <summary>
/// One FaceBook like award (LikeAwardData): the likes it needs and a claim button while there are
/// enough likes and it is not yet claimed.
/// </summary>
public class FBGetLikeAwardItemUI : BetterScrollObject
{
    public UILabel mLabRequire;
    public Transform mTrGetBtn;
    public Transform mTrHasGet;

    public LikeAwardData nowData
    {
        get
        {
            if (Data != null)
            {
                return (LikeAwardData)Data;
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
        LikeAwardData data = nowData;
        if (data == null)
        {
            return;
        }
        int count = TreasureManager.Instance.GetLikeCount();
        // With 3 likes and a requirement of 5, this reads "3/5".
        mLabRequire.text = count + "/" + data.requireNum;
        bool hasGet = TreasureManager.Instance.ISGetThisLikeGift(data.id);
        Utils.SetActive(mTrHasGet, hasGet);
        Utils.SetActive(mTrGetBtn, !hasGet);
        // The claim button stays visible while the award is unclaimed and is only greyed out while
        // the count is below the requirement.
        Utils.SetGrey(mTrGetBtn, count < data.requireNum);
    }

    public void OnClickGet()
    {
        LikeAwardData data = nowData;
        // Checked again against the current manager state, so a request is sent only for an
        // unclaimed award whose count has been reached.
        if (data == null || TreasureManager.Instance.ISGetThisLikeGift(data.id) || TreasureManager.Instance.GetLikeCount() < data.requireNum)
        {
            return;
        }
        TreasureManager.Instance.SendFBLikeAward(data.id);
    }
}
