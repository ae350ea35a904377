/*
 * Drives the matchmaking wait screen: it shows the local player's card, counts down an auto-cancel
 * timer and scrolls random tips. OnOpenWindow copies the player's data into a fresh TeamInfo for
 * the card, loads the timeout from PvPparamData.cancel and the tip list from PvPRolltextData.
 * OnUpdate ticks the timer and the marquee every frame. When the timer runs out, or the player
 * clicks cancel, OnClickCancelSeek sends the cancel request to the server and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class CrSeekWindow : MyWindow
{
    /// <summary>
    /// Binds to a card subtree by fixed child paths under "head" plus "crown/value", so the prefab
    /// must contain each of these children.
    /// </summary>
    protected class CrWaitUINode
    {
        protected UILabel mLabName;         
        protected UILabel mLabGuild;        
        protected UILabel mLabLevel;      
        protected UISprite mSprIcon;         
        protected UISprite mSprCareer;       
        protected UISprite mSprCountry;    
        protected UILabel mLabCrown;
        protected UILabel mLabServer;
        public CrWaitUINode(Transform _tr)
        {
            Transform headinfo = _tr.Find("head");
            mLabName = headinfo.Find("name").GetComponent<UILabel>();
            mLabGuild = headinfo.Find("guildname").GetComponent<UILabel>();
            mLabLevel = headinfo.Find("level").GetComponent<UILabel>();
            mSprIcon = headinfo.Find("icon").GetComponent<UISprite>();
            mSprCareer = headinfo.Find("career").GetComponent<UISprite>();
            mSprCountry = headinfo.Find("country").GetComponent<UISprite>();
            //crown
            mLabCrown = _tr.Find("crown/value").GetComponent<UILabel>();
            mLabServer = headinfo.Find("server").GetComponent<UILabel>();
        }
        public void SetTeamInfo(TeamInfo _team)
        {
            // A null team leaves the card as it was.
            if (_team == null) return;
            mLabName.text = _team.name;
            mLabGuild.text = _team.guildName;
            mLabLevel.text = _team.townLevel + string.Empty;
            // The level color comes from the quality GameUtils.GetLevelQuality gives for the
            // career id, not from the level value.
            mLabLevel.color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(_team.career));
            mSprIcon.spriteName = _team.icon;
            CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(_team.career);
            mSprCareer.spriteName = data.icon;
            mSprCountry.spriteName = _team.GetCountryIcon();
            mLabCrown.text = _team.crCrown + string.Empty;
            // The server tag is the team id modulo 10000, e.g. id 30012 gives "[S12]".
            mLabServer.text = "[S" + _team.id%10000 + "]";
        }
    }

    private CrWaitUINode mMyCrWaitUINode;


    float remainTime;
    public UILabel mLabRemainTime;

	/// <summary>
	/// Makes the timeout cancel fire only once per opening; OnOpenWindow clears it.
	/// </summary>
	bool istimeup;

    //跑马灯；
    public UILabel mLabCountect;

    public UIPanel mPanPanel;

    private float textX;

    private List<PvPRolltextData> rdatalist = new List<PvPRolltextData>();

    float movespeed = 5f;
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mMyCrWaitUINode = new CrWaitUINode(transform.Find("my"));
        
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
		istimeup = false;

        // Only the fields the card reads are copied; country goes in through SetTeamAttribute
        // rather than a field.
        TeamInfo myInfo = new TeamInfo();
        myInfo.id = MyTeamInfo.Instance.id;
        myInfo.name = MyTeamInfo.Instance.name;
        myInfo.level = MyTeamInfo.Instance.masterPartner.level;
        myInfo.clotheID = MyTeamInfo.Instance.clotheID;
        myInfo.guildName = MyTeamInfo.Instance.guildName;
        myInfo.career = MyTeamInfo.Instance.masterPartner.careerID;
        myInfo.SetTeamAttribute(TeamAttribute.country, MyTeamInfo.Instance.countryId);
        myInfo.crCrown = MyTeamInfo.Instance.crCrown;
        mMyCrWaitUINode.SetTeamInfo(myInfo);

        // The timer restarts from the configured cancel time each time the window opens.
        remainTime = PvPparamData.Instance.cancel;
        //初始化跑马灯；
        rdatalist = LoaderManager.Instance.GetAllConfigData<PvPRolltextData>();
        // Picks the first tip and places the label; textX is then reset so scrolling starts from
        // the right edge.
        OnChangeTextContect();
        textX = 0f;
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
        // The timer counts in GameTime.fixDeltaTime, while the marquee uses Time.deltaTime.
        remainTime -= GameTime.fixDeltaTime;
        // Clamps at zero so the label never shows a negative count, and cancels only on the first
        // expired frame.
        if ( remainTime < 0 )
        {
            remainTime = 0;
            if ( !istimeup)
            {
                OnClickCancelSeek();
                istimeup = true;
            }
        }
        // The cast truncates, e.g. 4.7 seconds left shows "4S".
        mLabRemainTime.text = (int)remainTime+"S";

        UpdateText();
	}

    public void OnClickClose()
    {
    }

    void OnCrCancelMatch()
    {
        UIManager.Instance.CloseWindow<CrSeekWindow>();
    }

    public void OnClickCancelSeek()
    {
        // Used by both the cancel button and the timeout; the request is sent before the window
        // closes.
        CRmatchCancelReq req = new CRmatchCancelReq();
        NetworkManager.Instance.SendMsgToServer(req);

        UIManager.Instance.CloseWindow<CrSeekWindow>();
    }

    private void UpdateText()
    {
        // Scroll speed is one panel width per movespeed seconds, here one width every 5 seconds.
        textX = textX - mPanPanel.width*Time.deltaTime / movespeed;
        // The label x is panel/2 + label width + textX; e.g. a panel of 800 and a label of 200
        // start at 600 and exit at -600, so 1200 units at 160 per second take 7.5 seconds per tip.
        if (mLabCountect.transform.localPosition.x > -mPanPanel.width / 2 - mLabCountect.width)
        {
            mLabCountect.transform.localPosition = new Vector3(mPanPanel.width / 2 + mLabCountect.width + textX, 0, 0);
        }
        else
        {
            textX = 0;
            OnChangeTextContect();
        }
    }

    void OnChangeTextContect()
    {
        // Places the label at the panel's right edge and draws a uniformly random tip; the next
        // UpdateText moves it to panel/2 + label width.
        Vector3 begpos = new Vector3(mPanPanel.width / 2, 0, 0);
        mLabCountect.transform.localPosition = begpos;
        int index = UnityEngine.Random.Range(0, rdatalist.Count);
        mLabCountect.text = LanguageManager.Instance.GetLanguage(rdatalist[index].lanId);
    }
}
