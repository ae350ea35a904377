/*
 * Shows a timed confirmation dialog before a team enters the tower, with one slot per team, and
 * sends the player's confirm or quit vote to the server. OnInitWindow builds the slot widgets, and
 * OnOpenWindow resets the timer, fills the slots and confirms at once when the local teamPos is 1.
 * ClimbTowerManager events drive RefreshTeamState, which greys the confirm button once the local
 * team is ready and has every slot redraw its ready mark. OnUpdate advances a 60-second timer and
 * closes the window when it runs out. A reset event restarts the timer, and a vote-failure event
 * shows a notice naming the team before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

/** 主队确认窗口*/
public class ClimbTowerConfirmWindow : MyWindow
{
    #region 界面组件

    public UIGrid mGridPlayer;          // 排队界面组件
    public UISlider slider;             // 滑动条bar
    public UILabel mLabTime;            // 时间显示文本
    public Transform mTrConfirmBtn;     //按钮对象
    public UILabel mLabTitleName;       // 名字label
    public UILabel mLabDes;             // 描述label
    #endregion

    #region 变量
    /// <summary>
    /// Seconds elapsed since opening or the last reset; it counts up, so the remaining time shown
    /// is MaxConfirmTime minus this value.
    /// </summary>
    private float confirmTime;          // 队员确认时间
    private const float MaxConfirmTime = 60;    // 最长确认时间

    /// <summary>
    /// One widget per slot, kept in creation order so that list index i is slot i.
    /// </summary>
    private List<ClimbTowerTeamUI> mListMultiTeamUI = new List<ClimbTowerTeamUI>();


    /// <summary>
    /// Read back from the param list; only OnTeamVoteFail uses it, to choose the notice.
    /// </summary>
    private TeamPlayerConfirmType mTeamPlayerConfirmType; // 显示界面分类

    #endregion

    protected override void OnInitWindow()
    {
        mbLimitRecord = true;

        mLabDes.text = LanguageManager.Instance.GetLanguage(5819);

        // Creates maxTeamNum slot prefabs under the grid and names them by index so each one has
        // its own name.
        for (int i= 0; i< MultiTeamManager.maxTeamNum; i++)
        {
            GameObject gobj = LoaderManager.Instance.GetUIPrefab("ClimbTowerTeamUI", true);
            Utils.SetTransParent(gobj, mGridPlayer.transform);
            gobj.name = "ClimbTowerTeamUI" + i;
            ClimbTowerTeamUI multiTeamUI = gobj.GetComponent<ClimbTowerTeamUI>();
            mListMultiTeamUI.Add(multiTeamUI);
        }
    }


    protected override List<object> OnGetWndParamList()
    {
        // The list carries only the confirm type, at index 0, and OnSetWndParamList reads it back
        // from there with a cast.
        return new List<object>() { mTeamPlayerConfirmType };
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        mTeamPlayerConfirmType = (TeamPlayerConfirmType)_params[0];
    }


    protected override void OnOpenWindow()
    {
        confirmTime = 0;

        OnRefreshTeamUI();

        // A team at position 1 sends its confirmation as soon as the window opens; any other
        // position has to press the button.
        if(MyTeamInfo.Instance.teamPos == 1)
        {
            OnClickConfirm();
        }
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        ClimbTowerManager.Instance.actionChangeTeamReady += OnTeamStateChange;
        ClimbTowerManager.Instance.actionChangeTeamReset += OnTeamStateReset;
        ClimbTowerManager.Instance.actionTeamVoteFail += OnTeamVoteFail;
    }

    protected override void OnUnRegister()
    {
        ClimbTowerManager.Instance.actionChangeTeamReady -= OnTeamStateChange;
        ClimbTowerManager.Instance.actionChangeTeamReset -= OnTeamStateReset;
        ClimbTowerManager.Instance.actionTeamVoteFail -= OnTeamVoteFail;
    }

