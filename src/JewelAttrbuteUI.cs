/*
 * Shows one gem's inlay bonus for a given piece of equipment as a single icon, attribute name and
 * value line. SetAttribute looks up the gem's ItemData by id and picks the weapon or armor bonus
 * ids depending on the equipment type. It turns each id into a WinAttributeSet and writes the
 * first nonzero entry of each set into the same two labels. The row is shown only when at least
 * one entry was written.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class JewelAttrbuteUI : MonoBehaviour
{
    public Transform mTr;
    public UISprite mSprIcon;
    public UILabel mLabAttr1;
    public UILabel mLabValue;
    void Awake()
    {
    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    public void SetAttribute(EquipInfo _Equipinfo, int id)
    {
        // An id of 0 hides the row, while an id with no ItemData returns without changing the
        // row's visibility or labels.
        if (id == 0)
        {
            Show(false);
            return;
        }
        List<WinAttributeSet> _Attribute_Rate = new List<WinAttributeSet>();
        List<WinAttributeSet> _Attribute = new List<WinAttributeSet>();
        _Attribute_Rate.Clear();
        _Attribute.Clear();
        ItemData _itemdata = LoaderManager.Instance.GetConfigData<ItemData>(id);
        if (_itemdata == null)
            return;
        // Only EquipType.weapon uses the weapon columns, and every other equipment type uses the
        // armor columns. Each column is used only when its id is positive.
        if (_Equipinfo.equipType == EquipType.weapon)
        {
            if (_itemdata.inlayWeaponRate > 0)
            {
                _Attribute_Rate.Add(GameUtils.GetWinAttributeSet(_itemdata.inlayWeaponRate));
            }
            if (_itemdata.inlayWeapon > 0)
            {
                _Attribute.Add(GameUtils.GetWinAttributeSet(_itemdata.inlayWeapon));
            }
        }
        else
        {
            if (_itemdata.inlayArmorRate > 0)
            {
                _Attribute_Rate.Add(GameUtils.GetWinAttributeSet(_itemdata.inlayArmorRate));
            }
            if (_itemdata.inlayArmor > 0)
            {
                _Attribute.Add(GameUtils.GetWinAttributeSet(_itemdata.inlayArmor));
            }
        }
        // This counts the entries written to the labels. Both loops write into the same labels, so
        // a value from the plain list replaces one from the rate list.
        int _count = 0;
        mSprIcon.spriteName = _itemdata.icon;
        
        if (_Attribute_Rate != null)
        {
            foreach (WinAttributeSet _as in _Attribute_Rate)
            {
                foreach (KeyValuePair<WinAttributeType, int> _al in _as)
                {
                    if (_al.Value == 0)
                        continue;
                    _count++;
                    // Rate values are stored in tenths of a percent: 125 shows as " +12.5%" and
                    // -30 as " -3%", with the minus sign coming from the number itself.
                    if (_al.Value > 0)
                    {
                        mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                        mLabValue.text = " +" + _al.Value / 10f + "%";
                    }
                    else
                    {
                        mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                        mLabValue.text = " " + _al.Value / 10f + "%";
                    }
                    break; //乱码临时处理，一次只显示一条v	
                }
            }
        }
        if (_Attribute != null)
        {
            foreach (WinAttributeSet _as in _Attribute)
            {
                foreach (KeyValuePair<WinAttributeType, int> _al in _as)
                {
                    if (_al.Value == 0)
                        continue;
                    _count++;
                    if (_al.Value > 0)
                    {
                        // Plain values use three formats. Attributes in WinUtils.rangeAttribute
                        // are tenths of a percent, as in the rate list. huifu is a whole percent,
                        // so 15 gives " +15%". Any other attribute is a flat number, so 15 gives "
                        // +15".
                        if (WinUtils.rangeAttribute.Contains(_al.Key))
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " +" + _al.Value / 10f + "%";
                        }
                        else if (_al.Key == WinAttributeType.huifu)
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " +" + _al.Value + "%";
                        }
                        else
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " +" + _al.Value;
                        }
                    }
                    else
                    {
                        if (WinUtils.rangeAttribute.Contains(_al.Key))
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " " + _al.Value / 10f + "%";
                        }
                        else if (_al.Key == WinAttributeType.huifu)
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " " + _al.Value + "%";
                        }
                        else
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(_al.Key);
                            mLabValue.text = " " + _al.Value;
                        }
                    }
                    break; //乱码临时处理，一次只显示一条	
                }
            }
        }
        // The row stays hidden when every entry in both lists was zero or both lists were empty.
        Show(_count > 0);
    }
}
