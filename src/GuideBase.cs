using UnityEngine;

/// <summary>
/// One tutorial step, made from its GuideData row. The step points at a control (uiPath inside
/// the window named wndName); it can show while that window is open and the control is shown,
/// showing opens the GuideWindow over it, and a click on the control (or on anything inside it)
/// completes the step. A step with no control is a notice only: the GuideWindow's full-screen
/// collider then catches the next click anywhere, which completes it. Finishing reports the step
/// to the server (cGuide), which keeps each big step's last finished id as the saved progress.
/// The subclasses differ in how the control is found and when the step counts as done.
/// </summary>
public class GuideBase
{
    protected GuideData mData;
    protected bool mHasClick;

    public GuideBase(GuideData _data)
    {
        mData = _data;
    }

    public GuideData data { get { return mData; } }

    public int condigID { get { return mData.id; } }

    /// <summary>
    /// The skip flag is 1 (skip allowed) or -1.
    /// </summary>
    public bool isSkip { get { return mData.skip == 1; } }

    public int skipType { get { return mData.skipType; } }

    /// <summary>
    /// For skip types 1 and 2 the num column holds the config id or page number to compare.
    /// </summary>
    public int skipNum
    {
        get
        {
            int num;
            return int.TryParse(mData.num, out num) ? num : 0;
        }
    }

    /// <summary>
    /// For skip type 3 the num column names the window whose being open skips the step.
    /// </summary>
    public string skipWnd { get { return mData.num; } }

    public int arrowDirection { get { return mData.arrowDirection; } }

    /// <summary>
    /// Where the notice box goes; zero means beside the target.
    /// </summary>
    public Vector3 noticPos { get { return new Vector3(mData.noticeX, mData.noticeY, 0); } }

    public Vector3 arrowOffset { get { return mData.arrowOffset; } }

    public int effectID { get { return mData.effectID; } }

    public bool isBlackScreen { get { return mData.blackScreen == 1; } }

    public GuildNoticeType noticeType { get { return (GuildNoticeType)mData.noticeType; } }

    public string noticeString
    {
        get { return mData.noticeLanID > 0 ? LanguageManager.Instance.GetLanguage(mData.noticeLanID) : string.Empty; }
    }

    public int backStepHasWindow { get { return mData.backStepHasWindow; } }

    public int backStepNoWindow { get { return mData.backStepNoWindow; } }

    public int needBreak { get { return mData.needBreak; } }

    /// <summary>
    /// A notice-only step blocks the screen so that any click lands on the guide.
    /// </summary>
    public virtual bool showBoxCollider
    {
        get { return string.IsNullOrEmpty(mData.uiPath); }
    }

    /// <summary>
    /// True when the control sits in a scrolling list, so the guide is dropped if it moves.
    /// </summary>
    public virtual bool isScrollTarget
    {
        get { return false; }
    }

    public MyWindow GetGuideWindow()
    {
        if (string.IsNullOrEmpty(mData.wndName) || UIManager.Instance == null)
        {
            return null;
        }
        return UIManager.Instance.FindWindow(mData.wndName);
    }

    public virtual Transform GetGuideTransform()
    {
        return FindUIPath();
    }

    public virtual bool CanShow()
    {
        MyWindow window = GetGuideWindow();
        if (window == null || !window.hasOpen)
        {
            return false;
        }
        if (string.IsNullOrEmpty(mData.uiPath))
        {
            return true;
        }
        Transform target = GetGuideTransform();
        return target != null && target.gameObject.activeInHierarchy;
    }

    public virtual void Show()
    {
        mHasClick = false;
        UIManager.Instance.OpenWindow<GuideWindow>(false);
    }

    public virtual bool CanFinsh()
    {
        return mHasClick;
    }

    /// <summary>
    /// Returns true when the click completes the step.
    /// </summary>
    public virtual bool OnClickGameObject(GameObject _go)
    {
        if (string.IsNullOrEmpty(mData.uiPath))
        {
            mHasClick = true;
            return true;
        }
        Transform target = GetGuideTransform();
        if (target != null && _go != null && (_go.transform == target || _go.transform.IsChildOf(target)))
        {
            mHasClick = true;
            return true;
        }
        return false;
    }

    public virtual void Finish()
    {
        CloseGuideWindow();

        GuideReq req = new GuideReq();
        req.configid = condigID;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    /// <summary>
    /// Drops the step without completing it (the guide rolls back).
    /// </summary>
    public virtual void Close()
    {
        mHasClick = false;
        CloseGuideWindow();
    }

    protected Transform FindUIPath()
    {
        MyWindow window = GetGuideWindow();
        if (window == null || string.IsNullOrEmpty(mData.uiPath))
        {
            return null;
        }
        return window.transform.Find(mData.uiPath);
    }

    protected int paramValue
    {
        get
        {
            int value;
            return int.TryParse(mData.param, out value) ? value : 0;
        }
    }

    protected void CloseGuideWindow()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseWindow<GuideWindow>(false);
        }
    }
}
