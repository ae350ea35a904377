/*
 * Lists the proclamations currently in force as tabs and shows the chosen one. Opening writes the
 * date-and-team stamp and the proclamation count into GameSetting, loads the list, rebuilds the
 * tabs and selects the first. Tab objects are pooled in mListTab: they are reused across opens,
 * cloned from the template only when more are needed, and hidden when surplus. The picture arrives
 * asynchronously, and its callback is dropped unless the window is still open on the same tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game proclamation board: one tab per proclamation in force (GameProclamationInfo); the
/// selected tab shows its title, text and picture. Opening it records the day and account, so
/// TownStage shows it automatically at most once a day per account.
/// </summary>
public class GameProclamationWindow : MyWindow
{
    public UIGrid mGridTab;
    /// <summary>
    /// Tab template with children "name" (UILabel), "mark" (UILabel) and "select".
    /// </summary>
    public GameObject mGoTab;
    public UILabel mLabTitle;
    public UILabel mLabContent;
    public UITexture mTexPicture;
    public UIScrollView mScrollContent;

    private List<GameProclamationInfo> mListInfo = new List<GameProclamationInfo>();
    private List<GameObject> mListTab = new List<GameObject>();
    /// <summary>
    /// The picture callback compares against this to discard a load that finished for a tab no
    /// longer selected.
    /// </summary>
    private int mSelectIndex = 0;

    protected override void OnInitWindow()
    {
        // The template stays hidden so only its clones appear; each clone is activated in
        // RefreshTabs.
        Utils.SetActive(mGoTab.transform, false);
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
        // The stamp is written before the list is read, so the visit is recorded even when no
        // proclamation is in force.
        GameSetting.GameProclamationIsOpen = GameUtils.GetCurTimeYMDInt() + "_" + MyTeamInfo.Instance.id;

        mListInfo = GameProclamationInfo.SelectProclamation();
        GameSetting.GameProclamationOpenHistory = mListInfo.Count;
        RefreshTabs();
        SelectTab(0);
    }

    protected override void OnCloseWindow()
    {
        mTexPicture.mainTexture = null;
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

    private void RefreshTabs()
    {
        for (int i = 0; i < mListInfo.Count; i++)
        {
            GameObject tab;
            if (i < mListTab.Count)
            {
                tab = mListTab[i];
            }
            else
            {
                tab = Instantiate(mGoTab) as GameObject;
                Utils.SetTransParent(tab, mGridTab.transform);
                // The click handler is attached once, when the tab is created. The index parameter
                // below is reset on every refresh.
                UIEventListener.Get(tab).onClick = OnClickTab;
                mListTab.Add(tab);
            }
            tab.SetActive(true);
            // The third tab carries 2, which OnClickTab casts back to pick mListInfo[2].
            UIEventListener.Get(tab).parameter = i;
            tab.transform.Find("name").GetComponent<UILabel>().text = mListInfo[i].title;
            UILabel mark = tab.transform.Find("mark").GetComponent<UILabel>();
            mark.text = mListInfo[i].tabMark;
            Utils.SetActive(mark, !string.IsNullOrEmpty(mListInfo[i].tabMark));
        }
        // Going from five tabs to three hides the objects at index 3 and 4 instead of destroying
        // them.
        for (int i = mListInfo.Count; i < mListTab.Count; i++)
        {
            mListTab[i].SetActive(false);
        }
        mGridTab.Reposition();
    }

    private void OnClickTab(GameObject _go)
    {
        SelectTab((int)UIEventListener.Get(_go).parameter);
    }

    private void SelectTab(int _index)
    {
        mSelectIndex = _index;
        for (int i = 0; i < mListInfo.Count && i < mListTab.Count; i++)
        {
            Utils.SetActive(mListTab[i].transform.Find("select"), i == _index);
        }
        // An empty list reaches here with index 0, which clears the title, text and picture.
        if (_index < 0 || _index >= mListInfo.Count)
        {
            mLabTitle.text = string.Empty;
            mLabContent.text = string.Empty;
            Utils.SetActive(mTexPicture, false);
            return;
        }

        GameProclamationInfo info = mListInfo[_index];
        mLabTitle.text = info.title;
        mLabContent.text = info.content;
        mScrollContent.ResetPosition();

        // Hidden until the new picture loads, so the previous tab's picture is never shown
        // alongside this text.
        Utils.SetActive(mTexPicture, false);
        if (!string.IsNullOrEmpty(info.picture))
        {
            LoaderManager.Instance.GetGameNoticeTextureFlie(info.picture, (tex) =>
            {
                // Ignored when the window closed or another tab was chosen meanwhile.
                if (this == null || !hasOpen || mSelectIndex != _index)
                {
                    return;
                }
                mTexPicture.mainTexture = tex;
                Utils.SetActive(mTexPicture, tex != null);
            });
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GameProclamationWindow>();
    }
}
