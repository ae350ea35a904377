using UnityEngine;

/// <summary>
/// One skill slot of a mount: the skill's icon and name in its quality colour, or an empty slot.
/// </summary>
public class MountSkillUI : MonoBehaviour
{
    public Transform mTrData;
    public Transform mTrEmpty;
    public UISprite mSprIcon;
    public UILabel mLabName;

    private int mIndex;

    public int index { get { return mIndex; } }

    public void RefreshUI(MountSkillData _data, int _index)
    {
        mIndex = _index;
        Utils.SetActive(mTrData, _data != null);
        Utils.SetActive(mTrEmpty, _data == null);
        if (_data == null)
        {
            return;
        }
        mSprIcon.spriteName = _data.icon;
        mLabName.text = LanguageManager.Instance.GetLanguage(_data.nameLid);
        mLabName.color = GameUtils.GetQualityColor(_data.quality);
    }
}
