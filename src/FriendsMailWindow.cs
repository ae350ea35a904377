/*
 * Runs a tabbed window with friend, mail and fan-activity pages, showing only the page transform
 * that matches mNowWndPage. OnInitWindow looks up one page node per enum value and wires scroll
 * and award callbacks; OnOpenWindow restores the saved friend state and then rebuilds the current
 * page. Manager events registered in OnRegisterEvent drive later updates: mail changes reselect
 * the first mail, friend-list changes rebuild the grouped list, chat messages are appended, and
 * icon replies patch friend entries. On close, FriendsManager.lastNoteData keeps the selected
 * friend and which category headers are open, and the preview render camera is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class FriendsMailWindow : MyWindow
{
    /// <summary>
    /// Declaration order matters: each value's name is the child path under "page/", and its
    /// ordinal indexes the title array read in RefreshWndPage.
    /// </summary>
    public enum WndPage
    {
        friend,
        mail,
        fansBtn,
    }
    private ChooseState mChooseState;

    /// <summary>
    /// Replaced by the first window parameter in OnSetWndParamList; it is also the only value
    /// OnGetWndParamList hands back.
    /// </summary>
    private WndPage mNowWndPage = WndPage.mail;
    /// <summary>
    /// Set together with mCurPlayerID from the optional second and third window parameters.
    /// ReLoadFriendData also uses it as the category forced open when it restores the saved note.
    /// </summary>
    private DraviLix.FriendListType mCurFriendListType;
    /// <summary>
    /// A value above zero makes ReLoadFriendData select this player in mCurFriendListType. It is
    /// then reset to 0, so later openings fall back to the saved note.
    /// </summary>
    private long mCurPlayerID;

    /// <summary>
    /// Filled once in OnInitWindow with one entry per WndPage value, so RefreshWndPage can index it
    /// with any page.
    /// </summary>
    private Dictionary<WndPage, Transform> mDicPageTrans = new Dictionary<WndPage, Transform>();
    private CommonPageCtrl<WndPage> mCommonPageCtrl;

    public UILabel mLabPageName;
    public Transform friendTrans;
    public Transform anchorUp;
    public Transform anchorLow;

    public UISprite bj;

    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    public Transform mTrUnLockBtn;

    public UILabel mLabRemainTime;
    /// <summary>
    /// Captured before any shift by ResetPostion, and restored when the expression panel from
    /// OnClickFace closes.
    /// </summary>
    private Vector3 mInitPos;
    /// <summary>
    /// Makes OnUpdate refresh the mail page only once after the shown mail's countdown reaches
    /// zero. OnClickMail clears it for each newly selected mail.
    /// </summary>
    private bool isrefresh;

    protected override void OnInitWindow()
    {
        Transform BtnNode = friendTrans.Find("btn");
        mInitPos = friendTrans.localPosition;

        // Each page node is found at "page/" plus the enum name, for example WndPage.fansBtn maps
        // to "page/fansBtn".
        foreach (WndPage _page in Enum.GetValues(typeof(WndPage)))
        {
            mDicPageTrans.Add(_page, friendTrans.Find("page/" + _page.ToString()));
        }
        // The page buttons report clicks to OnClickChangePage, which reads the target page from
        // the button's listener parameter.
        mCommonPageCtrl = new CommonPageCtrl<WndPage>(mListCommonPageBtn, OnClickChangePage);
        mbCloseCamera = true;

        // Each section caches its own UI and scroll callbacks here. Nothing is filled with data
        // until RefreshWndPage runs on open.
        OnInitMail();
        OnInitFriend();
        OnInitFanActivity();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mNowWndPage };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter is always the page. The second and third, when present, are a friend
        // list type and a player id.
        mNowWndPage = (WndPage)_params[0];
        if (_params.Count >= 2)
        {
            mCurFriendListType = (DraviLix.FriendListType)_params[1];
            mCurPlayerID = (long)_params[2];
        }
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        // Returning -1 means translate() is no longer blocked. Because onTranlate compares this
        // field with the shown mail id, a reply to a translation started before the window closed
        // is dropped.
        translateMailId = -1;
        Utils.SetActive(mTrUnLockBtn, mNowWndPage == WndPage.mail);
        AudioSourceManager.Instance.PlayMusic(103);
        // Runs before RefreshWndPage so the friend page is built with the restored open headers
        // and selected friend.
        ReLoadFriendData();
        RefreshWndPage();
        OnRefreshNewMailFlag();
        // With no mail cached, the mail path never selects a mail, so the preview model is
        // prepared here instead.
        if (mailInfoList.Count ==0)
        {
            RefreshModel();
        }
        // The chat input appears only for a selected friend who is not blacklisted; otherwise the
        // preview model is shown in its place.
        inputTrans.gameObject.SetActive(mNowFriendInfo != null && !FriendsManager.Instance.IsBlack(mNowFriendInfo.id));
        Utils.SetActive(mTrModel, !inputTrans.gameObject.activeSelf);
    }

    protected override void OnCloseWindow()
    {
        // Saves the friend state before the search field is reset, so the next opening can restore
        // it.
        NoteFiendData();
        mInputName.value = mInputName.defaultText;
        // Clearing the textures matters because RefreshModel skips its work while mTexPreviews
        // already has a texture. Without this, a reopened window would keep a texture from the
        // released camera.
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            mTexPreviews2.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnUnRegister, and the two lists must be
    /// changed together.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        MailManager.Instance.actionMailUpdate += OnMailUpdate;
        FriendsManager.Instance.actionFriendListChange += OnFriendListChange;
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
        ChatManager.Instance.actionChatTranlateChange += OnChatTranslateChange;
        UIEventListener.Get(mLabMailContent.gameObject).onLongPress += OnLongPress;
        UIEventListener.Get(mLabMailContent.gameObject).onClick += OnClickUrl;
        RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
    }

    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        MailManager.Instance.actionMailUpdate -= OnMailUpdate;
        FriendsManager.Instance.actionFriendListChange -= OnFriendListChange;
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
        ChatManager.Instance.actionChatTranlateChange -= OnChatTranslateChange;
        UIEventListener.Get(mLabMailContent.gameObject).onLongPress -= OnLongPress;
        UIEventListener.Get(mLabMailContent.gameObject).onClick -= OnClickUrl;
        RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
        // Both the friend and search item UIs cached by the scroll-init callbacks are reverted
        // when the window unregisters.
        foreach (FriendItemUI _item in mListFriendItemUI)
        {
            _item.Revert();
        }
         foreach (FriendFindItemUI _item in mListFriendFindItemUI)
        {
            _item.Revert();
        }
    }

    /// <summary>
    /// A successful connection to the PK server closes this window through the normal close path,
    /// including its sound and mail-point refresh.
    /// </summary>
    private void OnConnectPkServerResult(NetworkType _result)
    {
        if (_result == NetworkType.ConnectSucceed)
        {
            OnClickCloceWindow();
        }
    }

    /// <summary>
    /// Checked every frame, only on the mail page: for a shown mail whose isToday holds, the
    /// countdown label is updated. Once the remaining time reaches 0, the mail page is rebuilt a
    /// single time.
    /// </summary>
    protected override void OnUpdate()
    {
        if (mNowWndPage == WndPage.mail)
        {
            if (mMailInfo != null && mMailInfo.isToday())
            {
                mLabRemainTime.text = mMailInfo.remainTime;
                if (mMailInfo.reaminIntTime <= 0 && isrefresh ==false)
                {
                    OnRefreshMail();
                    isrefresh = true;
                }
            }
        }
    }

    /// <summary>
    /// The target page comes from UIEventListener.parameter on the clicked button. Clicking the
    /// page already shown does nothing.
    /// </summary>
    void OnClickChangePage(GameObject _go)
    {
        UIEventListener mUIEventListener = _go.transform.GetComponent<UIEventListener>();
        WndPage _page = (WndPage)mUIEventListener.parameter;
        if (mNowWndPage == _page)
        {
            return;
        }
        mNowWndPage = _page;
        RefreshWndPage();
    }

    /// <summary>
    /// The title is taken from the language array at the page's ordinal; for example, mail (1) uses
    /// the second entry. A missing or short array leaves the old title. The fan page then
    /// overwrites the title in OnRefreshFan.
    /// </summary>
    void RefreshWndPage()
    {
        string[] _str = LanguageManager.Instance.GetLanguageBuf(323);
        if (_str != null && (int)mNowWndPage < _str.Length)
        {
            mLabPageName.text = _str[(int)mNowWndPage];
        }
        foreach (WndPage _page in Enum.GetValues(typeof(WndPage)))
        {
            Utils.SetActive(mDicPageTrans[_page], _page == mNowWndPage);
        }
        // The unlock-info button belongs only to the mail page, so it is toggled with every page
        // change as well as on open.
        Utils.SetActive(mTrUnLockBtn, mNowWndPage == WndPage.mail);
        mCommonPageCtrl.SetSelect(mNowWndPage);
        RefreshCurPage();
    }

    /// <summary>
    /// The fan scroll is hidden on the mail and friend pages and shown only for fansBtn, before its
    /// items are rebuilt.
    /// </summary>
    void RefreshCurPage()
    {
        switch (mNowWndPage)
        {
            case WndPage.mail:
                OnRefreshMail();
                fansItemScroll.gameObject.SetActive(false);
                break;
            case WndPage.friend:
                OnRefreshFriend();
                fansItemScroll.gameObject.SetActive(false);
                break;
            case WndPage.fansBtn:
                fansItemScroll.gameObject.SetActive(true);
                OnRefreshFan();
                break;
        }
    }

    #region Mail
    public Transform mTrMailEmpty;
    public BetterScrollView scroll;
    public Transform mTrMailList;

    public UILabel mLabMailContent;
    public UIScrollView scrollContent;
    public UILabel mLabType;
    public UILabel mLabFrom;

    /// <summary>
    /// The mail whose content is shown. MailUI items read it through actionGetMailInfo to draw
    /// their highlight, and get, delete, translate and URL clicks act on it.
    /// </summary>
    private MailInfo mMailInfo;

    public Transform mTrTips;
    public UILabel mLabTipsNum;
    public Transform mTrGetBtn;
    public Transform mTrDelBtn;
    public Transform mTrContent;

    /// <summary>
    /// Grid under "page/mail/mailcontent/award" holding the fixed set of award slots made in
    /// InitAward.
    /// </summary>
    private UIGrid mGirdAward;

    private List<MailUI> mListMailUI = new List<MailUI>();
    private List<MailInfo> mailInfoList = new List<MailInfo>();
    private List<FinalItemUI> mListAwardList = new List<FinalItemUI>();

    /// <summary>
    /// Number of award slots created once. RefreshAward walks only these slots, so a mail with 12
    /// awards shows its first 10.
    /// </summary>
    private static int showAwardNum = 10;
    ItemTipsOpenType itemopentype;


    void OnInitMail()
    {
        InitMailListUI();
        InitMailContent();
        InitAward();
    }

    /// <summary>
    /// Rebuilds the list, the empty state and the new-mail flag, and then selects the first mail
    /// when any exist.
    /// </summary>
    void OnRefreshMail()
    {
        RefreshMailList();
        RefreshEmpty();
        OnRefreshNewMailFlag();
        if (mailInfoList.Count != 0)
        {
            // RefreshMailContent fills content for the current or first mail, then OnClickMail
            // switches the selection to the first mail and marks it read.
            RefreshMailContent();
            OnClickMail(mailInfoList[0]);
        }
    }

    void InitMailListUI()
    {
        // The scroll view reports the item objects it created. Each is bound to OnClickMail and
        // given closures that read mChooseState and mMailInfo at call time, so highlights follow
        // later selections.
        scroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListMailUI.Clear();
            foreach (BetterScrollObject _item in _list)
            {
                MailUI _ui = _item as MailUI;
                _ui.actionChooseMailInfo = OnClickMail;
                _ui.actiongGetChooseState = () => { return mChooseState; };
                _ui.actionGetMailInfo = () => { return mMailInfo; };
                mListMailUI.Add(_ui);
            }
        };

    }

    void RefreshMailList()
    {
        // Replaces the cached list with the manager's full list and rebuilds the scroll from
        // scratch, scrolled back to its start.
        mailInfoList = MailManager.Instance.GetAllMailList();
        scroll.ClearData();
        scroll.AddItemList(mailInfoList);
        scroll.ResetPosition();
    }

    void InitMailContent()
    {
        Utils.SetActive(mTrTips, false);
    }

    /// <summary>
    /// Re-reads the mail list. When no mail is selected it takes the first one and sizes the text
    /// area: taller (392/368) without awards, shorter (192/168) to leave room for the award grid.
    /// </summary>
    void RefreshMailContent()
    {
        mailInfoList = MailManager.Instance.GetAllMailList();
        if (mMailInfo == null)
        {
            mMailInfo = mailInfoList[0];
            if (mMailInfo.awardItemList.Count == 0)
            {
                bj.height = 392;
                mLabMailContent.height = 368;
            }
            else
            {
                bj.height = 192;
                mLabMailContent.height = 168;
            }
        }
        mLabRemainTime.text = mMailInfo.remainTime;
        string mailContent = string.Empty;
        // Guild mail text goes through GameUtils.ReplaceToEnSymbol. For every mail, the translated
        // text is used while the mail's translate flag is set.
        if (mMailInfo.mailType == DraviLix.MailType.guild)
        {
            mailContent = GameUtils.ReplaceToEnSymbol(mMailInfo.translate ? mMailInfo.translateInfo : mMailInfo.info);
        }
        else
        {
            mailContent = mMailInfo.translate ? mMailInfo.translateInfo : mMailInfo.info;
        }
        // Only GM mail gets its angle-bracketed text turned into a clickable link that uses the
        // mail's Url.
        if (mMailInfo.isGMMail)
        {
            ReplaceUrl(ref mailContent);
        }
        mLabMailContent.text = mailContent;
        mLabType.text = mMailInfo.title;
        mLabFrom.text = mMailInfo.writer;
        // A mail with awards offers the get button; a mail without awards offers delete instead.
        if (mMailInfo.hasAward)
        {
            Utils.SetActive(mTrGetBtn, true);
            Utils.SetActive(mTrDelBtn, false);
        }
        else
        {
            Utils.SetActive(mTrGetBtn, false);
            Utils.SetActive(mTrDelBtn, true);
        }
        // Mails with typeid 2 never show the get button, even when they carry awards.
        if (mMailInfo.typeid == 2)
        {
            Utils.SetActive(mTrGetBtn, false);
        }
        RefreshAward();
        scrollContent.ResetPosition();
    }

    /// <summary>
    /// Runs only when the text contains both '&lt;' and '&gt;', and replaces every occurrence of
    /// each. For example, "see &lt;here&gt;" becomes "see [url=U][47d9ff][u]here[/u][-][/url]",
    /// with U the mail's Url. That link is what OnClickUrl later opens.
    /// </summary>
    void ReplaceUrl(ref string mailContent)
    {
        if (mailContent.IndexOf('<') >= 0 && mailContent.IndexOf('>') >= 0)
        {
            mailContent = mailContent.Replace("<", "[url=" + mMailInfo.Url + "][47d9ff][u]");
            mailContent = mailContent.Replace(">", "[/u][-][/url]");
        }
    }

    /// <summary>
    /// Only sends the request. The view changes once MailManager raises actionMailUpdate, which
    /// reaches OnMailUpdate.
    /// </summary>
    public void OnClickGetBtn()
    {
        MsgManager.Instance.SendMailOperateReq(mMailInfo.id, MailOperate.award);
    }

    /// <summary>
    /// When the mail has awards and its state is not ATTACH (the state in which RefreshAward greys
    /// the slots), notice 122 is shown and the delete is sent from its callback. Otherwise the
    /// delete is sent at once.
    /// </summary>
    public void OnClickDelBtn()
    {
        if (mMailInfo.hasAward && mMailInfo.mailState != DraviLix.MailStatus.ATTACH)
        {
            GameNotice.ShowNotice(122, delegate(object _) {
            MsgManager.Instance.SendMailOperateReq(mMailInfo.id, MailOperate.del);
                });
        }
        else
        {
            MsgManager.Instance.SendMailOperateReq(mMailInfo.id, MailOperate.del);
        }
    }

    /// <summary>
    /// Resets the one-shot expiry refresh and sizes the text area by award count, using the same
    /// heights as RefreshMailContent. It then shows the mail and rebinds every list item so its
    /// highlight reads the new selection.
    /// </summary>
    void OnClickMail(MailInfo _info)
    {
        isrefresh = false;
        if (_info.awardItemList.Count == 0)
        {
            bj.height = 392;
            mLabMailContent.height = 368;
        }
        else
        {
            bj.height = 192;
            mLabMailContent.height = 168;
        }
        if (_info != null)
        {
            mChooseState = ChooseState.choose;
            mMailInfo = _info;
            RefreshMailContent();
            foreach (MailUI _ui in mListMailUI)
            {
                _ui.actiongGetChooseState = () => { return mChooseState; };
                _ui.actionGetMailInfo = () => { return mMailInfo; };
                _ui.RefreshSelect();
            }

            // The local status changes before the request is sent, so OnRefreshNewMailFlag
            // recounts with this mail already read.
            if (mMailInfo.mailState == DraviLix.MailStatus.NOREAD)
            {
                MailManager.Instance.OnModifyMail(mMailInfo, MailStatus.READ);
                MsgManager.Instance.SendMailOperateReq(mMailInfo.id, MailOperate.read);
                OnRefreshNewMailFlag();
            }
        }
        // Keeps the empty placeholder in step with mailInfoList after every selection.
        RefreshEmpty();
    }

    /// <summary>
    /// Builds showAwardNum item slots from the FinalItemUI prefab under the award grid, scaled to
    /// 0.8. Each slot opens item tips through OnClickItem.
    /// </summary>
    void InitAward()
    {
        Transform AardTrans = friendTrans.Find("page/mail/mailcontent/award");
        mGirdAward = AardTrans.GetComponent<UIGrid>();
        for (int i = 0; i < showAwardNum; i++)
        {
            GameObject _item = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
            Utils.SetTransParent(_item, mGirdAward.transform);
            _item.transform.localScale = Vector3.one * 0.8f;
            FinalItemUI _mFinalItem = _item.GetComponent<FinalItemUI>();
            _mFinalItem.actionClickItem = OnClickItem;
            mListAwardList.Add(_mFinalItem);
        }
    }
    /// <summary>
    /// Shows one slot per award up to the slot count, hides the rest, and greys every shown slot
    /// once the mail state is ATTACH. Reposition then lays out the slots that remain active.
    /// </summary>
    void RefreshAward()
    {
        if (mMailInfo.hasAward)
        {
            mGirdAward.gameObject.SetActive(true);
            for (int i = 0; i < mListAwardList.Count; i++)
            {
                if (i < mMailInfo.awardItemList.Count)
                {
                    mListAwardList[i].gameObject.SetActive(true);
                    mListAwardList[i].SetItem(mMailInfo.awardItemList[i], mMailInfo.awardItemList[i].count, true, false, false , false, false, false);
                    Utils.SetGrey(mListAwardList[i].transform, mMailInfo.mailState == DraviLix.MailStatus.ATTACH);
                }
                else
                {
                    mListAwardList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            mGirdAward.gameObject.SetActive(false);
        }
        mGirdAward.Reposition();
    }

    /// <summary>
    /// Opens a tips window that matches the item type: item tips without bag actions, equipment
    /// tips with no buttons, or partner tips. Partner tips open only when partner data is present.
    /// </summary>
    void OnClickItem(BagObjectInfo _item)
    {
        BagObjectInfo info = _item;
        if (_item.itemType == ItemType.item)
        {
            itemopentype = ItemTipsOpenType.notbag;
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { info, itemopentype, false }, false);
        }
        if (_item.itemType == ItemType.equip)
        {
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { info, EquipTipsOpenType.nobtn , null }, false);
        }
        if (_item.itemType == ItemType.partner)
        {
            BagPartnerInfo _info = _item as BagPartnerInfo;
            if (_info.partnerInfo != null)
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { _info.partnerInfo }, false);
        }
    }

    /// <summary>
    /// With no mail, the list and content are hidden and the empty placeholder is shown; otherwise
    /// the reverse.
    /// </summary>
    void RefreshEmpty()
    {
        if (mailInfoList.Count != 0)
        {
            Utils.SetActive(mTrMailEmpty, false);
            Utils.SetActive(mTrMailList, true);
            Utils.SetActive(mTrContent, true);
        }
        else
        {
            Utils.SetActive(mTrMailList, false);
            Utils.SetActive(mTrContent, false);
            Utils.SetActive(mTrMailEmpty, true);

        }
    }

    /// <summary>
    /// Runs on any mail change from MailManager, including get and delete replies. It rebuilds the
    /// list and always moves the selection back to the first mail.
    /// </summary>
    void OnMailUpdate()
    {
        RefreshMailList();
        if (mailInfoList.Count != 0)
        {
            RefreshMailContent();
            OnClickMail(mailInfoList[0]);
        }
        OnRefreshNewMailFlag();
        RefreshEmpty();
    }

    /// <summary>
    /// The tip marker stays visible while any mail is new or any award is unclaimed. The count
    /// label is updated even when the marker is hidden.
    /// </summary>
    void OnRefreshNewMailFlag()
    {
        int _num = MailManager.Instance.GetAllNewMaillSum();
        mLabTipsNum.text = _num.ToString();
        if (_num == 0 && !MailManager.Instance.HasAwardNotGet())
        {
            Utils.SetActive(mTrTips, false);
        }
        else
        {
            Utils.SetActive(mTrTips, true);
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the mail point on MailManager before closing, so indicators outside this window
    /// reflect mail read here.
    /// </summary>
    public void OnClickCloceWindow()
    {
        AudioSourceManager.Instance.PlayMusic(104);
        MailManager.Instance.RefreshMailPoint();
        UIManager.Instance.CloseWindow<FriendsMailWindow>(false);
    }
    public void OnClicUnlockInfoBtn()
    {
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, LanguageManager.Instance.GetLanguage(1828) }, false);
    }
    #region Friend
    public Transform mTrModel;
    public UITexture mTexPreviews;
    public UITexture mTexPreviews2;
    public BetterScrollView mScrollFriend;
    public Transform mTrAddFriendFlag;
    public Transform mTrFriendFlag;
    public Transform mTrAddFriendBtn;
    public UILabel mLabAddFriendNum2;
    private RenderCamera mRenderCamera;
    public UIChatScrollView chatScrollView;
    public Transform inputTrans;
    public UIInput input;
    public VoiceCtrl voice;
    public Transform mTrNormal;
    public Transform mTrSearch;
    public UILabel mLabSearchKey;
    public UIInput mInputName;
    public BetterScrollView mSearchScrollView;
    public Transform noneFriend;
    /// <summary>
    /// When true, the friend page shows search results for mNowSearchKey instead of the grouped
    /// category list.
    /// </summary>
    bool mbSearch = false;

    /// <summary>
    /// Row heights handed to mScrollFriend: category headers use listNodeHeight, friend rows
    /// firendNodeHeight.
    /// </summary>
    private static float listNodeHeight = 83f;
    private static float firendNodeHeight = 102f;

    private FriendInfo mNowFriendInfo;
    /// <summary>
    /// Id of the mail whose translation is awaited, or -1 when none is. A positive value blocks
    /// further translate requests.
    /// </summary>
    private long translateMailId =-1;

    private FriendInfo mSearchSelectFriendInfo;
    private string mNowSearchKey;

    /// <summary>
    /// The five persistent category headers in display order. Their isOpen flags survive across
    /// openings through the saved note.
    /// </summary>
    private List<FriendNodeInfo> mListFriendListNode = new List<FriendNodeInfo>();
    private List<FriendFindItemUI> mListFriendFindItemUI = new List<FriendFindItemUI>();
    private List<FriendItemUI> mListFriendItemUI = new List<FriendItemUI>();
    /// <summary>
    /// The flattened header-and-friend list last shown, searched by OnFbIconChange when icon
    /// replies arrive.
    /// </summary>
    private List<FriendNodeInfo> mListFriendNodeInfo = new List<FriendNodeInfo>();
    /// <summary>
    /// The last search result list, also patched by OnFbIconChange.
    /// </summary>
    private List<FriendInfo> mListFirendInfo = new List<FriendInfo>();

    void OnInitFriend()
    {
        Utils.SetActive(noneFriend, false);
        voice.chatChannel = DraviLix.ChatChannel.personal;
        OnInitFriendPageFriend();
    }
    /// <summary>
    /// After rebuilding the list, it records the current friend chat counts in FriendsManager and
    /// lets any menu tip listener update.
    /// </summary>
    void OnRefreshFriend()
    {
        RefreshAddFlag();
        OnRefreshFriendPageFriend();
        FriendsManager.Instance.SetOldFriendChatCount();
        if (FriendsManager.Instance.actionUpdateMenuFrendsTip != null)
        {
            FriendsManager.Instance.actionUpdateMenuFrendsTip.Invoke();
        }
    }

    /// <summary>
    /// The friend-page flag, the add-friend flag and the count label are shown only while at least
    /// one friend application exists.
    /// </summary>
    void RefreshAddFlag()
    {
        int _num = FriendsManager.Instance.GetFriendNum(DraviLix.FriendListType.apply);
        if (_num <= 0)
        {
            Utils.SetActive(mTrFriendFlag, false);
            Utils.SetActive(mTrAddFriendFlag, false);
            Utils.SetActive(mLabAddFriendNum2, false);
        }
        else
        {
            Utils.SetActive(mTrFriendFlag, true);
            Utils.SetActive(mTrAddFriendFlag, true);
            Utils.SetActive(mLabAddFriendNum2, true);
        }

    }
    /// <summary>
    /// Moves the friend panel by the gap between the two anchors. For example, anchorLow.y = -300
    /// and anchorUp.y = -500 shift it up by 200. OnClickFace undoes this through mInitPos.
    /// </summary>
    void ResetPostion()
    {
        float _inval = anchorLow.localPosition.y - anchorUp.localPosition.y;
        Vector3 _postion = friendTrans.localPosition;
        _postion.y += _inval;
        friendTrans.localPosition = _postion;
    }

    /// <summary>
    /// Does nothing while a preview texture exists. Otherwise it creates the render camera on first
    /// use and renders the configured model into two 768x768 textures, both built from the same NPC
    /// info.
    /// </summary>
    void RefreshModel()
    {
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo _npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _npcInfo, RenderTextureType.npc);
        mTexPreviews2.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _npcInfo, RenderTextureType.npc);
    }

    void OnInitFriendPageFriend()
    {
        // The search title label is fetched from the "name" child of the search node, which
        // replaces whatever was assigned to mLabSearchKey.
        mLabSearchKey = mTrSearch.Find("name").GetComponent<UILabel>();
        mSearchScrollView.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListFriendFindItemUI.Clear();
            foreach (BetterScrollObject _item in _list)
            {
                FriendFindItemUI _ui = _item as FriendFindItemUI;
                _ui.actionSelectFriendInfo = OnClickSelectSearchSelectFriendInfo;
                mListFriendFindItemUI.Add(_ui);
            }
        };
        // These calls fix the display order of the category headers in the friend list.
        InitFriendListNode(DraviLix.FriendListType.contact);
        InitFriendListNode(DraviLix.FriendListType.friend);
        InitFriendListNode(DraviLix.FriendListType.teammate);
        InitFriendListNode(DraviLix.FriendListType.foe);
        InitFriendListNode(DraviLix.FriendListType.black);
        // Headers and friend rows have different heights. Null data gets a length of 0.
        mScrollFriend.OnCalculationLength = delegate (object _data)
        {
            FriendNodeInfo _node = (FriendNodeInfo)_data;
            if (_node != null)
            {
                return _node.isListNode ? listNodeHeight : firendNodeHeight;
            }
            return 0f;
        };
        mScrollFriend.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListFriendItemUI.Clear();
            foreach (BetterScrollObject _item in _list)
            {
                FriendItemUI _ui = _item as FriendItemUI;
                _ui.actionClickFriendList = OnClickFriendList;
                _ui.actionSelectFriendInfo = OnSelectFriendInfo;
                // Selection is matched by reference to mNowFriendInfo, so a FriendInfo object that
                // is equal but distinct does not highlight.
                _ui.funIsSelect = (_info) => { return _info == mNowFriendInfo; };
                mListFriendItemUI.Add(_ui);
            }
        };
    }

    void InitFriendListNode(DraviLix.FriendListType _type)
    {
        FriendNodeInfo _info = new FriendNodeInfo();
        _info.friendType = _type;
        mListFriendListNode.Add(_info);
    }

    /// <summary>
    /// An explicit target player opens only its category and selects that friend. Otherwise the
    /// saved note restores the selection and the open headers, with mCurFriendListType forced open.
    /// </summary>
    void ReLoadFriendData()
    {
        Utils.SetActive(noneFriend, false);
        if (mCurPlayerID > 0)
        {
            foreach (FriendNodeInfo _node in mListFriendListNode)
            {
                if (_node.friendType == mCurFriendListType)
                {
                    _node.isOpen = true;
                }
                else
                {
                    _node.isOpen = false;
                }
            }
            mNowFriendInfo = FriendsManager.Instance.FindFriend(mCurFriendListType, mCurPlayerID);
            mCurPlayerID = 0;
        }
        else
        {
            WndNoteData _note = FriendsManager.Instance.lastNoteData;
            if (_note != null)
            {
                mNowFriendInfo = _note.friendInfo;
                _note.openInfo[mCurFriendListType] = true;
                foreach (FriendNodeInfo _node in mListFriendListNode)
                {
                    _node.isOpen = _note.openInfo[_node.friendType];
                }
            }
        }
    }

    /// <summary>
    /// Snapshots the selected friend and the open state of each header into
    /// FriendsManager.lastNoteData, which the next ReLoadFriendData reads.
    /// </summary>
    void NoteFiendData()
    {
        WndNoteData _note = new WndNoteData();
        _note.friendInfo = mNowFriendInfo;
        foreach (FriendNodeInfo _node in mListFriendListNode)
        {
            _note.openInfo[_node.friendType] = _node.isOpen;
        }
        FriendsManager.Instance.lastNoteData = _note;
    }

    /// <summary>
    /// In normal mode, each header is followed by its friends when open. For example, with contact
    /// open holding 2 friends and the others closed, the result is contact, 2 friend rows, friend,
    /// teammate, foe, black. In search mode, friends are filtered by the search key.
    /// </summary>
    void OnRefreshFriendPageFriend()
    {
        Utils.SetActive(mTrNormal, !mbSearch);
        Utils.SetActive(mTrSearch, mbSearch);
        if (mNowFriendInfo == null)
        {
            RefreshModel();
        }
        if (!mbSearch)
        {
            List<FriendNodeInfo> _list = new List<FriendNodeInfo>();

            foreach (FriendNodeInfo _item in mListFriendListNode)
            {
                _list.Add(_item);
                if (_item.isOpen == false)
                {
                    continue;
                }
                List<FriendInfo> _friendlist = FriendsManager.Instance.GetFriendList(_item.friendType);

                foreach (FriendInfo _info in _friendlist)
                {
                    FriendNodeInfo _child = new FriendNodeInfo();
                    _child.friendInfo = _info;
                    _child.friendType = _item.friendType;
                    _list.Add(_child);
                }
            }
            mListFriendNodeInfo = _list;
            if (_list!=null)
            {
                List<long> ids = new List<long>();
                foreach (FriendNodeInfo _info in _list)
                {
                    if (_info != null &&_info.friendInfo!=null && _info.friendInfo.teamInfo != null)
                    {
                        ids.Add(_info.friendInfo.teamInfo.id);
                    }
                }
                // Asks for the current icons of every listed friend with team info. Replies return
                // through actionFbIconChange to OnFbIconChange.
                MsgManager.Instance.SendQueryIconMsg(ids, QueryFigureType.cur.ToString());
            }
            mScrollFriend.ClearData();
            mScrollFriend.AddItemList(_list);
        }
        else
        {
            mLabSearchKey.text = mNowSearchKey;
            List<FriendInfo> _findlist = FriendsManager.Instance.GetFriendList(DraviLix.FriendListType.friend, mNowSearchKey);
            mListFirendInfo = _findlist;
            if (_findlist != null)
            {
                List<long> ids = new List<long>();
                foreach (FriendInfo _info in _findlist )
                {
                    if (_info != null && _info.teamInfo !=null)
                    {
                        ids.Add(_info.teamInfo.id);
                    }
                }
                MsgManager.Instance.SendQueryIconMsg(ids, QueryFigureType.cur.ToString());
            }
            Utils.SetActive(noneFriend, _findlist.Count == 0 || _findlist == null);
            mSearchScrollView.ClearData();
            mSearchScrollView.AddItemList(_findlist);
            mSearchScrollView.ResetPosition();
        }
        // The chat for the selected friend is redrawn in both modes.
        if (mNowFriendInfo != null)
        {
            RefreshFriendChat(mNowFriendInfo.id);
        }
    }


    /// <summary>
    /// Copies each returned icon URL into the first matching entry of both the grouped list and the
    /// search list, matched by team id. All visible item UIs are then redrawn.
    /// </summary>
    void OnFbIconChange(List<FbIconInfo> _list) {
        foreach (var _item in _list)
        {
            FbIconInfo fbIconInfo = _item;
            FriendNodeInfo _node = mListFriendNodeInfo.Find(
                (FriendNodeInfo _a) =>
                {
                    return _a.friendInfo != null && _a.friendInfo.teamInfo != null && _a.friendInfo.teamInfo.id == fbIconInfo.id;
                });
            if (_node !=null)
            {
                _node.friendInfo.teamInfo.nowIconUrl = fbIconInfo.url;
            }
            FriendInfo _info = mListFirendInfo.Find(
                (FriendInfo _a) =>
                {
                    return _a.teamInfo != null && _a.teamInfo.id == fbIconInfo.id;
                });
            if (_info != null)
            {
                _info.teamInfo.nowIconUrl = fbIconInfo.url;
            }
        }
        foreach (var _ui in mListFriendItemUI)
        {
            _ui.RefreshUI();
        }
        foreach (var _ui in mListFriendFindItemUI)
        {
            _ui.RefreshUI();
        }
    }
    /// <summary>
    /// Toggles a category header and rebuilds the whole list, so that category's friends appear or
    /// disappear.
    /// </summary>
    void OnClickFriendList(FriendNodeInfo _ui)
    {
        _ui.isOpen = !_ui.isOpen;
        OnRefreshFriendPageFriend();
    }
    /// <summary>
    /// Reselecting the same friend object does nothing. Otherwise item highlights, the
    /// input-versus-model toggle and the chat view are updated.
    /// </summary>
    void OnSelectFriendInfo(FriendInfo _info)
    {
        if (mNowFriendInfo != null)
        {
            if (mNowFriendInfo == _info)
            {
                return;
            }
        }
        mNowFriendInfo = _info;
        for (int i = 0; i < mListFriendItemUI.Count; i++)
        {
            mListFriendItemUI[i].RefreshSelect();
        }
        inputTrans.gameObject.SetActive(mNowFriendInfo != null && !FriendsManager.Instance.IsBlack(mNowFriendInfo.id));
        Utils.SetActive(mTrModel, !inputTrans.gameObject.activeSelf);
        RefreshFriendChat(mNowFriendInfo.id);
    }

    /// <summary>
    /// Clears the chat view and loads history only when the input is shown, so a blacklisted
    /// friend's history is not displayed. Messages from the local player use the MyFriendChatUI
    /// prefab; the rest use OtherFriendChatUI.
    /// </summary>
    void RefreshFriendChat(long _friendId)
    {
        chatScrollView.Clear();
        inputTrans.gameObject.SetActive(mNowFriendInfo != null && !FriendsManager.Instance.IsBlack(mNowFriendInfo.id));
        Utils.SetActive(mTrModel, !inputTrans.gameObject.activeSelf);
        if (!inputTrans.gameObject.activeSelf)
        {
            return;
        }
        voice.otherId = _friendId;
        List<ChatInfo> _list = ChatManager.Instance.GetFriendChat(_friendId);
        chatScrollView.AddToEnds(_list,info => {
            if (info.playerId == MyTeamInfo.Instance.id)
            {
                return "MyFriendChatUI";
            }
            return "OtherFriendChatUI";
            });
    }

    /// <summary>
    /// Handles personal-channel messages only while a friend is selected. The sender's icon is
    /// filled in, and the message is appended when the selected friend sent it (playerId) or is its
    /// recipient (funid).
    /// </summary>
    void OnChatInfoChange(DraviLix.ChatChannel _chan, ChatInfo _info)
    {
        if (_chan != DraviLix.ChatChannel.personal || mNowFriendInfo == null)
        {
            return;
        }
        if (_info.playerId == MyTeamInfo.Instance.id)
        {
            _info.iconUrl = MyTeamInfo.Instance.masterPartner.nowIconUrl;
        }
        else if(mNowFriendInfo.teamInfo != null)
        {
            _info.iconUrl = mNowFriendInfo.teamInfo.nowIconUrl;
        }
        if (mNowFriendInfo.id == _info.playerId || mNowFriendInfo.id == _info.funid)
        {
            chatScrollView.AddToEnd(_info, info => {
                if (info.playerId == MyTeamInfo.Instance.id)
                {
                    return "MyFriendChatUI";
                }
                return "OtherFriendChatUI";
            });
        }
    }

    /// <summary>
    /// Any translation change, on any channel, redraws the whole chat view.
    /// </summary>
    void OnChatTranslateChange(DraviLix.ChatChannel _chan , ChatInfo _info)
    {
        chatScrollView.Refresh();
    }

    /// <summary>
    /// Long-pressing the mail text opens a one-option menu whose label depends on whether the mail
    /// is shown translated. Choosing it calls translate(), which toggles between the two texts. The
    /// menu is placed 100 units above the content node.
    /// </summary>
    private void OnLongPress(GameObject go)
    {
        List<SimpleSelectInfo> _list = new List<SimpleSelectInfo>();
        if (!mMailInfo.translate)
        {
            SimpleSelectInfo _info = new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(2858), null, SimpleSelectInfoType.all);
            _list.Add(_info);
        }
        else
        {
            SimpleSelectInfo _info = new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(2857), null, SimpleSelectInfoType.all);
            _list.Add(_info);
        }
        var _copyCB = new Action<SimpleSelectInfo>((_r) =>
        {
            translate();
        });
        Vector3 pos = Utils.GetOffPosition(transform, mTrContent) + new Vector3(0, 100f, 0);
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>() { pos, _copyCB, _list, string.Empty }, false);
    }
    /// <summary>
    /// Only mails with a Url react. The link under the last touch position in the label is opened,
    /// and a click outside any link does nothing.
    /// </summary>
    private void OnClickUrl(GameObject go)
    {
        if (string.IsNullOrEmpty(mMailInfo.Url))
        {
          return;
        }
        string _u = mLabMailContent.GetUrlAtPosition(UICamera.lastWorldPosition);
        if (string.IsNullOrEmpty(_u))
        {
          return;
        }
        Application.OpenURL(_u);
    }

    /// <summary>
    /// While a translation is pending, the call is ignored. For an untranslated mail it requests a
    /// translation into the current language package's tag, with an empty source language. For a
    /// translated mail it reverts to the original text, applying ReplaceUrl for GM mail.
    /// </summary>
    private void translate()
    {
        if (translateMailId > 0)
        {
            return;
        }
        if (!mMailInfo.translate)
        {
            string origLang = string.Empty;
            string targLang = LoaderManager.Instance.GetConfigData<LanguageDefineData>((int)GameSetting.languagePackage).lanTag;
            translateMailId = mMailInfo.id;
            PlatformAPI.Instance.translate(origLang, targLang, GameUtils.GetStringWithNnBBC(mMailInfo.info), onTranlate);
        }
        else
        {
            mMailInfo.translate = false;
            string mailContent = mMailInfo.info;
            if (mMailInfo != null && mMailInfo.isGMMail)
            {
                ReplaceUrl(ref mailContent);
            }
            mLabMailContent.text = mailContent;
        }
    }

    /// <summary>
    /// A reply is dropped when the shown mail changed since the request. An empty result clears the
    /// pending id but keeps the original text and the translate flag unset.
    /// </summary>
    private void onTranlate(string originalLang, string targetLang, string newContent)
    {
        if (mMailInfo == null || translateMailId != mMailInfo.id)
        {
            return;
        }
        translateMailId = -1;
        if (!string.IsNullOrEmpty(newContent))
        {
            mMailInfo.translateInfo = newContent;
            mMailInfo.translate = true;
            string mailContent = mMailInfo.translateInfo;
            if (mMailInfo.isGMMail)
            {
                ReplaceUrl(ref mailContent);
            }
            mLabMailContent.text = mailContent;
        }
    }

    public void OnClickAddFriend()
    {
        UIManager.Instance.OpenWindow<FriendsAddWindow>(false);
    }

    /// <summary>
    /// The add-friend button is hidden before the name check, so an empty search leaves it hidden.
    /// A non-empty name switches the friend page into search mode.
    /// </summary>
    public void OnClickSearchFriend()
    {
        Utils.SetActive(mTrAddFriendBtn, false);
        string _name = mInputName.value;
        if (string.IsNullOrEmpty(_name) || _name.Length <= 0)
        {
            return;
        }
        mbSearch = true;
        mNowSearchKey = _name;
        OnRefreshFriendPageFriend();
    }

    /// <summary>
    /// Leaves search mode, restores the add button and the default input text, and rebuilds the
    /// grouped list.
    /// </summary>
    public void OnClickReturnFriend()
    {
        Utils.SetActive(noneFriend, false);
        Utils.SetActive(mTrAddFriendBtn, true);
        mbSearch = false;
        mInputName.value = mInputName.defaultText;
        OnRefreshFriendPageFriend();
    }

    /// <summary>
    /// Sends nothing without a selected friend or when the input yields no text. After sending, the
    /// message is shown only when ChatManager raises actionChatInfoChange for it.
    /// </summary>
    public void OnClickSend()
    {
        if (mNowFriendInfo == null)
        {
            return;
        }
        string _text = string.Empty;
        if (!input.GetJson(out _text))
        {
            return;
        }
        ChatManager.Instance.SaveChatHistory(_text);
        input.ClearData();
        MsgManager.Instance.SendChatRep(DraviLix.ChatChannel.personal, mNowFriendInfo.id, 0, 0, _text, 0, 0, 0, 0);
    }

    /// <summary>
    /// Shifts the panel up by ResetPostion before opening the expression picker. The close callback
    /// restores mInitPos and then deactivates and reactivates the chat view.
    /// </summary>
    public void OnClickFace()
    {
        ResetPostion();
        ChatExpressionWindow.OpenExpression(
            input,
            () =>
            {
                friendTrans.localPosition = mInitPos;
                Utils.SetActive(chatScrollView.transform, false);
                Utils.SetActive(chatScrollView.transform, true);
            }
            );
    }

    #region SearchFriendInfoUI
    /// <summary>
    /// Highlights only the search item whose nowInfo is the chosen FriendInfo, compared by
    /// reference.
    /// </summary>
    private void OnClickSelectSearchSelectFriendInfo(FriendInfo _info)
    {
        mSearchSelectFriendInfo = _info;
        foreach (FriendFindItemUI _ui in mListFriendFindItemUI)
        {
            _ui.SetSelect(_ui.nowInfo == mSearchSelectFriendInfo);
        }
    }

    /// <summary>
    /// Ignored unless the friend page is shown. Search-list changes are skipped, applications only
    /// update the flags, and any other type rebuilds the friend page.
    /// </summary>
    void OnFriendListChange(DraviLix.FriendListType _type, List<FriendInfo> _list)
    {
        if (mNowWndPage != WndPage.friend)
        {
            return;
        }
        switch (_type)
        {
            case DraviLix.FriendListType.search:
                break;
            case DraviLix.FriendListType.apply:
                RefreshAddFlag();
                break;
            default:
                OnRefreshFriend();
                break;
        }
    }
    #endregion
    #endregion

    #region FanActivity
    public Transform fansItem;
    public UIScrollView fansItemScroll;
    public UIGrid fansItemGrild;
    List<FanActivityData> fanActivityData;
    /// <summary>
    /// Keeps the item template hidden and caches every fan-activity config entry for OnRefreshFan.
    /// </summary>
    private void OnInitFanActivity()
    {
        Utils.SetActive(fansItem, false);
        fanActivityData = new List<FanActivityData>();
        fanActivityData = LoaderManager.Instance.GetAllConfigData<FanActivityData>();

    }
    /// <summary>
    /// Replaces the title set by RefreshWndPage. Each refresh clears the grid and adds one clone of
    /// the template per config entry, named after the template plus its index (for example, the
    /// template name followed by 0). With no entries, the grid is left as it was.
    /// </summary>
    private void OnRefreshFan()
    {
        mLabPageName.text = LanguageManager.Instance.GetLanguage(3244);
        GameObject go;
        if (fanActivityData.Count > 0)
        {
            Utils.ClearChildList(fansItemGrild);
            for (int i = 0; i < fanActivityData.Count; i++)
            {
                go = GameObject.Instantiate(fansItem.gameObject) as GameObject;
                go.SetActive(true);
                go.name = fansItem.name + i;
                Utils.SetTransParent(go, fansItemGrild.transform);
                FansActivityUI fansActivityUI = go.GetComponent<FansActivityUI>();
                fansActivityUI.fanActivityData = fanActivityData[i];
                fansActivityUI.RefreshUI();
            }
            fansItemGrild.Reposition();
            fansItemScroll.ResetPosition();
        }

    }
    #endregion
}
