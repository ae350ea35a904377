/*
 * A full-screen window that, on init, loads one master UI component under mTrRight, chosen by the
 * current level's map type, and then forwards open, register and unregister calls to it. Opening
 * sets recovery flags on the guide manager and, for the normal map, on the task UI. It also shows
 * the bidi countdown label and slides the panel from mTrFormPos to mTrToPos. Each frame the
 * countdown text is redrawn while the label is active, and team attribute changes show or hide it.
 * OnClickClose, also hooked to new guides, clears the recovery flags before closing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DraviLix;

public class RecoveryUIWindow : MyWindow
{
    /// <summary>
    /// Holds each master UI that RegisterMasterUI loaded, in load order; OnOpenWindow,
    /// OnRegisterEvent and OnUnRegister call into every entry.
    /// </summary>
    List<IMasterUI> mListIMasterUI = new List<IMasterUI>();
    /// <summary>
    /// Set only in the normal map case, so it stays null for the other map types.
    /// </summary>
    MasterTaskUI mMasterTaskUI;
    public UILabel mLabBidi;
    public TweenPosition mTween;
    public Transform mTrFormPos;
    public Transform mTrToPos;
    public Transform mTrRight;
    private Vector3 mTempPositon = new Vector3();

    private float mTimeRefresh;
    protected override void OnInitWindow()
    {
        mbFullScreen = true;
        RefreshMinTime();
        var serviceInfo = MainGame.Instance.GetCurLevelInfo();
        switch (serviceInfo.serviceMap)
        {
            case ServiceMapType.normal:
            // Only this branch keeps the returned reference, because the recovery flag is set on
            // the task UI alone.
            mMasterTaskUI = RegisterMasterUI<MasterTaskUI>(mTrRight, "task");
                break;
            case ServiceMapType.livedekaron:
                RegisterMasterUI<LiveDekaronUI>(mTrRight, "task");
                break;
            default:
                RegisterMasterUI<MasterPvpActivityUI>(mTrRight, "task");
                break;
        }
        
    }
    /// <summary>
    /// Loads the prefab component named after T under _tr as node _name; a found component joins
    /// mListIMasterUI, while a missing one is logged and returned as null without being listed.
    /// </summary>
    private T RegisterMasterUI<T>(Transform _tr,string _name) where T : MonoBehaviour, IMasterUI
    {
        T ui = GameUtils.GetUIPrefabComponent<T>(typeof(T).Name, _tr, _name);
        if (ui != null)
        {
            mListIMasterUI.Add(ui);
        }else
        {
            Debuger.LogError(string.Format("can not find {0}", typeof(T).Name));
        }
        
        return ui;
    }
    protected override List<object> OnGetWndParamList()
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
        // mMasterTaskUI is assigned only for the normal map type, so it is checked for null
        // before use.
        if (mMasterTaskUI != null)
            mMasterTaskUI.isRecovey = true;
        // Stays true until OnClickClose resets it.
        GuideManager.Instance.isRecovery = true;
        FuncManager.Instance.TaskRecoveyOpenUI = false;
        RefreshBidiTime();
        foreach (var item in mListIMasterUI)
        {
            item.OnOpen();
        }
        // Resetting before assigning from and to makes the tween start from the beginning on every
        // open, not continue from the last run.
        mTween.ResetToBeginning();
        mTween.from = mTrFormPos.localPosition;
        mTween.to = mTrToPos.localPosition;
        mTween.PlayForward();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        TaskManager.Instance.actionCauseTaskUpdate += OnCauseTaskUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;

        foreach (var item in mListIMasterUI)
        {
            item.OnRegisterEvent();
        }
        // A newly added guide closes this window through OnClickClose, so the recovery flags are
        // cleared on that path too.
        GuideManager.Instance.actionAddNewGuide += OnClickClose;
    }

    /// <summary>
    /// Each removal mirrors a subscription in OnRegisterEvent, so the handlers stop firing once the
    /// window unregisters.
    /// </summary>
    protected override void OnUnRegister()
    {
        TaskManager.Instance.actionCauseTaskUpdate -= OnCauseTaskUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;

        foreach (var item in mListIMasterUI)
        {
            item.OnUnRegister();
        }
        GuideManager.Instance.actionAddNewGuide -= OnClickClose;
    }

    protected override void OnUpdate()
    {
        // Runs every frame so the countdown label follows bidiLeftTime.
        updateBidiTime();
    }

    private void OnRefreshUI()
    {
    }

    private void OnRefreshVp()
    {
    }

    private void OnRefreshBattery()
    {
    }

    private void OnRefreshWifi()
    {
    }

    private void RefreshPositon()
    {

    }

    private void RefreshMinTime()
    {

    }

    public void OnClickWorldMap()
    {
        // When IsServerPk returns true for these arguments, the world map is not opened.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        // Any positive tower number blocks the world map with a notice.
        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            GameNotice.ShowNotice(483);
            return;
        }
        UIManager.Instance.OpenWindow<WorldMapWindow>(false);
    }

    public void OnClickBigMap()
    {
        GameUtils.OpenCurrentCityMap();
    }

    public void OnClickBidiClose()
    {
        // The callback runs only from the notice; it sends the close request and then shows a
        // follow-up notice.
        GameNotice.ShowNotice(301, (paramData) => {
            MsgManager.Instance.SendCloseBidiReq();
            GameNotice.ShowNotice(303);
        });
    }
    /// <summary>
    /// The int and long overloads handle bidi_item_time identically.
    /// </summary>
    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case TeamAttribute.bidi_item_time:
                RefreshBidiTime();
                OnOpDetectorWnd(MyTeamInfo.Instance.bidiLeftTime > 0);
                break;
            default:
                break;
        }
    }
    void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            case TeamAttribute.bidi_item_time:
                RefreshBidiTime();
                OnOpDetectorWnd(MyTeamInfo.Instance.bidiLeftTime > 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Text is written right away when the label is shown, so it does not wait for the next
    /// OnUpdate.
    /// </summary>
    void RefreshBidiTime()
    {
        if (MyTeamInfo.Instance.bidiLeftTime > 0)
        {
            Utils.SetActive(mLabBidi, true);
            updateBidiTime();
        }
        else
        {
            Utils.SetActive(mLabBidi, false);
        }
    }
    void updateBidiTime()
    {
        // An inactive label is skipped; once time reaches zero it is hidden and stays hidden until
        // RefreshBidiTime shows it again.
        if (mLabBidi.gameObject.activeSelf)
        {
            int time = MyTeamInfo.Instance.bidiLeftTime;
            if (time <= 0)
            {
                Utils.SetActive(mLabBidi, false);
            }
            else
            {
                // Formats seconds as minutes and seconds, for example 125 gives "02:05"; minutes
                // are not capped, so 3725 gives "62:05".
                mLabBidi.text = string.Format("{0}:{1}", (time / 60).ToString("00"), (time % 60).ToString("00"));
            }
        }
    }

    void OnOpDetectorWnd(bool _flag)
    {
        
    }

    void OnCauseTaskUpdate(TaskInfo _taskinfo,TaskUpdateCauseEvent _event)
    {
        // Only the finish cause opens the effect window; other causes are ignored.
        if(_event == TaskUpdateCauseEvent.finish)
        {
            UIManager.Instance.OpenWindowByParam<EffectWindow>(1009, false);
        }
    }

    public void OnClickClose()
    {
        // Null for non-normal maps, as in OnOpenWindow.
        if (mMasterTaskUI != null)
            mMasterTaskUI.isRecovey = false;
        GuideManager.Instance.isRecovery = false;
        UIManager.Instance.CloseWindow<RecoveryUIWindow>(true);
    }
}
