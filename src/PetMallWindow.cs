/*
 * Shows another player's pet stall in town from the single StallPartnerInfo parameter: its name,
 * its notice if it has one, and its time left, which OnUpdate rewrites each call. Viewing the
 * goods sends a query with the stall id. The answer comes back through
 * MallManager.actionUpdatePetStallQuery, which is hooked in OnRegisterEvent and unhooked in
 * OnUnRegister. Only an answer whose team id matches the stall fills the goods and resets the
 * stall's end time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Another player's pet stall seen in town: the stall's name, notice and remaining time, and on viewing
/// its goods (the owner's market listings). Parameter: { StallPartnerInfo stall }.
/// </summary>
public class PetMallWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabContent;
    public UILabel mLabLeftTime;
    public UILabel mLabGoods;

    private StallPartnerInfo mStallPartnerInfo;
    private List<MallItemInfo> mGoodsList = new List<MallItemInfo>();

    /// <summary>The stall's goods as last viewed.</summary>
    public List<MallItemInfo> goodsList
    {
        get { return mGoodsList; }
    }

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        // Gives the stall back in the same one-item shape that OnSetWndParamList reads at index 0.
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
        MallManager.Instance.actionUpdatePetStallQuery += OnPetStallQuery;
    }

    protected override void OnUnRegister()
    {
        MallManager.Instance.actionUpdatePetStallQuery -= OnPetStallQuery;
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
    /// Asks the server for the stall's goods; they are shown when the answer comes.
    /// </summary>
    public void OnClickView()
    {
        if (mStallPartnerInfo != null)
        {
            MsgManager.Instance.SendPetStallQueryReq(mStallPartnerInfo.id);
        }
    }

    private void OnPetStallQuery(TeamInfo _team, List<MallItemInfo> _list, long _lefttime)
    {
        // Answers for any other stall id are dropped, so the window never shows goods from a
        // different stall.
        if (mStallPartnerInfo == null || _team.id != mStallPartnerInfo.id)
        {
            return;
        }
        // Copies the list, so later changes to the list the event passed do not reach goodsList.
        mGoodsList = new List<MallItemInfo>(_list);
        List<string> names = new List<string>();
        foreach (MallItemInfo info in mGoodsList)
        {
            // Listings without sellItemInfo are skipped; each of the others becomes one "name
            // price" line.
            if (info.sellItemInfo != null)
            {
                names.Add(info.sellItemInfo.name + " " + info.price);
            }
        }
        mLabGoods.text = string.Join("\n", names.ToArray());
        // sPetStallEnter tells no time; the answer does.
        mStallPartnerInfo.endTime = GameTime.CurrentTime + _lefttime;
        RefreshLeftTime();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetMallWindow>();
    }
}
