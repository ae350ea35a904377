/*
 * Runs a two-tab pet shop window. The buy tab lists partners that have a task price and, for the
 * chosen partner, pages of listings queried from the server. The sell tab shows the player's own
 * consignment slots. CommonPageCtrl switches tabs, and OnRefreshUI shows the matching page root
 * and refreshes it. Replies come in through PetShopManager events registered in OnRegisterEvent
 * and rebuild the scroll views, whose OnScrollInitFinish callbacks hand back the created rows so
 * the window can wire their clicks. Paging, selection and the partner-list event share
 * mCurPartnerInfo and mPageIndex, and one RenderCamera feeds both preview textures until the
 * window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PetShopWindow : MyWindow 
{
    /// <summary>
    /// Each value's name must match a child object under the window root, because OnInitWindow
    /// finds each page Transform by the value's ToString.
    /// </summary>
    public enum ShopPage
    {
        buy,
        sell,
    }
    /// <summary>
    /// Filled once in OnInitWindow with one entry per ShopPage; OnRefreshUI uses it to show only
    /// the active page.
    /// </summary>
    private Dictionary<ShopPage, Transform> mDicPage = new Dictionary<ShopPage, Transform>();
    private ShopPage mShopPage;

    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    private CommonPageCtrl<ShopPage> mCommonPageCtrl;

    public Transform challengebtn;
    public UILabel challengeLevel;
    public Transform mTrItem;
    private FinalItemUI mItemUI;

    /// <summary>
    /// Partner config ID to preselect on the buy tab. 0 means none, and RefreshBuy looks it up only
    /// when it is positive.
    /// </summary>
    private int selectConfigID;

    protected override void OnInitWindow()
    {
        Transform trBtn = transform.Find("btn");
        foreach (ShopPage _type in Enum.GetValues(typeof(ShopPage)))
        {
            Transform tr = transform.Find(_type.ToString());
            mDicPage.Add(_type, tr);
        }
        // OnClickChangePage receives the clicked button's GameObject, and the UIEventListener
        // parameter on that object carries the ShopPage value.
        mCommonPageCtrl = new CommonPageCtrl<ShopPage>(mListCommonPageBtn, OnClickChangePage);

        GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
        go.name = "item";
        Utils.SetTransParent(go, mTrItem);
        mItemUI = go.GetComponent<FinalItemUI>();
        // The single item slot shows the grab item from GameParamData; clicking it opens item tips
        // through OnClickChallengeItem.
        mItemUI.actionClickItem = OnClickChallengeItem;

        // InitBuy and InitSell must run after mDicPage is filled, because they look up their page
        // roots there.
        InitBuy();
        InitSell();
    }

    protected override List<object> OnGetWndParamList()
    {
        List<object> param = new List<object>();
        // Page and preselected ID are stored in the order OnSetWndParamList reads them back.
        param.Add(mShopPage);
        param.Add(selectConfigID);
        return param;
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        mShopPage = (ShopPage)_params[0];
        // The ID is optional, so a caller that passes only the page resets any earlier
        // preselection to 0.
        if(_params.Count > 1)
        {
            selectConfigID = (int)_params[1];
        }
        else
        {
            selectConfigID = 0;
        }
    }
    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal ,mbIndependent});
    }
    private int mPageIndex;

    protected override void OnOpenWindow()
    {
        // Page numbers in this window are 1-based; SendPageMsg converts them to the 0-based page
        // sent to the server.
        mPageIndex = 1;
        OnRefreshUI();
    }

    protected override void OnCloseWindow()
    {
        // Both preview textures come from the one render camera, so they are cleared before it is
        // released. Nulling mRenderCamera lets the model refresh methods create a new camera on
        // the next open.
        if(mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            mTexPreviews2.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    protected override void OnRegisterEvent()
    {
        PetShopManager.Instance.actionPetShopInfoListUpdate += OnPetShopInfoListUpdate;
        PetShopManager.Instance.actionMyPetShopInfoListUpdate += OnMyPetShopInfoListUpdate;
        MyTeamInfo.Instance.actionPartnerListChange += OnPartnerListChange;
    }

    protected override void OnUnRegister()
    {
        PetShopManager.Instance.actionPetShopInfoListUpdate -= OnPetShopInfoListUpdate;
        PetShopManager.Instance.actionMyPetShopInfoListUpdate -= OnMyPetShopInfoListUpdate;
        MyTeamInfo.Instance.actionPartnerListChange -= OnPartnerListChange;

        foreach(PetShopBuyUI _ui in mListPetShopBuyUI)
        {
            _ui.Revert();
        }
        foreach (PetShopSellUI _ui in mListPetShopSellUI)
        {
            _ui.Revert();
        }
    }

    protected override void OnUpdate()
    {
       
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetShopWindow>();
    }

    void OnPartnerListChange(TeamInfo _team,bool isAdd)
    {
        // A change in the team's partners can change the listings, so the current buy page is
        // queried again. SendPageMsg does nothing if no partner is chosen.
        SendPageMsg(mPageIndex);
    }

    void OnClickChangePage(GameObject _go)
    {
        UIEventListener _script = _go.GetComponent<UIEventListener>();
        ShopPage _type = (ShopPage)_script.parameter;
        // Clicking the tab that is already active does nothing, so no repeated server query is
        // sent.
        if (mShopPage != _type)
        {
            mShopPage = _type;
            OnRefreshUI();
        }
    }
    void OnRefreshUI()
    {
        foreach (ShopPage _type in Enum.GetValues(typeof(ShopPage)))
        {
            Utils.SetActive(mDicPage[_type], _type == mShopPage);
        }
        mCommonPageCtrl.SetSelect(mShopPage);
        switch (mShopPage)
        {
            case ShopPage.buy:
                RefreshBuy();
                break;
            case ShopPage.sell:
                // The sell tab shows the cached slots first, then sends a query with config ID 0
                // and page 0.
                OnRefreshSell();
                SendSellMsg();
                break;
        }

        // RefreshInfo runs for both tabs, so the challenge panel follows mCurPartnerInfo even on
        // the sell tab.
        RefreshInfo();
    }

    public void OnClickChallengeGrap()
    {
        if (mCurPartnerInfo == null)
        {
            return;
        }
        // Pathfinding to the partner's challenge NPC starts only when challenge is a valid source
        // for that partner; otherwise the click is ignored.
        if (mCurPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge))
        {
            ///前往挑战
            LevelManager.Instance.GoFinder(mCurPartnerInfo.challengeNpc, null, null);
            UIManager.Instance.CloseWindow<PetShopWindow>();
        }
    }
    /// <summary>
    /// Does nothing until a partner has been picked, for example when the sell tab opens first.
    /// </summary>
    void RefreshInfo()
    {
        if (mCurPartnerInfo == null)
            return;
        challengeLevel.text = LanguageManager.Instance.GetLanguage(3888, GameUtils.GetLevelUpShowLevel(mCurPartnerInfo.canGrapLevel));
        // The challenge button and the level label show in turn: the button when challenge is a
        // valid source, the label with the required grab level otherwise.
        Utils.SetActive(challengebtn, mCurPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge));
        Utils.SetActive(challengeLevel, !mCurPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge));
        // The item slot is hidden first, and RefreshItem turns it back on only when it applies.
        Utils.SetActive(mTrItem, false);
        RefreshItem();
    }
    void RefreshItem()
    {
        // The grab item is shown when the partner can be challenged or has a nonzero combinId.
        if((mCurPartnerInfo != null && mCurPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge)) || mCurPartnerInfo.combinId != 0)
        {
            ItemInfo _info = ItemInfo.NewItemInfo(GameParamData.Instance.grapItemID);
            mItemUI.SetItem(_info, 1);
            Utils.SetActive(mTrItem, true);
        }
    }
    void OnClickChallengeItem(BagObjectInfo _info)
    {
        if (_info == null)
            return;
        ItemInfo _itemInfo = (ItemInfo)_info;
        // The item tips window opens in onlyget mode for the clicked item.
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _itemInfo, ItemTipsOpenType.onlyget });
    }
    public Transform mTrModel;

    RenderCamera mRenderCamera;

    public UITexture mTexPreviews;
    public UITexture mTexPreviews2;

    private PartnerInfo mCurPartnerInfo;

    UILabel mLabSellCount;
    BetterScrollView mScrollSell;
    #region 兑换
    /// <summary>
    /// Wires callbacks on the buy page's two scroll views: the show list of partners and the pets
    /// list of listings. Each OnScrollInitFinish handler rebuilds the window's row list from
    /// scratch, so rows from an earlier init are dropped.
    /// </summary>
    void InitBuy()
    {
        Transform tr = mDicPage[ShopPage.buy];
        mScrollShow = tr.Find("show").GetComponent<BetterScrollView>();
        mScrollShow.OnScrollInitFinish = (_list) =>
        {
            mListPetShopShowUI.Clear();
            foreach (BetterScrollObject _ui in _list)
            {
                PetShopShowUI _showUI = (PetShopShowUI)_ui;
                if (_showUI != null)
                {
                    _showUI.actionClickChoose = OnClickChoosePartner;
                    // Rows ask this window whether their partner is the selected one, so a
                    // selection change only needs RefreshSelect on each row.
                    _showUI.isSelect = (_p) =>
                    {
                        return _p == mCurPartnerInfo;
                    };
                    _showUI.isNeed = (_configID) =>
                    {
                        return TaskManager.Instance.IsTaskPartnerConfigID(_configID);
                    };
                    mListPetShopShowUI.Add(_showUI);
                }
            }
        };
        mScrollBuy = tr.Find("pets").GetComponent<BetterScrollView>();
        mScrollBuy.OnScrollInitFinish = (_list) =>
        {
            mListPetShopBuyUI.Clear();
            foreach (BetterScrollObject _ui in _list)
            {
                PetShopBuyUI _buyUI = (PetShopBuyUI)_ui;
                if (_buyUI != null)
                {
                    _buyUI.actionClickBuy = OnClickBuy;
                    _buyUI.isNeed = (_p) =>
                    {
                        return TaskManager.Instance.IsTaskPartnerInfo(_p);
                    };
                    mListPetShopBuyUI.Add(_buyUI);
                }
            }
        };
        mLabBuyPageNum = tr.Find("pagenum").GetComponent<UILabel>();
        mTrNoItem = tr.Find("noitem");
    }
    BetterScrollView mScrollShow;
    BetterScrollView mScrollBuy;
    UILabel mLabBuyPageNum;
    Transform mTrNoItem;
    void RefreshBuy()
    {
        // Only partners with a positive taskPrice are offered. They are sorted by quality, then by
        // canGrapLevel, both ascending; for example, quality 2 at level 30 comes before quality 2
        // at level 40, and both come before any quality 3.
        List<PartnerInfo> allList = HandBookManager.Instance.GetPartnerList(0);
        List<PartnerInfo> list = allList.FindAll(_a =>
        {
            return _a.taskPrice > 0;
        });
        list.Sort((PartnerInfo a, PartnerInfo b) =>
        {
            if(a.quality != b.quality)
            {
                return a.quality.CompareTo(b.quality);
            }
            return a.canGrapLevel.CompareTo(b.canGrapLevel);
        });
        // A positive selectConfigID picks that partner, and if it is not in the list the first
        // sorted partner is used. With no preselection, an already chosen partner is kept.
        if (selectConfigID > 0)
        {
            mCurPartnerInfo = list.Find(_a => _a.configID == selectConfigID);
        }
        if (mCurPartnerInfo == null)
        {
            mCurPartnerInfo = list[0];
        }

        mScrollShow.ClearData();
        mScrollShow.AddItemList(list);
        if (mCurPartnerInfo == null)
        {
            mScrollShow.ResetPosition();
        }
        else
        {
            // Scrolls the show list so the chosen partner is in view.
            mScrollShow.MoveTo(mCurPartnerInfo);
        }

        // Queries the listings for the chosen partner at the current mPageIndex.
        RefreshCurBuyPet();
    }
    void RefreshCurBuyPet()
    {
        if (mCurPartnerInfo == null)
            return;
        SendPageMsg(mPageIndex);
    }
    List<PetShopShowUI> mListPetShopShowUI = new List<PetShopShowUI>();
    List<PetShopBuyUI> mListPetShopBuyUI = new List<PetShopBuyUI>();
    List<PetShopSellUI> mListPetShopSellUI = new List<PetShopSellUI>();
    void OnPetShopInfoListUpdate(int _index,List<PetShopInfo> _list)
    {
        // _index is the 0-based page carried by the manager's update.
        OnPetShopInfoUpdate(_index, _list);
    }
    void OnPetShopInfoUpdate(int _index, List<PetShopInfo> _list)
    {
        // The page is stored 1-based; for example, page 0 becomes mPageIndex 1, and the label
        // reads 1/sumPage.
        mPageIndex = _index + 1;
        // The player's own listings are left out of the buy list.
        List<PetShopInfo> list = _list.FindAll(_a => {
            return !_a.IsOwner;
        });
        Utils.SetActive(mTrNoItem, list.Count == 0);
        // With no listings, the placeholder model preview is drawn; RefreshModel creates it once
        // per open and reuses it after that.
        if(list.Count == 0)
        {
            RefreshModel();
        }
        mScrollBuy.ClearData();
        mScrollBuy.AddItemList(list);
        mScrollBuy.ResetPosition();
        mLabBuyPageNum.text = (_index + 1).ToString() + "/" + PetShopManager.Instance.sumPage;
    }
    void OnClickChoosePartner(PartnerInfo _p)
    {
        // Choosing the same partner again is ignored. A new choice queries that partner's listings
        // at mPageIndex, refreshes the challenge panel and redraws the selection marker on each
        // show row.
        if (mCurPartnerInfo != _p)
        {
            mCurPartnerInfo = _p;
            RefreshCurBuyPet();
            RefreshInfo();
            foreach (PetShopShowUI _ui in mListPetShopShowUI)
            {
                _ui.RefreshSelect();
            }
        }
    }
    void OnClickBuy(PetShopInfo _info)
    {
        UIManager.Instance.OpenWindowByParamList<PetShopBuyWindow>(new List<object>() { _info });
    }
    
    public void OnClickPageFront()
    {
        // Goes back only while the previous page is at least 1; for example, on page 1 the target
        // 0 fails the check and nothing is sent.
        if(mPageIndex - 1 > 0)
        {
            SendPageMsg(mPageIndex - 1);
        }
    }
    public void OnClickPageBack()
    {
        // Goes forward only up to sumPage. mPageIndex itself changes only when the server's update
        // arrives in OnPetShopInfoUpdate.
        if(mPageIndex + 1 <= PetShopManager.Instance.sumPage)
        {
            SendPageMsg(mPageIndex + 1);
        }
    }
    void SendPageMsg(int _page)
    {
        if (mCurPartnerInfo == null)
            return;
        PetShopQueryReq _req = new PetShopQueryReq();
        _req.petconfigid = mCurPartnerInfo.configID;
        // The server page is 0-based, so page 1 here is sent as 0.
        _req.page = _page - 1;
        NetworkManager.Instance.SendMsgToServer(_req);
    }
    #endregion

    #region 托售
    /// <summary>
    /// Each time the sell scroll view finishes creating rows, every sell row gets OnClickSell as
    /// its click callback.
    /// </summary>
    void InitSell()
    {
        Transform tr = mDicPage[ShopPage.sell];
        mLabSellCount = tr.Find("count/value").GetComponent<UILabel>();
        mScrollSell = tr.Find("pets").GetComponent<BetterScrollView>();
        mScrollSell.OnScrollInitFinish = (_list) =>
        {
            mListPetShopSellUI.Clear();
            foreach (BetterScrollObject _ui in _list)
            {
                PetShopSellUI _sellUI = (PetShopSellUI)_ui;
                if (_sellUI != null)
                {
                    _sellUI.actionClickSellMallItem = OnClickSell;
                    mListPetShopSellUI.Add(_sellUI);
                }
            }
        };
        
    }
    void SendSellMsg()
    {
        PetShopQueryReq _req = new PetShopQueryReq();
        // Unlike SendPageMsg, this query carries config ID 0 and page 0 and needs no chosen
        // partner.
        _req.petconfigid = 0;
        _req.page = 0;
        NetworkManager.Instance.SendMsgToServer(_req);
    }
    void OnMyPetShopInfoListUpdate()
    {
        OnRefreshSell();
    }
    void OnRefreshSell()
    {
        List<PetShopSellInfo> _list = PetShopManager.Instance.GetMyPetShopInfo();
        // Shows used slots against the configured maximum; for example, 2 used of 5 reads (2/5).
        mLabSellCount.text = "(" + PetShopManager.Instance.mySellCount + "/" + GameParamData.Instance.mallSellCount + ")";
        mScrollSell.ClearData();
        mScrollSell.AddItemList(_list);
        mScrollSell.ResetPosition();
        RefreshModel2();
    }
    void OnClickSell(PetShopSellInfo _info)
    {
        // An empty slot opens the sell window, and a slot marked isGet sends a get request at
        // once. Any other listing asks for confirmation before sending the same request, using
        // notice 641 with the remaining time when leftTime is positive and notice 642 otherwise.
        if(_info.isEmpty)
        {
            UIManager.Instance.OpenWindowByParamList<PetShopSellWindow>(new List<object>() { MallSellOpenType.sell, _info });
        }
        else if (_info.isGet)
        {
            PetShopGetReq _req = new PetShopGetReq();
            _req.petShopID = _info.petshopid;
            NetworkManager.Instance.SendMsgToServer(_req);
        }
        else if (_info != null)
        {

            string strName = GameUtils.GetColorFormatStringByQuality(_info.partnerInfo.name, _info.partnerInfo.quality);
            if (_info.leftTime > 0)
            {
                // Dividing by 60 twice in integer math drops the remainder; for example, 7199
                // gives 1.
                string color = _info.leftTime / 60 / 60 + LanguageManager.Instance.GetLanguage(339);
                GameNotice.ShowNotice(641,(_info1)=>
                {
                    PetShopGetReq _req = new PetShopGetReq();
                    _req.petShopID = _info.petshopid;
                    NetworkManager.Instance.SendMsgToServer(_req);
                },null,null,strName, color);
            }else
            {
                GameNotice.ShowNotice(642, (_info1) =>
                {
                    PetShopGetReq _req = new PetShopGetReq();
                    _req.petShopID = _info.petshopid;
                    NetworkManager.Instance.SendMsgToServer(_req);
                }, null,null, strName);
            }
        }
    }
    void RefreshModel()
    {
        // Drawn at most once per open, because a texture that is already set means the model
        // exists. The 768 by 768 texture renders the showModelID NPC on the preview layer.
        if (mTexPreviews.mainTexture != null)
            return;

        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo _info = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _info, RenderTextureType.npc);
    }
    void RefreshModel2()
    {
        // Same as RefreshModel, but for the sell page's preview texture, and it shares the same
        // render camera.
        if (mTexPreviews2.mainTexture != null)
            return;

        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo _info = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews2.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _info, RenderTextureType.npc);
    }
    #endregion
}
