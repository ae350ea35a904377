/*
 * Pairs an item icon with a "have/need" count label. The constructor finds the "count" label under
 * the given node and loads a FinalItemUI prefab beneath it. SetBagObjectInfo stores the item and
 * the needed amount, while OnRefreshCount and IsEnough read the current bag count by config ID on
 * every call. Icon clicks go to actionClickItem if it is set; otherwise they open an item tips
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 物品以数量的比较
/// </summary>
public class ItemCountUI
{
    /// <summary>
    /// When set, this callback replaces the default tips window on click.
    /// </summary>
    public Action<BagObjectInfo> actionClickItem;

    public Transform node = null;
    Transform finalnode = null;
    UILabel mLabNum = null;
    FinalItemUI mFinalItemUI = null;
    BagObjectInfo mBagObjectInfo = null;
    int mNeedCount = 0;
    public ItemCountUI(Transform _tr)
    {
        node = _tr;
        Transform _countTrans = _tr.Find("count");
        mLabNum = _countTrans.GetComponent<UILabel>();
        GameObject _objUI = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
        finalnode = _objUI.transform;
        Utils.SetTransParent(_objUI, _tr);
        mFinalItemUI = _objUI.transform.GetComponent<FinalItemUI>();
        mFinalItemUI.actionClickItem = OnClickItem;

    }

    public void SetBagObjectInfo(BagObjectInfo _info, int _needCount = 0, bool _activeWhenNum = false)
    {
        mBagObjectInfo = _info;
        mNeedCount = _needCount;
        if (_info != null)
        {
            Utils.SetActive(mLabNum, true);
            mFinalItemUI.SetItem(_info, 1, _activeWhenNum);
        }
        else
        {
            Utils.SetActive(mLabNum, false);
            mFinalItemUI.SetItem(null,_activeWhenNum);
        }
        
        // For example, holding 3 of an item that needs 5 shows "3/5"; with no item the label is
        // cleared.
        OnRefreshCount();
    }

    public void OnRefreshCount()
    {
        if (mBagObjectInfo != null)
        {
            int _count = BagManager.Instance.GetItemCountByConfigID(mBagObjectInfo.configID);
            mLabNum.text = _count + "/" + mNeedCount;
        }
        else
        {
            mLabNum.text = string.Empty;
        }
    }

    public void SetNodeActive(bool _istrue)
    {
        Utils.SetActive(finalnode, _istrue);
        Utils.SetActive(mLabNum, _istrue);
    }

    public void SetFalseCountActive()
    {
        Utils.SetActive(mLabNum, false);
    }

    /// <summary>
    /// No item counts as enough. With the default need of 0, any non-negative bag count passes.
    /// </summary>
    public bool IsEnough()
    {
        if (mBagObjectInfo == null)
        {
            return true; 
        }
        int _count = BagManager.Instance.GetItemCountByConfigID(mBagObjectInfo.configID);
        return _count >= mNeedCount;
    }

    void OnClickItem(BagObjectInfo _go)
    {
        if(actionClickItem != null)
        {
            actionClickItem(_go);
        }

        else if (mBagObjectInfo != null)
        {
            // The tips get a fresh ItemInfo for the config ID, with its count set to the bag total
            // rather than taken from the stored object.
            var _itemInfo = ItemInfo.NewItemInfo(mBagObjectInfo.configID);
            _itemInfo.count = BagManager.Instance.GetItemCountByConfigID(mBagObjectInfo.configID);
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _itemInfo, ItemTipsOpenType.onlyget });
        }
    }
}
