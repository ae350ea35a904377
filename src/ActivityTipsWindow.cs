/*
 * Shows the details of one activity. The ActivityInfo goes in and out through the parameter-list
 * get/set pair. OnOpenWindow fills the labels and item icons from it, and closes the window at
 * once when no activity was given. Item icons are kept in mListItemUI and reused each time the
 * window opens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Details of one activity: name, opening time, level needed, times left, liveness and the items
/// it gives. Parameter: { ActivityInfo activity } (may be null).
/// </summary>
public class ActivityTipsWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabTime;
    public UILabel mLabLevel;
    public UILabel mLabCount;
    public UILabel mLabLiveness;
    public UIGrid mGridItem;

    private ActivityInfo mActivityInfo;
    /// <summary>
    /// Pool of item icons under mGridItem. It grows to the largest item count shown so far and
    /// never shrinks; extra entries are only hidden.
    /// </summary>
    private List<FinalItemUI> mListItemUI = new List<FinalItemUI>();

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mActivityInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mActivityInfo = (ActivityInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mActivityInfo == null)
        {
            UIManager.Instance.CloseWindow<ActivityTipsWindow>();
            return;
        }
        mLabName.text = mActivityInfo.name;
        // The weekly time description is used when it has text; openTime is the fallback for a
        // null or empty description.
        mLabTime.text = string.IsNullOrEmpty(mActivityInfo.weektimeDes) ? mActivityInfo.openTime : mActivityInfo.weektimeDes;
        mLabLevel.text = GameUtils.GetLevelString(mActivityInfo.needLevel);
        // Shows remaining over maximum: leftCount 2 and maxCount 5 give "2/5".
        mLabCount.text = mActivityInfo.leftCount + "/" + mActivityInfo.maxCount;
        mLabLiveness.text = mActivityInfo.liveness + "/" + mActivityInfo.maxLiveness;

        List<ItemInfo> items = GameUtils.GetItemInfoListByShowName(mActivityInfo.item);
        // Reuses pooled icons by index and creates new ones only past the end of the pool. For
        // example, 3 items with a pool of 5 reuse entries 0 to 2.
        for (int i = 0; i < items.Count; i++)
        {
            FinalItemUI ui;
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
            ui.SetItem(items[i], 0, false, false, false, false, false, false);
        }
        // Hides pool entries left over from an earlier, longer item list. With 3 items and 5
        // pooled icons, entries 3 and 4 are hidden.
        for (int i = items.Count; i < mListItemUI.Count; i++)
        {
            mListItemUI[i].gameObject.SetActive(false);
        }
        // Runs only after every icon's active state is set, so the layout matches this activity's
        // item count.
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
        UIManager.Instance.CloseWindow<ActivityTipsWindow>();
    }
}
