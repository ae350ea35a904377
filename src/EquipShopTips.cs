/*
 * Fills a shop tooltip for an equipment item: name, level, type, quality, a status line, and a
 * column of attribute rows read from the item's shop attribute config. Rows not needed are hidden,
 * and the description label is moved up by the height of those hidden rows, measured from the
 * position it had at Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EquipShopAttributeUI : MonoBehaviour
{
    public Transform mTr;
    public UILabel mLabName;
    public UILabel mLabValue;
    /// <summary>
    /// Caches the row root and its "name" and "value" child labels.
    /// </summary>
    public EquipShopAttributeUI(Transform _tr)
    {
        mTr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }
    public void SetAttribute(DraviLix.WinAttributeType _attri, int _value, int _add)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        // Only the raw value is shown; the third argument does not change the text.
        mLabValue.text = _value + string.Empty;
    }
}


public class EquipShopTips : MonoBehaviour
{

    public UILabel mLabName;
    public UILabel mLabTypeValue;
    public UILabel mLabQualityLevel;
    public UILabel mLabLevel;
    public UILabel mLabNodeValue;

    public UILabel mLabDes;
    private float initDesPosY;

    public Transform mTrAttributeLabel;

    public UIGrid mGridAttribute;
    public List<EquipShopAttributeUI> mListEquipShopAttributeUI = new List<EquipShopAttributeUI>();
    public Transform mTrDrsLine;
    void Awake()
    {
        // Captured once, so each SetEquip offsets from the layout position instead of adding to a
        // previous offset.
        initDesPosY = Utils.GetLocalPositionY(mLabDes.transform);
    }
    public void SetEquip(BagObjectInfo _Info)
    {

        EquipInfo _Equip = _Info as EquipInfo;
        mLabName.text = _Equip.shopName;
        mLabLevel.text = "Lv."+_Equip.showLevel;
        // The description is shown only for headdress items.
        Utils.SetActive(mLabDes, _Equip.equipType == DraviLix.EquipType.headdress);
        mLabDes.text = _Equip.des;
        mLabTypeValue.text = _Equip.typeName;
        mLabQualityLevel.text = _Equip.shopQualityLevel;
        int count = 0;
        GetAttribute(_Equip, ref count);
        // A positive disappearTime is shown with a suffix text; otherwise the line tells whether
        // the master partner's career can wear the item.
        if (_Equip.disappearTime > 0)
        {
            mLabNodeValue.text = _Equip.disappearTime + LanguageManager.Instance.GetLanguage(338);
        }
        else
        {
            mLabNodeValue.text = _Equip.CanEquipByCareer(MyTeamInfo.Instance.masterPartner.careerID) ? LanguageManager.Instance.GetLanguage(3343) : LanguageManager.Instance.GetLanguage(3344);
        }
        Utils.SetActive(mTrAttributeLabel, count == 0 ? false : true);
        int attrinum = count;
        float y=mTrAttributeLabel.transform.localPosition.y;
        // Moves the description up one cell per unused row, e.g. 4 rows, 1 attribute and
        // cellHeight 30 give an offset of 90; more attributes than rows give a negative offset.
        Utils.SetLocalPositionY(mLabDes.transform,initDesPosY+ (mListEquipShopAttributeUI.Count- attrinum) * mGridAttribute.cellHeight);
        Utils.SetActive(mTrDrsLine,count>0);
    }
    void GetAttribute(EquipInfo mEquip, ref int count)
    {
        AttributeData equipAttributeData = LoaderManager.Instance.GetConfigData<AttributeData>(mEquip.shopAttributeID);
        DraviLix.WinAttributeSet winAttributeSet = GameUtils.GetWinAttributeSet(equipAttributeData);
        // Zero-valued attributes are skipped; count still grows past the number of rows, so the
        // caller sees the true number of attributes.
        foreach (KeyValuePair<DraviLix.WinAttributeType, int> v in winAttributeSet)
        {
            if (v.Value == 0)
            {
                continue;
            }
            else
            {
                if (count < mListEquipShopAttributeUI.Count)
                {
                    mListEquipShopAttributeUI[count].Show(true);
                    mListEquipShopAttributeUI[count].SetAttribute(v.Key, v.Value, 0);
                }
                ++count;
            }
        }
        // Rows left over from a previous item are hidden.
        for (int i = count; i < mListEquipShopAttributeUI.Count; ++i)
        {
            mListEquipShopAttributeUI[i].Show(false);
        }
    }
}
