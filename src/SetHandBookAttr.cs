using UnityEngine;
using DraviLix;

/// <summary>
/// One attribute row of the partner handbook: the attribute set on the prefab, its name and the
/// partner's value, written as GameUtils formats that attribute (percent attributes as percent).
/// </summary>
public class SetHandBookAttr : MonoBehaviour
{
    public WinAttributeType mAttri;
    public UILabel mLabName;
    public UILabel mLabValue;

    public void RefreshUI(PartnerInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        if (mLabName != null)
        {
            mLabName.text = LanguageManager.Instance.GetAttribueName(mAttri);
        }
        if (mLabValue != null)
        {
            mLabValue.text = GameUtils.GetAttributeStringValue(mAttri, _info.GetValue(mAttri));
        }
    }
}
