/*
 * Fills a shop tooltip from an item. Awake looks up the name, level, quality, type and description
 * labels under the "data" child, and SetItem copies the item's fields into them.
 */
using UnityEngine;
using DraviLix;

public class ItemShopTips : MonoBehaviour {

    UILabel mLabName;
    UILabel mLabLevel;
    UILabel mLabQualityLevel;
    UILabel mLabType;
    UILabel mLabdes;

	void Awake () {
        Transform _dataTrans = transform.Find("data");
        mLabQualityLevel = _dataTrans.Find("qualitylevel").GetComponent<UILabel>();
        mLabName = _dataTrans.Find("name").GetComponent<UILabel>();
        mLabLevel = _dataTrans.Find("level").GetComponent<UILabel>();
        mLabType = _dataTrans.Find("type").GetComponent<UILabel>();
        mLabdes = _dataTrans.Find("des").GetComponent<UILabel>();
	}

    public void SetItem(BagObjectInfo _info)
    {
        // The cast throws if the object is not an ItemInfo.
        ItemInfo _iteminfo = (ItemInfo)_info;
        mLabName.text = _iteminfo.name;
        mLabType.text = _iteminfo.showTypeName + string.Empty;
        // A need level of 0 leaves the level blank; otherwise the label shows showLevel, not
        // needLevel.
        if (_iteminfo.needLevel == 0)
        {
            mLabLevel.text = string.Empty;
        }
        else
        {
            mLabLevel.text = GameUtils.GetLevelString(_iteminfo.showLevel);
        }
        mLabQualityLevel.text = _iteminfo.qualityLevel;
        mLabdes.text = _iteminfo.des;
    }
}
