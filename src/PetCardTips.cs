using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DraviLix;

/// <summary>
/// Tips of a pet card item: the card (MasterWuXingData whose needItem is the item) with its name,
/// the attributes it gives, how long it lasts, the item's description and, unless told not to,
/// how many the player holds. Height is the height of the background, which follows the text.
/// </summary>
public class PetCardTips : MonoBehaviour
{
    public UILabel mLabName;
    public UILabel mLabAttribute;
    public UILabel mLabTime;
    public UILabel mLabDes;
    public UILabel mLabCount;
    public UISprite mSprBk;

    public float Height
    {
        get { return mSprBk != null ? mSprBk.height : 0f; }
    }

    public void SetTips(ItemInfo _item, bool _noCount = false)
    {
        if (_item == null)
        {
            return;
        }
        MasterWuXingData card = FindCard(_item.configID);
        mLabName.text = _item.name;
        mLabName.color = _item.qualityColor;
        mLabDes.text = _item.des;
        mLabAttribute.text = card != null ? GetAttributeText(card.attributeid) : string.Empty;
        if (card != null)
        {
            mLabTime.text = card.time <= 0 ? LanguageManager.Instance.GetLanguage(239) : (card.time / 60).ToString();
        }
        Utils.SetActive(mLabCount, !_noCount);
        if (!_noCount)
        {
            mLabCount.text = BagManager.Instance.GetItemCountByConfigID(_item.configID).ToString();
        }
    }

    public static MasterWuXingData FindCard(int _itemConfigID)
    {
        List<MasterWuXingData> list = LoaderManager.Instance.GetAllConfigData<MasterWuXingData>();
        return list.Find(a => a.needItem == _itemConfigID);
    }

    /// <summary>
    /// One "name value" line per non-zero attribute; rate attributes are in tenths of a percent.
    /// </summary>
    public static string GetAttributeText(int _attributeID)
    {
        WinAttributeSet set = GameUtils.GetWinAttributeSet(_attributeID);
        if (set == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        using (var e = set.GetEnumerator())
        {
            while (e.MoveNext())
            {
                var value = e.Current;
                if (value.Value == 0)
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append('\n');
                }
                sb.Append(LanguageManager.Instance.GetAttribueName(value.Key)).Append(" +")
                  .Append(AttributeUI.FormatValue(value.Key, value.Value));
            }
        }
        return sb.ToString();
    }
}
