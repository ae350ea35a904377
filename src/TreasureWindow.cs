/*
 * Drives a tabbed rewards window with five pages: a treasure box unlocked by conditions or friend
 * help, invitation rewards, like rewards, a share reward preview and a friends list. Switching
 * pages shows only the matching child of page, runs that page's init code and updates the red-dot
 * markers. Most init steps only send a query to TreasureManager, and the callbacks registered in
 * OnRegisterEvent redraw the affected page. The treasure page keeps shared state for friend
 * paging, a box model drawn through a render camera, and one pooled particle effect tracked
 * together with the id it was shown with.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DraviLix;


public class TreasureWindow : MyWindow {

    /// <summary>
    /// Member names must match the child object names under page (see OnInitWindow), and the values
    /// are read back from the page buttons' UIEventListener.parameter in OnClickPage.
    /// </summary>
    public enum TreasureWndPage
    {
        treasure = 0,
        invitation = 1,
        like = 2,
        share = 3,
        friends = 4,
    }

    /// <summary>
    /// Compared against PreciousAwardData.typeID in RefershTreasure to pick which condition widgets
    /// the treasure page shows.
    /// </summary>
    public enum PreciousAwardType
    {
        noneCondition = 1,
        fbCondition = 2,
        needFriend = 3,
    }

    /// <summary>
    /// Current page, set from the window parameters or by OnClickPage and handed back through
    /// OnGetWndParamList.
    /// </summary>
    private TreasureWndPage mTreasureWndPage;
    /// <summary>
    /// Filled once in OnInitWindow with one entry per enum value; RefreshUI activates only the
    /// entry for mTreasureWndPage.
    /// </summary>
    private Dictionary<TreasureWndPage,Transform> mDicTranPage = new  Dictionary<TreasureWndPage,Transform>();
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    private CommonPageCtrl<TreasureWndPage> mCommonPageCtrl;

    public Transform page;//父容器
    public UIGrid pageGrid;//page按钮列表

    public UIGrid awardItemList;
    private List<FinalItemUI> finalItemUIList = new List<FinalItemUI>();

    public UILabel treasureDesLab;//宝藏文字
    public UITexture awardBox;//宝箱模型
    public BoxCollider awardBoxCollider;//collider
    public Transform effectTrans;//宝箱特效父物体
    public UILabel boxLevel;//宝箱领取条件
    public UISlider helpFriendsNumSlider;//帮助领取的条件数量进度条
    public UILabel helpFriendsNumLab;// 帮助领取的条件数量lab
    public UILabel conditionDes;//条件描述
    public Transform conditionFBBtn;//绑定
    public Transform friendsList;
    public UIGrid friendsListGrid;
    public Transform friendsItem;
    /// <summary>
    /// Index into cutFriendsList of the friend page shown on the treasure page; moved by the left
    /// and right buttons and clamped in RefreshTreasureFriendsInfo.
    /// </summary>
    private int pageNum;
    /// <summary>
    /// Helped friends split into pages of exactly five entries, with null padding the last page, so
    /// RefreshInGameFriends can index slots 0 to 4 on any page.
    /// </summary>
    private List<List<FBFriendsItemInfo>> cutFriendsList = new List<List<FBFriendsItemInfo>>();
    /// <summary>
    /// The five friend slots, created once from the friendsItem template and reused on every later
    /// redraw.
    /// </summary>
    private List<FBFriendItemUI> inGameFriendsList = new List<FBFriendItemUI>();
    private List<PreciousAwardData> _preciousawardData;
    public UILabel invitationDesLab; //邀请描述
    public Transform helpRight;//已经领取
    public Transform changeLeft;
    public Transform changeRight;
    public Transform arrowTreasureTip;//左侧宝藏小红点

    /// <summary>
    /// Id the current mParticleEffect was shown with; it is passed back to the pool together with
    /// the effect when the effect is released.
    /// </summary>
    private int currentEffectId;
    private ParticleCtrl mParticleEffect;
    private UIEffect mUIEffect;

    /// <summary>
    /// Created lazily by RefreshUIModle, reused for every box redraw and released in
    /// OnCloseTreasureWindow.
    /// </summary>
    private RenderCamera mMyRenderCamera;

    //邀请
    public BetterScrollView invitationScroll;
    public UILabel helpInvitationNum;//已邀请人数
    private List<FBGetInvitAwardItemUI> fbGetInviAwardItemUIList = new List<FBGetInvitAwardItemUI>();
    private List<InviteAwardData> inviteAwardDataList;
    public Transform arrowInviteTip;//左侧邀请小红点

    //like点赞
    public UILabel zanNumLab;
    public Transform zanBtn;
    public BetterScrollView zanScroll;
    private List<FBGetLikeAwardItemUI> fbGetZanAwardItemUIList = new List<FBGetLikeAwardItemUI>();
    private List<LikeAwardData> likeAwardDataList;
    public Transform arrowLikeTip;//点赞小红点

    //share
    public UIGrid awardListGrid;
    List<FinalItemUI> shareFinalItemUIList = new List<FinalItemUI>();
    public Transform shareBtn;
    public Transform mTrPosLeftBottom;
    public Transform mTrPosRightTop;

    //friend
    public BetterScrollView friendsBetterScroll;
    private List<FBFriendsGameInfoItemUI> fbFriendsGameInfoItemUIList = new List<FBFriendsGameInfoItemUI>();
    public Transform noneFriends;
    public UILabel emptyDes;
    public UITexture emptyTex;
    /// <summary>
    /// Created lazily by RefreshFriendsEmptyModle, separate from the box camera, and released in
    /// OnCloseTreasureWindow.
    /// </summary>
    private RenderCamera mMyFriendsRenderCamera;

    protected override void OnInitWindow()
    {
        // Clicks on the page buttons in mListCommonPageBtn are routed to OnClickPage.
        mCommonPageCtrl = new CommonPageCtrl<TreasureWindow.TreasureWndPage>(mListCommonPageBtn, OnClickPage);
        foreach (TreasureWndPage wndPageType in System.Enum.GetValues(typeof(TreasureWndPage)))
        {
            // Each page root is looked up by the enum member's name, e.g. the member treasure
            // finds the child named treasure.
            Transform trans = page.FindChild(wndPageType.ToString());
            mDicTranPage.Add(wndPageType, trans);
        }
        // The empty-friends view stays hidden until RefreshFriends finds no friends.
        Utils.SetActive(noneFriends, false);
    }

    protected override List<object> OnGetWndParamList()
    {
        // Only the current page is stored, so reopening with this list lands on the same page.
        return new List<object>() { mTreasureWndPage };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Expects the first entry to be a TreasureWndPage; RefreshUI in OnOpenWindow then shows
        // that page.
        mTreasureWndPage = (TreasureWndPage)_params[0];
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected override void OnRegisterEvent()
    {
        // Each handler added here is removed again in OnUnRegister, so the two lists have to be
        // kept in step when a handler is added or dropped.
        TreasureManager.Instance.actionTressureFriendsList += RefreshFriendList;
        TreasureManager.Instance.actionTressureBox += RefershTreasure;
        TreasureManager.Instance.actionFriendsList += RefreshFriends;
        TreasureManager.Instance.actionLikeCount += RefreshLike;
        // The like count and the like gift list both redraw the whole like page through
        // RefreshLike.
        TreasureManager.Instance.actionLikeGetGiftList += RefreshLike;
        TreasureManager.Instance.actionInviteGetGiftList += RefreshInvitition;
        PlatformAPI.Instance.ActionFBLikeChange += RefreshLike;
        // A platform login redraws the invitation list and, through RefreshBoxBinDing, asks for
        // the treasure data again.
        PlatformAPI.Instance.actionPlatformLogin += this.RefreshInvitition;
        PlatformAPI.Instance.actionPlatformLogin += this.RefreshBoxBinDing;
    }
    

    protected override void OnUnRegister()
    {
        TreasureManager.Instance.actionTressureFriendsList -= RefreshFriendList;
        TreasureManager.Instance.actionTressureBox -= RefershTreasure;
        TreasureManager.Instance.actionFriendsList -= RefreshFriends;
        TreasureManager.Instance.actionLikeCount -= RefreshLike;
        TreasureManager.Instance.actionLikeGetGiftList -= RefreshLike;
        TreasureManager.Instance.actionInviteGetGiftList -= RefreshInvitition;
        PlatformAPI.Instance.ActionFBLikeChange -= RefreshLike;
        PlatformAPI.Instance.actionPlatformLogin -= this.RefreshInvitition;
        PlatformAPI.Instance.actionPlatformLogin -= this.RefreshBoxBinDing;
    }

    public void OnCloseTreasureWindow()
    {
        // Textures are dropped before the render cameras that produced them are released.
        awardBox.mainTexture = null;
        emptyTex.mainTexture = null;
        if (mMyRenderCamera != null)
        {
            RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
        }
        if (mMyFriendsRenderCamera != null)
        {
            RenderCameraManager.ReleaseRenderCamera(mMyFriendsRenderCamera);
        }
        UIManager.Instance.CloseWindow<TreasureWindow>();
    }

    private void RefreshUI()
    {
        // The button state and visible page root are set before LoadePage fills that page, and red
        // dots for every tab are recomputed last.
        mCommonPageCtrl.SetSelect(mTreasureWndPage);
        foreach (KeyValuePair<TreasureWndPage, Transform> keyPair in mDicTranPage)
        {
            Utils.SetActive(keyPair.Value, keyPair.Key == mTreasureWndPage);
        }
        LoadePage(mTreasureWndPage);
        SetArrowTips();
    }

    /// <summary>
    /// 加载page资源
    /// </summary>
    /// <param name="_page"></param>
    private void LoadePage(TreasureWndPage _page)
    {
        // Treasure and friends draw at once from cached manager data as well as sending a query;
        // invitation and like only send a query and rely on the registered callbacks to draw;
        // share builds its grid from config alone.
        switch (_page)
        {
            case TreasureWndPage.treasure:
                InitTreasure();
                RefershTreasure();
                break;
            case TreasureWndPage.invitation:
                InitInvitition();
                break;
            case TreasureWndPage.like:
                InitLike();
                break;
            case TreasureWndPage.share:
                InitShare();
                RefreshShare();
                break;
            case TreasureWndPage.friends:
                InitFriends();
                RefreshFriends();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置小红点
    /// </summary>
    private void SetArrowTips()
    {
        //宝箱
        Utils.SetActive(arrowTreasureTip, TreasureManager.Instance.hasTreasureTip());
        Utils.SetActive(arrowInviteTip, TreasureManager.Instance.hasInviteTip());
        Utils.SetActive(arrowLikeTip, TreasureManager.Instance.hasLikeTip());
    }

    /// <summary>
    /// 点击切页
    /// </summary>
    /// <param name="_go"></param>
    public void OnClickPage(GameObject _go)
    {
        // The clicked button carries its TreasureWndPage in UIEventListener.parameter.
        UIEventListener lis = _go.GetComponent<UIEventListener>();
        TreasureWndPage _page = (TreasureWndPage)lis.parameter;
        // Clicking the page already shown does nothing.
        if (_page != mTreasureWndPage)
        {

            // When both server PK checks pass, the switch is refused and the current page stays.
            if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566) &&
                GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
            {
                return;
            }
            mTreasureWndPage = _page;
            RefreshUI();
        }
    }

    #region 宝藏
    /// <summary>
    /// 初始化宝藏
    /// </summary>
    private void InitTreasure()
    {
        // The query is sent before cached award data is read, so the page first draws from
        // whatever the manager already holds and RefershTreasure redraws whenever
        // actionTressureBox fires.
        TreasureManager.Instance.SendFBPreciousQuery();
        treasureDesLab.text = LanguageManager.Instance.GetLanguage(10710);
        _preciousawardData = TreasureManager.Instance.GetPreciousAwardData();
        LoaderAwardList();
        // friendsItem is only a template cloned by RefreshInGameFriends, so it stays hidden.
        Utils.SetActive(friendsItem, false);
    }

    private void RefershTreasure()
    {
        // Nothing is drawn until award data is cached and the current box id matches one of its
        // entries.
        if (_preciousawardData == null || _preciousawardData.Count <= 0)
        {
            return;
        }
        int currentHelpNum = TreasureManager.Instance.GetCurrentTreasureBoxHelpNum();
        PreciousAwardData currentData = ViewPreciousAward();
        if (currentData == null)
        {
            return;
        }
        boxLevel.text = LanguageManager.Instance.GetLanguage(10711, currentData.id);
        // noneCondition shows only text, fbCondition shows text plus the bind button, and
        // needFriend shows the progress slider and the friend slots instead of the text.
        switch ((PreciousAwardType)currentData.typeID)
        {
            case PreciousAwardType.noneCondition:
                Utils.SetActive(friendsList, false);
                Utils.SetActive(conditionDes, true);
                helpFriendsNumSlider.gameObject.SetActive(false);
                conditionDes.text = LanguageManager.Instance.GetLanguage(10713);
                Utils.SetActive(conditionFBBtn, false);
                Utils.SetActive(helpRight, false);
                break;
            case PreciousAwardType.fbCondition:
                Utils.SetActive(friendsList, false);
                helpFriendsNumSlider.gameObject.SetActive(false);
                Utils.SetActive(conditionFBBtn, true);
                Utils.SetActive(helpRight, false);
                Utils.SetActive(conditionDes, true);
                conditionDes.text = LanguageManager.Instance.GetLanguage(10714);
                break;
            case PreciousAwardType.needFriend:
                Utils.SetActive(friendsList, true);
                Utils.SetActive(conditionDes, false);
                helpFriendsNumSlider.gameObject.SetActive(true);
                // Progress is clamped to 1; e.g. 3 helps of 5 required gives 0.6 and label 3/5,
                // while 7 helps gives 1 and 5/5.
                float num = (float)currentHelpNum / (float)currentData.requireNum;
                helpFriendsNumSlider.value = num >= 1 ? 1 : num;
                helpFriendsNumLab.text = (currentHelpNum >= currentData.requireNum ? currentData.requireNum : currentHelpNum) + "/" + currentData.requireNum;
                Utils.SetActive(conditionFBBtn, false);
                bool _isHelpFinish = currentHelpNum >= currentData.requireNum;
                // helpRight is shown only while the help count is still below the requirement.
                Utils.SetActive(helpRight, !_isHelpFinish);
                invitationDesLab.text = LanguageManager.Instance.GetLanguage(10715);
                RefreshTreasureFriendsInfo();
                // With no helped friends every slot is cleared by passing null.
                if (cutFriendsList.Count > 0)
                {
                    RefreshInGameFriends(cutFriendsList[pageNum]);
                }
                else
                {
                    RefreshInGameFriends(null);
                }
                break;
            default:
                break;
        }
        // Runs for all three condition types, after the condition widgets are set.
        RefreshTreasureBox();//刷新宝箱状态
        SetArrowTips();
    }
    private void RefreshBoxBinDing()
    {
        // Only re-sends the treasure query; any redraw comes through the registered treasure
        // callbacks.
        TreasureManager.Instance.SendFBPreciousQuery();
    }
    private void RefreshTreasureFriendsInfo()
    {
        // Rebuilt from scratch on every refresh; pageNum is kept, and pulled back to the last page
        // when fewer pages remain.
        cutFriendsList.Clear();
        List<FBFriendsItemInfo> friendsInfos = TreasureManager.Instance.GetFaceBookTreasureFriendsForSever();
        // Pages grow in steps of five. With 7 friends: i 0 to 4 fill page one, at i 4 cutCount 5
        // is below 7 so page one is stored and cutCount becomes 10, then i 5 and 6 take friends 5
        // and 6, i 7 to 9 add null, and at i 9 the page is stored and the loop breaks, giving 2
        // pages. With exactly 5 friends one page is stored; with none, no pages.
        int cutCount = 5;
        if (friendsInfos != null && friendsInfos.Count > 0)
        {
            List<FBFriendsItemInfo> newfriendsInfo = new List<FBFriendsItemInfo>();
            for (int i = 0; i < cutCount; i++)
            {
                if (i + 1 > friendsInfos.Count)
                {
                    newfriendsInfo.Add(null);
                }
                else
                {
                    newfriendsInfo.Add(friendsInfos[i]);
                }
                if (i == cutCount - 1)
                {
                    if (cutCount < friendsInfos.Count)
                    {
                        cutFriendsList.Add(newfriendsInfo);
                        newfriendsInfo = new List<FBFriendsItemInfo>();
                        cutCount += 5;
                    }
                }
                if (i + 1 >= cutCount)
                {
                    cutFriendsList.Add(newfriendsInfo);
                    newfriendsInfo = new List<FBFriendsItemInfo>();
                    break;
                }
            }
        }
        // E.g. 3 pages shrinking to 1 with pageNum 2 gives pageNum 0; with no pages it also
        // becomes 0.
        if (pageNum >= cutFriendsList.Count)
        {
            pageNum = Mathf.Max(0, cutFriendsList.Count - 1);
        }
    }

    /// <summary>
    /// 刷新宝箱领取状态
    /// </summary>
    private void RefreshTreasureBox()
    {
        // Only states 1, 2 and 3 are handled; any other value leaves model, effect and collider
        // unchanged.
        int _state = TreasureManager.Instance.GetCurrentTreasureBoxState();
        if (_state == 1)//还没有领取
        {
            // Without helpers the box idles on Stand00 with no effect; with helpers it switches to
            // Stand01 and effect 1047, yet the collider stays off.
            if (TreasureManager.Instance.GetCurrentTreasureBoxHelpNum() == 0)
            {
                RefreshUIModle("Stand00", WrapMode.Loop);
                ReverEffect(currentEffectId);
            }
            else if (TreasureManager.Instance.GetCurrentTreasureBoxHelpNum() > 0)
            {
                RefreshUIModle("Stand01", WrapMode.Loop);
                RefreshGuildLevelUpBtnEffect(1047);
            }
            awardBoxCollider.enabled = false;
        }
        else if (_state == 2)//可以领取
        {
            // This is the only state that enables the box collider.
            awardBoxCollider.enabled = true;
            RefreshUIModle("Stand01", WrapMode.Loop);
            RefreshGuildLevelUpBtnEffect(1047);
        }
        else if (_state == 3)
        {
            // The model keeps whatever animation was last set; only the effect is removed.
            awardBoxCollider.enabled = false;
            ReverEffect(currentEffectId);
        }
    }

    private void RefreshFriendList()
    {
        // Called by actionTressureFriendsList; repaginates and redraws the current friend page
        // without touching the rest of the treasure page.
        RefreshTreasureFriendsInfo();
        if (cutFriendsList.Count > 0)
        {
            RefreshInGameFriends(cutFriendsList[pageNum]);
        }
        else
        {
            RefreshInGameFriends(null);
        }
    }

    private PreciousAwardData ViewPreciousAward()
    {
        if (_preciousawardData != null && _preciousawardData.Count > 0)
        {
            // Matches on the box id the manager reports at call time; returns null if no entry has
            // that id.
            return _preciousawardData.Find(a => { return a.id == TreasureManager.Instance.GetCurrentTreasureBoxId(); });
        }
        return null;
    }

    /// <summary>
    /// 设置玩家切换按钮状态
    /// </summary>
    private void RefreshChangeBtn()
    {
        // Left needs a page before pageNum and right needs one after it; a disabled button is
        // greyed and loses its collider.
        bool _isLeftCanClick = pageNum > 0;
        bool _isRightCanClick = pageNum + 1 < cutFriendsList.Count;

        Utils.SetGrey(changeLeft, !_isLeftCanClick);
        BoxCollider _leftBoxCollider = changeLeft.GetComponent<BoxCollider>();

        Utils.SetGrey(changeRight, !_isRightCanClick);
        BoxCollider _rightBoxCollider = changeRight.GetComponent<BoxCollider>();

        _leftBoxCollider.enabled = _isLeftCanClick;
        _rightBoxCollider.enabled = _isRightCanClick;
    }

    /// <summary>
    /// 设置游戏中的好友显示——5个
    /// </summary>
    /// <param name="_info"></param>
    private void RefreshInGameFriends(List<FBFriendsItemInfo> _info)
    {
        // Slots are built only on the first call; later calls just rebind data, so there are
        // always five slots.
        if (inGameFriendsList.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject go = (GameObject)Instantiate(friendsItem.gameObject);
                Utils.SetTransParent(go, friendsListGrid.transform);
                go.SetActive(true);
                FBFriendItemUI friendItem = go.GetComponent<FBFriendItemUI>();
                // _info must hold at least five entries here, which RefreshTreasureFriendsInfo
                // ensures by padding each page with null.
                friendItem.fbFriendsItemInfo = _info == null ? null : _info[i];
                friendItem.RefreshUI();
                inGameFriendsList.Add(friendItem);
            }
        }
        else
        {
            for (int i = 0; i < inGameFriendsList.Count; i++)
            {
                inGameFriendsList[i].fbFriendsItemInfo = _info == null ? null : _info[i];
                inGameFriendsList[i].RefreshUI();
            }
        }
        // The arrow buttons are refreshed after every redraw, since pageNum or the page count may
        // have changed.
        friendsListGrid.Reposition();
        RefreshChangeBtn();
    }

    #region 添加领取按钮
    private void LoaderAwardList()
    {
        if (_preciousawardData != null && _preciousawardData.Count > 0)
        {
            // The preview reward comes from the fbshowAwardId config entry; _preciousawardData
            // only decides whether it is drawn at all.
            AwardData awardData = LoaderManager.Instance.GetConfigData<AwardData>(GameParamData.Instance.fbshowAwardId);
            if (awardData == null)
            {
                return;
            }
            AwardInfo awardInfo = AwardInfo.NewAwardInfo(awardData);
            List<BagObjectInfo> listdata = awardInfo.awardItemList;
            for (int i = 0; i < awardInfo.awardParterList.Count; i++)
            {
                // Partner rewards are appended as items of their itemId with count 0, so one grid
                // shows both kinds.
                listdata.Add(ItemInfo.NewItemInfo(awardInfo.awardParterList[i].itemId, 0));
            }
            // Existing slots are reused by index and new ones created only past the current count;
            // e.g. 3 slots and 5 rewards reuse 3 and create 2.
            int num = finalItemUIList.Count;
            for (int i = 0; i < listdata.Count; ++i)
            {
                if (i < num)
                {
                    finalItemUIList[i].SetItem(listdata[i], listdata[i].count, false, false, false, false, false, false);
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                    Utils.SetTransParent(go, awardItemList.transform);
                    go.name = "AwardListItemUI" + i;
                    FinalItemUI finalItemUI = go.GetComponent<FinalItemUI>();
                    finalItemUI.actionClickItemCount = OnClickIcon;
                    finalItemUI.SetItem(listdata[i], listdata[i].count, false, false, false, false, false, false);
                    finalItemUIList.Add(finalItemUI);
                }
            }
            awardItemList.Reposition();
        }
    }
    #endregion

    /// <summary>
    /// 点击帮助
    /// </summary>
    public void OnClickHelp()
    {
        //帮助
        UIManager.Instance.OpenWindowByParamList<SelectFBFriendsWindow>(new List<object>() { SelectFBFriendsWindow.FBFriendsSelectType.help });
    }

    /// <summary>
    /// 点击宝箱
    /// </summary>
    public void OnClickBox()
    {
        // Plays Stand02 once with effect 1046 while the claim waits to be sent.
        RefreshUIModle("Stand02", WrapMode.Once);
        RefreshGuildLevelUpBtnEffect(1046);
        // The claim request goes out 1.5 seconds later through sendBoxToSever.
        StartCoroutine(sendBoxToSever());
        // Disabling the collider at once stops further clicks on the box from starting a second
        // claim during the wait; RefreshTreasureBox enables it again only in state 2.
        awardBoxCollider.enabled = false;
    }

    /// <summary>
    /// 发送宝箱领取给服务器
    /// </summary>
    /// <returns></returns>
    private IEnumerator sendBoxToSever()
    {
        yield return new WaitForSeconds(1.5f);
        TreasureManager.Instance.SendFBPreciousAward();
    }

    /// <summary>
    /// 点击绑定
    /// </summary>
    public void OnClickBinding()
    {
        // Unbound accounts get the bind window, bound accounts whose isFaceBookEnter is false
        // start doFBLogin(3), and otherwise nothing happens.
        if (!TreasureManager.Instance.isBingDingFB())
        {
            UIManager.Instance.OpenWindow<BindAccountWindow>();
            return;
        }
        if (!TreasureManager.Instance.isFaceBookEnter() && TreasureManager.Instance.isBingDingFB())
        {
            PlatformAPI.Instance.doFBLogin(3);
            return;
        }
    }

    private void RefreshGuildLevelUpBtnEffect(int effectID)
    {
        // Any effect still shown is returned under its old id before currentEffectId is
        // overwritten, because ReverEffect hands the pool the id it is given.
        if (mParticleEffect != null)
        {
            ReverEffect(currentEffectId);
        }
        currentEffectId = effectID;
        // A new effect is shown only while effectTrans is active; otherwise no effect remains
        // after this call.
        if (effectTrans.gameObject.activeSelf)
        {
            if (mParticleEffect == null)
            {
                if (mUIEffect == null)
                {
                    // mUIEffect is created once and kept for all later effects.
                    mUIEffect = GameUtils.GetUIEffect(effectTrans.gameObject, 100);
                }
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, effectID);
            }
            // ShowUIEffect can give back null, in which case nothing is shown.
            if (mParticleEffect == null)
            {
                return;
            }
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(effectTrans.gameObject.activeSelf);
        }
        else
        {
            ReverEffect(currentEffectId);
        }
    }

    public void ReverEffect(int effectID)
    {
        if (mParticleEffect != null)
        {
            // effectID must be the id the effect was shown with; callers pass currentEffectId.
            ParticleCtrlPool.Instance.RevertParticleCtrl(effectID, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            // Clearing the reference lets RefreshGuildLevelUpBtnEffect show a fresh effect next
            // time.
            mParticleEffect = null;
        }
    }

    #region 刷新宝箱模型
    private void RefreshUIModle(string modleAction, WrapMode _mode)
    {
        // The box is NPC config 539, drawn at 512x512 on the preview layer with the requested
        // animation and wrap mode.
        NpcInfo npcinfo = NpcInfo.NewNPCInfo(539, 0);
        if (mMyRenderCamera == null)
        {
            mMyRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        awardBox.mainTexture = mMyRenderCamera.CreateTexture(512, 512, LayerManager.previewLayer, npcinfo, RenderTextureType.npc, modleAction, _mode);
    }
    #endregion

    /// <summary>
    /// 点击玩家切换-左
    /// </summary>
    public void OnClickChangeLeft()
    {
        // Repeats the RefreshChangeBtn bound check, so cutFriendsList is not indexed past its
        // start even if a click arrives while the button is disabled.
        bool _isLeftCanClick = pageNum > 0;
        if (!_isLeftCanClick)
        {
            return;
        }
        pageNum--;
        RefreshInGameFriends(cutFriendsList[pageNum]);
    }

    /// <summary>
    /// 点击玩家切换-右
    /// </summary>
    public void OnClickChangeRight()
    {
        // Repeats the RefreshChangeBtn bound check, so cutFriendsList is not indexed past its end
        // even if a click arrives while the button is disabled.
        bool _isRightCanClick = pageNum + 1 < cutFriendsList.Count;
        if (!_isRightCanClick)
        {
            return;
        }
        pageNum++;
        RefreshInGameFriends(cutFriendsList[pageNum]);
    }

    #endregion

    #region 邀请
    private void InitInvitition()
    {
        // Only sends the query; RefreshInvitition draws the list when actionInviteGetGiftList or a
        // platform login fires.
        TreasureManager.Instance.SendFBInviteQuery();
        // The init callback is assigned only while no item UI has been collected; it gathers the
        // FBGetInvitAwardItemUI objects the scroll creates.
        if (fbGetInviAwardItemUIList.Count == 0)
        {
            invitationScroll.OnScrollInitFinish = (_list) =>
            {
                foreach (BetterScrollObject info in _list)
                {
                    FBGetInvitAwardItemUI fb = info as FBGetInvitAwardItemUI;
                    fbGetInviAwardItemUIList.Add(fb);
                }
            };
        }
    }

    private void RefreshInvitition()
    {
        // Null data clears the scroll and leaves the count label unchanged.
        inviteAwardDataList = TreasureManager.Instance.GetInviteAwardData();
        if (inviteAwardDataList != null)
        {
            helpInvitationNum.text = LanguageManager.Instance.GetLanguage(10717, TreasureManager.Instance.GetInviteCount());
            // Clearing first means each refresh shows only the current data.
            invitationScroll.ClearData();
            invitationScroll.AddItemList(inviteAwardDataList);
            invitationScroll.ResetPosition();
        }
        else
        {
            invitationScroll.ClearData();
        }
        // Red dots are recomputed on every refresh, whichever page is shown.
        SetArrowTips();
    }
    #endregion

    #region 点赞

    private void InitLike()
    {
        // Only sends the query; RefreshLike draws the page when a like event fires.
        TreasureManager.Instance.SendFBLikeQuery();
        if (fbGetZanAwardItemUIList.Count == 0)
        {
            // Assigned only while no like item UI has been collected, in the same way as the
            // invitation page.
            zanScroll.OnScrollInitFinish = (_list) =>
            {
                foreach (BetterScrollObject info in _list)
                {
                    FBGetLikeAwardItemUI fb = info as FBGetLikeAwardItemUI;
                    fbGetZanAwardItemUIList.Add(fb);
                }
            };
        }

    }

    private void RefreshLike()
    {
        // When the data is null the scroll and the count label keep their last contents; only the
        // red dots are updated.
        likeAwardDataList = TreasureManager.Instance.GetLikeAwardData();
        if (likeAwardDataList != null)
        {
            //点赞人数
            zanNumLab.text = LanguageManager.Instance.GetLanguage(10721, TreasureManager.Instance.GetLikeCount());
            zanScroll.ClearData();
            zanScroll.AddItemList(likeAwardDataList);
            zanScroll.ResetPosition();
        }
        SetArrowTips();
    }

    /// <summary>
    /// 点击点赞按钮
    /// </summary>
    public void OnClickZanBtn()
    {
        // Any later PlatformAPI.ActionFBLikeChange redraws this page through RefreshLike.
        PlatformAPI.Instance.DoFBLike();
    }
    #endregion

    #region 分享
    private void InitShare()
    {
        // Same reuse-or-create scheme as LoaderAwardList, driven by shareAwardId and needing no
        // server data.
        AwardData awardData = LoaderManager.Instance.GetConfigData<AwardData>(GameParamData.Instance.shareAwardId);
        if (awardData != null)
        {
            AwardInfo awardInfo = AwardInfo.NewAwardInfo(awardData);
            List<BagObjectInfo> listdata = awardInfo.awardItemList;
            for (int i = 0; i < awardInfo.awardParterList.Count; i++)
            {
                listdata.Add(ItemInfo.NewItemInfo(awardInfo.awardParterList[i].itemId, 0));
            }
            int num = shareFinalItemUIList.Count;
            for (int i = 0; i < listdata.Count; ++i)
            {
                if (i < num)
                {
                    shareFinalItemUIList[i].SetItem(listdata[i], listdata[i].count, false, false, false, false, false, false);
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                    Utils.SetTransParent(go, awardListGrid.transform);
                    go.name = "invitAwardItemUI" + i;
                    FinalItemUI finalItemUI = go.GetComponent<FinalItemUI>();
                    finalItemUI.actionClickItemCount = OnClickIcon;
                    finalItemUI.SetItem(listdata[i], listdata[i].count, false, false, false, false, false, false);
                    shareFinalItemUIList.Add(finalItemUI);
                }
            }
            awardListGrid.Reposition();
        }
    }
    private void RefreshShare()
    {

    }
    public void OnClickShare()
    {
        // Passes the localized strings 10724 and 10725 to the Facebook share.
        PlatformAPI.Instance.ShareFBLink(LanguageManager.Instance.GetLanguage(10724),
             LanguageManager.Instance.GetLanguage(10725));
    }
    #endregion

    #region 好友
    private void InitFriends()
    {
        // Queries friends; RefreshFriends then draws at once from cached data and again when
        // actionFriendsList fires.
        TreasureManager.Instance.SendFBFriendsQuery();
        if (fbFriendsGameInfoItemUIList.Count == 0)
        {
            friendsBetterScroll.OnScrollInitFinish = (_List) =>
            {
                foreach (BetterScrollObject info in _List)
                {
                    // A direct cast, unlike the as used on the invitation and like pages, so any
                    // other item type throws here.
                    FBFriendsGameInfoItemUI fb = (FBFriendsGameInfoItemUI)info;
                    fbFriendsGameInfoItemUIList.Add(fb);
                }
            };
        }
    }

    private void RefreshFriends()
    {
        List<FBFriendsItemInfo> friendsInfos = TreasureManager.Instance.GetFaceBookFriendForSever();
        // A null or empty list hides the scroll and shows the empty view with a rendered model
        // instead.
        if (friendsInfos != null && friendsInfos.Count > 0)
        {
            friendsBetterScroll.gameObject.SetActive(true);
            Utils.SetActive(noneFriends, false);
            friendsBetterScroll.ClearData();
            friendsBetterScroll.AddItemList(friendsInfos);
            friendsBetterScroll.ResetPosition();
        }
        else
        {
            friendsBetterScroll.gameObject.SetActive(false);
            emptyDes.text = LanguageManager.Instance.GetLanguage(10727);
            Utils.SetActive(noneFriends, true);
            RefreshFriendsEmptyModle();
        }
    }
    /// <summary>
    /// 刷新空白模型
    /// </summary>
    private void RefreshFriendsEmptyModle()
    {
        // The model comes from GameParamData.showModelID and is rendered as a partner through its
        // own render camera.
        NpcInfo npcinfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
        if (mMyFriendsRenderCamera == null)
        {
            mMyFriendsRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        emptyTex.mainTexture = mMyFriendsRenderCamera.CreateTexture(512, 512, LayerManager.previewLayer, (WinInfo)npcinfo, RenderTextureType.partner);
    }
    public void OnClickGoToInvite()
    {
        // Same bind and login gate as OnClickBinding; only a bound account with isFaceBookEnter
        // true reaches the invite selection.
        if (!TreasureManager.Instance.isBingDingFB())
        {
            UIManager.Instance.OpenWindow<BindAccountWindow>();
            return;
        }
        if (!TreasureManager.Instance.isFaceBookEnter() && TreasureManager.Instance.isBingDingFB())
        {
            PlatformAPI.Instance.doFBLogin(3);
            return;
        }
        //邀请
        UIManager.Instance.OpenWindowByParamList<SelectFBFriendsWindow>(new List<object>() { SelectFBFriendsWindow.FBFriendsSelectType.invitation });
    }

    #endregion

    #region 公用
    /// <summary>
    /// 点击单个物体查看信息
    /// </summary>
    /// <param name="_info"></param>
    private void OnClickIcon(BagObjectInfo _info, int count)
    {
        // Equipment, pets and other items each open their own tips window; a null entry opens
        // nothing.
        if (_info != null)
        {
            if (_info.itemType == ItemType.equip)
            {
                // The cast keeps the same object, so unlockTime is set on the caller's EquipInfo
                // itself.
                EquipInfo equipInfo = (EquipInfo)_info;
                equipInfo.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() {
                    equipInfo,
                    EquipTipsOpenType.nobtn,
                    null });
            }
            else
            {
                // Non-equipment is rebuilt from configID, so the tips window gets a new ItemInfo
                // rather than the clicked one.
                ItemInfo _itemInfo = ItemInfo.NewItemInfo(_info.configID, 0);
                if (_itemInfo.subType == ItemSubType.pet)
                {
                    // Pet items open partner tips for a partner built from the item's itemValue.
                    PartnerInfo partnerInfo = PartnerInfo.NewConfigPartnerInfo(_itemInfo.itemValue);
                    partnerInfo.unlockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { partnerInfo, true });
                }
                else
                {
                    // The count shown is the one the slot reported, not the one stored on the
                    // rebuilt item.
                    _itemInfo.count = count;
                    _itemInfo.unLockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _itemInfo, ItemTipsOpenType.notbag, false });
                }
            }
        }
    }
    #endregion
}
