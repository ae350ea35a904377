/*
 * Spins a highlight around a randomly built list of 20 reward items, stops on the item given by
 * the window parameter and requests the award. The list holds the given id plus 19 random ids
 * taken from level-matching configs in three id bands, with band quotas set by the given id's
 * band; it is then shuffled and num records where the given id landed. OnUpdate moves the 1-based
 * nowid every 0.2 s for 5 s, then with a delay growing by 0.05 s up to 1.5 s, until nowid reaches
 * num + 1. It then sends TreasureKingAwardReq and closes. If the window closes before that,
 * OnUnRegister still sends the request once. An NPC model preview is rendered into a texture
 * alongside.
 */
using Utage;
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class TreasureKingWindow : MyWindow
{
    public Transform mTrData;
    public BetterScrollView mScroll;
    List<TreasureMapUI> mListTreasureMapUI = new List<TreasureMapUI>();

    #region model
    public Transform mTrModel;

    /// <summary>
    /// 渲染相机
    /// </summary>
    RenderCamera mRenderCamera;

    public UITexture mTexPreviews;

    #endregion
    /// <summary>
    /// A 1-based position in info; 1 highlights info[0].
    /// </summary>
    int nowid = 1;
    /// <summary>
    /// Current step delay for the slowing phase, raised after each step.
    /// </summary>
    float time = 0.2f;
    List<BagObjectInfo> info = new List<BagObjectInfo>();
    /// <summary>
    /// True while the highlight is spinning; OnClickClose ignores clicks while it is set.
    /// </summary>
    bool flag;


    protected override void OnInitWindow()
    {
        this.mbIndependent = true; 
        // Each time the scroll builds its rows, they are recollected and given a predicate that
        // highlights the row whose data is info[nowid - 1].
        mScroll.OnScrollInitFinish = (a) =>
        {
            mListTreasureMapUI.Clear();
            foreach (var item in a)
            {
                TreasureMapUI b = item as TreasureMapUI;
                b.actionIsSelect = (c) =>
                {
                    return c == info[nowid - 1];
                };
                mListTreasureMapUI.Add(b);
            }
        };
    }
    public UILabel mLabTitle;
    public UILabel mLabTalk;
    int id;
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        ResetTime();
        // Expects the awarded config id as the first parameter.
        id = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }
    /// <summary>
    /// Stays true until SendMsg runs, so the award request is sent exactly once, whether the spin
    /// finishes or the window closes early.
    /// </summary>
    bool hasSendMsg = true;
    protected override void OnOpenWindow()
    {
        hasSendMsg = true;
        mLabTitle.text = LanguageManager.Instance.GetLanguage(2827);
        mLabTalk.text = LanguageManager.Instance.GetLanguage(9980);
        RefreshTreasureMap();
        RefreshModel();
    }
    protected override void OnCloseWindow()
    {
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            // Clears the texture and releases the camera, so RefreshModel builds both again on the
            // next open.
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }
    protected override void OnRegisterEvent()
    {
    }
    protected override void OnUnRegister()
    {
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
            // For the first 5 seconds the highlight steps every 0.2 s, wrapping from info.Count
            // back to 1.
            if (circletime < 5)
            {
                changidTime += Time.deltaTime;
                if (changidTime > 0.2f)
                {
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
                // After 5 seconds each step waits longer: 0.2 s, then 0.25, 0.3 and so on, capped
                // at 1.5 s.
                if (changidTime > time)
                {
                    time += 0.05f;
                    if (time > 1.5f)
                        time = 1.5f;
                    // Stops when the highlight sits on info[num], the shuffled position of the
                    // awarded id.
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
            // Every frame of the spin, each row re-evaluates its highlight.
            RefreshMap();
        }
    }
    float changidTime = 0;
    float circletime = 0;
    private void ResetTime()
    {
        changidTime = 0;
        nowid = 1;
        time = 0.2f;
        circletime = 0;
        // Zeroes num so that no stale stop position remains before RefreshTreasureMap sets it.
        num = 0;
    }
    int num = 0;
    private void RefreshTreasureMap()
    {
        // Id 0 builds no list, and the spin is not started.
        if (id == 0)
            return;
        List<int> list = new List<int>();
        list.Clear();
        List<TreasureKingData> mlist = LoaderManager.Instance.GetAllConfigData<TreasureKingData>();
        foreach (var item in mlist)
        {
            if (MyTeamInfo.Instance.level >= item.minLevel && MyTeamInfo.Instance.level <= item.maxLevel)
            {
                list.Add(item.id);
            }
        }
        // Ids above 2999 fall in none of the three bands and are never picked.
        List<int> mList1 = list.FindAll(a => a < 1000);
        List<int> mList2 = list.FindAll(a => a >= 1000 && a <= 1999);
        List<int> mList3 = list.FindAll(a => a > 1999 && a <= 2999);
        // Every band needs at least one id, because each band is indexed by a random pick.
        if (mList1.Count == 0 || mList2.Count == 0 || mList3.Count == 0)
        {
            Debug.LogError("Config error!!  :  no id");
            return;
        }
        List<int> mlistid = new List<int>();
        mlistid.Clear();
        mlistid.Add(id);
        // The band quotas always total 19 random picks, so the list holds 20 entries: 3+4+12,
        // 4+3+12 or 4+4+11 beside the given id.
        if (id < 1000)
        {
            for (int i = 0; i < 3; i++)
            {
                int num = UnityEngine.Random.Range(0, mList1.Count);
                mlistid.Add(mList1[num]);
            }
            for (int i = 0; i < 4; i++)
            {
                int num = UnityEngine.Random.Range(0, mList2.Count);
                mlistid.Add(mList2[num]);
            }
            for (int i = 0; i < 12; i++)
            {
                int num = UnityEngine.Random.Range(0, mList3.Count);
                mlistid.Add(mList3[num]);
            }
        }
        else if (id >= 1000 && id < 2000)
        {
            for (int i = 0; i < 4; i++)
            {
                int num = UnityEngine.Random.Range(0, mList1.Count);
                mlistid.Add(mList1[num]);
            }
            for (int i = 0; i < 3; i++)
            {
                int num = UnityEngine.Random.Range(0, mList2.Count);
                mlistid.Add(mList2[num]);
            }
            for (int i = 0; i < 12; i++)
            {
                int num = UnityEngine.Random.Range(0, mList3.Count);
                mlistid.Add(mList3[num]);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                int num = UnityEngine.Random.Range(0, mList1.Count);
                mlistid.Add(mList1[num]);
            }
            for (int i = 0; i < 4; i++)
            {
                int num = UnityEngine.Random.Range(0, mList2.Count);
                mlistid.Add(mList2[num]);
            }
            for (int i = 0; i < 11; i++)
            {
                int num = UnityEngine.Random.Range(0, mList3.Count);
                mlistid.Add(mList3[num]);
            }
        }
        // Swaps each position with a randomly chosen one, so the awarded id lands anywhere.
        for (int i = 0; i < mlistid.Count; i++)
        {
            int newid = UnityEngine.Random.Range(0, mlistid.Count);
            int temp = mlistid[newid];
            mlistid[newid] = mlistid[i];
            mlistid[i] = temp;
        }

        // Random picks can repeat the awarded id; num takes its first position after the shuffle.
        for (int i = 0; i < mlistid.Count; i++)
        {
            if (mlistid[i] == id)
            {
                num = i;
                break;
            }
        }
        info.Clear();
        for (int i = 0; i < mlistid.Count; i++)
        {
            TreasureKingData mKingdata = LoaderManager.Instance.GetConfigData<TreasureKingData>(mlistid[i]);
            // A missing config aborts before the scroll is filled, and flag stays unset.
            if (mKingdata == null)
            {
                Debug.LogError("can not find 'TreasureKingData' ID = " + mlistid[i]);
                return;
            }
            // A fresh ItemInfo is made for each entry, so repeated ids are still separate entries.
            ItemInfo item = ItemInfo.NewItemInfo(mKingdata.itemId, 0);
            info.Add(item);
        }
        
        mScroll.ClearData();
        mScroll.AddItemList<BagObjectInfo>(info);
        mScroll.ResetPosition();
        flag = true;
    }
    private void RefreshMap()
    {
        foreach (var item in mListTreasureMapUI)
        {
            item.RefreshUI();
        }
    }
    private void SendMsg()
    {
        hasSendMsg = false;
        TreasureKingAwardReq treasureKingAwardReq = new TreasureKingAwardReq();
        NetworkManager.Instance.SendMsgToServer(treasureKingAwardReq);
        // Closes only when flag is already false; on the OnUnRegister path the window is already
        // closing.
        OnClickClose();
    }
    public void OnClickClose()
    {
        if (!flag)
        {
            UIManager.Instance.CloseWindow<TreasureKingWindow>(false);
        }
    }
    private void RefreshModel()
    {
        // The preview is built once and kept until OnCloseWindow clears the texture.
        if (mTexPreviews.mainTexture != null)
            return;
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        NpcInfo npcinfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, npcinfo, RenderTextureType.npc);
    }
}
