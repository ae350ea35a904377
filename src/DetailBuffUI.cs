/*
 * Shows one buff's icon, name, description and remaining rounds, and follows the buff's
 * round-change event while it is bound. SetBuffInfo detaches from any previous buff before it
 * binds a new one; passing null only detaches and leaves the old text on the display.
 */
using UnityEngine;

public class DetailBuffUI : MonoBehaviour
{
    UISprite mSprIcon;
    UILabel mLabName;
    UILabel mLabRound;
    UILabel mLabDes;

    BuffInfo mBuffInfo;
    void Awake()
    {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabRound = transform.Find("round").GetComponent<UILabel>();
        mLabDes = transform.Find("des").GetComponent<UILabel>();
    }

    /// <summary>
    /// Despite its name, this removes the round handler from the current buff and clears the
    /// reference.
    /// </summary>
    void OnRegisterEvent()
    {
        if (mBuffInfo != null)
        {
            mBuffInfo.actionRoundChange -= OnUpdateRound;
            mBuffInfo = null;
        }
    }

    public void SetBuffInfo(BuffInfo _info)
    {
        OnRegisterEvent();

        // The reference is replaced even when null, so a later call has nothing left to
        // unsubscribe.
        mBuffInfo = _info;

        if (mBuffInfo != null)
        {
            mBuffInfo.actionRoundChange += OnUpdateRound;

            mSprIcon.spriteName = _info.icon;
            mLabName.text = _info.name;
            mLabDes.text = _info.des;
            mLabRound.text = LanguageManager.Instance.GetLanguage(9733, _info.round.ToString());
        }
    }

    void OnUpdateRound(int _old, int _new)
    {
        mLabRound.text = LanguageManager.Instance.GetLanguage(9733, _new.ToString());
    }

}
