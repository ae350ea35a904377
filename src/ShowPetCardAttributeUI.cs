using UnityEngine;
using DraviLix;

/// <summary>
/// One attribute line of a pet card: the attribute's name and the value text it gives.
/// </summary>
public class ShowPetCardAttributeUI : MonoBehaviour
{
    public UILabel mLabName;
    public UILabel mLabValue;

    public void RefreshUI(WinAttributeType _attri, string _value)
    {
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        mLabValue.text = _value;
    }

    public void Show(bool _show)
    {
        Utils.SetActive(transform, _show);
    }
}
