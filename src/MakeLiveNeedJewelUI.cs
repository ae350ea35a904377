/*
 * A gem slot for a combine screen that switches between empty and holding one chosen bag item.
 * Clicking the slot node either opens a selection window, which fills the slot through a callback,
 * or clears a filled slot; each change redraws the slot and fires actionRefreshJewelInfo.
 * SetCombinItemInfo should be called before a click so the selection window receives the current
 * combine info, and both getters return 0 while the slot is empty.
 */
using UnityEngine;
using DraviLix;

public class MakeLiveNeedJewelUI : MonoBehaviour
{
    public System.Action actionRefreshJewelInfo;
    /// <summary>
    /// 点击宝石后执行操作
    /// </summary>
    public System.Action actionOnClickJewel;

    /// <summary>
    /// 显示宝石icon
    /// </summary>
    public UISprite mSprJewelIcon;
    /// <summary>
    /// 表明加号
    /// </summary>
    public Transform mTrAddFlag;
    /// <summary>
    /// 公用节点
    /// </summary>
    public Transform mTrNode;
    /// <summary>
    ///显示宝石等级
    /// </summary>
    public UILabel mLabLevel;
    /// <summary>
    /// 需要的宝石
    /// </summary>
    public BagObjectInfo mJewelMat;
    /// <summary>
    /// 合成信息
    /// </summary>
    CombinItemInfo mCombinItemInfo;

    //////////////////////////////////////////////////////////////////////////

    void Awake() {
        // The click handler is wired in Awake, so mTrNode must already be assigned at that point.
        UIEventListener _listener = UIEventListener.Get(mTrNode.gameObject);
        _listener.onClick = OnClickAddJewel;
    }

    public void OnClickAddJewel(GameObject _go) {
        if (mJewelMat == null)
        {
            // The callback stores the picked item only when the selection window invokes it; the
            // window is passed the current gem (null here), the combine info and this callback.
            System.Action<BagObjectInfo> action = (a) =>
            {
                mJewelMat = a;
                RefreshSpecMat();
            };

            UIManager.Instance.OpenWindowByParamList<BagObjectSelectWindow>(
                new System.Collections.Generic.List<object>() { mJewelMat, mCombinItemInfo, action });
        }
        else {
            mJewelMat = null;
            RefreshSpecMat();
        }

        // Fires right after either branch, so on the opening branch it runs before any item has
        // been picked.
        if (actionOnClickJewel != null) {
            actionOnClickJewel();
        }
        
    }

    public void SetCombinItemInfo(CombinItemInfo _info) {
        mCombinItemInfo = _info;
    }

    /// <summary>
    /// 刷新特殊材料
    /// </summary>
    public void RefreshSpecMat() {
        if (mJewelMat != null)
        {
            Utils.SetActive(mTrAddFlag, false);

            mLabLevel.text = "Lv." + mJewelMat.showLevel;
            GameUtils.SetBagItemIcon(mSprJewelIcon, mJewelMat);

            Utils.SetActive(mSprJewelIcon, true);
        }
        else
        {
            Utils.SetActive(mTrAddFlag, true);
            Utils.SetActive(mSprJewelIcon, false);
        }

        // Fired on every redraw, including from CancelTheJewel and the selection callback.
        if (actionRefreshJewelInfo != null) {
            actionRefreshJewelInfo();
        }

    }

    /// <summary>
    /// 取消宝石
    /// </summary>
    public void CancelTheJewel() {
        mJewelMat = null;
        RefreshSpecMat();
    }

    /// <summary>
    ///一次性所获取宝石的ID
    /// </summary>
    /// <returns></returns>
    public long GetJewelId() {
        if (mJewelMat != null)
        {
            // Looks up a bag item by the chosen gem's config id and returns that item's id, or 0
            // when the bag has none.
            ItemInfo iInfo = BagManager.Instance.FindItemByConfigID(mJewelMat.configID, Place.BAG);
            if (iInfo != null)
            {
                return iInfo.id;
            }
            else {
                return 0;
            }
        }
        else {
            return 0;
        }
    }

    public int GetJewelConfigId() {
        if (mJewelMat != null) {
            return mJewelMat.configID;
        }
        return 0;
    }
}
