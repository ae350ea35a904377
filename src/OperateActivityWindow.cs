/*
 * Level gift activity window: a title, an NPC model preview with a talk line, and a scroll list of
 * the level gifts not yet claimed. OnInitWindow hooks the scroll's init callback so the item UIs
 * are collected. OnOpenWindow plays music, refreshes the page and builds the model. A change to
 * the level_gift_award team attribute either refreshes the page or closes the window, depending on
 * whether the activity flag is still set. A successful connection to the PK server also closes the
 * window.
 */
using DraviLix;
using System.Collections.Generic;

public class OperateActivityWindow : MyWindow
{
    public UnityEngine.Transform mTrPage;
    public UILabel mLabTitle;
    public UnityEngine.Transform mTrUnLockInfoBtn;

    public UILabel mLabModleTalk;
    public UnityEngine.Transform mTrModle;
    private RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    public BetterScrollView mScorllLevelGift;
    /// <summary>
    /// Filled only by the scroll's init callback, which clears the list first, so it holds only the
    /// items from the latest init.
    /// </summary>
    private List<LevelGiftItemUI> mListLevelGiftItemUI = new List<LevelGiftItemUI>(); 

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        OnInitLevelGift();
    }

    protected override List<System.Object> OnGetWndParamList()
    {
        return new List<object>();
    }

    protected override void OnSetWndParamList(List<System.Object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window in normal mode, passing on this window's
        // mbIndependent flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<System.Object>() { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        OnRefreshCurPage();
        RefreshModel();
    }

    protected override void OnCloseWindow()
    {
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;

        }
    }

    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    private void OnConnectPkServerResult(NetworkType _result)
    {
        if (_result == NetworkType.ConnectSucceed)
        {
            OnClickClose();
        }
    }

    protected override void OnUpdate()
    {
    }

    #region 每个页面刷新
    private void OnRefreshCurPage()
    {
        //页面表头
        string[] titles = LanguageManager.Instance.GetLanguageBuf(9086);
        // Only the first string is used; a null or empty result leaves the title as it was.
        if (titles != null && titles.Length > 0)
        {
            mLabTitle.text = titles[0];
        }

        //NPC模型
        mLabModleTalk.text = LanguageManager.Instance.GetLanguage(3384);

        // The unlock-info button is hidden on every refresh.
        Utils.SetActive(mTrUnLockInfoBtn, false);
        
        OnRefreshLevelGift();
    }
    #endregion

    private void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        switch (_attr)
        {
            case TeamAttribute.level_gift_award:
                // While the activity flag is still set, the page is rebuilt so the claimed gift
                // drops out of the list; otherwise the window closes.
                if (OperationActivityManager.HasFlag(OperateActivity.levelgift))
                {
                    OnRefreshCurPage();
                }
                else
                {
                    OnClickClose();
                }
                break;
            default:
                break;
        }
    }

    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<OperateActivityWindow>(false);
    }

    #region 模型
    private void RefreshModel()
    {
        // The model is built once per open; OnCloseWindow nulls the texture so the next open
        // rebuilds it.
        if (mTexPreviews.mainTexture != null)
            return;

        if (mRenderCamera == null)
            mRenderCamera = RenderCameraManager.CreateRenderCamera();

        // The NPC shown is the model id configured in GameParamData, rendered at 768 by 768.
        NpcInfo info = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, info,RenderTextureType.npc, string.Empty, UnityEngine.WrapMode.Loop);
    }
    #endregion

    #region 等级礼包
    private void OnInitLevelGift()
    {
        mScorllLevelGift.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListLevelGiftItemUI.Clear();
            foreach (var value in _list)
            {
                // Null entries from the scroll are skipped before the cast.
                if (value != null)
                {
                    LevelGiftItemUI item = (LevelGiftItemUI)value;
                    mListLevelGiftItemUI.Add(item);
                }
            }
        };
    }

    private void OnRefreshLevelGift()
    {
        Utils.SetActive(mTrModle, true);
        List<LevelGiftData> levelGiftDatas = LoaderManager.Instance.GetAllConfigData<LevelGiftData>();
        // level_gift_award is a bitmask in which a set bit at a gift's id marks that gift as
        // claimed. For example, a mask of 6 (binary 110) removes ids 1 and 2 and keeps ids 0 and
        // 3.
        int MyLevelGift = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.level_gift_award);
        levelGiftDatas.RemoveAll(a =>
        {
            return (MyLevelGift & (1 << a.id)) != 0;
        });
        // The old entries are cleared before the filtered list is added, and ResetPosition runs
        // after the new items are in place.
        mScorllLevelGift.ClearData();
        mScorllLevelGift.AddItemList(levelGiftDatas);
        mScorllLevelGift.ResetPosition();
    }
    #endregion
}
