using UnityEngine;

/// <summary>
/// The speech bubble shown over a speaker (pooled as UIeffectType.CommonStory): story lines of
/// fighters and NPCs, a pet stall's notice, or a player's chat line. The pool places it at the
/// speaker; HideBg hides the bubble background (for big emoticons).
/// </summary>
public class CommonStory : MonoBehaviour
{
    public UILabel mLabText;
    public UISprite mSprBg;

    /// <summary>
    /// Shows _text for _speaker; _camera is the camera the speaker is seen through.
    /// </summary>
    public void SetText(MonoBehaviour _speaker, string _text, Camera _camera)
    {
        mLabText.text = _text;
    }

    /// <summary>
    /// Shows a chat line of _speaker.
    /// </summary>
    public void SetChat(MonoBehaviour _speaker, ChatInfo _info, Camera _camera = null)
    {
        mLabText.text = _info != null ? _info.info : string.Empty;
    }

    public void HideBg(bool _hide)
    {
        Utils.SetActive(mSprBg, !_hide);
    }
}