    protected override void OnUpdate()
    {
        // Example: after 12.7 s the slider sits at about 0.21 and the label reads 47, because the
        // int cast truncates 47.3.
        confirmTime += Time.deltaTime;

        slider.value = confirmTime / MaxConfirmTime;
        mLabTime.text = "" + (int)(MaxConfirmTime - confirmTime);

        // Closes only after strictly more than 60 s; this path sends no quit request to the
        // server.
        if(confirmTime > MaxConfirmTime)
        {
            UIManager.Instance.CloseWindow<ClimbTowerConfirmWindow>();
        }
    }

    private void OnRefreshTeamUI()
    {
        mLabTitleName.text = LanguageManager.Instance.GetLanguage(5816);

        MultiTeamInfo multiTeamInfo = MultiTeamManager.Instance.GetMyMultiTeamInfo();
        // Every slot gets the same multi-team info together with its own index, and each slot
        // picks its team and handles a null info itself.
        for (int i = 0; i<mListMultiTeamUI.Count; i++)
        {
            mListMultiTeamUI[i].SetMultiTeamInfo(multiTeamInfo, i);
        }

        RefreshTeamState();
    }


    /**  点击确认 */
    public void OnClickConfirm()
    {
        ConfirmEnterTowerReq msg = new ConfirmEnterTowerReq();
        NetworkManager.Instance.SendMsgToServer(msg);
    }

    /** 点击关闭   */
    public void OnClickClose()
    {
        // A quit vote goes out only while the local team is not yet marked ready; once it is
        // ready, closing just hides the window.
        if (!ClimbTowerManager.Instance.isTeamReady(MyTeamInfo.Instance.id))
        {
            QuitTowerVoteReq msg = new QuitTowerVoteReq();
            NetworkManager.Instance.SendMsgToServer(msg);
        }

        UIManager.Instance.CloseWindow<ClimbTowerConfirmWindow>();
    }

    /** 队伍状态改变 */
    public void OnTeamStateChange()
    {
        RefreshTeamState();
    }

    /** 投票重置    */
    public void OnTeamStateReset()
    {
        // Restarts the countdown so that a new vote round again gets the full 60 s.
        confirmTime = 0;

        RefreshTeamState();
    }
    /**投票失败积极成员 */
    public void OnTeamVoteFail(long playerId)
    {
        MultiTeamInfo multiTeamInfo = MultiTeamManager.Instance.GetMyMultiTeamInfo();
        if (multiTeamInfo != null)
        {
            TeamInfo teamInfo = multiTeamInfo.GetTeamByID(playerId);
            // The notice id depends on the confirm type, and any type other than king or guild
            // falls to the default; each notice is given the named team's name.
            switch (mTeamPlayerConfirmType)
            {
                case TeamPlayerConfirmType.king:
                    GameNotice.ShowNotice(525, null, null, null, teamInfo.name);
                    break;
                case TeamPlayerConfirmType.guild:
                    GameNotice.ShowNotice(526, null, null, null, teamInfo.name);
                    break;
                default:
                    GameNotice.ShowNotice(499, null, null, null, teamInfo.name);
                    break;
            }
        }

        // Closes on any vote failure, even when no multi-team info was found.
        UIManager.Instance.CloseWindow<ClimbTowerConfirmWindow>();
    }


    /** 刷新队伍状态  */
    private void RefreshTeamState()
    {
        if (ClimbTowerManager.Instance.isTeamReady(MyTeamInfo.Instance.id))
        {
            // Greying the button and disabling its BoxCollider together stop further clicks, so no
            // second confirm is sent from this button while the team is ready.
            Utils.SetGrey(mTrConfirmBtn, true);
            mTrConfirmBtn.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            Utils.SetGrey(mTrConfirmBtn, false);
            mTrConfirmBtn.GetComponent<BoxCollider>().enabled = true;
        }

        for (int i =0; i< mListMultiTeamUI.Count; i++)
        {
            mListMultiTeamUI[i].RefreshState();
        }
    }
}
