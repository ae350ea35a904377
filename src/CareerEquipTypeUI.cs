using UnityEngine;
using DraviLix;

/// <summary>
/// One equipment type a career mainly uses, by name.
/// </summary>
public class CareerEquipTypeUI : MonoBehaviour
{
    public UILabel mLabName;

    public void Refresh(int _equipType)
    {
        mLabName.text = LanguageManager.Instance.GetEquipTypeName((EquipType)_equipType);
    }
}
