/*
 * Runs the collapsible function panel on the main screen. Awake maps page names to guide function
 * types and gives FuncManager a GuideFunGird of the fixed buttons; FuncOpen and OnFunOpen then
 * show each page child whose function is open and hide the toggle button when none is. The open
 * flag lives in FuncManager outside combat and in a local field during combat, so a choice made in
 * combat is not stored. ShowOpen flips that flag, plays the slide tween and sets chat expansion to
 * the opposite state, while the registered handlers refresh red dots and entry buttons when team,
 * activity, gift or hang-up data changes.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;



public class MasterFunUI : MonoBehaviour,IMasterUI
{
    float mCellHeight = 105f;
    GuideFunGird mLeftFuncGrid;

    public enum MasterFunPage
    {
        huodong = 0,
        tujian, 
        guaji, 
        expback,
    }
    /// <summary>
    /// Each key doubles as a child name under mTrFun, found with key.ToString(), so a child such as
    /// "tujian" must exist for every key; expback has no entry and is shown by RefreshExpBackEnter
    /// instead.
    /// </summary>
    Dictionary<MasterFunPage, DraviLix.GuideFunType> mDicGuideFun = new Dictionary<MasterFunPage, DraviLix.GuideFunType>();

    public Transform mTrFun;
    public Transform mTrHandBook;
    public Transform mTrActivity;
    public Transform mTrActivityPoint;
    public Transform mTrHangupPoint;

    public Transform mTrFunTypejiangli;
    public Transform mTrFunTypeguaji;

    public Transform mTrExpback;
    
    public Transform mTrOpenBtn;

    public UIGrid mFunGrid;

    private Vector3 jiangliParentPos;

    /// <summary>
    /// Open state used only while in combat; outside combat the flag is read from and written to
    /// FuncManager.LeftFuncUIOpen.
    /// </summary>
    private bool mOpen = true;
    private bool mbShow;

    public TweenPosition mTwPos;
    public Transform mTrShowPos;
    public Transform mTrGonePos;

    public TweenPosition mTwArrow;
    public Transform mTrArrowShowPos;
    public Transform mTrArrowGonePos;

    void Awake()
    {
        mDicGuideFun.Add(MasterFunPage.tujian, DraviLix.GuideFunType.handbook);
        mDicGuideFun.Add(MasterFunPage.huodong, DraviLix.GuideFunType.activity);
        mDicGuideFun.Add(MasterFunPage.guaji, DraviLix.GuideFunType.hangupchapter);

        #region 左上角常驻功能集合
        mLeftFuncGrid = new GuideFunGird(mTrFun, new Vector3(0, -90f, 0));
        mLeftFuncGrid.AddFuncTrans(mTrHandBook, DraviLix.GuideFunType.handbook);
        mLeftFuncGrid.AddFuncTrans(mTrActivity, DraviLix.GuideFunType.activity);
        mLeftFuncGrid.AddFuncTrans(mTrFunTypeguaji, DraviLix.GuideFunType.hangup);

        // FuncManager receives the grid only after all three buttons have been added.
        FuncManager.Instance.InitGridLeft(mLeftFuncGrid);
        #endregion
        RefreshExpBackEnter();
    }
    /// <summary>
    /// Direction of the last ChangeState call, read by TewwnFinish to decide whether the arrow
    /// returns after the slide.
    /// </summary>
    private bool finishbool = false;
    void OnEnable()
    {
    }

    public void FuncOpen()
    {
        // Counts visible pages so the toggle button shows only when at least one function is open.
        int funcount = 0;
        foreach (MasterFunPage key in mDicGuideFun.Keys)
        {
            Utils.SetActive(mTrFun.Find(key.ToString()), FuncManager.Instance.HasOpen(mDicGuideFun[key]));
            if (mTrFun.Find(key.ToString()).gameObject.activeSelf)
            {
                funcount++;
            }
        }

        if( funcount == 0 )
        {
            Utils.SetActive(mTrOpenBtn, false);
        }
        else
        {
            Utils.SetActive(mTrOpenBtn, true);
        }
        // Each call also sends a GameTargetQueryReq, so every function-open event causes a server
        // request.
        GameTargetQueryReq msg = new GameTargetQueryReq();
        NetworkManager.Instance.SendMsgToServer(msg);
    }

    public void OnOpen()
    {
        // Read before OnFunOpen because that method ends in SetOpen(true), which outside combat
        // overwrites the stored flag; the saved choice is then reapplied. In combat the panel
        // always starts closed.
        bool savedOpen = FuncManager.Instance.LeftFuncUIOpen;
        OnFunOpen();
        if (MainGame.Instance.isInCombat)
        {
            SetOpen(false);
        }
        else
        {
            if (savedOpen)
            {
                SetOpen(true);
            }
            else
            {
                SetOpen(false);
            }
        }
    }


    public void OnRegisterEvent()
    {
        GameTargetManager.Instance.actionTargetRefresh += OnRefreshTarget;
        ChatManager.Instance.actionExpansionChange += OnExpansionChange;
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnLongAttributeChange;

        // A second handler on the same long-attribute event: OnLongAttributeChange covers holiday
        // gift time, this one covers guild id and target award.
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeUpdate;

        ActivityManager.Instance.actionUpdateBackExpMasterFunUIPoint += RefreshExpBackEnter;
        HolidayGiftManager.Instance.actionRefreshBeforeHolidayFlag += SetPoint;
        ActivityManager.Instance.actionActivityLivenessUpdate += OnLivenessChange;

        // OpenMasterUI is attached only when the guide event already has a subscriber; with none
        // it stays unattached.
        if (GuideManager.Instance.actionOpenMasterFunUI != null)
        {
            GuideManager.Instance.actionOpenMasterFunUI += OpenMasterUI;
        }

        BuyGoldManager.Instance.actionUpdateRechargePoint += SetPoint;

        HangUpManager.Instance.actionChangeCopy += OnCopyChange;
    }

    public void OnUnRegister()
    {
        GameTargetManager.Instance.actionTargetRefresh -= OnRefreshTarget;
        ChatManager.Instance.actionExpansionChange -= OnExpansionChange;

        FuncManager.Instance.actionFunOpen -= OnFunOpen;

        MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnLongAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeUpdate;

        ActivityManager.Instance.actionUpdateBackExpMasterFunUIPoint -= RefreshExpBackEnter;
        HolidayGiftManager.Instance.actionRefreshBeforeHolidayFlag -= SetPoint;
        ActivityManager.Instance.actionActivityLivenessUpdate -= OnLivenessChange;

        if (GuideManager.Instance.actionOpenMasterFunUI != null)
        {
            GuideManager.Instance.actionOpenMasterFunUI -= OpenMasterUI;
        }

        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetPoint;
        
        HangUpManager.Instance.actionChangeCopy -= OnCopyChange;
    }
    void OnLongAttributeChange(DraviLix.TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.holiday_gift_time:
                SetPoint();
                break;
            default:
                break;
        }
    }
    void OnAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.sign:
            case DraviLix.TeamAttribute.signed:
                SetPoint();
                break;
            case DraviLix.TeamAttribute.level_gift_award:
                SetPoint();
                break;
            case DraviLix.TeamAttribute.level:
                SetPoint();
                break;
            default:
                break;
        }
    }
    void OnTeamLongAttributeUpdate(DraviLix.TeamAttribute _attr, long _old, long _now)
    {
        switch (_attr)
        {
            case DraviLix.TeamAttribute.guild_id:
            case DraviLix.TeamAttribute.target_award:
                SetPoint();
                break;

        }
    }
    /// <summary>
    /// The hang-up red dot is refreshed here and in SetOpen, apart from SetPoint.
    /// </summary>
    void OnCopyChange()
    {
        Utils.SetActive(mTrHangupPoint, HangUpManager.Instance.CanShowHangUpFlag());
    }

    void OnRefreshTarget()
    {
        SetPoint();
    }

    /// <summary>
    /// Getter and setter pick the store from the current combat flag, so a value written before
    /// combat starts or ends is not what is read afterwards; the setter writes only when the value
    /// differs.
    /// </summary>
    protected bool open
    {
        get
        {
            if (MainGame.Instance.isInCombat)
                return mOpen;
            return FuncManager.Instance.LeftFuncUIOpen;
        }
        set
        {
            if (open != value)
            {
                if (MainGame.Instance.isInCombat)
                    mOpen = value;
                else
                    FuncManager.Instance.LeftFuncUIOpen = value;
            }
        }
    }

    public void OpenMasterUI()
    {
        ShowOpen(true);
    }

    public void OnClickChange()
    {
        // Clicks are ignored while mbShow is true.
        if (mbShow)
            return;
        ShowOpen(!open);
    }

    /// <summary>
    /// No effect when already in the requested state. The tween plays only if the GameObject is
    /// active, but the flag and chat expansion change either way; opening the panel collapses chat
    /// and closing it expands chat.
    /// </summary>
    public void ShowOpen(bool _open)
    {
        if (open != _open)
        {
            open = _open;
            if (gameObject.activeSelf)
                ChangeState(open);

            ChatManager.Instance.SetExpansion(!_open);
            ChatManager.Instance.GetExpansion(!_open);
        }
        else
        { }
    }


    public void OnClickOpenBtn()
    {
    }

    /// <summary>
    /// Sets the flag without the tween or chat change, then lays out the grid and refreshes the red
    /// dots.
    /// </summary>
    public void SetOpen(bool _open)
    {
        open = _open;

        mFunGrid.Reposition();
        SetPoint();
        Utils.SetActive(mTrHangupPoint, HangUpManager.Instance.CanShowHangUpFlag());
    }

    /// <summary>
    /// Chat expanding closes the panel and chat collapsing opens it; if ShowOpen's chat call raises
    /// this event again, ShowOpen finds the state already set and stops.
    /// </summary>
    void OnExpansionChange(bool _bExpansion)
    {
        if (_bExpansion)
        {
            ShowOpen(false);
        }
        else
        {
            ShowOpen(true);
        }
    }

    /// <summary>
    /// Repeats FuncOpen's visibility pass, refreshes the exp-back entry and ends with
    /// SetOpen(true), so any function-open event expands the panel.
    /// </summary>
    void OnFunOpen()
    {
        FuncOpen();
        foreach (MasterFunPage key in mDicGuideFun.Keys)
        {
            Utils.SetActive(mTrFun.Find(key.ToString()), FuncManager.Instance.HasOpen(mDicGuideFun[key]));
        }
        RefreshExpBackEnter();
        mFunGrid.Reposition();
        SetOpen(true);
    }

    /// <summary>
    /// Only the activity red dot is set here; most attribute, target and gift handlers in this
    /// class end up in this method.
    /// </summary>
    void SetPoint()
    {
        Utils.SetActive(mTrActivityPoint, ActivityManager.Instance.CanShowMenuFlag());
        bool bCommerceAlert = (BagManager.Instance.GetBagSumCount(DraviLix.Place.CAIJI_BAG) > 0) || (BagManager.Instance.GetBagSumCount(DraviLix.Place.GUAJI_BAG) > 0);
    }

    void OnLivenessChange(DraviLix.TeamAttribute _attri, UserAttrAck msg)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.liveness_week_info:
            case DraviLix.TeamAttribute.liveness_award:
                SetPoint();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opening slides the panel from the gone to the show position over 0.2 s and moves the arrow
    /// to its gone position over 0.1 s at the same time; closing only slides the panel and leaves
    /// the arrow to TewwnFinish.
    /// </summary>
    void ChangeState(bool _open)
    {
        finishbool = _open;
        mTwPos.ResetStart();
        if (!_open)
        {
            mTwPos.from = mTrShowPos.localPosition;
            mTwPos.to = mTrGonePos.localPosition;
        }
        else
        {
            mTwArrow.ResetStart();
            mTwPos.from = mTrGonePos.localPosition;
            mTwPos.to = mTrShowPos.localPosition;

            mTwArrow.from = mTrArrowShowPos.localPosition;
            mTwArrow.to = mTrArrowGonePos.localPosition;
            mTwArrow.duration = 0.1f;
            mTwArrow.PlayForward();
        }
        mTwPos.duration = 0.2f;
        mTwPos.PlayForward();
    }


    /// <summary>
    /// After a close (finishbool false) the arrow moves back to its show position over 0.1 s; after
    /// an open nothing happens.
    /// </summary>
    public void TewwnFinish()
    {
        if(!finishbool)
        {
            mTwArrow.ResetStart();
            mTwArrow.from = mTrArrowGonePos.localPosition;
            mTwArrow.to = mTrArrowShowPos.localPosition;
            mTwArrow.duration = 0.1f;
            mTwArrow.PlayForward();
        }
    }

    void OnEndMove(object _go)
    {
        Transform tr = (Transform)_go;
        tr.localPosition = new Vector3(0, 10000, 0);
    }

    public void OnClickHangUp()
    {
        // In combat the hang-up window is refused and notice 707 is shown instead.
        if (MainGame.Instance != null && MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(707);
            return;
        }
        UIManager.Instance.OpenWindow<HangUpShowWindow>();
    }

    public void OnClickExpBack()
    {
        // Repeats the IsNoneFind check used for the entry's visibility and shows notice 618
        // instead of the window.
        if(ActivityManager.Instance.IsNoneFind())
        {
            GameNotice.ShowNotice(618);
            return;
        }
        UIManager.Instance.OpenWindow<ExpBackWindow>();
    }
    void RefreshExpBackEnter()
    {
        // The entry needs the expback function open and IsNoneFind false; it runs in Awake, on
        // function open and when ActivityManager signals an exp-back update.
        Utils.SetActive(mTrExpback,FuncManager.Instance.HasOpen(DraviLix.GuideFunType.expback) && !ActivityManager.Instance.IsNoneFind());
    }
    public void OnClickActivity()
    {
        UIManager.Instance.OpenWindowByParam<ActivityWindow>(ActivityPage.day);
    }
    public void OnClickHandBook()
    {
        UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book);
    }

}
