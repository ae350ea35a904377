/*
 * Shows one attribute row: the localized name for the attribute type and a value string from the
 * caller.
 */
using UnityEngine;
using DraviLix;

public class IntimacyAttributeUI : MonoBehaviour {

    public UILabel mLabName;
    public UILabel mLabValue;

    void Awake()
    {

    }

    public void SetValue(WinAttributeType attr, string str)
    {
        mLabName.text = LanguageManager.Instance.GetAttribueName(attr); ;
        mLabValue.text = str;
    }
}
