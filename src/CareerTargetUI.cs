using UnityEngine;

/// <summary>
/// One career a new career leads on to: its icon and name.
/// </summary>
public class CareerTargetUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UILabel mLabName;

    public void OnRefreshTarInfo(int _careerId)
    {
        CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(_careerId);
        if (data == null)
        {
            return;
        }
        mSprIcon.spriteName = data.icon;
        mLabName.text = LanguageManager.Instance.GetLanguage(data.nameLid);
    }
}
