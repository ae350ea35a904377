/*
 * Runs a treasure-map lottery and shows a rank list beside it. OnSetWndParamList supplies the
 * target config id before OnOpenWindow, which builds a shuffled list of 16 award entries (the
 * target plus five random picks from each of three id bands). OnUpdate then moves a highlight
 * around them, fast for five seconds and then slowing, until it stops on the target, sends the
 * award request and closes. The 1-based index nowid is the state shared with each item UI through
 * its actionIsSelect delegate, and RefreshMap redraws the items every spinning frame. The rank
 * panel requests rank type 9 on open and fills when RankManager raises its update event, showing a
 * countdown and, if the list is empty, a rendered NPC preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreasureMapWindow : MyWindow
{
    /// <summary>
    /// Item UIs gathered when the scroll view finishes building; each one decides its selection by
    /// comparing its entry with info[nowid - 1].
    /// </summary>
    System.Collections.Generic.List<TreasureMapUI> mListTreasureMapUI = new System.Collections.Generic.List<TreasureMapUI>();
    public UnityEngine.Transform mTrData;
    public BetterScrollView mScroll;
    public UILabel mLabTitle;
    public UILabel mLabTalk;
    /// <summary>
    /// 1-based index into info of the highlighted entry; ResetTime sets it back to 1.
    /// </summary>
    private int nowid = 1;
    private int id;
    /// <summary>
    /// Step interval for the slow phase; it grows by 0.05 after each step and is capped at 1.5
    /// seconds.
    /// </summary>
    private float time = 0.2f;
    /// <summary>
    /// True while the highlight spins; OnClickClose does nothing while it is set.
    /// </summary>
    private bool flag;
    private float changidTime;
    /// <summary>
    /// Seconds since the spin began; below 5 the highlight steps every 0.2 seconds.
    /// </summary>
    private float circletime;
    /// <summary>
    /// 0-based position of the target id in the shuffled list; the spin stops when nowid equals num
    /// + 1.
    /// </summary>
    private int num;
    private System.Collections.Generic.List<BagObjectInfo> info = new System.Collections.Generic.List<BagObjectInfo>();
    /// <summary>
    /// Cleared by SendMsg so that OnUnRegister does not send the award request a second time.
    /// </summary>
    private bool hasSendMsg = true;

    protected override void OnInitWindow() {
        mbIndependent = true;
        this.mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> a) {
            this.mListTreasureMapUI.Clear();
            foreach (var t in a) {
                var d = t as TreasureMapUI;
                d.actionIsSelect = delegate (BagObjectInfo b) {
                    // Reference comparison, so info must already be filled and nowid must be
                    // between 1 and info.Count when items refresh.
                    return b == this.info[this.nowid - 1];
                };
                this.mListTreasureMapUI.Add(d);
            }
        };
        InitRank ();
    }


    protected override System.Collections.Generic.List<object> OnGetWndParamList()
    {

        return null;
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<object> _params)
    {
        ResetTime();
        // ResetTime runs first so that each new id starts a fresh spin; _params[0] must be a boxed
        // int.
        id = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        

    }


    protected override void OnOpenWindow()
    {
        mLablab.text = LanguageManager.Instance.GetLanguage (182);
        hasSendMsg = true;
        mLabTitle.text = LanguageManager.Instance.GetLanguage(2826);
        mLabTalk.text = LanguageManager.Instance.GetLanguage(9981);
        RefreshTreasureMap();
        RefreshRank ();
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
        RankManager.Instance.actionRankUpdate += OnRankUpdate;
    }

    protected override void OnUnRegister()
    {
        RankManager.Instance.actionRankUpdate -= OnRankUpdate;
        // Sends the request if the spin never reached SendMsg, for example when id was 0.
        if (hasSendMsg)
        {
            SendMsg();
        }

    }


    protected override void OnUpdate()
    {
        if (flag)
        {
            circletime += Time.deltaTime;
            if (circletime < 5f)
            {
                changidTime += Time.deltaTime;
                if (changidTime > 0.2f)
                {
                    // Wraps around: at the last entry nowid becomes 0 and the increment makes it
                    // 1.
                    if (nowid == info.Count)
                    {
                        nowid = 0;
                    }
                    nowid++;
                    changidTime = 0f;
                }
            }
            else
            {
                changidTime += Time.deltaTime;
                // Slow phase trace: the first step waits more than 0.2 seconds and raises time to
                // 0.25, the next waits more than 0.25, and so on until the 1.5 cap.
                if (changidTime > time)
                {
                    time = time + 0.05f;
                    if (time > 1.5f)
                        time = 1.5f;
                    // The check comes before advancing, so the highlight rests on info[num], the
                    // target's entry.
                    if (nowid == num + 1)
                    {
                        flag = false;
                        SendMsg();
                    }
                    else
                    {
                        if (nowid == info.Count)
                        {
                            nowid = 0;
                        }
                        nowid++;
                    }
                    changidTime = 0f;
                }
            }
            RefreshMap();
        }
        // The rank countdown ticks whether or not the highlight is spinning.
        TreasureReaminTimeUpdate();
    }

    private void ResetTime()
    {
        changidTime = 0f;
        nowid = 1;
        time = 0.2f;
        circletime = 0f;
        num = 0;
    }

    private void RefreshTreasureMap()
    {
        // An id of 0 builds nothing and leaves flag false, so no spin starts.
        if (id == 0)
        {
            return;
        }

        List<int> randomIds = new List<int>();
        randomIds.Clear();
        List<TreasureMapData> allCon = LoaderManager.Instance.GetAllConfigData<TreasureMapData>();
        foreach (var item in allCon)
        {
            randomIds.Add(item.id);
        }

        // Ids are split into three bands: below 1000, 1000 to 1999 and 2000 to 2999; ids above
        // 2999 are never picked.
        List<int> c1 = randomIds.FindAll(a => a < 1000);
        List<int> c2 = randomIds.FindAll(a => a >= 1000 && a <= 1999);
        List<int> c3 = randomIds.FindAll(a => a > 1999 && a <= 2999);
        if (c1.Count == 0 || c2.Count == 0 || c3.Count == 0)
        {
            Debug.LogError("Config error!!  :  no id");
            return;
        }


        // 1 + 3 × 5 = 16 entries; picks may repeat one another or the target id.
        List<int> result = new List<int>();
        result.Clear();
        result.Add(id);
        for (int i = 0; i < 5; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so any index of the band's
            // config ids can be picked.
            int ruid = c1[UnityEngine.Random.Range(0, c1.Count)];
            result.Add(ruid);
        }
        for (int i = 0; i < 5; i++)
        {
            int ruid = c2[UnityEngine.Random.Range(0, c2.Count)];
            result.Add(ruid);
        }
        for (int i = 0; i < 5; i++)
        {
            int ruid = c3[UnityEngine.Random.Range(0, c3.Count)];
            result.Add(ruid);
        }
        // Each position is swapped with a random position anywhere in the list.
        for (int i = 0; i < result.Count; i++)
        {
            int rIndex = UnityEngine.Random.Range(0, result.Count);
            var temp = result[rIndex];
            result[rIndex] = result[i];
            result[i] = temp;
        }
        // Takes the first position holding id, so if a random pick equals id the spin stops on
        // whichever comes first.
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i] == id)
            {
                num = i;
                break;
            }
        }
        info.Clear();
        for (int i = 0; i < result.Count; i++)
        {
            TreasureMapData data = LoaderManager.Instance.GetConfigData<TreasureMapData>(result[i]);
            if (data == null)
            {
                Debug.LogError("can not find 'TreasureMapData' ID = " + result[i]);
                return;
            }
            AwardInfo aInfo = AwardInfo.NewAwardInfo(data.awardID);

            // Uses the first item award, else the first partner turned into an item, else a null
            // item, so each entry of info keeps the index of its id in result.
            if (aInfo.awardItemList.Count > 0)
            {
                info.Add(aInfo.awardItemList[0]);
            }
            else if (aInfo.awardParterList.Count > 0)
            {
                info.Add(ItemInfo.NewItemInfo(aInfo.awardParterList[0].itemId, 0L));
            }
            else
            {
                info.Add(ItemInfo.NewNullItem());
            }
        }
        mScroll.ClearData();
        mScroll.AddItemList<BagObjectInfo>(info);
        mScroll.ResetPosition();

        // Starts the spin that OnUpdate drives.
        flag = true;


    }

    private void RefreshMap()
    {
        foreach (var one in mListTreasureMapUI)
        {
            one.RefreshUI();
        }
    }

    private void SendMsg()
    {
        // Cleared before anything else so that the early return below still counts as sent.
        hasSendMsg = false;
        TreasureMapAwardReq msg = new TreasureMapAwardReq();
        NetworkManager.Instance.SendMsgToServer<TreasureMapAwardReq>(msg);

        TreasureMapData data = LoaderManager.Instance.GetConfigData<TreasureMapData>(id);
        if (data == null)
        {
            Debug.LogError("can not find 'TreasureMapData' ID = " + id);
            return;
        }
        AwardInfo aInfo = AwardInfo.NewAwardInfo(data.awardID);
        // Notice 621 appears when the target's award holds nothing.
        if (aInfo.isEmpty)
        {
            GameNotice.ShowNotice(621);
        }
        // flag is already false when OnUpdate calls this, so the close goes through.
        OnClickClose();
    }


    public void OnClickClose()
    {
        if (!flag)
        {
            UIManager.Instance.CloseWindow<TreasureMapWindow>(false);
        }
    }

    //排行榜
    public BetterScrollView mScrollRank;
    List<TreasureMapRankUI> mListRankUI = new List<TreasureMapRankUI>();
    public UILabel mLabResetTime;
    private RankWindowType mRankWindowType;
    private void InitRank()
    {
        // Rank item UIs are collected once the rank scroll view has built them.
        mScrollRank.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> a) {
            mListRankUI.Clear();
            foreach (var t in a)
            {
                var d = t as TreasureMapRankUI;
                mListRankUI.Add(d);
            }
        };
    }

    private float remaintime;
    private void RefreshTreasureReaminTime()
    {
        mLabResetTime.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
    }

    private void TreasureReaminTimeUpdate()
    {
        // The countdown only runs when the last rank update's type was world_kingGift.
        if(mRankWindowType != RankWindowType.world_kingGift)
        {
            return;
        }
        if (RankManager.Instance.treasuremapTime > 0)
        {
            // remaintime, seeded by OnRankUpdate, drops by GameTime.fixDeltaTime each frame and is
            // shown in whole seconds.
            remaintime -= GameTime.fixDeltaTime;
            mLabResetTime.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
        }
        else
        {
            mLabResetTime.text = GameUtils.FormatSecondToTimeStr(0);
        }
    }
    private void RefreshRank()
    {
        RankReq req = new RankReq();
        // The reply arrives through RankManager's actionRankUpdate, handled by OnRankUpdate.
        req.type = 9;
        NetworkManager.Instance.SendMsgToServer<RankReq>(req);
    }

    void OnRankUpdate(int _type, int _subtype, int _myrank, List<RankInfo> _list)
    {
        // Every rank update reloads the countdown from RankManager.
        remaintime = RankManager.Instance.treasuremapTime;
        if (_list.Count > 0 )
        {
            Utils.SetActive(mTrEmpty, false);
            mLablab.text = LanguageManager.Instance.GetLanguage(182);
        }
        else
        {
            // The NPC preview is only built when the rank list is empty.
            RefreshModel();
            mLablab.text = LanguageManager.Instance.GetLanguage(182);
            Utils.SetActive(mTrEmpty, true);
        }
        RefreshTreasureReaminTime();
        // Stored after the label refresh; from the next frame on, it decides whether
        // TreasureReaminTimeUpdate ticks.
        mRankWindowType = (RankWindowType)_type;
        mScrollRank.ClearData();
        mScrollRank.AddItemList<RankInfo>(_list);
        mScrollRank.ResetPosition();
    }

    public void OnClickRankDes()
    {
        string des;
        des = des = LanguageManager.Instance.GetLanguage(732);
        if (string.IsNullOrEmpty(des))
        {
            return;
        }
        List<object> parmList = new List<object>();
        parmList.Add(Vector3.zero);
        parmList.Add(des);
        // Opens a text tip at Vector3.zero holding language text 732; an empty text opens nothing.
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(parmList, false);
    }

    public Transform mTrEmpty;

    private RenderCamera mRenderCamera;
    public UITexture mTexPreviews;
    public UILabel mLablab;
    void RefreshModel()
    {
        // The texture is built once and reused until OnCloseWindow clears it and releases the
        // camera.
        if (mTexPreviews.mainTexture != null)
            return;
        if (mRenderCamera == null)
        {
            // The render camera is created lazily and owned by this window until OnCloseWindow
            // releases it.
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo winInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0L);
        // Renders the configured show model into a 768 × 768 texture on the preview layer.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, winInfo, RenderTextureType.npc);
    }
}
