/*
 * Builds a list window with one row per EasyBuyType value except gold, mallmoney and money, and
 * refreshes those rows each time it opens. OnInitWindow reuses children of the grid named ui0, ui1
 * and so on, or clones the ui template for any that are missing. It sets each row's type, keeps
 * the rows in mListUI and stretches the background by one grid cell per extra row. OnOpenWindow
 * calls OnRefresh, which redraws every row and then lays out the grid and scroll view again.
 */
using System.Collections.Generic; 
using UnityEngine;
public class EasyBuyMoreWindow : MyWindow
{
    public Transform data;
    public UIScrollView mScroll;
    public UIGrid mGrid;
    public UISprite mSprBk;
    public Transform ui;

    //属性
    private float initBkHeight;

    /// <summary>
    /// Filled once in OnInitWindow, in enum order. OnRefresh walks it on every open.
    /// </summary>
    private List<EasyBuyMoreUI> mListUI = new List<EasyBuyMoreUI>();
    protected override void OnInitWindow()
    {
        // Read before the height is changed at the end of this method, so the growth is measured
        // from the sprite's initial height.
        initBkHeight = mSprBk.height;
        int index = 0;
        foreach (EasyBuyType item in System.Enum.GetValues(typeof(EasyBuyType)))
        {
            if(item == EasyBuyType.gold || item == EasyBuyType.mallmoney || item == EasyBuyType.money)
            {
                continue;
            }

            // Rows are named by a running counter, not by enum value, so skipped types leave no
            // gaps in the names.
            Transform trInfo = mGrid.transform.Find("ui" + index);
            if(trInfo == null)
            {
                GameObject go = Instantiate(ui.gameObject) as GameObject;
                go.name = "ui" + index;
                Utils.SetTransParent(go, mGrid.transform);
                trInfo = go.transform;
            }

            // The reused or cloned object must carry an EasyBuyMoreUI component.
            EasyBuyMoreUI moreUI = trInfo.GetComponent<EasyBuyMoreUI>();
            moreUI.type = item;
            mListUI.Add(moreUI);

            index++;
        }

        // index ends as the number of rows built. With four rows and a cellHeight of 80, the
        // height grows by 3 × 80 = 240.
        mSprBk.height = (int)(initBkHeight + (mGrid.cellHeight * (index - 1)));       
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
        OnRefresh();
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
        UIManager.Instance.CloseWindow<EasyBuyMoreWindow>();
    }

    private void OnRefresh()
    {
        foreach (EasyBuyMoreUI item in mListUI)
        {
            item.RefreshUI();
        }

        // Runs after every row has refreshed, so the layout reflects the rows' current state.
        mGrid.Reposition();
        mScroll.ResetPosition();
    }
}
