/*
 * Scroll-list cell for one strengthened equipment item: on init it caches its icon, rarity, level
 * and name labels plus a fixed set of attribute slots, and each data change calls RefreshUI.
 */
using UnityEngine;
using DraviLix;

public class EquipStrengthenResultUI : BetterScrollObject
{
    private UISprite mSprIcon;//图标

    private UISprite mSprRare;

    private UILabel mLabUpLv;//升级

    private UILabel mLabStrengthenLv;

    private UILabel mLabBeforeLevel;

    private UILabel mLabAfterLevel;

    private UILabel mLabName;

    /// <summary>
    /// Sized by GameUtils.maxEquipAttributeNum; OnInit fills slot i from the child "attri/node" +
    /// i, so the prefab needs that many nodes.
    /// </summary>
    private AttributeUI[] mListEquipAttributeUI = new AttributeUI[GameUtils.maxEquipAttributeNum];

    /// <summary>
    /// Wraps one attribute row; values are shown with a leading "+".
    /// </summary>
    class AttributeUI
    {
        Transform mTr;
        UILabel mLabValue;
        UILabel mLabName;

        public AttributeUI(Transform _tr)
        {
            mTr = _tr;
            mLabValue = _tr.Find("value").GetComponent<UILabel>(); 
            mLabName = _tr.Find("name").GetComponent<UILabel>(); 
        }
        public void SetAttribute(DraviLix.WinAttributeType _type, int _value)
        {
            mLabName.text = LanguageManager.Instance.GetAttribueName(_type);
            mLabValue.text = "+" +_value ;
        }
        /// <summary>
        /// Shows or hides the whole row through its root transform.
        /// </summary>
        public void SetEnable(bool _benable)
        {
            Utils.SetActive(mTr, _benable);
        }
    }

    protected override void OnInit()
    {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mSprRare = transform.Find("icon/rare").GetComponent<UISprite>();
        mLabUpLv = transform.Find("uplv").GetComponent<UILabel>();
        mLabStrengthenLv = transform.Find("strengthenlv").GetComponent<UILabel>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabBeforeLevel = transform.Find("level1").GetComponent<UILabel>();
        mLabAfterLevel = transform.Find("level2").GetComponent<UILabel>();
        for (int i = 0; i < mListEquipAttributeUI.Length; ++i)
        {
            mListEquipAttributeUI[i] = new AttributeUI(transform.Find("attri/node" + i));
        }
    }

    /// <summary>
    /// Null when no data is set or the data is not an EquipInfo.
    /// </summary>
    private EquipInfo nowEquip
    {
        get
        {
            if (Data != null)
            {
                return Data as EquipInfo;
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Called by the scroll base class when this cell gets new data.
    /// </summary>
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
    }
}
