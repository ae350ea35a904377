/*
 * Window listing the days whose experience can still be retrieved. On open, and whenever
 * ActivityManager raises actionExpBackUpdate, SetExpBackItem rebuilds the grid with one ExpBackUI
 * per available day; if none remain, it shows a notice and closes. Opening also records a
 * date-and-team key in GameSetting.ExpBackFindHint. Closing invokes
 * actionUpdateBackExpMasterFunUIPoint if it is set. EasyBuyWindow is opened as a related window.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpBackWindow : MyWindow
{
    public UIGrid canBackGrid;
    public UIScrollView mBackScroll;
    public UISprite mSprBackScrollBk;
    public Transform canBack;
    public UILabel mLabDesLab;//底部提示文字
    protected override void OnInitWindow()
    {
        OnInitExpBack();
    }

    protected override void OnRegisterEvent()
    {
        ActivityManager.Instance.actionExpBackUpdate += SetExpBackItem;
    }
    protected override void OnUnRegister()
    {
        ActivityManager.Instance.actionExpBackUpdate -= SetExpBackItem;
    }
    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }

    
    protected override void OnOpenWindow()
    {
        SetExpBackItem();
        // The key joins today's date int and the team id, so it differs per day and per team.
        GameSetting.ExpBackFindHint = GameUtils.GetCurTimeYMDInt() + "_" + MyTeamInfo.Instance.id;
        mLabDesLab.text= LanguageManager.Instance.GetLanguage(3995);
    }
    
    protected override void OnCloseWindow()
    {
        if (ActivityManager.Instance.actionUpdateBackExpMasterFunUIPoint != null)
        {
            ActivityManager.Instance.actionUpdateBackExpMasterFunUIPoint();
        }
    }

    #region
    public void CloseExpBackWindow()
    {
        UIManager.Instance.CloseWindow<ExpBackWindow>();
    }

    void OnInitExpBack()
    {

    }
   
    void SetExpBackItem()
    {
       
        // Old rows are cleared first so a rebuild after an update does not duplicate entries.
        Utils.ClearChildList(canBackGrid);

        Dictionary<int, FindExpBackInfo> canBackList = new Dictionary<int, FindExpBackInfo>();
        canBackList = ActivityManager.Instance.GetExpBackList();

        // An empty list shows notice 618 and closes the window, including when it is reached from
        // an update event.
        if (canBackList.Count == 0)
        {
            GameNotice.ShowNotice(618);
            UIManager.Instance.CloseWindow<ExpBackWindow>();
            return;
        }
       
        // Day indices run from 0 to expGetBackDays minus 1; indices missing from the dictionary
        // are skipped.
        for (int i = 0; i < ActivityManager.Instance.expGetBackDays; ++i)
        {
            if (!canBackList.ContainsKey(i))
                continue;
           
            Transform tr = null;
            // The entry at index i is dated (expGetBackDays - i) days before today; with 3 days,
            // index 0 is three days ago and index 2 is yesterday.
            canBackList[i].taskFindTime = GameTime.GetCurDataTime(GameTime.CurrentTime).AddDays(-(ActivityManager.Instance.expGetBackDays - i)).ToString("yyyy/MM/dd");
            // Stored so the row's request can send this index as dayIdx.
            canBackList[i].dayIndexID = i;
            tr = canBackGrid.transform;
            GameObject prefabObj = LoaderManager.Instance.GetUIPrefab("ExpBackUI");
            // The name suffix keeps each row's object name unique within the grid.
            prefabObj.name = "ExpBackUI" + i;
            Utils.SetTransParent(prefabObj, canBackGrid.transform);
            ExpBackUI ui = prefabObj.GetComponent<ExpBackUI>();
            ui.expBackInfo = canBackList[i];
            ui.RefreshUI();

        }
        // Runs after all rows are added so the grid lays them out and the scroll view returns to
        // its start.
        canBackGrid.Reposition();
        mBackScroll.ResetPosition();
    }
    #endregion

}
