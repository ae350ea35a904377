/*
 * Drives the ranking window. At init it builds a vertical menu of main-page buttons from ranking
 * config, each with optional sub-page buttons. Selection lives in mMainPage and mSubPage; clicks
 * change them and call RefreshUI, which lays out the menu again, rebuilds the column headers and
 * sends a RankReq. The reply arrives through RankManager.actionRankUpdate, and OnRankUpdate
 * accepts it only when its type and subtype still match the selection, then fills the scroll list
 * and the player's own rank row. For one ranking type a countdown label advances every update, and
 * a render camera shows a preview model until the window closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

///排行榜
public class RankWindow : MyWindow
{
    private int mMainPage;                    //主页ID              
    private int mSubPage;                     //子页ID

    public Transform                       mTrBtn;
    
    /// <summary>
    /// One node per created main button, in config order; RefreshBtn stacks the buttons in this
    /// order.
    /// </summary>
    private List<PageNodeUI>                mListPageNode = new List<PageNodeUI>();

    /// <summary>
    /// Heights of a main and a sub button, read from their template colliders at init and used as
    /// row steps when stacking the menu.
    /// </summary>
    private float mMainH;
    private float mSubH;

    public Transform     mTrTitle;
    public Transform     mTrStLab;
    public BetterScrollView mScrollRank;
    public MyRankUI myRank;
    public Transform   mainbtn;
    public Transform   subbtn;
    public BoxCollider boxm;
    public BoxCollider    boxs;
    public Transform            mTrEmpty;
    public UILabel   mLablab;
    public UILabel mLabTreasureReaminTiem;//远征之宝剩余时间

    /// <summary>
    /// Header labels cloned from mTrStLab under mTrTitle, grown on demand and reused.
    /// </summary>
    private List<UILabel>                        mListText = new List<UILabel>();

    /// <summary>
    /// Type of the most recent rank reply, even one for a page that is no longer selected; the
    /// per-update countdown checks it.
    /// </summary>
    private RankWindowType mRankWindowType;
    /// <summary>
    /// Countdown seconds copied from RankManager when a matching reply arrives, then decreased
    /// every update.
    /// </summary>
    private float remaintime;


    //模型显示
    public Transform                mTrModel;
    /// <summary>
    /// Created lazily in RefreshModel and released in OnCloseWindow.
    /// </summary>
    private RenderCamera            mRenderCamera;
    public UITexture                mTexPreviews;

   public Transform  mReRankDes; //排名规则

    //初始化窗口
    protected override void OnInitWindow()
    {
        mbCloseCamera = true;

        // Button heights come from collider sizes, so menu spacing follows the prefab layout.
        mMainH = boxm.size.y;
        mSubH = boxs.size.y;

        //创建主页按钮
        List<RankData> list = LoaderManager.Instance.GetAllConfigData<RankData>();

        // Four ranking types are removed from the list before buttons are created, so they get no
        // menu entry.
        RankData towerdata = list.Find(a => a.id == (int)RankWindowType.tower);
        list.Remove(towerdata);
        RankData legionData = list.Find(a => a.id == (int)RankWindowType.legion);
        list.Remove(legionData);
        RankData mapData = list.Find(a => a.id == (int)RankWindowType.treasuremapPass);
        list.Remove(mapData);//屏蔽排行榜列表中的"远征之宝"
        RankData kingGiftData = list.Find(a => a.id == (int)RankWindowType.last_world_kingGift);
        list.Remove(kingGiftData);
        foreach (RankData data in list)
        {
            GameObject goBtn =  GameObject.Instantiate(mainbtn.gameObject) as GameObject;
            Utils.SetTransParent(goBtn, mTrBtn);
            UILabel labName = goBtn.transform.Find("name").GetComponent<UILabel>();
            labName.text = LanguageManager.Instance.GetLanguage(data.nameLid);
            
            UIEventListener btnListener = UIEventListener.Get(goBtn);
            // The button carries its config id as its parameter; OnClickMainPage reads it back to
            // find the node.
            btnListener.parameter = data.id;
            btnListener.onClick = OnClickMainPage;

            PageNodeUI node = new PageNodeUI(goBtn.transform, data.id);
            mListPageNode.Add(node);

            if (data.hasSubPage > 0)
            {
                GameObject goSubRoot = new GameObject();
                Utils.SetTransParent(goSubRoot, goBtn);
                node.subTr = goSubRoot.transform;

                // Sub-page names come from one comma-separated language string, so the number of
                // names sets the number of sub buttons.
                string[] sArray = LanguageManager.Instance.GetLanguage(data.subPageNameLid).Split(','); //子页名字

                for (int i = 0; i < sArray.Length; i++)
                {
                    GameObject goSub = GameObject.Instantiate(subbtn.gameObject) as GameObject;
                    goSub.name = "subroot";
                    Utils.SetTransParent(goSub, goSubRoot);
                    // Sub buttons hang below their main button: e.g. with mMainH 60 and mSubH 40,
                    // the third one (i = 2) sits at -60 - 80 = -140.
                    Utils.SetLocalPositionY(goSub.transform, -mMainH - i * mSubH);

                    UILabel labSub = goSub.transform.Find("name").GetComponent<UILabel>();
                    labSub.text = sArray[i];
                    UISprite spriteSub = goSub.transform.Find("select").GetComponent<UISprite>();

                    node.subGoList.Add(goSub);
                    node.subSelectList.Add(spriteSub);

                    UIEventListener subListener = UIEventListener.Get(goSub);
                    // Sub-page ids are 1-based; 0 is used for rankings without sub pages.
                    subListener.parameter = i + 1;
                    subListener.onClick = OnClickSubPage;
                }
            }
        }

        // The templates are destroyed only after every clone exists, since each clone is
        // instantiated from them.
        GameObject.Destroy(mainbtn.gameObject);
        GameObject.Destroy(subbtn.gameObject);

        // Each pooled row gets a closure over this window, so it reads mMainPage at refresh time
        // rather than the value it has now.
        mScrollRank.OnScrollInitFinish = (BetterList<BetterScrollObject> _list)=>
        {
            foreach (BetterScrollObject itemUI in _list)
            {
                RankItemUI rankItem = itemUI as RankItemUI;
                rankItem.OnGetRankMainPage = () => { return mMainPage; };
            }
        };

        myRank.OnGetMyRankMainPage = () => { return mMainPage; };
        
        Utils.SetActive(mTrStLab, false);

        // Rows, the player's own row and the headers share this width, with 80 units kept back
        // from the cell width.
        RankItemUI.distance = mScrollRank.CellWidth - 80f;
        MyRankUI.distance = mScrollRank.CellWidth - 80f;
    }

    protected override List<object> OnGetWndParamList()
    {
        // Saves the selection; OnSetWndParamList reads it back in the same order.
        return new List<object> { mMainPage, mSubPage };
    }
    
    //窗口参数传递
    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a boxed int or the cast throws; the sub page is optional,
        // and without it mSubPage keeps its previous value.
        mMainPage = (int)_params[0];

        if (_params.Count > 1)
        {
            mSubPage = (int)_params[1];
        }

        PageNodeUI node = FindTheNode(mMainPage);

        if (node != null)
        {
            // The requested page opens with its sub buttons expanded.
            node.showSubBtn = true;
        }
    }
    
    //请求相关联的窗口
    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    //打开窗口
    protected override void OnOpenWindow()
    {
        // The model preview is set up before the data request; RefreshModel returns early if a
        // texture is still set.
        RefreshModel();
        
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);

        mLablab.text = LanguageManager.Instance.GetLanguage(8525); //"排行榜";
        RefreshUI();
    }

    //关闭窗口
    protected override void OnCloseWindow()
    {
        if(mRenderCamera != null)
        {
            // Clearing the texture matters because RefreshModel skips its work while a texture is
            // set, so a reopened window would otherwise keep a texture from the released camera.
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    //事件监听
    protected override void OnRegisterEvent()
    {
        // Paired with OnUnRegister, which must remove both handlers or they stay subscribed after
        // the window closes.
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        RankManager.Instance.actionRankUpdate += OnRankUpdate;
    }

    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        RankManager.Instance.actionRankUpdate -= OnRankUpdate;
    }

    void OnConnectPkServerResult(NetworkType _result)
    {
        // Losing the PK server connection closes the window; other results are ignored.
        if(_result == NetworkType.ConnectFail)
        {
            OnClickClose();
        }
    }

    protected override void OnUpdate()
    {
        TreasureReaminTimeUpdate();
    }

    //关闭
    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<RankWindow>();
    }

    //查找主页ID并返回结点
    PageNodeUI FindTheNode(int _page)
    {
        // Returns null when no button was built for the id, e.g. for the four excluded types.
        return mListPageNode.Find(a => a.index == _page);
    }

    void OnRankUpdate(int _type, int _subtype, int _myrank, List<RankInfo> _list)
    {
        // Recorded before the selection check, so the countdown follows the latest reply's type.
        mRankWindowType = (RankWindowType)_type;

        // Replies for a page or sub page that is no longer selected are discarded, which covers
        // fast clicking between pages.
        if(mMainPage == _type && mSubPage == _subtype)
        {
            if (mRankWindowType == RankWindowType.world_kingGift)
            {
                // The countdown restarts from the manager's value each time a matching reply for
                // this type arrives.
                remaintime = RankManager.Instance.treasuremapTime;//远征之宝移除掉上赛季的置灰
                Utils.SetActive(mLabTreasureReaminTiem, true);
                Utils.SetActive(mReRankDes, true);
                Utils.SetActive(mastSeason, true);
                mLabLastSeason.text = LanguageManager.Instance.GetLanguage(1671);//上赛季排行榜
                RefreshTreasureReaminTime();
            }
            else if (mRankWindowType == RankWindowType.last_world_kingGift)
            {
                Utils.SetActive(mastSeason, true);
                Utils.SetActive(mReRankDes, true);
                mLabLastSeason.text = LanguageManager.Instance.GetLanguage(1670);//基础排行榜
            }
            else
            {
                Utils.SetActive(mastSeason, false);
                Utils.SetActive(mReRankDes, false);
            }
            // The countdown label stays visible only for world_kingGift; every other type hides
            // it.
            if (mRankWindowType != RankWindowType.world_kingGift)
            {
                Utils.SetActive(mLabTreasureReaminTiem, false);
            }
            if (_list.Count == 0)
            {
                Utils.SetActive(mTrEmpty, true);
                mLablab.text = LanguageManager.Instance.GetLanguage(182); //"暂无排行";
            }
            else
            {
                Utils.SetActive(mTrEmpty, false);
                mLablab.text = LanguageManager.Instance.GetLanguage(8525); //"排行榜";
            }

            // The player's own row shows only when the list has entries and the main page is not
            // 10.
            if (_list.Count != 0)
            {
                if (mMainPage == 10)
                {
                    Utils.SetActive(myRank.transform, false);
                }
                else
                {
                    Utils.SetActive(myRank.transform, true);
                }
            }
            else
            {
                Utils.SetActive(myRank.transform, false);
            }

            // The list is replaced wholesale and scrolled back to its start.
            mScrollRank.ClearData();
            mScrollRank.AddItemList(_list);
            mScrollRank.ResetPosition();

            // The player's own rank is fetched from RankManager, not taken from _myrank.
            RankInfo rankInfo = RankManager.Instance.GetMyRankInfo();
            myRank.RefreshUI(rankInfo);

        }
    }

    private void RefreshTreasureReaminTime()
    {
        // Seconds are truncated to an int before formatting.
        mLabTreasureReaminTiem.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
    }

    private void TreasureReaminTimeUpdate()
    {
        if (mRankWindowType == RankWindowType.world_kingGift)
        {
            // The manager's value only gates the countdown; the displayed time comes from the
            // local copy, which is reduced by GameTime.fixDeltaTime on each update.
            if (RankManager.Instance.treasuremapTime > 0)
            {
                remaintime -= GameTime.fixDeltaTime;
                mLabTreasureReaminTiem.text = LanguageManager.Instance.GetLanguage(4206, GameUtils.FormatSecondToTimeStr((int)remaintime));//有效期至{0}
            }
            else
            {
                // Once the manager reports no time left, the label is blanked.
                mLabTreasureReaminTiem.text = string.Empty;
            }
        }
    }

    //刷新主页菜单
    void RefreshBtn()
    {
        // Buttons stack downward from 0. Each takes mMainH, and the selected, expanded node also
        // reserves room for its sub buttons. E.g. with mMainH 60 and mSubH 40, and the second node
        // selected with 3 sub pages, the nodes sit at 0, -60 and -240.
        float height = 0f;

        foreach (var node in mListPageNode)
        {
            Utils.SetLocalPositionY(node.mainTr, height);
            height -= mMainH;
            if (node.index == mMainPage)
            {
                node.SetSelect(true, mSubPage);
                if (node.showSubBtn)
                {
                    height -= node.subCount * mSubH;
                }
            }
            else
            {
                // Unselected nodes are cleared with sub page 0.
                node.SetSelect(false, 0);
            }
        }
    }

    //刷新页面头
    void RefreshPage()
    {
        // The menu layout is refreshed together with the headers on every selection change.
        RefreshBtn();

        RankData rankData = LoaderManager.Instance.GetConfigData<RankData>(mMainPage);
        // There is one header per configured column; RankItemUI uses the same count to decide
        // label visibility.
        int nRes = rankData.pageList.Count;

        for (int i = 0; i < nRes; i++)
        {
            UILabel uiLab = null;
            if (i >= mListText.Count)
            {
                GameObject goText = GameObject.Instantiate(mTrStLab.gameObject) as GameObject;
                Utils.SetTransParent(goText, mTrTitle);
                uiLab = goText.GetComponent<UILabel>();
                mListText.Add(uiLab);
            }
            else
            {
                uiLab = mListText[i];
            }

            // Headers use slots 0 to nRes - 1, while row labels start at slot 1 because the rank
            // takes slot 0.
            Utils.SetLocalPositionX(uiLab.transform, Utils.GetPerLocation(RankItemUI.distance, i, nRes));
            RankPageData pageData = LoaderManager.Instance.GetStringConfigData<RankPageData>(rankData.pageList[i]);
            // A missing page config leaves the label's previous text in place.
            if (pageData != null)
            {
                uiLab.text = LanguageManager.Instance.GetLanguage(pageData.nameLid);
            }
                
            Utils.SetActive(uiLab, true);
        }

        //多余的标题隐藏
        for (int i = nRes; i < mListText.Count; i++)
        {
            Utils.SetActive(mListText[i], false);
        }

    }

    //刷新UI
    void RefreshUI()
    {
        // Headers are built locally; row data only arrives later through OnRankUpdate.
        RefreshPage();

        RefreshCurRank();
    }

    void RefreshCurRank()
    {
        // Main page 8 sends no request, so its list is not reloaded here.
        if (mMainPage != 8)
        {
            RankReq rankReq = new RankReq();
            rankReq.type = mMainPage;
            rankReq.subtype = mSubPage;
            NetworkManager.Instance.SendMsgToServer(rankReq);
            // Ping sampling starts with each request.
            GamePing.StartPingSampling(PingSampling.Rank);
        }
    }
    #region 响应事件

    //主页菜单切换
    public void OnClickMainPage(GameObject _go)
    {
        mLablab.text = LanguageManager.Instance.GetLanguage(8525); //"排行榜";

        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // The parameter is the config id set at init.
        int nPage = (int)listener.parameter;
        PageNodeUI node = FindTheNode(nPage);

        if (node != null)
        {
            if (nPage != mMainPage)
            {
                mMainPage = nPage;
                // Switching the main page resets the sub page to the first one, or to 0 when there
                // are none, and expands the sub buttons.
                mSubPage = node.hasSubPage ? 1 : 0;
                node.showSubBtn = true;
                RefreshUI();
            }
            else if(node.hasSubPage)
            {
                //子列表展开与关闭
                node.showSubBtn = !node.showSubBtn;
                // Clicking the current page again only toggles the sub menu and lays out the
                // buttons again; no request is sent.
                RefreshBtn();
            }
        }
    }

    //子页菜单切换
    public void OnClickSubPage(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        int nPage = (int)listener.parameter;

        // Clicking the current sub page again sends no request.
        if(nPage != mSubPage)
        {
            mSubPage = nPage;
            RefreshUI();
        }
    }



    public void OnClickRankDes()
    {
        string dataStr;

        dataStr = LanguageManager.Instance.GetLanguage(732);
        // Nothing opens when the rule text is empty.
        if (string.IsNullOrEmpty(dataStr))
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, dataStr });
    }
    public Transform mastSeason; // 上赛季按钮
    public UILabel mLabLastSeason;
    /// <summary>
    /// Toggles the main page between 9 and 10 and requests the other ranking directly, without
    /// RefreshUI, so the headers and menu are not rebuilt. OnRankUpdate accepts the reply because
    /// mMainPage already holds the new id, and any other page ignores the click.
    /// </summary>
    public void OnClickLastSeason()
    {
        if(mMainPage == 9)
        {
            mMainPage = 10;
            RankReq rankReq = new RankReq();
            rankReq.type = mMainPage;
            rankReq.subtype = mSubPage;
            NetworkManager.Instance.SendMsgToServer(rankReq);
            GamePing.StartPingSampling(PingSampling.Rank);
        }
        else if(mMainPage == 10)
        {
            mMainPage = 9;
            RankReq rankReq = new RankReq();
            rankReq.type = mMainPage;
            rankReq.subtype = mSubPage;
            NetworkManager.Instance.SendMsgToServer(rankReq);
            GamePing.StartPingSampling(PingSampling.Rank);
        }
    }

    #region 展示模型
    private void RefreshModel()
    {
        // A set texture means the preview already exists, so the build runs once until
        // OnCloseWindow clears it.
        if (mTexPreviews.mainTexture != null)
            return;

        if (null == mRenderCamera)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        //model
        NpcInfo playerInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);

        // Renders an NPC built from the configured model id into a 768 by 768 texture on the
        // preview layer.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, playerInfo, RenderTextureType.npc, "", WrapMode.Loop, Vector3.zero);
    }
    #endregion
    #endregion
}
