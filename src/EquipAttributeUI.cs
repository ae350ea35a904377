/*
 * Three small row helpers. Each wraps a row transform, finds its child labels by name in the
 * constructor, and writes a localized attribute name plus a formatted value. BaseAttributeRangeUI
 * fills separate min and max labels, BaseAttributeUI shows a value with an optional bonus or bonus
 * range, and EquipAttributeSectionUI shows either a fixed bonus or a localized range. Every setter
 * makes its row visible first.
 */
using UnityEngine;
using DraviLix;

public class BaseAttributeRangeUI
{
    private Transform mTr;
    private UILabel mLabName;
    private UILabel mLabMinValue;
    private UILabel mLabMaxValue;

    public BaseAttributeRangeUI(Transform _tr)
    {
        mTr = _tr;
        // Find and GetComponent are chained with no checks, so the row needs children named name,
        // minvalue and maxvalue.
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabMinValue = _tr.Find("minvalue").GetComponent<UILabel>();
        mLabMaxValue = _tr.Find("maxvalue").GetComponent<UILabel>();
    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    public void SetMinAttribute(WinAttributeType _attri, int _minvalue)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        string str = GameUtils.GetAttributeStringValue(_attri, _minvalue);
        mLabMinValue.text = str;
    }

    public void SetMaxAttribute(WinAttributeType _attri, int _maxvalue)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        string str = GameUtils.GetAttributeStringValue(_attri, _maxvalue);
        // The tilde prefix makes the two labels read as a range, e.g. "10" next to "~20".
        mLabMaxValue.text = "~" + str;
    }
}

public class BaseAttributeUI
{
    private Transform mTr;
    private UILabel mLabName;
    private UILabel mLabValue;

    public BaseAttributeUI(Transform _tr)
    {
        mTr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    public void SetAttribute(WinAttributeType _attri, int _value, int _add = 0)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        string value = GameUtils.GetAttributeStringValue(_attri, _value);
        // The bonus is formatted even when it is not used, and only a positive bonus is appended
        // after " +".
        string add = GameUtils.GetAttributeStringValue(_attri, _add);
        if (_add > 0)
        {
            mLabValue.text = value + " +" + add;
        }
        else
        {
            mLabValue.text = value.ToString();
        }
    }

    public void SetAttribute(WinAttributeType _attri, int _value, int _addmin, int _addmax)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        if (_addmin > 0 || _addmax > 0)
        {
            // Raw integers are used here, not GetAttributeStringValue: 100, 3 and 8 give "100
            // +3~8".
            mLabValue.text = _value + " +" + _addmin + "~" + _addmax;
        }
        else
        {
            mLabValue.text = _value.ToString();
        }
    }

    public void SetMaxAttribute(WinAttributeType _attri, int _value, int _addmax)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        // The two ints are added before the string is joined, so 100 and 20 give "120(MAX)", not
        // "10020(MAX)".
        mLabValue.text = _value + _addmax + "(MAX)";
    }
}

public class EquipAttributeSectionUI
{
    private Transform mTr;
    private UILabel mLabName;
    private UILabel mLabValue;

    public EquipAttributeSectionUI(Transform _tr)
    {
        mTr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    public void SetAttribute(WinAttributeType _attri, int _min, int _max)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        // Equal bounds collapse to a single "+N". Otherwise language entry 52 formats both bounds.
        if (_min == _max)
        {
            mLabValue.text = "+" + _min;
        }
        else
        {
            mLabValue.text = LanguageManager.Instance.GetLanguage(52, new object[] { _min.ToString(), _max.ToString() });
        }
    }
}
