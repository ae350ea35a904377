/*
 * Drives a popup with three pages for the rt_love_task pairing flow. The mode passed on open picks
 * the page: a searching page with animated dots, a page showing a found partner, or a page showing
 * an incoming request. The mode and an optional TeamInfo arrive through the parameter list, and
 * RefreshUI shows the page for the current mode and fills the shared partner panel. OnUpdate runs
 * the dots and a countdown from loveTaskMatchTime; when the countdown passes zero it either
 * changes partner or refuses. Every button handler sets TownNoticeManager's close flag and closes
 * the window, sending a server request first when the mode calls for one.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System;

public class KindWindow : MyWindow
{

    /// <summary>
    /// Mode of the window. Each name is also the name of the child object holding that mode's page,
    /// because OnInitWindow finds pages by ToString().
    /// </summary>
    public enum KindMatchType
    {
        matching,
        match,
        bematch,
    }
    /// <summary>
    /// Page root for each mode, filled once in OnInitWindow; RefreshUI activates only the entry for
    /// mKindMatchType.
    /// </summary>
    Dictionary<KindMatchType, Transform> mDicPage = new Dictionary<KindMatchType, Transform>();
    Transform mTrData;
    UILabel mLabName;
    UILabel mLabLevel;
    UISprite mSprIcon;
    UILabel mLabMathingInfo;
    UILabel mLabMatchInfo;
    UILabel mLabBeMatchInfo;
    public UILabel mLabRemainTime;
    public UILabel mLabMatchTime;
    /// <summary>
    /// Seconds left until the searching dots advance. It starts at 0.5, so the first step waits
    /// longer, and is reset to 0.25 after each step.
    /// </summary>
    float mTime = 0.5f;
    /// <summary>
    /// Countdown in seconds for the match and bematch pages, reset from loveTaskMatchTime on each
    /// open. Labels show it truncated, so 9.7 shows as 9S.
    /// </summary>
    float remainTime;
    /// <summary>
    /// While true, the bematch countdown keeps running. It is cleared when the countdown fires, so
    /// OnClickRefuse runs only once per open.
    /// </summary>
    bool isAutoRefuse = true;
    KindMatchType mKindMatchType;
    TeamInfo mTeamInfo;
    /// <summary>
    /// Dot step 0, 1 or 2, giving one, two or three trailing dots.
    /// </summary>
    int mCurIndex;
    /// <summary>
    /// Set when the player cancels a search, so the delayed retry queued by OnCancelRingTask does
    /// not send a new accept request.
    /// </summary>
    bool isstop = false;

    protected override void OnInitWindow()
    {
        foreach (KindMatchType _type in Enum.GetValues(typeof(KindMatchType)))
        {
            mDicPage[_type] = transform.Find(_type.ToString());
        }
        mTrData = transform.Find("data");
        mLabName = mTrData.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrData.Find("level").GetComponent<UILabel>();
        mSprIcon = mTrData.Find("icon").GetComponent<UISprite>();
        mLabMathingInfo = mDicPage[KindMatchType.matching].Find("info").GetComponent<UILabel>();
        mLabMatchInfo = mDicPage[KindMatchType.match].Find("info").GetComponent<UILabel>();
        mLabBeMatchInfo = mDicPage[KindMatchType.bematch].Find("info").GetComponent<UILabel>();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Returns mode and team in the same order that OnSetWndParamList reads them.
        return new List<object>() { mKindMatchType, mTeamInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The mode at index 0 is required, while the TeamInfo at index 1 is optional, so a
        // searching window can open without one; RefreshUI reads the team for the other two modes.
        mKindMatchType = (KindMatchType)_params[0];
        if (_params.Count > 1)
        {
            mTeamInfo = (TeamInfo)_params[1];
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Restarts the countdown and resets both labels before the first update, so they don't
        // show the previous open's value.
        remainTime = GameParamData.Instance.loveTaskMatchTime;
        mLabRemainTime.text = (int)remainTime + "S";
        mLabMatchTime.text = (int)remainTime + "S";
        isstop = false;
        // Marks the pairing window as open in TownNoticeManager; every close path in this class
        // sets the flag back to true.
        TownNoticeManager.Instance.SetmKindIsClose(false);
        isAutoRefuse = true;
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MultiTeamManager.Instance.actionMultiTeamInfoChange += TeamChange;
        TownNoticeManager.Instance.actionCancelRingTask += OnCancelRingTask;
    }

    protected override void OnUnRegister()
    {
        MultiTeamManager.Instance.actionMultiTeamInfoChange -= TeamChange;
        TownNoticeManager.Instance.actionCancelRingTask -= OnCancelRingTask;
    }

    protected override void OnUpdate()
    {
        // Searching page: counts mTime down and, when it runs out, advances the dot step. For
        // example, at step 2 the next step is (2+1)%3 = 0, which shows one dot.
        if (mKindMatchType == KindMatchType.matching)
        {
            mTime -= Time.deltaTime;
            if (mTime <= 0.0f)
            {
                mCurIndex = (mCurIndex + 1) % 3;
                mTime = 0.25f;
                if (mCurIndex == 0)
                {
                    mLabMathingInfo.text = LanguageManager.Instance.GetLanguage(991) + ".";
                }
                else if (mCurIndex == 1)
                {
                    mLabMathingInfo.text = LanguageManager.Instance.GetLanguage(991) + "..";
                }
                else
                {
                    mLabMathingInfo.text = LanguageManager.Instance.GetLanguage(991) + "...";
                }
            }
        }
        if (mKindMatchType == KindMatchType.bematch)
        {
            if(isAutoRefuse)
            {
                // Subtracts GameTime.fixDeltaTime on each update call rather than Time.deltaTime.
                remainTime -= GameTime.fixDeltaTime;
                mLabRemainTime.text = (int)remainTime + "S";
                if(remainTime < 0)
                {
                    // The flag was true here, so this sets it false, stopping the countdown before
                    // the refusal closes the window.
                    isAutoRefuse = !isAutoRefuse;
                    // Clamps to zero so the label reads 0S instead of a negative number.
                    remainTime = 0;
                    mLabRemainTime.text = (int)remainTime + "S";
                    OnClickRefuse();
                }
            }
        }

        // Found-partner page: when the countdown passes zero it is clamped to 0 and OnClickChange
        // runs, which sends a new accept request and closes the window.
        if (mKindMatchType == KindMatchType.match)
        {
            remainTime -= GameTime.fixDeltaTime;
            mLabMatchTime.text = LanguageManager.Instance.GetLanguage(100095, (int)remainTime );
            if (remainTime < 0)
            {
                isAutoRefuse = !isAutoRefuse;
                remainTime = 0;
                mLabMatchTime.text = LanguageManager.Instance.GetLanguage(100095, (int)remainTime);
                OnClickChange();
            }
        }

    }

    //关闭
    public void OnClickClose()
    {
        // Closing an incoming-request page also declines it on the server with type 0, the same
        // request OnClickRefuse sends, but without the refusal notice.
        if (mTeamInfo != null && mKindMatchType == KindMatchType.bematch)
        {           
            TaskAcceptMatchReq _netData = new TaskAcceptMatchReq();
            _netData.id = mTeamInfo.id;
            _netData.type = 0;
            NetworkManager.Instance.SendMsgToServer(_netData);
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();
    }

    void RefreshUI()
    {
        foreach (KindMatchType _type in Enum.GetValues(typeof(KindMatchType)))
        {
            Utils.SetActive(mDicPage[_type], _type == mKindMatchType);
        }
        // The partner panel reads mTeamInfo for match and bematch; the searching page hides the
        // panel.
        if (mKindMatchType != KindMatchType.matching)
        {

            Utils.SetActive(mTrData, true);
            mSprIcon.spriteName = mTeamInfo.icon;
            mLabName.text = mTeamInfo.name;
            mLabLevel.text = GameUtils.GetPartnerShowLevel(mTeamInfo.career, mTeamInfo.level);
            if (mKindMatchType == KindMatchType.match)
            {
                mLabMatchInfo.text = LanguageManager.Instance.GetLanguage(986, mTeamInfo.name);
             
            }
            else
            {
                mLabBeMatchInfo.text = LanguageManager.Instance.GetLanguage(987, mTeamInfo.name);
            }
        }
        else
        {
            Utils.SetActive(mTrData, false);
        }
    }
    /// <summary>
    /// Cancels an ongoing search. The cancel request goes out only in searching mode, and isstop
    /// blocks a pending retry from OnCancelRingTask.
    /// </summary>
    public void OnClickChancelMatchIng()
    {
        if (mKindMatchType == KindMatchType.matching)
        {
            TaskCancelMatchReq _netData = new TaskCancelMatchReq();
            NetworkManager.Instance.SendMsgToServer(_netData);
            isstop = true;
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();
    }

    /// <summary>
    /// Any multi-team change closes the window through the same path as the close button, including
    /// the decline for a pending request.
    /// </summary>
    void TeamChange(MultiTeamInfo teamInfo)
    {
        OnClickClose();
    }
    //取消匹配
    public void OnClickChancelMatch()
    {
        // Cancels a found match on the server only on the match page; in other modes it just
        // closes.
        if (mKindMatchType == KindMatchType.match)
        {
            TaskCancelMatchReq _netData = new TaskCancelMatchReq();
            NetworkManager.Instance.SendMsgToServer(_netData);
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();
    }
    //换人
    public void OnClickChange()
    {
        // In match mode, asks for a new rt_love_task match before closing. This is also the
        // automatic action when the match countdown expires.
        if (mKindMatchType == KindMatchType.match)
        {
            GameUtils.SendAcceptTask(DraviLix.MultiTaskType.rt_love_task);
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();
    }
    //拒绝
    public void OnClickRefuse()
    {
        // TaskAcceptMatchReq with type 0 declines the request from mTeamInfo.id, and type 1 in
        // OnClickAgress accepts it.
        if (mTeamInfo != null)
        {
            TaskAcceptMatchReq _netData = new TaskAcceptMatchReq();
            _netData.id = mTeamInfo.id;
            _netData.type = 0;
            NetworkManager.Instance.SendMsgToServer(_netData);
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();
        GameNotice.ShowNotice(MessageId.Id412);
    }
    //同意
    public void OnClickAgress()
    {
        if (mTeamInfo != null)
        {
            TaskAcceptMatchReq _netData = new TaskAcceptMatchReq();
            _netData.id = mTeamInfo.id;
            _netData.type = 1;
            NetworkManager.Instance.SendMsgToServer(_netData);
        }
        TownNoticeManager.Instance.SetmKindIsClose(true);
        UIManager.Instance.CloseWindow<KindWindow>();    
    }

    /// <summary>
    /// Reacts to a cancelled task for this window's partner. An id of 0 applies whatever the
    /// partner's id is.
    /// </summary>
    void OnCancelRingTask(long _id)
    {
        if (mTeamInfo != null)
        {
            if (mTeamInfo.id == _id || _id == 0)
            {
                if (mKindMatchType == KindMatchType.match)
                {
                    // A cancelled match returns to the searching page and, after 5 seconds, asks
                    // for another match unless the player cancelled the search in the meantime.
                    mKindMatchType = KindMatchType.matching;
                    Timer _timer = Timer.CreateTimer();
                    _timer.Start(5.0f, () =>
                    {
                        if (isstop == false)
                        {
                            GameUtils.SendAcceptTask(DraviLix.MultiTaskType.rt_love_task);
                        }
                    });
                }
                else if (mKindMatchType == KindMatchType.bematch)
                {
                    // For an incoming request, closes with a notice when TownNoticeManager holds
                    // no other pending requests; otherwise it shows its list of them.
                    if (TownNoticeManager.Instance.mTeamInfoList.Count <= 0)
                    {
                        TownNoticeManager.Instance.SetmKindIsClose(true);
                        GameNotice.ShowNotice(MessageId.Id13008);
                        UIManager.Instance.CloseWindow<KindWindow>();
                    }
                    else
                    {
                        TownNoticeManager.Instance.ShowFiveRingAcceptList();
                    }
                }
                // Redraws for the new mode; after the switch to searching this hides the partner
                // panel.
                RefreshUI();
            }
        }
    }
}
