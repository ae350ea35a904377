/*
 * Shows a timed progress bar with an NPC icon, filling from the time already elapsed toward a
 * cooldown and closing itself when full. Window parameters give the NPC id, end time and cooldown;
 * OnOpenWindow turns them into elapsed time and OnUpdate advances it each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 召唤boss界面
/// </summary>
public class TriggerHeroghostWindow : MyWindow
{
    private UISprite mSprIcon;
    private UISlider mSlider;
    private long mNpcID;
    private long mEndTime;
    private int mCd;
    private float mTempTime;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mSlider = transform.Find("bar").GetComponent<UISlider>();
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mNpcID = (long)_params[0];
        mEndTime = (long)_params[1];
        mCd = (int)_params[2];
        // A cooldown of zero or less becomes 1, so the division in OnUpdate never divides by zero.
        if (mCd < float.Epsilon)
        {
            mCd = 1;
        }
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        NpcInfo node = NpcManager.Instance.FindNpcInfo(mNpcID);
        if (node != null)
        {
            mSprIcon.spriteName = node.icon;
        }
        // Elapsed time is the cooldown minus the time still left, e.g. cd 10 with 4 left starts at
        // 6 and the bar at 0.6; it is clamped at 0.
        mTempTime = mCd - (mEndTime - GameTime.CurrentTime);
        if (mTempTime < 0)
        {
            mTempTime = 0;
        }
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {

    }

    protected override void OnUnRegister()
    {

    }

    protected override void OnUpdate()
    {
        mTempTime += Time.deltaTime;
        mSlider.value = mTempTime / mCd;

        if (mTempTime >= mCd)
        {
            UIManager.Instance.CloseWindow<TriggerHeroghostWindow>();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<TriggerHeroghostWindow>();
    }
}
