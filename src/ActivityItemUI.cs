using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One item an activity gives, in an ActivityUI row: icon and frame; clicking shows its tips.
/// </summary>
public class ActivityItemUI : MonoBehaviour
{
    public ItemInfo nowItem;

    public UISprite mSprIcon;
    public UISprite mSprRare;

    public void Refresh()
    {
        if (nowItem == null)
        {
            return;
        }
        GameUtils.SetBagItemIcon(mSprIcon, nowItem);
        mSprRare.spriteName = nowItem.qualitySpriteName;
    }

    public void OnClick()
    {
        if (nowItem != null)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { nowItem, ItemTipsOpenType.onlyget });
        }
    }
}
