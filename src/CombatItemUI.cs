/*
 * One row of the combat item list: it shows the item held in the scroll object's Data and forwards
 * taps and presses to whatever handlers the owning window assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 战斗物品
/// </summary>
public class CombatItemUI : BetterScrollObject
{


    Transform mTrItem;
    UILabel mLabName;
    UILabel mLabDes;
    UILabel mLabNum;
    UISprite mSprIcon;
    Transform mTrBk;

    public Action<ItemInfo> actionUseItem;
    public Action<bool, ItemInfo> actionPressCombatItem;
    protected override void OnInit()
    {
        mTrItem = transform.Find("item");
        mSprIcon = mTrItem.Find("icon").GetComponent<UISprite>();
        mLabNum = mTrItem.Find("num").GetComponent<UILabel>();
        mLabName = mTrItem.Find("name").GetComponent<UILabel>();
        mLabDes = mTrItem.Find("des").GetComponent<UILabel>();
        mTrBk = transform.Find("bk");

        UIEventListener listener = UIEventListener.Get(mTrBk.gameObject);
        // Pressing and releasing the background reports true and then false through
        // actionPressCombatItem.
        listener.onPress = OnPressShowTips;
    }

    /// <summary>
    /// Null when the row holds no data; any other Data value is cast to ItemInfo.
    /// </summary>
    public ItemInfo nowCombatItemInfo
    {
        get
        {
            if (Data!=null)
            {
                return (ItemInfo)Data;
            }
            return null;
        }
    }
    /// <summary>
    /// Runs when the scroll view gives the row new data, so the labels follow the row's current
    /// item.
    /// </summary>
    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ItemInfo itemInfo = nowCombatItemInfo;
        // A row without data keeps the texts it last showed.
        if (itemInfo!=null)
        {
            mLabNum.text = itemInfo.count.ToString();
            mSprIcon.spriteName = itemInfo.icon;
            mLabName.text = itemInfo.name;
            mLabDes.text = itemInfo.combatDes;

        }
    }

    public void OnClickUseItem()
    {
        if (actionUseItem!=null)
        {
            // With no data, the handler receives null.
            actionUseItem(nowCombatItemInfo);
        }
    }

    public void OnPressShowTips(GameObject _go,bool _press)
    {
        var listener = _go.GetComponent<UIEventListener>();
        {
            if (actionPressCombatItem != null)
            {
                actionPressCombatItem(_press, nowCombatItemInfo);
            }
        }

    }
}
