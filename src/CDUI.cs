using System;
using UnityEngine;

/// <summary>
/// A countdown shown on a label. SetCDTimeBySeconds starts it; the owner calls OnUpdate every frame
/// while IsActived. When it runs out the label is hidden and the callback gets
/// { param, sprite }.
/// normal shows hh:mm:ss; singleUnit counts in whole minutes.
/// </summary>
public class CDUI
{
    private UISprite mSprite;
    private Transform mTrRoot;
    private UILabel mLabTime;
    private int mParam;
    private Action<object[]> mActionCDOver;
    private CDType mCDType;

    private bool mIsActived = false;
    private float mEndTime;

    /// <param name="_sprite">Sprite handed back to the callback (may be null).</param>
    /// <param name="_trRoot">Node that holds the countdown.</param>
    /// <param name="_trTime">Node with the countdown's UILabel.</param>
    /// <param name="_param">Value handed back to the callback.</param>
    public CDUI(UISprite _sprite, Transform _trRoot, Transform _trTime, int _param, Action<object[]> _onOver, CDType _type)
    {
        mSprite = _sprite;
        mTrRoot = _trRoot;
        mLabTime = _trTime != null ? _trTime.GetComponent<UILabel>() : null;
        mParam = _param;
        mActionCDOver = _onOver;
        mCDType = _type;
        Utils.SetActive(mLabTime, false);
    }

    public bool IsActived { get { return mIsActived; } }

    public bool hasCdOver { get { return !mIsActived; } }

    /// <summary>
    /// Whole seconds left, rounded up.
    /// </summary>
    public int restSeconds
    {
        get
        {
            if (!mIsActived)
            {
                return 0;
            }
            return Mathf.Max(0, Mathf.CeilToInt(mEndTime - Time.time));
        }
    }

    public int AllRestHours { get { return restSeconds / 3600; } }

    /// <summary>
    /// Minutes left beyond the whole hours.
    /// </summary>
    public int GetRestMinutes { get { return restSeconds % 3600 / 60; } }

    public void SetCDTimeBySeconds(int _seconds)
    {
        if (_seconds <= 0)
        {
            mIsActived = false;
            Utils.SetActive(mLabTime, false);
            return;
        }
        mEndTime = Time.time + _seconds;
        mIsActived = true;
        Utils.SetActive(mTrRoot, true);
        Utils.SetActive(mLabTime, true);
        RefreshText();
    }

    public void OnUpdate()
    {
        if (!mIsActived)
        {
            return;
        }
        if (Time.time >= mEndTime)
        {
            mIsActived = false;
            Utils.SetActive(mLabTime, false);
            if (mActionCDOver != null)
            {
                mActionCDOver(new object[] { mParam, mSprite });
            }
            return;
        }
        RefreshText();
    }

    private void RefreshText()
    {
        if (mLabTime == null)
        {
            return;
        }
        int rest = restSeconds;
        switch (mCDType)
        {
            case CDType.singleUnit:
                mLabTime.text = GameUtils.FormatMinuteToTimeStr((rest + 59) / 60);
                break;
            default:
                mLabTime.text = GameUtils.FormatSecondToTimeStr(rest);
                break;
        }
    }
}
