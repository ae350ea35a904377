/*
 * Holds two parallel sets of widgets, My and Enemy (name, crown rate, guild, icon, career,
 * country, crown value with slider, level), plus a marquee label clipped by mPanPanel. UpdateText
 * slides that label from right to left by textX and, once it passes the panel's left edge, rewinds
 * textX and calls OnChangeTextContect for new text.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrMatchSuccessWindow : MyWindow
{
    public UILabel mLabMyName;
    public UILabel mLabMyCrownRate;
    public UILabel mLabMyGuild;
    public UISprite mSprMyIcon;
    public UISprite mSprMyCareer;
    public UISprite mSprMyCountry;
    public UILabel mLabMyCrown;

    public UISlider mSliMyCrown;
    public UILabel mLabMyLevel;

    public UILabel mLabEnemyName;
    public UILabel mLabEnemyCrownRate;
    public UILabel mLabEnemyGuild;
    public UISprite mSprEnemyIcon;
    public UISprite mSprEnemyCareer;
    public UISprite mSprEnemyCountry;
    public UILabel mLabEnemyCrown;

    public UISlider mSliEnemyCrown;
    public UILabel mLabEnemyLevel;

    //跑马灯；
    public UILabel mLabCountect;

    public UIPanel mPanPanel;

    private float textX;
    private float movespeed;

    protected override void OnInitWindow()
    { 

    }

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {

    }

    protected override void OnCloseWindow()
    {

    }

	protected override void OnRegisterEvent ()
	{

	}

	protected override void OnUnRegister ()
	{

	}

	protected override void OnUpdate ()
	{
	}

    private void InitMyInfo() { 
        
    }

    private void OnRefreshMyInfo() { 
        
    }


    private void InitEnemyInfo() { 
        
    }

    private void OnRefreshEnemyInfo() { 
        
    }

    private void UpdateText()
    {
        // textX builds up the negative scroll offset; each frame it drops by panel width times
        // frame time divided by movespeed, so one panel width passes every movespeed seconds.
        textX = textX - mPanPanel.width * Time.deltaTime / movespeed;
        // Scrolling continues while the label is right of its exit point, which is the panel's
        // left edge minus the label width and a further 100 units of margin.
        if (mLabCountect.transform.localPosition.x > -mPanPanel.width / 2 - mLabCountect.width - 100)
        {
            mLabCountect.transform.localPosition = new Vector3(mPanPanel.width / 2 + mLabCountect.width + textX, 0, 0);
        }
        else
        {
            // Resetting textX to zero makes the next frame place the label just past the panel's
            // right edge again.
            textX = 0;
            OnChangeTextContect();
        }
    }
    void OnChangeTextContect()
    {
    }

}
