/*
 * Renders one gem group cell in a scrolling list. OnInit finds the level label, icon and selection
 * mark under fixed child names. Whenever the bound Data changes, the cell redraws from the group's
 * first target item. The owner decides highlighting through actionSelect, and clicks are passed
 * back through actionOnClickJewelItem.
 */
using System;
using UnityEngine;
using DraviLix;

public class JewelMachingUI : BetterScrollObject
{
    /// <summary>
    /// 选中指定的宝石组
    /// </summary>
    public Func<CombinItemInfo, bool> actionSelect;

    public Action<CombinItemInfo> actionOnClickJewelItem;

    /// <summary>
    /// 等级
    /// </summary>
    UILabel mLabLevel;
    /// <summary>
    /// icon
    /// </summary>
    UISprite mSprIcon;
    /// <summary>
    /// 选中
    /// </summary>
    Transform select;

    protected override void OnInit()
    {
        mLabLevel = transform.Find("level").GetComponent<UILabel>();
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        select = transform.Find("select");
    }

    /// <summary>
    /// Data is cast to CombinItemInfo, and a null Data gives null.
    /// </summary>
    public CombinItemInfo nowCombinItemInfo
    {
        get
        {
            if (Data != null)
            {
                return (CombinItemInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        CombinItemInfo combinItemInfo = nowCombinItemInfo;
        if (combinItemInfo != null)
        {
            BagObjectInfo bagObjectInfo = combinItemInfo.GetTargetItem(0);
            // The level label shows showLevel but is visible only when needLevel is nonzero.
            if (bagObjectInfo.needLevel != 0)//不等于0都显示出来
            {
                mLabLevel.text = "Lv." + bagObjectInfo.showLevel;
                Utils.SetActive(mLabLevel, true);
            }
            else
                Utils.SetActive(mLabLevel, false);
            mSprIcon.spriteName = bagObjectInfo.icon;
        }
        // Runs even when no group is bound, so an empty cell always ends with its selection mark
        // hidden.
        RefreshSelect();
    }

    private void RefreshSelect()
    {
        CombinItemInfo combinItemInfo = nowCombinItemInfo;
        if (combinItemInfo != null)
        {
            // With no predicate assigned, the mark stays hidden.
            if (actionSelect != null && actionSelect(nowCombinItemInfo))
            {
                Utils.SetActive(select, true);
            }
            else
            {
                Utils.SetActive(select, false);
            }
        }
        else
        {
            Utils.SetActive(select, false);
        }
    }

    public void OnClickChoose()
    {
        if (actionOnClickJewelItem != null)
        {
            // The current group is passed on and may be null if no Data is bound.
            actionOnClickJewelItem(nowCombinItemInfo);
        }
    }
}
