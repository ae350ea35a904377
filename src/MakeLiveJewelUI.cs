/*
 * Shows one inlay attribute line for a gem item: its icon, an attribute name and a formatted
 * value, chosen by whether the target equipment is a weapon or armor. SetAttribute looks up the
 * gem's config, collects the weapon or armor inlay rate set and flat value set, and writes the
 * labels from their non-zero entries. Every entry overwrites the same two labels, so the last
 * non-zero entry processed is what remains, and flat values are processed after rates. The display
 * is hidden for id 0 and shown only when at least one non-zero entry was found.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class MakeLiveJewelUI : MonoBehaviour
{
    /// <summary>
    /// 基础显示
    /// </summary>
    public Transform data;
    public UISprite mSprIcon;
    /// <summary>
    /// 属性名字
    /// </summary>
    public UILabel mLabAttr1;
    /// <summary>
    /// 属性值
    /// </summary>
    public UILabel mLabValue;

    //////////////////////////////////////////////////////////////////////////

    void Awake() {
    }

    /// <summary>
    /// Toggles only the data node; the icon and labels keep whatever they last held.
    /// </summary>
    public void Show(bool _show) {
        Utils.SetActive(data, _show);
    }

    public void SetAttribute(EquipInfo _Equipinfo,int id) {
        // Id 0 means no gem, so the line is hidden and nothing else is touched.
        if (id == 0) {
            Show(false);
            return;
        }
        List<WinAttributeSet> listequipRate = new List<WinAttributeSet>();
        List<WinAttributeSet> listequipValue = new List<WinAttributeSet>();
        listequipRate.Clear();
        listequipValue.Clear();

        ItemData itemdata = LoaderManager.Instance.GetConfigData<ItemData>(id);

        // An unknown config id returns without calling Show, so the previous visibility and text
        // remain.
        if (itemdata == null) {
            return;
        }
        // Any equipType other than weapon uses the armor fields.
        if (_Equipinfo.equipType == DraviLix.EquipType.weapon)
        {
            // A field of zero or below adds no set, so each list holds at most one set.
            if (itemdata.inlayWeaponRate > 0)listequipRate.Add(GameUtils.GetWinAttributeSet(itemdata.inlayWeaponRate));
            if (itemdata.inlayWeapon > 0) listequipValue.Add(GameUtils.GetWinAttributeSet(itemdata.inlayWeapon));
        }
        else {
            if (itemdata.inlayArmorRate > 0) listequipRate.Add(GameUtils.GetWinAttributeSet(itemdata.inlayArmorRate));
            if (itemdata.inlayArmor > 0) listequipValue.Add(GameUtils.GetWinAttributeSet(itemdata.inlayArmor));
        }

        int j = 0;

        // The icon is set before any attribute is checked, even if nothing ends up shown.
        mSprIcon.spriteName = itemdata.icon;

        if (listequipRate != null)
        {
            foreach (WinAttributeSet winAttributeSet in listequipRate)
            {
                // Only the first non-zero pair of each set is used, since the loop breaks right
                // after writing it.
                foreach (KeyValuePair<WinAttributeType, int> keyValuePair in winAttributeSet)
                {
                    if (keyValuePair.Value == 0)
                    {
                        continue;
                    }
                    j++;

                    //根据属性显示
                    if (keyValuePair.Value > 0)
                    {
                        
                        mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                        // Rates are stored in tenths of a percent: 25 becomes " +2.5%".
                        mLabValue.text = " +" + (float)keyValuePair.Value / 10 + "%";
                        
                        
                    }
                    else
                    {
                        mLabAttr1.text =  LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                        // Negative rates get their minus sign from the number itself: -25 becomes
                        // " -2.5%".
                        mLabValue.text = " " + (float)keyValuePair.Value / 10 + "%";
                    }
                    break;
                    
                }
            }
        }

        if (listequipValue != null)
        {
            foreach (WinAttributeSet winAttributeSet in listequipValue)
            {
                foreach (KeyValuePair<WinAttributeType, int> keyValuePair in winAttributeSet)
                {
                    if (keyValuePair.Value == 0)
                    {
                        continue;
                    }
                    j++;

                    //根据属性显示
                    if (keyValuePair.Value > 0)
                    {
                        // Attributes in WinUtils.rangeAttribute are shown in tenths of a percent
                        // like rates; huifu is shown as a whole percent (15 gives " +15%"); all
                        // others are plain numbers (120 gives " +120").
                        if (WinUtils.rangeAttribute.Contains(keyValuePair.Key))
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " +" + (float)keyValuePair.Value / 10 + "%";
                            
                        }
                        else if (keyValuePair.Key == WinAttributeType.huifu )
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " +" + (float)keyValuePair.Value + "%";
                            
                        }
                        else {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " +" + (float)keyValuePair.Value;
                            
                        }
                        
                    }
                    else
                    {
                        mLabAttr1.text =  LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                        // This formatted string is always replaced by one of the three branches
                        // below, which mirror the positive case without the plus sign.
                        string s = GameUtils.GetAttributeStringValue(keyValuePair.Key, keyValuePair.Value);
                        mLabValue.text =  s;

                        if (WinUtils.rangeAttribute.Contains(keyValuePair.Key))
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " " + (float)keyValuePair.Value / 10 + "%";

                        }
                        else if (keyValuePair.Key == WinAttributeType.huifu)
                        {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " " + (float)keyValuePair.Value + "%";
                        }
                        else {
                            mLabAttr1.text = LanguageManager.Instance.GetAttribueName(keyValuePair.Key);
                            mLabValue.text = " " + (float)keyValuePair.Value;
                        }

                        
                    }
                    // Value entries are written after rate entries, so when both exist the labels
                    // show the flat value.
                    break;
                }
            }

        }

        

        // Example: an empty rate list and one non-zero value pair give j = 1, so the line is
        // shown.
        Show(j > 0);
    }

}
