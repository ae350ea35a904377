/*
 * Shows one activity in the weekly schedule. The owner sets isToday and nowInfo, then calls
 * Refresh, which tints the background for today or other days and fills the name, weekly time text
 * and recommended marker; a click opens the tips window.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ActivityWeekUI : MonoBehaviour
{
    public UILabel mLabName;
    public UILabel type;
    public UISprite mSprBk;
    public Transform rare;
    private bool mIsToday = false;
    public bool isToday {
        get {
            return mIsToday;
        }
        set {
            mIsToday = value;
        }
    }
    private ActivityInfo mInfo;
    // Use this for initialization
    void Awake()
    {
        
    }

    public ActivityInfo nowInfo
    {
        get
        {
            return mInfo;
        }
        set
        {
            mInfo = value;
        }
    }

    public void Refresh()
    {
        // Refresh does nothing until nowInfo has been set.
        if(nowInfo == null)
        {
            return;
        }
        mSprBk.color = isToday ? ActivityManager.WeekTodayColor : ActivityManager.WeekNotTodayColor;
        mLabName.text = mInfo.name;
        type.text = mInfo.weektimeDes;
        Utils.SetActive(rare, mInfo.isRecommend);
    }

	// Update is called once per frame
	void Update ()
    {

    }

    public void OnClick()
    {
        UIManager.Instance.OpenWindowByParamList<ActivityTipsWindow>(new List<object>() { nowInfo});
    }
}
