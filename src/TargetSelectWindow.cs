/*
 * Pops up a list of behaviours for the player to pick as a target. The opener passes a
 * List<BaseBehaviour>, and OnOpenWindow reuses or clones rows from the template node0 so each
 * entry gets one visible TargetUI. Surplus rows are hidden and the background is resized to fit.
 * Picking a row closes the window and, for an NPC, sets the master's target. A free click without
 * bit 3 set also closes the window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TargetSelectWindow : MyWindow 
{
    UIScrollView mUIScrollView;
    UIPanel mPanel;
    UIGrid mGrid;

    UISprite mSprBk;
    GameObject mStGo;
    float mTemHeight;
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        Transform trnode = transform.Find("node");
        mSprBk = trnode.Find("bk").GetComponent<UISprite>();

        mUIScrollView = trnode.Find("scroll").GetComponent<UIScrollView>();
        mPanel = trnode.Find("scroll").GetComponent<UIPanel>();
        mGrid = trnode.Find("scroll/gird").GetComponent<UIGrid>();
        // node0 is both the first row and the template later rows are cloned from, so it must stay
        // in the grid.
        mStGo = mGrid.transform.Find("node0").gameObject;
        TargetUI ui = new TargetUI(mStGo.transform);

        ui.actionSelect = OnClickSelect;
        mListTargetUI.Add(ui);

        // Background height minus one row gives the fixed frame height. For example, a background
        // 200 high with cells 60 high leaves 140.
        mTemHeight = mSprBk.height - mGrid.cellHeight;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mListBaseBehaviour};
    }

    List<BaseBehaviour> mListBaseBehaviour;
    protected override void OnSetWndParamList(List<object> _params)
    {

        mListBaseBehaviour = (List<BaseBehaviour>)_params[0];
    }

    List<TargetUI> mListTargetUI = new List<TargetUI>();
    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        for (int i = 0; i < mListBaseBehaviour.Count; i++)
        {
            TargetUI ui = null;
            // Rows persist across openings. Existing rows are reused, and only missing ones are
            // cloned and named node1, node2 and so on.
            if (i < mListTargetUI.Count)
            {
                ui = mListTargetUI[i];
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(mStGo) as GameObject;
                go.name = "node" + (i);
                Utils.SetTransParent(go, mGrid.transform);
                ui = new TargetUI(go.transform);
                ui.actionSelect = OnClickSelect;
                mListTargetUI.Add(ui);
            }

            ui.SetBaseBehaviour(mListBaseBehaviour[i]);
        }

        // Rows beyond the current count get null, which hides them.
        for (int i = mListBaseBehaviour.Count; i < mListTargetUI.Count; i++)
        {
            mListTargetUI[i].SetBaseBehaviour(null);
        }

        // The height is the frame plus the rows, capped at the panel's view height. For example,
        // 140 + min(240, 5 * 60) gives 380.
        mSprBk.height = (int)(mTemHeight + Mathf.Min(mPanel.GetViewSize().y,mListBaseBehaviour.Count * mGrid.cellHeight));

        mGrid.Reposition();
        mUIScrollView.ResetPosition();
    }


    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        TownNoticeManager.Instance.actionFreeClick += OnFreeClick;
    }
    protected override void OnUnRegister()
    {
        TownNoticeManager.Instance.actionFreeClick -= OnFreeClick;
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<TargetSelectWindow>();
    }

    public void OnClickSelect(Behaviour _behav)
    {
        // Closes the window first, then sets the target only if the pick is an NpcBehaviour and a
        // MasterBehaviour instance exists. Any other pick just closes the window.
        UIManager.Instance.CloseWindow<TargetSelectWindow>();

        if (_behav as NpcBehaviour && MasterBehaviour.Instance != null)
        {
            MasterBehaviour.Instance.SetTargetBehaiour(_behav as NpcBehaviour);
        }
    }

    private void OnFreeClick(int _type, Vector3 _pos)
    {
        // Closes the window unless bit 3 (value 8) of the click type is set.
        if ((_type & 1 << 3) == 0)
        {
            UIManager.Instance.CloseWindow<TargetSelectWindow>();
        }
    }

    protected class TargetUI
    {
        private BaseBehaviour mBehaviour;

        private UILabel mLabName;
        private UISprite mSprIcon;
        private Transform mTr;

        public Action<BaseBehaviour> actionSelect;

        public TargetUI(Transform _tr)
        {
            mTr = _tr;
            mLabName = _tr.Find("name").GetComponent<UILabel>();
            mSprIcon = _tr.Find("icon").GetComponent<UISprite>();

            // Clicks are taken on the row's bk child. A row holding no behaviour ignores them.
            UIEventListener eventListener = UIEventListener.Get(_tr.Find("bk").gameObject);
            eventListener.onClick = OnClickSelect;
        }

        public void SetBaseBehaviour(BaseBehaviour _beahav)
        {
            mBehaviour = _beahav;
            if (mBehaviour != null)
            {
                Utils.SetActive(mTr, true);
                mLabName.text = _beahav.showName;
                mSprIcon.spriteName = _beahav.showIcon;
            }
            else
            {
                Utils.SetActive(mTr, false);
            }
        }

        private void OnClickSelect(GameObject _go)
        { 
            if(actionSelect!=null && mBehaviour!=null)
            {
                actionSelect(mBehaviour);
            }
        }
    }
}
