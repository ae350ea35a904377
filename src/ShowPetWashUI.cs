using System;
using UnityEngine;
using DraviLix;

/// <summary>
/// One growth attribute of the pet wash page: name, grown stars out of the maximum, a slider, and a
/// wash button that passes the attribute to actionOnClickBtn.
/// </summary>
public class ShowPetWashUI : MonoBehaviour
{
    public Action<WinAttributeType> actionOnClickBtn;
    public WinAttributeType mAttri;

    public UILabel mLabName;
    public UILabel mLabValue;
    public UISlider mSlider;

    public void RefreshUI(PartnerInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        // Language buffer 475 lists the attribute names in enum order.
        string[] names = LanguageManager.Instance.GetLanguageBuf(475);
        if (names != null && (int)mAttri < names.Length)
        {
            mLabName.text = names[(int)mAttri];
        }
        int now = _info.GetGrowStar(mAttri);
        int max = _info.GetMaxGrowStar(mAttri);
        mLabValue.text = now + "/" + max;
        mSlider.value = max > 0 ? (float)now / max : 0f;
    }

    public void OnClickBtn()
    {
        if (actionOnClickBtn != null)
        {
            actionOnClickBtn(mAttri);
        }
    }
}
