/*
 * Window that shows the detector item, a countdown of its remaining time, and a go button that
 * starts a path search from the detector. The label on the go button follows the finder state: it
 * is set when the window opens and changes on the finder start and cancel events. OnUpdate redraws
 * the countdown each frame, and when the time reaches zero it cancels the finder, closes the
 * window and clears the arena flag. The close button does the same after a confirmation notice,
 * but it sends a cancel request instead of cancelling the finder locally.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectorItemTimeWindow : MyWindow
{

    public UILabel mLabName;

    public UILabel mLabCD;

    public UILabel mLabOpName;

    FinalItemUI mFinalItemUI;

    protected override void OnInitWindow()
    {
        mbLockDepth = true;
        mbIndependent = true;

        // Marks the detector window as open; cleared again when closed through the confirm
        // dialog or when the detector timer runs out.
        ArenaManager.Instance.hasOpDetecWnd(true);

        mFinalItemUI = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", transform, "item");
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
        // A display-only item built from the configured item id, used for the icon and name.
        ItemInfo item = ItemInfo.NewItemInfo(GameParamData.Instance.grapItemID, 0);

        mFinalItemUI.SetItem(item, 0, false, false, false, false, false, false);

        mLabName.text = item.name;

        FinderInfo info = LevelManager.Instance.nowFinderInfo;
        // The label shows whether a detector-started search is already running, so reopening
        // during a search keeps it accurate.
        if (info != null && info.finderFrom == FinderInfo.FinderFrom.detertor)
        {
            mLabOpName.text = LanguageManager.Instance.GetLanguage(6526);
        }
        else
        {
            mLabOpName.text = LanguageManager.Instance.GetLanguage(6525);
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        LevelManager.Instance.actionStartFinder += OnStartFinder;
        LevelManager.Instance.actionCancelFinder += OnCancelFinder;
    }

    protected override void OnUnRegister()
    {
        LevelManager.Instance.actionStartFinder -= OnStartFinder;
        LevelManager.Instance.actionCancelFinder -= OnCancelFinder;
    }


    /// <summary>
    /// The parameter is not read; the remaining time is queried again before the window closes.
    /// </summary>
    void OnDetectorItemTimeUpdate(long _t)
    {
        if(HandBookManager.Instance.GetLeftDetectorItemTime() <= 0)
        {
            LevelManager.Instance.CancelFinder();
            UIManager.Instance.CloseWindow<DetectorItemTimeWindow>();

            ArenaManager.Instance.hasOpDetecWnd(false);
        }
    }


    void OnStartFinder(FinderInfo _info)
    {
        // Finder events from other sources leave the label unchanged.
        if (_info.finderFrom == FinderInfo.FinderFrom.detertor)
        {
            mLabOpName.text = LanguageManager.Instance.GetLanguage(6526);
        }
    }

    void OnCancelFinder(FinderInfo _info)
    {
        if (_info.finderFrom == FinderInfo.FinderFrom.detertor)
        {
            mLabOpName.text = LanguageManager.Instance.GetLanguage(6525);
        }
    }

    protected override void OnUpdate()
    {
        int leftTime = HandBookManager.Instance.GetLeftDetectorItemTime();
        mLabCD.text = string.Format("{0}:{1}", GameUtils.ToDoubleZeroString(leftTime / 60), GameUtils.ToDoubleZeroString(leftTime % 60));

        if (leftTime <= 0)
        {
            OnDetectorItemTimeUpdate(leftTime);
        }
    }

    public void OnClickClose()
    {
        // The cancel request, the close and the flag reset all happen only in the confirmation
        // callback.
        GameNotice.ShowNotice(433, (object a) => 
        {
            MsgManager.Instance.SendCancelDetectorReq();
            UIManager.Instance.CloseWindow<DetectorItemTimeWindow>();

            ArenaManager.Instance.hasOpDetecWnd(false);
        });
    }

    public void OnClickGo()
    {
        // When EndRandomWalk returns true, the click cancels the finder and does not start a new
        // search.
        if (MasterBehaviour.Instance.EndRandomWalk())
        {
            LevelManager.Instance.CancelFinder();
            return;
        }

        // Starting the search raises actionStartFinder, which switches the label through
        // OnStartFinder.
        LevelManager.Instance.GoFinder(MainGame.Instance.GetCurLevelInfo(), FinderInfo.FinderFrom.detertor);
    }
}
