/*
 * Wraps one page tab button that may have sub buttons under subTr; the sub-page behaviour exists
 * only when the caller sets subTr. The constructor needs a "btn/select" child under the given
 * transform. Sub-button indices used by SetSelect and GetParam start at 1, so 0 means the main
 * page with no sub selected.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
public class PageNodeUI
{
    public Int32 index;
    public Transform mainTr;
    private UISprite mSprSelect;

    public Transform subTr;//子按钮父节点
    /// <summary>
    /// Indices in subGoList, subSelectList and paramsList line up, so list entry i belongs to sub
    /// index i + 1.
    /// </summary>
    public List<GameObject> subGoList = new List<GameObject>();//子按钮
    public List<UISprite> subSelectList = new List<UISprite>();//子按钮下的选中框
    public List<Int32> paramsList = new List<Int32>(); 
    public PageNodeUI(Transform _tr, Int32 _index)
    {
        mainTr = _tr;
        index = _index;
        mSprSelect = _tr.Find("btn/select").GetComponent<UISprite>();
    }

    public void SetSelect(bool _sel, Int32 _idx)
    {
        Utils.SetActive(mSprSelect, _sel);

        if (hasSubPage)
        {
            // The sub-button container is visible only while this tab is selected and showSubBtn
            // is true.
            Utils.SetActive(subTr, _sel && showSubBtn);
            for (Int32 i = 0; i < subSelectList.Count; ++i)
            {
                // _idx counts from 1, so _idx 0 highlights no sub button.
                Utils.SetActive(subSelectList[i], (((i + 1) == _idx) ?  true : false));
            }
        }
    }

    public Int32 subCount
    {
        get
        {
            Int32 count = 0;
            for (Int32 i = 0; i < subGoList.Count; ++i)
            {
                if (subGoList[i].activeSelf)
                {
                    ++count;
                }
            }
            return count;
        }
    }

    public Boolean hasSubPage
    {
        get
        {
            return (subTr != null);
        }
    }

    public void SetSubShowCount(Int32 _count)
    {
        for (Int32 i = 0; i < subGoList.Count; ++i)
        {
            // The first _count sub buttons are shown and the rest hidden; subCount counts the
            // shown ones.
            subGoList[i].SetActive((i < _count));
        }
    }

    public Boolean showSubBtn
    {
        get;
        set;
    }

    public Int32 GetParam(Int32 _index)
    {
        if (paramsList.Count <= 0)
        {
            return 0;
        }

        // Example with paramsList {10, 20, 30}: GetParam(2) returns 20, while GetParam(0) and
        // GetParam(5) fall back to 10. An empty list returns 0.
        if (!hasSubPage || _index < 1 || paramsList.Count < _index)
        {
            return paramsList[0];
        }
        
        return paramsList[_index - 1];
    }
}
