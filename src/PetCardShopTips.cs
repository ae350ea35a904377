using UnityEngine;

/// <summary>
/// Tips of a pet card sold in a shop: the card's name and the attributes it gives.
/// </summary>
public class PetCardShopTips : MonoBehaviour
{
    public UILabel mLabName;
    public UILabel mLabAttribute;
    public UILabel mLabDes;

    public void SetTips(ItemInfo _item)
    {
        if (_item == null)
        {
            return;
        }
        mLabName.text = _item.name;
        mLabName.color = _item.qualityColor;
        mLabDes.text = _item.des;
        MasterWuXingData card = PetCardTips.FindCard(_item.configID);
        mLabAttribute.text = card != null ? PetCardTips.GetAttributeText(card.attributeid) : string.Empty;
    }
}
