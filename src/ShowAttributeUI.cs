using UnityEngine;
using DraviLix;

/// <summary>
/// One attribute row of the partner data page: name and value, always shown. The page sets mAttri
/// from the row's name and uses tr to place the attribute's tips.
/// </summary>
public class ShowAttributeUI : MonoBehaviour
{
    public WinAttributeType mAttri;
    public UILabel mLabName;
    public UILabel mLabValue;

    public Transform tr { get { return transform; } }

    public void RefreshUI(PartnerInfo _info)
    {
        mLabName.text = LanguageManager.Instance.GetAttribueName(mAttri);
        mLabValue.text = _info != null ? AttributeUI.FormatValue(mAttri, _info.GetValue(mAttri)) : string.Empty;
    }
}
