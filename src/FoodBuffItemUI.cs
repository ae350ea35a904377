/*
 * Shows one food buff entry in a scroll list. When the scroll view assigns data, OnChange redraws
 * the cell from its FoodBuffInfo. A click on the use control hands that info to whichever owner
 * set actionClickFoodBuff.
 */
using UnityEngine;
using System;
using DraviLix;

public class FoodBuffItemUI : BetterScrollObject
{
    #region 成员变量
    /// <summary>
    /// Set by the owning list. OnClickUse invokes it with the cell's current info only when both
    /// the callback and the data are non-null.
    /// </summary>
    public Action<FoodBuffInfo> actionClickFoodBuff;

    private UISprite mSprIcon;
    private UILabel mLabName;
    private UILabel mLabLevel;
    private UILabel mLabDes;
    private UILabel mLabValue;
    private Transform mTrTips;
    private Transform mTrAdd;
    #endregion

    #region 初始化
    /// <summary>
    /// Children are looked up by name, so the prefab needs icon, name, level, des, value, tips and
    /// add children. If one is missing, Find returns null and the GetComponent call on it throws.
    /// </summary>
    protected override void OnInit()
    {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabLevel = transform.Find("level").GetComponent<UILabel>();
        mLabDes = transform.Find("des").GetComponent<UILabel>();
        mLabValue = transform.Find("value").GetComponent<UILabel>();
        mTrTips = transform.Find("tips");
        mTrAdd = transform.Find("add");
    }

    #endregion
    #region 属性
    public FoodBuffInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (FoodBuffInfo)Data;
            }
            return null;
        }
    }
    #endregion
    #region 刷新

    protected override void OnChange()
    {
        RefreshUI();
    }


    public void RefreshUI()
    {
        FoodBuffInfo info = nowInfo;
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mLabName.text = info.name;
            mLabLevel.text = info.levelStr;
            mLabDes.text = info.des;
            // A buff with no food shows "--" instead of the point count.
            mLabValue.text = info.hasFood ? info.foodPoint.ToString() : "--";
            // Level 0 greys all four labels; any other level turns them yellow.
            if (info.level == 0)
            {
                mLabName.color = Color.grey;
                mLabLevel.color = Color.grey;
                mLabDes.color = Color.grey;
                mLabValue.color = Color.grey;
            }
            else
            {
                mLabName.color = Color.yellow;
                mLabLevel.color = Color.yellow;
                mLabDes.color = Color.yellow;
                mLabValue.color = Color.yellow;
            }
            // The tips and add markers are mutually exclusive: tips shows only without food, add
            // shows only with food.
            if (info.hasFood)
            {
                Utils.SetActive(mTrTips, false);
                Utils.SetActive(mTrAdd, true);
            }
            else
            {
                Utils.SetActive(mTrTips, true);
                Utils.SetActive(mTrAdd, false);
            }
        }
    }
    #endregion

    #region 监听
    public void OnClickUse()
    {
        if (actionClickFoodBuff != null && nowInfo != null)
        {
            actionClickFoodBuff(nowInfo);
        }
    }
    #endregion
}
