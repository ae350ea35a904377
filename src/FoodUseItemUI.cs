/*
 * Shows one consumable item in a scroll list with its live bag count, and lets the player use it
 * by clicking or holding the icon. The handlers registered in OnInit either set a press flag or
 * trigger a single use. Update then repeats the use while the flag stays set. Every send stamps
 * mLastSendTime, so clicks and held presses share one 0.25-second cooldown. Counts are read from
 * BagManager each time, not from the cell's data.
 */
using UnityEngine;
using DraviLix;

public class FoodUseItemUI : BetterScrollObject
{
    #region 成员变量
    private UISprite mSprIcon;
    private UISprite mSprRare;
    private UILabel mLabName;
    private UILabel mLabDes;
    private Transform mTrNum;
    private UILabel mLabNum;
    private Transform mTrEmpty;

    /// <summary>
    /// True between the icon's press-down and release; drives the repeat in Update.
    /// </summary>
    private bool mbPress;
    /// <summary>
    /// Real time of the last use request. It starts at 0, so the first press fires as soon as more
    /// than 0.25 s have passed since startup.
    /// </summary>
    private float mLastSendTime;
    #endregion

    #region 初始化
    protected override void OnInit()
    {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mSprRare = transform.Find("icon/rare").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabDes = transform.Find("des").GetComponent<UILabel>();
        mTrNum = transform.Find("num");
        mLabNum = mTrNum.Find("value").GetComponent<UILabel>();
        mTrEmpty = transform.Find("empty");

        // Only the icon receives input; the rest of the cell is not clickable.
        UIEventListener uiEvent = UIEventListener.Get(mSprIcon.gameObject);
        uiEvent.onClick = OnClickItem;
        uiEvent.onPress = OnPressItem;
    }
    #endregion
    #region 属性
    private ItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ItemInfo)Data;
            }
            return null;
        }
    }
    #endregion
    #region 刷新

    protected override void OnChange()
    {
        // Clearing the press flag keeps a reused cell from continuing to fire uses for the item it
        // showed before.
        mbPress = false;
        RefreshUI();
    }
    public void RefreshUI()
    {
        ItemInfo info = nowInfo;
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mSprRare.spriteName = info.qualitySpriteName;
            mLabName.text = info.name;
            mLabDes.text = info.des;
            RefreshCount();
        }
    }

    public void RefreshCount()
    {
        int count = BagManager.Instance.GetItemCountByConfigID(nowInfo.configID, Place.BAG);
        // An empty stack greys the icon and rarity frame and replaces the number with the empty
        // marker.
        if (count == 0)
        {
            mSprIcon.SetGrey(true);
            mSprRare.SetGrey(true);
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrNum, false);
        }
        else
        {
            mSprIcon.SetGrey(false);
            mSprRare.SetGrey(false);
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrNum, true);
            mLabNum.text = count.ToString();
        }
    }
    #endregion
    #region 功能方法

    void OnPressItem(GameObject _go,bool _press)
    {
        mbPress = _press;
    }

    void Update()
    {
        if (mbPress)
        {
            // Example: a send at 10.0 s blocks further sends until real time passes 10.25 s, so a
            // held press sends about four requests a second.
            if (Time.realtimeSinceStartup > mLastSendTime + 0.25f)
            {
                OnUse();
            }
        }
    }

    void OnUse()
    {
        mLastSendTime = Time.realtimeSinceStartup;
        ItemInfo info = nowInfo;
        if (info != null)
        {
            // The request needs an actual bag item, so the display info is resolved to one by
            // config ID. Nothing is sent when the bag has none.
            ItemInfo useInfo = BagManager.Instance.FindItemByConfigID(info.configID, Place.BAG);
            if (useInfo != null)
            {
                MsgManager.Instance.SendUseItemReq(useInfo, 1,0,1);
            }
        }
    }
    #endregion
    #region 监听
    void OnClickItem(GameObject _go)
    {
        ItemInfo info = nowInfo;
        if (info != null)
        {
            int count = BagManager.Instance.GetItemCountByConfigID(nowInfo.configID, Place.BAG);
            // With none left, the click only writes 0 into the displayed info's count and sends
            // nothing.
            if (count == 0)
            {
                info.count = count;
            }
            else
            {
                // A click within 0.25 s of a send made by a held press is ignored, so a tap does
                // not use the item twice.
                if (Time.realtimeSinceStartup > mLastSendTime + 0.25f)
                {
                    OnUse();
                }
            }
        }
    }
    #endregion
}
