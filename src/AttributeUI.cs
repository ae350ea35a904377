using UnityEngine;
using DraviLix;

/// <summary>
/// One attribute row (name and value) of a partner; hidden while the value is zero. Rate
/// attributes are stored in tenths of a percent, huifu in whole percent.
/// </summary>
public class AttributeUI : MonoBehaviour
{
    public WinAttributeType mAttri;
    public UILabel mLabName;
    public UILabel mLabValue;

    public void RefreshUI(PartnerInfo _info)
    {
        if (_info == null || _info.GetValue(mAttri) == 0)
        {
            Utils.SetActive(transform, false);
            return;
        }
        Utils.SetActive(transform, true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(mAttri);
        mLabValue.text = FormatValue(mAttri, _info.GetValue(mAttri));
    }

    public static string FormatValue(WinAttributeType _attri, int _value)
    {
        if (WinUtils.rangeAttribute.Contains(_attri))
        {
            return (float)_value / 10.0f + "%";
        }
        if (_attri == WinAttributeType.huifu)
        {
            return _value + "%";
        }
        return _value.ToString();
    }
}
