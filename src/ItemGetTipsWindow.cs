/*
 * Hosts an ItemGetTips panel as a standalone window. Init loads the ItemGetTips prefab under
 * mTrTips and hooks its click callback. The first window parameter is the item, which SetTips
 * receives on open together with the depth of mTrTips's panel. A click on any source row that
 * completes its action closes this window.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGetTipsWindow : MyWindow
{
    ItemGetTips mGetTips;
    BagObjectInfo mInfo = null;
    public Transform mTrTips;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        GameObject _objTips = LoaderManager.Instance.GetUIPrefab("ItemGetTips", true);
        Utils.SetTransParent(_objTips, mTrTips);
        mGetTips = _objTips.GetComponent<ItemGetTips>();
        mGetTips.actionClick = OnClickTips;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mInfo = (BagObjectInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mGetTips.SetTips(mInfo, mTrTips.GetComponent<UIPanel>().depth);
        // Called after SetTips, which has just raised the scroll panel's depth.
        ReSortPanel();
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

    void OnClickTips(BagObjectInfo _info, ItemGetType _type)
    {
        // Rows raise their callback only after acting on the click, so closing here follows
        // opening the chosen source.
        OnClickClose();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ItemGetTipsWindow>();
    }
}
