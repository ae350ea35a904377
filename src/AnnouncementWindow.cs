/*
 * Shows a one-line announcement banner that scrolls from right to left. The banner holds either a
 * preview of player text or a broadcast described by GameNoticeData. Its parameters arrive by
 * position through OnSetWndParamList. OnOpenWindow measures the visible width and lays out the
 * name and content labels, then OnUpdate moves the content left each frame until it has passed out
 * of view and asks to close. isend marks whether a scroll is running, and each change to it is
 * reported to TownNoticeManager. If the window is unregistered mid-scroll, the announcement is
 * queued again with its current offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class AnnouncementWindow : MyWindow
{
    public UIPanel mPanPanel;
    public UISprite mSprIcon;
    public Transform mTrPanel;
    public Transform hasteampos;
    public Transform noteampos;
    public Transform node;
    /// <summary>
    /// Width of the scrolling area, equal to the panel width less the icon width and a 30 unit
    /// margin.
    /// </summary>
    private float bgWidth;
    public Transform trPlayer;
    public UILabel mLabPlayerContent;
    public UILabel mLabPlayerName;
    public Transform mTrPlayerContent;
    public BoxCollider mBoxPlayerContent;
    public Transform mTrPlayerPanel;
    public UIPanel mPanPlayerPanel;
	public Transform bk;
    #region Field
    /// <summary>
    /// True when showing player-entered preview text instead of a broadcast.
    /// </summary>
    private bool isProview;
    private GameNoticeData mData;
    private string mStrInfo;
    private ChatInfo mChatInfo;
    private bool isend;
    /// <summary>
    /// Current scroll offset. It starts at the value passed in and goes more negative while the
    /// text moves left.
    /// </summary>
    private float textX;
    private static Dictionary<string, int> auv;
    #endregion
    private string mPlayerName=string.Empty;
    private string originParam=string.Empty;
    /// <summary>
    /// Snapshot of the current announcement, used to queue it again if the window is unregistered
    /// before the scroll ends.
    /// </summary>
    private AnnuonceNotice an = new AnnuonceNotice();
    public AnnouncementWindow()
	{
	}

	protected override void OnInitWindow()
	{
        mbLimitRecord = true;
        InitPlayerAnnounce();        
        UIEventListener.Get(mLabPlayerName.gameObject).onClick = PlyaerNameView;
        UIEventListener.Get(mLabPlayerContent.gameObject).onClick = ContectPlayerNameView;  
	}
    /// <summary>
    /// 初始化玩家公告
    /// </summary>
    private void InitPlayerAnnounce()
    {
        mbLockDepth = true;
        mbIndependent = true;
    }
    protected override List<object> OnGetWndParamList()
	{
		return new List<object>
		{
			this.mData,
            this.mStrInfo,
            this.isProview,
            this.mPlayerName
		};
	}

	/// <summary>
	/// Expects seven entries in this order: notice data, text, preview flag, player name, chat
	/// info, origin parameter and a starting offset. The offset must be a boxed float for the cast
	/// to succeed.
	/// </summary>
	protected override void OnSetWndParamList(List<object> _params)
	{
		this.mData = (GameNoticeData)_params[0];
        this.mStrInfo = (string)_params[1];
        this.isProview = (bool)_params[2];
        this.mPlayerName = (string)_params[3];   
        this.mChatInfo = (ChatInfo)_params[4];
        this.originParam = (string)_params[5];
        this.textX = (float)_params[6];
    }

    protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
        bgWidth = mPanPanel.width - mSprIcon.width - 30f;
        // isend is set to true first, because OnRefreshUI fills the labels only while isend is
        // true. OnRefreshUI then sets it to false, which starts the scroll.
        this.isend = true;
        TownNoticeManager.Instance.SetAnnounceState(isend);
        this.OnRefreshUI();
    }
    /// <summary>
    /// 刷新UI
    /// </summary>
    private void OnRefreshUI()
    {
        if (isProview == true)
        {
            mLabPlayerContent.text = mStrInfo;
            mLabPlayerName.text = "[" + mPlayerName + "]:";
        }
        else
        {
            switch (mData.broadcastType)
            {                                                                                           
                // Roster broadcasts show the content without a name, so the name background stays
                // hidden.
                case (int)BroadcastTypeEnum.roester ://花名册
                    if (isend == true)
                    {                     
                        mLabPlayerContent.text = mStrInfo;  
                        mLabPlayerName.text = String.Empty;
                    }
                    break;
                default:
                    if (isend == true)
                    {                       
                        // Player broadcasts show the sender's name in brackets. Every other type
                        // uses a localized label.
                        if (mData.broadcastType == (int)MessageTypeEnum.PLAYER)
                        {
                            mLabPlayerName.text =  "[" + mPlayerName + "]: ";    
                        }
                        else
                        {                                                       						
                            mLabPlayerName.text = LanguageManager.Instance.GetLanguage(2888);
                        }
                        mLabPlayerContent.text = mStrInfo;   
                                               
                    }
                    break;
            }
            // The name background is shown only when there is a name label.
            Utils.SetActive(bk, mLabPlayerName.text!=String.Empty);
            this.an.id = this.mData.id;
            this.an.info = this.mStrInfo;
            this.an.name = this.mPlayerName;
            this.an.chatInfo = this.mChatInfo;
            this.an.originParam = this.originParam;
        }        
        // The content starts just right of the visible area, after the name label. The name panel
        // is clipped to the label's width and starts at the right edge.
        Vector3 position = new Vector3((bgWidth / 2f + mLabPlayerName.width), 0f, 0f);
        mPanPlayerPanel.clipOffset = new Vector2((mLabPlayerName.width / 2), 0f);
        mPanPlayerPanel.SetRect(0, 0, mLabPlayerName.width, mPanPanel.height);
        mTrPlayerContent.localPosition = position;

        Vector3 position2 = new Vector3(bgWidth / 2f, 0, 0);
        mTrPlayerPanel.localPosition = position2;
        this.isend = false;
        TownNoticeManager.Instance.SetAnnounceState(isend);
    }   
    /// <summary>
    /// 玩家名字查看
    /// </summary>
    /// <param name="go"></param>
    private void PlyaerNameView(GameObject go)
    {
        // Only player broadcasts react to a name click. It requests the sender's team info unless
        // the sender is the local player or the id is 0.
        if (mData.broadcastType != (int)MessageTypeEnum.PLAYER)
            return;
        if (mLabPlayerName.text != null && mChatInfo != null)
        {                       
            if (this.mChatInfo.playerId != MyTeamInfo.Instance.id && this.mChatInfo.playerId!=0)
            {
                ChatManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.chat, this.mChatInfo.GetTeamInfo());
            }
        }
    }

	/// <summary>
	/// Reads the link under the tap and splits it by WinUtils.defineCommaSplitChar. The first token
	/// chooses the action and the following tokens are ids, parsed with int.Parse and long.Parse,
	/// which throw on malformed text. For items and equipment, the token is also parsed as the
	/// ItemType name.
	/// </summary>
	private void ContectPlayerNameView(GameObject go)
    {
        if (mLabPlayerContent.text != null)
        {
            string url = mLabPlayerContent.GetUrlAtPosition(UICamera.lastWorldPosition);
            if (!string.IsNullOrEmpty(url))
            {                
                string[] param = url.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                switch (param[0])
                {
                    case "player":
                        long playerId = long.Parse(param[1]);
                        if (playerId != MyTeamInfo.Instance.id)
                        {
                            ChatManager.Instance.SendGetPlayerTeamInfoNotice(OperateFrom.chat, null, playerId);
                        }
                        break;                    
                    case "item":
                    case "equip":
                        ItemType _itemType = (ItemType)Enum.Parse(typeof(ItemType), param[0]);
                        int itemid = int.Parse(param[1]);
                        long tipsid = long.Parse(param[2]);
                        GameUtils.OnQueryTips(_itemType, itemid, tipsid, TipsQueryType.chat);
                        break;
                    case "partner":
                        int itid = int.Parse(param[1]);
                        long iid = long.Parse(param[2]);
                        GameUtils.OnQueryTips(ItemType.partner, itid, iid, TipsQueryType.chat);
                        break;                    
                    default:
                        break;
                }               
            }
        }
    }

	protected override void OnCloseWindow()
	{
        this.isend = true;
        TownNoticeManager.Instance.SetAnnounceState(isend);
	}

	protected override void OnRegisterEvent()
	{
        TownNoticeManager.Instance.actionShowAnnounveProview += this.ShowProview;
    }

    /// <summary>
    /// With no notice data it returns early. Otherwise an unfinished scroll is queued again with
    /// the current textX so it can continue later.
    /// </summary>
    protected override void OnUnRegister()
    {
        TownNoticeManager.Instance.actionShowAnnounveProview -= this.ShowProview;
        if (this.mData == null)
        {
            return;
        }
        if (!this.isend)
        {
            TownNoticeManager.Instance.AddAnnounceNotice(an.id, an.name, an.originParam, null, textX,true);
        }
        this.isend = true;
        TownNoticeManager.Instance.SetAnnounceState(isend);
    }
    protected override void OnUpdate()
    {
        this.UpdateText();
    }
    private void UpdateText()
    {        
        if (isend == false)
        {
            if (mData == null)
            {
                mData = LoaderManager.Instance.GetConfigData<GameNoticeData>(16005);
            }
            // moveSpeed is the time in seconds to cross one bgWidth. With a bgWidth of 600 and a
            // moveSpeed of 10, the text moves 60 units a second.
            textX -= bgWidth * Time.deltaTime / mData.moveSpeed;
            // The content is finished once its left edge passes -bgWidth/2 by its full width, that
            // is, when it is entirely off the left side.
            if (mLabPlayerContent.transform.localPosition.x > -bgWidth / 2f - mLabPlayerContent.width)
            {
                mLabPlayerContent.transform.localPosition = new Vector3((bgWidth / 2f + mLabPlayerName.width) + textX, 0, 0);
            }
            else
            {
                this.isend = true;
                TownNoticeManager.Instance.SetAnnounceState(isend);
                textX = 0;
                this.OnClickCloseWindow();
            }
    
            // The name panel follows the same offset until it reaches the left edge, then stays 1
            // unit past it.
            if (mTrPlayerPanel.localPosition.x > -bgWidth / 2f)
            {
                mTrPlayerPanel.localPosition = new Vector3((bgWidth / 2f + textX), 0, 0);
            }
            else
            {
                mTrPlayerPanel.localPosition = new Vector3(-bgWidth / 2f-1f, 0, 0);
            }
        }
    }

    /// <summary>
    /// Setting the offset back to 0 restarts the scroll from its starting position.
    /// </summary>
    private void ShowProview()
    {
        this.textX = 0;
    }
    /// <summary>
    /// Closes only when TownNoticeManager reports an empty announcement list. Otherwise the window
    /// stays open.
    /// </summary>
    public void OnClickCloseWindow()
	{
		    if(TownNoticeManager.Instance.AnnounceListIsEmpty()==true)
		    {
                UIManager.Instance.CloseWindow<AnnouncementWindow>();
            }
	}

    
}
