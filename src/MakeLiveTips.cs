/*
 * A confirmation panel for refining an equipment piece or an item, showing a tips view and a
 * message. Awake finds its child nodes by name and places an EquipTips and an ItemTips prefab
 * object under the matching nodes. SetEquipInfo then shows only the node for the given bag
 * object's type and fills it with data fetched from the bag, and SetText writes the localized
 * message with name, count and experience.
 */
using UnityEngine;

public class MakeLiveTips : MonoBehaviour
{
    /// <summary>
    /// 确定按钮
    /// </summary>
    private Transform mTrSureBtn;
    /// <summary>
    /// 自动炼化复选框
    /// </summary>
    private Transform mTrAutoBtn;
    /// <summary>
    /// 装备节点
    /// </summary>
    private Transform mEquipNode;
    /// <summary>
    /// 装备信息
    /// </summary>
    private EquipTips mEquipTips;
    /// <summary>
    /// 物品节点
    /// </summary>
    private Transform mItemNode;
    /// <summary>
    /// 物品信息
    /// </summary>
    private ItemTips mItemTips;
    /// <summary>
    /// 提示文字
    /// </summary>
    private UILabel mLabText;

    //////////////////////////////////////////////////////////////////////////
    void Awake() {
        // Children are found by exact name, so renaming a node in the prefab breaks these lookups.
        mTrSureBtn = transform.Find("sure");
        mTrAutoBtn = transform.Find("aoto");

        mEquipNode = transform.Find("equipinfo");
        GameObject _equiptips = LoaderManager.Instance.GetUIPrefab("EquipTips");
        _equiptips.transform.parent = mEquipNode;
        _equiptips.transform.localPosition = new Vector3(-130f, 14f, 0f);
        // Both tips objects are placed at fixed offsets and scaled to 90 percent, with z scale set
        // to 0.
        _equiptips.transform.localScale = new Vector3(.9f, .9f, 0f);
        mEquipTips = _equiptips.transform.GetComponent<EquipTips>();

        mItemNode = transform.Find("iteminfo");
        GameObject _itemtips = LoaderManager.Instance.GetUIPrefab("ItemTips");
        _itemtips.transform.parent = mItemNode;
        _itemtips.transform.localPosition = new Vector3(-110, -90f, 0f);
        _itemtips.transform.localScale = new Vector3(.9f, .9f, 0f);
        mItemTips = _itemtips.transform.GetComponent<ItemTips>();

        mLabText = transform.Find("text").GetComponent<UILabel>();
    }

    /// <summary>
    /// 显示要炼化的装备或者道具
    /// </summary>
    /// <param name="_baginfo"></param>
    public void SetEquipInfo(BagObjectInfo _baginfo) {
        // Types other than equip and item change neither node, leaving the previous view in place.
        if (_baginfo.itemType == DraviLix.ItemType.equip)
        {
            Utils.SetActive(mEquipNode, true);
            Utils.SetActive(mItemNode, false);

            // The data shown is fetched from BagManager by id rather than read from the passed
            // object.
            EquipInfo info = BagManager.Instance.FindEquip(_baginfo.id);
            mEquipTips.SetEquip(info);
        }
        if (_baginfo.itemType == DraviLix.ItemType.item)
        {
            Utils.SetActive(mItemNode, true);
            Utils.SetActive(mEquipNode, false);

            ItemInfo info = BagManager.Instance.FindItemByID(_baginfo.id);
            mItemTips.SetItem(info);
        }
    }

    /// <summary>
    /// Only the item tips are reverted; the equipment tips are left as they are.
    /// </summary>
    public void Revert() {
        if (mItemTips != null) {
            mItemTips.Revert();
        }
    }

    /// <summary>
    /// 设置文字
    /// </summary>
    /// <param name="_baginfo">需要炼化的装备或物品信息</param>
    /// <param name="count">数量</param>
    /// <param name="addexp">转换的经验数值</param>
    public void SetText(BagObjectInfo _baginfo, int count,int addexp) {
        if (_baginfo != null)
        {
            // Language entry 701 receives the name, count and experience as its arguments; a null
            // bag object leaves the previous text.
            mLabText.text = LanguageManager.Instance.GetLanguage(701, _baginfo.name, count, addexp);
        }
    }
}
