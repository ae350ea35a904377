/*
 * On open, reads the player's sealed level and shows it against the configured maximum. It gathers
 * award items from every SealedGroundsAwardPreviewData row whose id equals that level or that has
 * alwaysShow set to 1. The items go into FinalItemUI views under mGridItem: existing views are
 * reused by index, missing ones are created, surplus ones are hidden, and then the grid is laid
 * out again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Award preview of the sealed grounds: the awards of the player's current sealed level and the
/// awards always shown (SealedGroundsAwardPreviewData.award is a comma list of item ids).
/// </summary>
public class SealeGiftWindow : MyWindow
{
    public UIGrid mGridItem;
    public UILabel mLabLevel;

    private List<FinalItemUI> mListItemUI = new List<FinalItemUI>();

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        int level = MyTeamInfo.Instance.sealeLevelNum;
        // For example, level 3 with a maximum of 10 shows "3/10".
        mLabLevel.text = level + "/" + GameParamData.Instance.sealedGroundsMaxLevel;

        List<ItemInfo> items = new List<ItemInfo>();
        foreach (SealedGroundsAwardPreviewData data in LoaderManager.Instance.GetAllConfigData<SealedGroundsAwardPreviewData>())
        {
            // Rows are collected in config order. At level 3, with row 1 marked alwaysShow and
            // rows 3 and 5 not, the list holds row 1's awards and then row 3's; row 5 is skipped.
            if (data.id == level || data.alwaysShow == 1)
            {
                items.AddRange(GameUtils.GetItemInfoListByShowName(data.award));
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            FinalItemUI ui;
            // The view list only grows. After showing 7 items, 5 items reuse views 0–4 and hide
            // 5–6; 9 items would reuse 0–6 and create views 7 and 8.
            if (i < mListItemUI.Count)
            {
                ui = mListItemUI[i];
            }
            else
            {
                ui = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", mGridItem.transform, string.Empty);
                mListItemUI.Add(ui);
            }
            ui.gameObject.SetActive(true);
            ui.SetItem(items[i], 1, true, false, false, false, false, false);
        }
        for (int i = items.Count; i < mListItemUI.Count; i++)
        {
            mListItemUI[i].gameObject.SetActive(false);
        }
        // Runs after every view has been shown or hidden, so the layout uses the final set.
        mGridItem.Reposition();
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
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SealeGiftWindow>();
    }
}
