/*
 * Pops up a small selection menu at a given world position, with an optional title and one row per
 * SimpleSelectInfo. The opener passes position, callback, list and title as window parameters.
 * OnOpenWindow places the node, fills the scroll view and sizes the background to the rows. When
 * the scroll view finishes building its rows, each row's click closes the menu and then passes the
 * chosen entry to the stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class FormMenuWindow : MyWindow
{
    #region 成员变量

    private Transform mTrNode;
    private Transform mTrScroll;
    private BetterScrollView mScrollView;
    private UIPanel mPanel;//panel
    private UILabel mLabTitle;
    private UISprite mSprBk;

    /// <summary>
    /// World position the menu node is moved to on open.
    /// </summary>
    private Vector3 mNodePosition;
    private List<SimpleSelectInfo> mListSelectInfo;
    private Action<SimpleSelectInfo> actionSelect;
    string title;
    #endregion

    #region 初始化

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mTrNode = transform.Find("node");
        Transform trOffset = mTrNode.Find("offset");
        mLabTitle = trOffset.Find("title").GetComponent<UILabel>();
        mTrScroll = trOffset.Find("scroll");
        mScrollView = mTrScroll.Find("scroll").GetComponent<BetterScrollView>();
        mPanel = mTrScroll.Find("scroll").GetComponent<UIPanel>();
        mSprBk = trOffset.Find("bk").GetComponent<UISprite>();
        // The node starts hidden, so it is not visible before OnOpenWindow positions it.
        Utils.SetActive(mTrNode, false);

        // The handler reads actionSelect at click time, so it uses whatever callback the latest
        // open supplied.
        mScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject item in _list)
            {
                SimpleSelectItemUI info = (SimpleSelectItemUI)item;
                info.actionClickSelect = (_info) =>
                {
                    UIManager.Instance.CloseWindow<FormMenuWindow>(false);
                    if (actionSelect != null)
                    {
                        actionSelect(_info);
                    }
                };
            }
        };
    }
    #endregion

    #region 父类方法

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>()
         {
             mNodePosition,
             actionSelect,
             mListSelectInfo,
             title
         };
    }

    /// <summary>
    /// Parameters are read by index and cast. Callers must pass exactly position, callback, list
    /// and title in that order, as OnGetWndParamList returns them.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        mNodePosition = (Vector3)_params[0];
        actionSelect = (Action<SimpleSelectInfo>)_params[1];
        mListSelectInfo = (List<SimpleSelectInfo>)_params[2];
        title =  _params[3].ToString();
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        // Without a list, the window opens with nothing filled in or shown.
        if (mListSelectInfo == null)
        {
            return;
        }
        // A title pushes the scroll area down 50 units, and the same 50 is added to the background
        // height below.
        if (!(string.IsNullOrEmpty(title)))
        {
            Utils.SetLocalPositionY(mTrScroll.transform, -50);
            Utils.SetActive(mLabTitle, true);
            mLabTitle.text = title;
        }
        else
        {
            Utils.SetLocalPositionY(mTrScroll.transform, 0);
            Utils.SetActive(mLabTitle, false);
        }
        
        
        Utils.SetActive(mTrNode, true);
        mTrNode.position = mNodePosition;
        mScrollView.ClearData();
        mScrollView.AddItemList(mListSelectInfo);
        mScrollView.ResetPosition();
        // Background height is the rows' total height capped at the panel height, plus 26, plus 50
        // with a title. Example: 3 rows of 40 in a 300-high panel give min(120, 300) = 120, so 146
        // without a title and 196 with one.
        float dHeight = mListSelectInfo.Count * mScrollView.CellHeight;
        if (!(string.IsNullOrEmpty(title)))
        {
            mSprBk.height = (int)Mathf.Min(dHeight, mPanel.height) + 50 + 26;
        }
        else
        { 
            mSprBk.height = (int)Mathf.Min(dHeight, mPanel.height) + 26;
        }
        
        // 这边不添加任何界面要监听的事物

    }

    protected override void OnCloseWindow()
    {
        // 这边不添加任何界面要监听的事物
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
    #endregion

    #region 监听
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<FormMenuWindow>(false);
    }

    #endregion
}
