using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floating texts and icons over a character (damage and heal numbers, dodge and counter
/// marks, element and combined-hit bonuses, speech). They are queued and shown one after another,
/// a short time apart, so they do not cover each other.
/// </summary>
public class CtrlUIHelper
{
    private class UIShow
    {
        public UIeffectType type;
        public string icon;
        public string text;
        public string icon2;
    }

    /// <summary>
    /// Seconds between two pieces over the same character.
    /// </summary>
    private const float showSpace = 0.25f;
    private const float showTime = 1.0f;
    private const float speakShowTime = 2.0f;

    private WinBehaviour mOwner;
    private Queue<UIShow> mQuShow = new Queue<UIShow>();
    private float mLastShowTime = -showSpace;

    public CtrlUIHelper(WinBehaviour _owner)
    {
        mOwner = _owner;
    }

    /// <summary>
    /// Queues a piece: _icon and _icon2 are the sprite names of its first and second icon (empty
    /// or null hides the first; "kong" is the blank sprite) and _text its label.
    /// </summary>
    public void ShowUI(UIeffectType _type, string _icon, string _text, string _icon2 = null)
    {
        UIShow show = new UIShow();
        show.type = _type;
        show.icon = _icon;
        show.text = _text;
        show.icon2 = _icon2;
        mQuShow.Enqueue(show);
    }

    public void OnUpdate()
    {
        if (mQuShow.Count == 0 || mOwner == null || mOwner.trans == null)
        {
            return;
        }
        if (GameTime.time - mLastShowTime < showSpace)
        {
            return;
        }
        mLastShowTime = GameTime.time;
        Show(mQuShow.Dequeue());
    }

    /// <summary>
    /// Drops the pieces not shown yet.
    /// </summary>
    public void Clear()
    {
        mQuShow.Clear();
    }

    private void Show(UIShow _show)
    {
        Vector3 pos = mOwner.position + new Vector3(0, mOwner.modelHeight, 0);
        float time = _show.type == UIeffectType.CombatSpeakEffect ? speakShowTime : showTime;
        GameObject go = UIEffectPool.Instance.ShowEffect(_show.type, pos, time);
        if (go == null)
        {
            return;
        }
        UILabel label = go.GetComponentInChildren<UILabel>(true);
        if (label != null)
        {
            label.text = _show.text == null ? string.Empty : _show.text;
        }
        UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
        if (sprites.Length > 0)
        {
            bool hasicon = !string.IsNullOrEmpty(_show.icon);
            if (hasicon)
            {
                sprites[0].spriteName = _show.icon;
            }
            sprites[0].gameObject.SetActive(hasicon);
        }
        if (sprites.Length > 1 && _show.icon2 != null)
        {
            sprites[1].spriteName = _show.icon2;
        }
    }
}
