using UnityEngine;
using DraviLix;

/// <summary>
/// The hold-to-talk button of a chat window: pressing starts a recording (at most
/// maxSpeakTime seconds), releasing stops it, dragging off the button throws it away. A finished
/// recording is uploaded, and the id the upload answers with is sent as a voice line
/// (talktype 1, its length in whole seconds) on chatChannel, to otherId for a personal chat.
/// </summary>
public class VoiceCtrl : MonoBehaviour
{
    /// <summary>
    /// Longest recording in seconds; GameSpeaker ends a longer one by itself.
    /// </summary>
    public int maxSpeakTime = 30;

    public ChatChannel chatChannel = ChatChannel.world;
    public long otherId;

    private bool mIsSpeaking;

    void OnPress(bool _isPressed)
    {
        if (_isPressed)
        {
            StartSpeak();
        }
        else
        {
            StopSpeak();
        }
    }

    void OnDragOut(GameObject _go)
    {
        if (mIsSpeaking)
        {
            mIsSpeaking = false;
            GameSpeaker.CancleSpeak();
        }
    }

    void OnDisable()
    {
        if (mIsSpeaking)
        {
            mIsSpeaking = false;
            GameSpeaker.CancleSpeak();
        }
    }

    private void StartSpeak()
    {
        if (mIsSpeaking)
        {
            return;
        }
        mIsSpeaking = true;

        // The channel and target are taken at press time, so switching tabs while the upload
        // runs still sends to where the player spoke.
        ChatChannel channel = chatChannel == ChatChannel.all ? ChatChannel.world : chatChannel;
        long target = channel == ChatChannel.personal ? otherId : 0L;

        GameSpeaker.StartSpeakAndUpLoad(maxSpeakTime, (result, speakid, time) =>
        {
            switch (result)
            {
                case SpreakResult.UpLoadSucceed:
                    if (!string.IsNullOrEmpty(speakid))
                    {
                        MsgManager.Instance.SendChatRep(channel, target, 1, Mathf.Max(1, Mathf.RoundToInt(time)), speakid, 0L, 0L, 0, 0);
                    }
                    break;
                case SpreakResult.SpreakSucceed:
                case SpreakResult.SpreakTimeout:
                    mIsSpeaking = false;
                    break;
                case SpreakResult.NoDevice:
                case SpreakResult.NoPermission:
                case SpreakResult.UpLoadFail:
                    mIsSpeaking = false;
                    Debug.LogWarning("voice chat not sent: " + result);
                    break;
            }
        });
    }

    private void StopSpeak()
    {
        if (!mIsSpeaking)
        {
            return;
        }
        mIsSpeaking = false;
        GameSpeaker.StopSpeak();
    }
}
