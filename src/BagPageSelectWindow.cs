/*
 * Shows a small picker panel that lists either sub-pages or sort types for the bag and reports the
 * picked value back to the caller. The window gets its inputs as a parameter list whose indexes
 * must match between OnGetWndParamList and OnSetWndParamList. OnOpenWindow uses mPage to show one
 * of two panels, places it under pos, fills its scroll view with BagPageInfo entries and sizes the
 * background. When a scroll view finishes building its cells, OnInitWindow's callbacks give each
 * cell a handler that forwards the cell's int to actionBagPage and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class BagPageSelectWindow : MyWindow
{
    /// <summary>
    /// sortpage shows mTrSort; subpage and equipPage both use mTrType and differ only in which
    /// language buffer fills the list.
    /// </summary>
    public enum Page
    {
        subpage,
        sortpage,
        equipPage
    }

    private Page mPage;

    /// <summary>
    /// Receives the picked value; the close button passes mSubPage back unchanged.
    /// </summary>
    private Action<int> actionBagPage;

    /// <summary>
    /// Rebuilt in the OnScrollInitFinish callbacks, so they hold the cells of the latest scroll
    /// init.
    /// </summary>
    private List<BagPageSelectUI> mListBagSubPage = new List<BagPageSelectUI>();
    private List<BagPageSelectUI> mListBagSortPage = new List<BagPageSelectUI>();

    public Transform mTrType;
    public Transform mTrSort;
    public UISprite mSprSortBk;
    public UISprite mSprSubBk;
    public BetterScrollView mScrollViewType;
    public BetterScrollView mScrollViewSort;

    /// <summary>
    /// Full prefab heights read once in OnInitWindow; they are the upper limits for the resized
    /// backgrounds.
    /// </summary>
    float sortBkHeight;
    float subBkHeight;

    int mMainPage;
    int mSubPage;
    Vector3 pos;
    int mParam;

    protected override void OnInitWindow()
    {
        // Read before any refresh changes the sprite heights; reading them later would take a
        // shrunk height as the limit.
        sortBkHeight = mSprSortBk.height;
        subBkHeight = mSprSubBk.height;
        mScrollViewType.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            // Cleared first so that a repeated scroll init does not add the same cells twice.
            mListBagSubPage.Clear();
            foreach (BetterScrollObject item in _list)
            {
                BagPageSelectUI page = (BagPageSelectUI)item;
                page.actionBagPage = (int a) =>
                {
                    if (actionBagPage != null)
                    {
                        actionBagPage(a);
                    }
                    // The window closes right after forwarding, so a pick also dismisses the
                    // picker.
                    UIManager.Instance.CloseWindow<BagPageSelectWindow>();
                };
                mListBagSubPage.Add(page);
            }
        };
        mScrollViewSort.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListBagSortPage.Clear();
            foreach (BetterScrollObject item in _list)
            {
                BagPageSelectUI page = (BagPageSelectUI)item;
                page.actionBagPage = (int a) =>
                {
                    if (actionBagPage != null)
                    {
                        actionBagPage(a);
                    }
                    UIManager.Instance.CloseWindow<BagPageSelectWindow>();
                };
                mListBagSortPage.Add(page);
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        // The order here sets the indexes that OnSetWndParamList reads back.
        return new List<object>() { mMainPage, mSubPage, actionBagPage,mPage,pos,mParam};
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mMainPage = (int)_params[0];
        mSubPage = (int)_params[1];
        actionBagPage = (Action<int>)_params[2];
        mPage = (Page)((int)_params[3]);
        pos = (Vector3)_params[4];
        // Index 5 is optional; without it mParam keeps its current value.
        if (_params.Count > 5)
        {
            mParam = (int)_params[5];
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        switch (mPage)
        {
            case Page.sortpage:
                Utils.SetActive(mTrType,false);
                Utils.SetActive(mTrSort,true);
                // The panel sits 20 units below the given position; the type panel uses the same
                // offset.
                mTrSort.localPosition = new Vector3(pos.x, pos.y - 20, pos.z);
                RefreshSortList();
                RefreshSortPage();
                break;
            case Page.subpage:
            case Page.equipPage:
                Utils.SetActive(mTrSort, false);
                Utils.SetActive(mTrType, true);
                mTrType.localPosition = new Vector3(pos.x, pos.y - 20, pos.z);
                RefreshSubList();
                RefreshSubPage();
                break;
        }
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

    /// <summary>
    /// Closing without a pick reports the current sub-page, so the caller gets a value on both
    /// paths.
    /// </summary>
    public void OnClickClose()
    {
        if (actionBagPage != null)
        {
            actionBagPage(mSubPage);
        }
        UIManager.Instance.CloseWindow<BagPageSelectWindow>();
    }

    void RefreshSubList()
    {
        List<BagPageInfo> list = new List<BagPageInfo>();
        if (mPage == Page.subpage)
        {
            // The buffer id shifts with the main page, for example mMainPage 2 reads buffer 2803;
            // each string's index becomes its pageType.
            string[] txt = LanguageManager.Instance.GetLanguageBuf(2801 + mMainPage);
            for (int i = 0; i < txt.Length; i++)
            {
                BagPageInfo page = new BagPageInfo(i, txt[i]);
                list.Add(page);
            }
        }
        else
        {
            string[] equiplist = LanguageManager.Instance.GetLanguageBuf(28);
            for (int i = 0; i < equiplist.Length; i++)
            {
                list.Add(new BagPageInfo(i,equiplist[i]));
            }
        }
        mScrollViewType.ClearData();
        mScrollViewType.AddItemList<BagPageInfo>(list);
        mScrollViewType.ResetPosition();
        int count = list.Count;
        // At most four rows count toward the height; for example, a CellHeight of 40 with six
        // entries gives 4 * 40 + 18 = 178, which is then capped at subBkHeight.
        if (count > 4)
        {
            count = 4;
        }
        int height = (int)(mScrollViewType.CellHeight * count) + 18;
        mSprSubBk.height = height > subBkHeight ? (int)subBkHeight : height;
    }

    void RefreshSubPage()
    {
        foreach (var item in mListBagSubPage)
        {
            item.RefreshUI();
        }
    }

    void RefreshSortList()
    {
        List<BagPageInfo> beanlist = new List<BagPageInfo>();
        // The config row is keyed by mMainPage + 1; with no row the method returns before
        // ClearData, so the sort view keeps its earlier entries and height.
        ItemPageTypeData data = LoaderManager.Instance.GetConfigData<ItemPageTypeData>(mMainPage + 1);
        if (data == null)
        {
            return;
        }
        // Each id in the comma list is both the entry's pageType and the key for its display name.
        List<int> list = Utils.GetIntListByComma(data.sortType);
        foreach (var item in list)
        {
            BagPageInfo typedata = new BagPageInfo(item, LanguageManager.Instance.GetItemSortTypeName(item));
            beanlist.Add(typedata);
        }
        mScrollViewSort.ClearData();
        mScrollViewSort.AddItemList<BagPageInfo>(beanlist);
        mScrollViewSort.ResetPosition();
        // Unlike the sub list, the row count is not limited to four; only sortBkHeight caps the
        // height.
        int height = (int)(mScrollViewSort.CellHeight * beanlist.Count) + 18;
        mSprSortBk.height = height > sortBkHeight ? (int)sortBkHeight : height;
    }

    void RefreshSortPage()
    {
        foreach (var item in mListBagSortPage)
        {
            item.RefreshUI();
        }
    }
}

/// <summary>
/// Holds the data for one picker cell: the value it stands for and the label it shows.
/// </summary>
public class BagPageInfo
{
    public int pageType;
    public string pageName;

    public BagPageInfo(int _pagetype, string _pagename)
    {
        pageType = _pagetype;
        pageName = _pagename;
    }
}
