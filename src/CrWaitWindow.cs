/*
 * Shows the loading screen before a matched fight, with two player cards and their progress bars:
 * the local player's and the opponent's. OnSetWndParamList must supply the SceneLoadingHelper
 * before the window updates. Each frame OnUpdate copies its progress into the local bar and
 * reports it to the server at most twice a second. The opponent's bar moves only through
 * PvpActivityManager's actionCrLoadingUpdate event, which is subscribed while the window is
 * registered. Both cards take their TeamInfo from PvpActivityManager's stored match teams, and a
 * scrolling label shows random tips.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrWaitWindow : MyWindow
{
    /// <summary>
    /// Same card binding as the seek window's, plus a crown progress bar and its percent label
    /// under "crownbar".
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
        protected UILabel mLabBarValue;
        protected UILabel mLabSever;
        protected UISlider mSliderBar;
        public CrWaitUINode(Transform _tr)
        {
            Transform headinfo = _tr.Find("head");
            mLabName = headinfo.Find("name").GetComponent<UILabel>();
            mLabGuild = headinfo.Find("guildname").GetComponent<UILabel>();
            mLabLevel = headinfo.Find("level").GetComponent<UILabel>();
            mSprIcon = headinfo.Find("icon").GetComponent<UISprite>();
            mSprCareer = headinfo.Find("career").GetComponent<UISprite>();
            mSprCountry = headinfo.Find("country").GetComponent<UISprite>();
            //bar
            mSliderBar = _tr.Find("crownbar/bar").GetComponent<UISlider>();
            mLabBarValue = _tr.Find("crownbar/val").GetComponent<UILabel>();
            //crown
            mLabCrown = _tr.Find("crown/value").GetComponent<UILabel>();
            mLabSever = headinfo.Find("server").GetComponent<UILabel>();
            // Every bar starts at 0% until progress arrives.
            SetBarValue(0);
        }
        public void SetBarValue(int _value)
        {
            // _value is a whole percent: 42 sets the slider to 0.42 and the label to "42%".
            mSliderBar.value = _value / 100f;
            mLabBarValue.text = _value + "%";
        }
        public void SetTeamInfo(TeamInfo _team)
        {
            if (_team == null) return;
            mLabName.text = _team.name;
            mLabGuild.text = _team.guildName;
            mLabLevel.text = _team.townLevel + string.Empty;
            mLabLevel.color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(_team.career));
            mSprIcon.spriteName = _team.icon;
            CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(_team.career);
            mSprCareer.spriteName = data.icon;
            mSprCountry.spriteName = _team.GetCountryIcon();
            mLabCrown.text = _team.crCrown + string.Empty;
            mLabSever.text = "[S" + _team.id%10000 + "]";
        }
    }

    private CrWaitUINode mMyCrWaitUINode;
    private CrWaitUINode mOtherCrWaitUINode;
    private SceneLoadingHelper mSceneLoadingHelper;

    /// <summary>
    /// Last reported percent and the real time of the last report, used together to throttle
    /// CrLoadingReq.
    /// </summary>
    private int mLastProcess;
    private float mLastSendMsgTime;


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
        mOtherCrWaitUINode = new CrWaitUINode(transform.Find("other"));
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Expects a SceneLoadingHelper at index 0 of the parameters.
        mSceneLoadingHelper = (SceneLoadingHelper)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        
    }
    protected override void OnOpenWindow()
    {
        //初始化跑马灯；
        rdatalist = LoaderManager.Instance.GetAllConfigData<PvPRolltextData>();
        mMyCrWaitUINode.SetTeamInfo(PvpActivityManager.crMatchMyTeam);
        mOtherCrWaitUINode.SetTeamInfo(PvpActivityManager.crMatchOhterTeam);
        OnChangeTextContect();
    }

    protected override void OnCloseWindow()
    {
        
    }

    protected override void OnRegisterEvent()
    {
        PvpActivityManager.Instance.actionCrLoadingUpdate += OnCrLoadingUpdate;
    }
    protected override void OnUnRegister()
    {
        PvpActivityManager.Instance.actionCrLoadingUpdate -= OnCrLoadingUpdate;
        // On unregistering, the window also reports 100 percent, so the server gets a complete
        // final rate whatever the last throttled value was.
        CrLoadingReq req = new CrLoadingReq();
        req.rate = 100;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    protected override void OnUpdate()
    {
        // lerpProcess times 100, truncated, e.g. 0.427 gives 42.
        int value = (int)(mSceneLoadingHelper.lerpProcess * 100);
        mMyCrWaitUINode.SetBarValue(value);

        // Sends only if at least 0.5 real seconds have passed and the percent has changed;
        // mLastProcess starts at 0, so the first report needs a nonzero percent.
        if (Time.realtimeSinceStartup - mLastSendMsgTime >= 0.5f && mLastProcess != value)
        {
            mLastSendMsgTime = Time.realtimeSinceStartup;
            mLastProcess = value;

            CrLoadingReq req = new CrLoadingReq();
            req.rate = value;
            NetworkManager.Instance.SendMsgToServer(req);
        }

        UpdateText();
    }

    protected void OnCrLoadingUpdate(long _id, int _rate)
    {
        // Only the rate is applied; any update moves the opponent bar.
        mOtherCrWaitUINode.SetBarValue(_rate);
    }

    private void UpdateText()
    {
        // The marquee scrolls one panel width every movespeed (5) seconds, with the same geometry
        // as the seek window's.
        textX = textX - mPanPanel.width * Time.deltaTime / movespeed;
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
        // Moves the label back to the right edge and shows a random tip from PvPRolltextData.
        Vector3 begpos = new Vector3(mPanPanel.width / 2, 0, 0);
        mLabCountect.transform.localPosition = begpos;
        int index = UnityEngine.Random.Range(0, rdatalist.Count);
        mLabCountect.text = LanguageManager.Instance.GetLanguage(rdatalist[index].lanId);
    }
}
