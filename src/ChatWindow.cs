/*
 * Drives a chat panel that slides in from the left, shows one channel's messages in a scroll view,
 * and sends typed messages to the current channel. OnInitWindow builds the tab buttons and
 * auto-voice toggles once and keys them by channel. RefreshChannel then picks the highlighted tab,
 * the visible toggle, the layout and the message list for a channel. Incoming messages arrive
 * through ChatManager events and are either appended at the end or, while scrolling is locked,
 * added quietly with an unread counter. The selected channel and the unsent draft are static, so
 * both outlive a single open of the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Pairs a tab's normal and selected sprites so only one of them shows, and optionally holds the
/// tab's transform for greying it out.
/// </summary>
public class TabBtn
{
    UISprite normal;
    UISprite select;
    /// <summary>
    /// Null when built with the two-sprite constructor, which makes SetShow do nothing.
    /// </summary>
    Transform btn;

    public TabBtn(UISprite _normal, UISprite _select)
    {
        normal = _normal;
        select = _select;
    }

    public TabBtn(Transform _btn, UISprite _normal, UISprite _select)
    {
        normal = _normal;
        select = _select;
        btn = _btn;
    }

    /// <summary>
    /// Shows the selected sprite when true and the normal sprite when false, never both.
    /// </summary>
    public void SetSelect(bool _select)
    {
        normal.gameObject.SetActive(!_select);
        select.gameObject.SetActive(_select);
    }

    /// <summary>
    /// Hiding greys the button and disables its BoxCollider so it stops taking clicks; showing
    /// reverses both.
    /// </summary>
    public void SetShow(bool _show)
    {
        if (btn != null)
        {
            Utils.SetGrey(btn.gameObject.transform, !_show);
            btn.gameObject.GetComponent<BoxCollider>().enabled = _show;
        }
    }
}
public class ChatWindow : MyWindow
{

    /// <summary>
    /// Static, so the last channel carries over to the next window instance; OnInitWindow replaces
    /// a value of personal or beyond, or all, with the channel for the saved chat language.
    /// </summary>
    private static ChatChannel mChatChannel;

    private LanguageType mCurrentLanguageType;

    public Transform chatPanelTrans;
    public UIChatScrollView chatScrollView;
    public Transform chatInput;
    /// <summary>
    /// Filled in OnInitWindow with six tabs; mDicAutoBtn gets the same channels except system.
    /// </summary>
    Dictionary<ChatChannel, TabBtn> mDicPageBtn = new Dictionary<ChatChannel, TabBtn>();
    Dictionary<ChatChannel, UIToggle> mDicAutoBtn = new Dictionary<ChatChannel, UIToggle>();
    Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
    public UISprite background;
    public UIWidget viewUp;
    public UIWidget viewLow;
    public UIWidget frameLow;
    public UIWidget frameUp;
    /// <summary>
    /// Frame-delay timer created by RefeshWindowSize; OnClickClose removes it from TimerManager.
    /// </summary>
    private FrameCount frameCount;
    public UIButton closeBtn;
    public UISlider lockSlider;
    public UILabel lockText;
    public Transform mTranChatCount;
    public UILabel mLabChatCount;
    /// <summary>
    /// Messages that arrived while scrolling was locked and the view was not at its end; shown
    /// through SetChatCount.
    /// </summary>
    private int chatCount = 0;
    public UIInput mInput;
    /// <summary>
    /// Time.realtimeSinceStartup of the last send, compared against ChatCD in OnClickSend.
    /// </summary>
    private float lastChatTime;

    /// <summary>
    /// True while auto-scroll is locked. Assigning a new value starts the slider animation in
    /// OnUpdate and swaps the lock label; assigning the current value does nothing.
    /// </summary>
    private bool lockRoll
    {
        get
        {
            return mLockRoll;
        }
        set
        {
            if (mLockRoll != value)
            {
                mLockRoll = value;
                startRun = true;
                if (lockText != null)
                {
                    lockText.text = LanguageManager.Instance.GetLanguage(mLockRoll ? 1721 : 1722);
                }
            }
        }
    }
    public UIButton guildBtn;
    public VoiceCtrl voiceCtrl;
    public UISprite mSprDataBk;
    public UIGrid mGridchannelBtn;
    protected override void OnInitWindow()
    {
        // Caps the typed length at GameParamData.chatqueeNum.
        mInput.characterLimit = GameParamData.Instance.chatqueeNum;
        mCurrentLanguageType = GameSetting.chatChannelLanguageType;
        if (mChatChannel >= ChatChannel.personal || mChatChannel == ChatChannel.all)
        {
            mChatChannel = ChatManager.Instance.getChannelByLanguage(mCurrentLanguageType);
        }
        ChatChannel[] arrPage = new ChatChannel[]
        {
            ChatChannel.language,
            ChatChannel.map,
            ChatChannel.team,
            ChatChannel.guild,
            ChatChannel.world,
            ChatChannel.system,

        };
        // Each tab is found under btn/ by the channel's enum name, and its channel is stored on
        // the listener so the shared click handler can tell the tabs apart.
        for (int i = 0; i < arrPage.Length; i++)
        {
            Transform t = chatPanelTrans.Find("btn/" + arrPage[i].ToString());
            UISprite normal = t.Find("Sprite").GetComponent<UISprite>();
            UISprite select = t.Find("select").GetComponent<UISprite>();
            UIEventListener uiel = UIEventListener.Get(t.gameObject);
            uiel.parameter = arrPage[i];
            uiel.onClick = OnClickChangePage;

            TabBtn tab = new TabBtn(t, normal, select);
            mDicPageBtn[arrPage[i]] = tab;

            // System gets no auto-voice toggle, so ResetChannelVoice finds no key for it and hides
            // every toggle.
            if (arrPage[i] != ChatChannel.system)
            {
                t = chatPanelTrans.Find("autoVoice/" + arrPage[i].ToString());
                UIToggle toggle = t.GetComponent<UIToggle>();
                mDicAutoBtn[arrPage[i]] = toggle;

                UIEventListener l = UIEventListener.Get(toggle.gameObject);
                l.parameter = arrPage[i];
                l.onClick = ToggleChange;
            }



        }

        // The scroll view reports reaching or leaving its end through ViewToEndNotif, which drives
        // the lock state.
        chatScrollView.toEndNotif = ViewToEndNotif;

    }

    /// <summary>
    /// Only the channel is stored as a window parameter; OnSetWndParamList reads it back from index
    /// 0.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mChatChannel };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mChatChannel = (ChatChannel)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    /// <summary>
    /// Opening picks a channel in this order: team if in a team, else guild if in one, else the
    /// language channel. A cr PK level then overrides the choice with map.
    /// </summary>
    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);

        if (ChatManager.Instance.actionCloaseTheFastChat != null)
        {
            ChatManager.Instance.actionCloaseTheFastChat();
        }

        if (MyTeamInfo.Instance.teamid > 0)
        {
            mChatChannel = ChatChannel.team;
        }
        else if (MainGame.Instance.isInGuild)
        {
            mChatChannel = ChatChannel.guild;
        }
        else
        {
            mChatChannel = ChatManager.Instance.getChannelByLanguage(mCurrentLanguageType);
        }

        closeBtn.enabled = true;
        // Slides the panel in from x = -550 to the origin over 0.5 seconds; OnClickClose plays the
        // reverse.
        chatPanelTrans.localPosition = new Vector3(-550f, 0f, 0f);
        ResetLockView(false);
        TweenPosition tp = TweenPosition.Begin(chatPanelTrans.gameObject, 0.5f, Vector3.zero);
        tp.SetOnFinished(delegate ()
        {

        });
        chatCount = 0;
        SetChatCount(chatCount);

        if (GameUtils.IsCurLevelServerPk(ServiceMapType.cr))
        {
            mChatChannel = ChatChannel.map;
        }

        // The channel is built inside the delayed callback, after SetViewHeight has run.
        // currentChatChannel is set right away, before that refresh.
        RefeshWindowSize(delegate ()
        {
            RefreshChannel(mChatChannel);
        });
        RefreshOpenChannel();
        ChatManager.Instance.currentChatChannel = mChatChannel;

        // Restores the unsent draft that InputValueChange keeps in the static tempInputValue.
        mInput.value = tempInputValue;
    }
    /// <summary>
    /// 刷新已开启的频道
    /// </summary>
    private void RefreshOpenChannel()
    {
        // Shows and enables every tab, then repositions the grid to lay them out.
        foreach (KeyValuePair<ChatChannel, TabBtn> item in mDicPageBtn)
        {
            ChatChannel chatChannel = item.Key;
            item.Value.SetShow(true);
        }
        mGridchannelBtn.Reposition();
    }

    protected override void OnCloseWindow()
    {

    }

    /// <summary>
    /// Each handler added here is removed again in OnUnRegister.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
        ChatManager.Instance.actionChatTranlateChange += OnChatTranslateChange;
        ChatManager.Instance.actionTeamJoin += OnTeamJoinChange;
    }

    protected override void OnUnRegister()
    {
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
        ChatManager.Instance.actionChatTranlateChange -= OnChatTranslateChange;
        ChatManager.Instance.actionTeamJoin -= OnTeamJoinChange;
    }

    /// <summary>
    /// Animates the lock slider. runTime moves 4 per second, so a full swing takes 0.25 seconds,
    /// and the slider equals 1 - runTime: 0 when locked, 1 when unlocked. For example, a locked
    /// view at runTime 0.5 shows 0.5. The animation stops once the slider reaches either end.
    /// </summary>
    protected override void OnUpdate()
    {
        if (startRun)
        {
            if (lockRoll)
            {
                runTime += RealTime.deltaTime * 4f;
                runTime = Mathf.Min(runTime, 1f);
            }
            else
            {
                runTime -= RealTime.deltaTime * 4f;
                runTime = Mathf.Max(runTime, 0f);
            }
            lockSlider.value = Mathf.Lerp(1f, 0f, runTime);
            if (lockSlider.value == 1f || lockSlider.value == 0f)
            {
                startRun = false;
            }
        }
    }

    /// <summary>
    /// The tab's channel comes from the listener parameter set in OnInitWindow.
    /// </summary>
    private void OnClickChangePage(GameObject _go)
    {
        UIEventListener listener = _go.transform.GetComponent<UIEventListener>();
        ChatChannel chatChannel = (ChatChannel)(int)listener.parameter;
        // On these PK servers only map is allowed. Any other tab shows notice 254 and sets map
        // without refreshing the view.
        if (GameUtils.IsServerPk(ServiceMapType.livedekaron))
        {
            if (chatChannel != ChatChannel.map)
            {
                GameNotice.ShowNotice(254);
                mChatChannel = ChatChannel.map;
                return;
            }
            else
            {
                mChatChannel = ChatChannel.map;
            }
        }
        if (GameUtils.IsServerPk(ServiceMapType.guildfight) || GameUtils.IsServerPk(ServiceMapType.king) || GameUtils.IsCurLevelServerPk(ServiceMapType.cr))
        {
            if (chatChannel != ChatChannel.map)
            {
                GameNotice.ShowNotice(254);
                mChatChannel = ChatChannel.map;
                return;
            }
            else
            {
                mChatChannel = ChatChannel.map;
            }
        }
        // Clicking the language tab while already on a language channel opens the language picker.
        // From any other channel it switches to the current language's channel.
        if (chatChannel == ChatChannel.language)
        {
            if (mChatChannel >= ChatChannel.language)
            {
                List<SimpleSelectInfo> listLever = new List<SimpleSelectInfo>();
                foreach (LanguageType item in Enum.GetValues(typeof(LanguageType)))
                {
                    SimpleSelectInfo info = new SimpleSelectInfo(LoaderManager.Instance.GetLanguageText(item), (int)item, SimpleSelectInfoType.chatLanguage);
                    listLever.Add(info);
                    info.select = mCurrentLanguageType == item;
                }
                // Picker callback: stores the choice in the window and in GameSetting, then
                // switches to that language's channel.
                Action<LanguageType> actionLeverChange = delegate (LanguageType lev)
                {
                    mCurrentLanguageType = lev;
                    GameSetting.chatChannelLanguageType = mCurrentLanguageType;
                    mChatChannel = ChatManager.Instance.getChannelByLanguage(mCurrentLanguageType);
                    RefreshChannel(mChatChannel);
                };
                Vector3 pos = Utils.GetOffPosition(mLanguageText.transform, transform);
                pos.y += 200f;
                UIManager.Instance.OpenWindowByParamList<ChangeLanguageWindow>(new List<object>()
                {
                    ChangeLanguageWindow.SetLnagusgeType.chat,
                    actionLeverChange
                }, false);
            }
            else
            {
                mChatChannel = ChatManager.Instance.getChannelByLanguage(mCurrentLanguageType);
                RefreshChannel(mChatChannel);
            }
        }
        else
        {
            mChatChannel = chatChannel;
            RefreshChannel(mChatChannel);
        }

        // The early returns above skip this line, so a refused tab leaves currentChatChannel
        // unchanged.
        ChatManager.Instance.currentChatChannel = mChatChannel;
    }

    /// <summary>
    /// Only messages for the shown channel are displayed. When unlocked, the unread count is
    /// cleared and the message goes in with AddToEnd. When locked, it goes in with AddObj and
    /// counts as unread unless the view is already at its end.
    /// </summary>
    private void OnChatInfoChange(ChatChannel _chan, ChatInfo _info)
    {
        if (_chan == mChatChannel)
        {
            if (!lockRoll)
            {
                chatCount = 0;
                SetChatCount(chatCount);
                // Chooses the prefab name: system messages, messages whose playerId equals
                // MyTeamInfo.Instance.id, and all others each get their own UI. CreateChatItem
                // uses the same rule.
                chatScrollView.AddToEnd(_info, delegate (ChatInfo info)
                {
                    if (info.channel == ChatChannel.system)
                    {
                        return "SystemChatUI";
                    }
                    else if (info.playerId == MyTeamInfo.Instance.id)
                    {
                        return "MyChatUI";
                    }
                    else
                    {
                        return "OtherChatUI";
                    }
                });
            }
            else
            {
                chatScrollView.AddObj(_info, delegate (ChatInfo info)
                {
                    if (info.channel == ChatChannel.system)
                    {
                        return "SystemChatUI";
                    }
                    else if (info.playerId == MyTeamInfo.Instance.id)
                    {
                        return "MyChatUI";
                    }
                    else
                    {
                        return "OtherChatUI";
                    }
                });

                if (!chatScrollView.isToEnd)
                {
                    ++chatCount;
                    SetChatCount(chatCount);
                }
            }
        }
    }

    /// <summary>
    /// A translation update redraws the current items whatever the channel.
    /// </summary>
    private void OnChatTranslateChange(ChatChannel _chan, ChatInfo _info)
    {
        chatScrollView.Refresh();
    }

    /// <summary>
    /// Rebuilds the team view after a join, so input and height leave the no-team layout.
    /// </summary>
    private void OnTeamJoinChange()
    {
        if (mChatChannel == ChatChannel.team)
        {
            RefreshChannel(ChatChannel.team);
            ResetLockView(false);
        }
    }

    /// <summary>
    /// mIsClose blocks repeat clicks during the 0.5-second slide-out. The window closes, and the
    /// flag is cleared, only when the tween finishes.
    /// </summary>
    public void OnClickClose()
    {
        if (mIsClose)
        {
            return;
        }
        mIsClose = true;
        TimerManager.RemoveTimer(frameCount);
        chatPanelTrans.localPosition = Vector3.zero;
        TweenPosition tp = TweenPosition.Begin(chatPanelTrans.gameObject, 0.5f, new Vector3(-550f, 0f, 0f));
        tp.SetOnFinished(delegate ()
        {
            mIsClose = false;
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
            UIManager.Instance.CloseWindow<ChatWindow>(false);
        });
        closeBtn.enabled = false;
    }

    /// <summary>
    /// Checks run in order: cooldown, channel open, then reading the input as JSON. A failed read
    /// returns with the input untouched.
    /// </summary>
    public void OnClickSend()
    {
        if (Time.realtimeSinceStartup - lastChatTime < GameParamData.Instance.ChatCD)
        {
            GameNotice.ShowNotice(487);
            return;
        }
        if (!ChatManager.Instance.IsChannelOpen(mChatChannel))
        {
            GameNotice.ShowNotice(534, GameParamData.Instance.worldChatLv);
            return;
        }
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        string value = string.Empty;
        if (!mInput.GetJson(out value))
        {
            return;
        }
        // From here on the input is cleared and saved to history, even if the personal-target
        // check below stops the send.
        value = ClearBigFaceInBigChat(value);
        ChatManager.Instance.SaveChatHistory(value);
        mInput.ClearData();
        if (mChatChannel == ChatChannel.personal && ChatManager.Instance.personalChatId == 0L)
        {
            GameNotice.ShowNotice(61);
            return;
        }
        // all is sent as world. On a cr PK level, map messages are also sent on crchat with the
        // other team's id, or 0 when there is none.
        ChatChannel c = mChatChannel == ChatChannel.all ? ChatChannel.world : mChatChannel;
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.cr) && c == ChatChannel.map)
        {
            ChatChannel cr = ChatChannel.crchat;
            var team = PvpActivityManager.crMatchOhterTeam;
            MsgManager.Instance.SendChatRep(cr, team == null ? 0L : team.id, 0, 0, value, 0L, 0L, 0, 0);
            lastChatTime = Time.realtimeSinceStartup;
        }
        MsgManager.Instance.SendChatRep(c, 0L, 0, 0, value, 0L, 0L, 0, 0);
        lastChatTime = Time.realtimeSinceStartup;
        tempInputValue = string.Empty;
    }

    /// <summary>
    /// Commands starting with '/' pass through unchanged. Otherwise, when Face appears, each
    /// comma-separated piece inside the outer brackets that contains BigFace has everything before
    /// its first ':' replaced by {"Text". For example, {"BigFace":"3"} becomes {"Text":"3"}.
    /// LimitFaceNum then caps the Face pieces before the array is rebuilt.
    /// </summary>
    public string ClearBigFaceInBigChat(string value)
    {
        char[] charArray = value.ToCharArray();
        if (charArray[0] == '/')
        {
            return value;
        }
        if (value.IndexOf("BigFace") != -1 || value.IndexOf("Face") != -1)
        {
            // For a value that starts with '[', this start and length select exactly the text
            // between the first '[' and the last ']'. Example: [a,b] gives start 1, length 3, text
            // a,b.
            string[] valueSplit = value.Substring(value.IndexOf('[') + 1, value.LastIndexOf(']') - 1).Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            List<string> setValue = new List<string>();
            for (int i = 0; i < valueSplit.Length; i++)
            {
                if (valueSplit[i].IndexOf("BigFace") == -1)
                {
                    setValue.Add(valueSplit[i]);
                }
                else
                {
                    string valueTemp = valueSplit[i];
                    string tempValue = valueTemp.Substring(valueTemp.IndexOf(':'));
                    setValue.Add(i == 0 ? "{\"Text\"" + tempValue : "{\"Text\"" + tempValue);
                }
            }
            List<string> listLimitValue = LimitFaceNum(setValue);
            string strValueLimit = string.Empty;
            // Joins with commas and adds none after the last piece; an empty list yields [].
            for (int i = 0; i < listLimitValue.Count; i++)
            {
                if (i == listLimitValue.Count - 1)
                    strValueLimit += listLimitValue[i];
                else
                    strValueLimit = strValueLimit + listLimitValue[i] + ",";
            }
            return "[" + strValueLimit + "]";
        }
        return value;
    }

    /// <summary>
    /// Keeps the input order and drops each piece containing Face once ten such pieces have been
    /// kept; other pieces always pass through. Example: twelve Face pieces keep the first ten.
    /// </summary>
    public List<string> LimitFaceNum(List<string> value)
    {
        int limitNum = 10;
        int num = 0;
        List<string> setValue = new List<string>();

        for (int i = 0; i < value.Count; i++)
        {
            if (value[i].IndexOf("Face") != -1)
            {
                num++;
                if (num > limitNum)
                {
                    continue;
                }
            }
            setValue.Add(value[i]);
        }
        return setValue;
    }

    /// <summary>
    /// Toggles the lock; unlocking also calls chatScrollView.ToLow.
    /// </summary>
    public void OnLockView()
    {
        lockRoll = !lockRoll;
        if (!lockRoll)
        {
            chatScrollView.ToLow();
        }
    }

    public void OnChatToEnd()
    {
        chatScrollView.ToLow();
    }

    public void OnCreateGuild()
    {
        UIManager.Instance.OpenWindow<GuildCreateWindow>(false);
        OnClickClose();
    }

    /// <summary>
    /// Lifts the panel to y = 307 while the expression picker is open; the picker's callback puts
    /// it back at the origin.
    /// </summary>
    public void OnOpenExpressionWindow()
    {
        Vector3 v3 = chatPanelTrans.localPosition;
        v3.y = 307;
        chatPanelTrans.localPosition = v3;
        ChatExpressionWindow.OpenExpression(mInput, delegate ()
        {
            chatPanelTrans.localPosition = Vector3.zero;
        });
    }
    /// <summary>
    /// Sets the lock state and jumps the slider to its end position. startRun is cleared after the
    /// setter raised it, so no animation plays.
    /// </summary>
    private void ResetLockView(bool _lock)
    {
        lockRoll = _lock;
        lockSlider.value = _lock ? 0 : 1;
        startRun = false;
    }

    /// <summary>
    /// On a level whose lastNotCombatLevel serviceMap is not normal, the messages shown come from
    /// map, while the tabs, voice toggle and layout still follow _channel.
    /// </summary>
    private void RefreshChannel(ChatChannel _channel)
    {
        LevelInfo levelInfo = Stage.lastNotCombatLevel;
        if (levelInfo != null && levelInfo.serviceMap != ServiceMapType.normal)
        {
            mChatChannel = ChatChannel.map;
        }
        else
        {
            mChatChannel = _channel;
        }

        ResetChannelBtn(_channel);
        ResetChannelVoice(_channel);


        // A channel switch always starts unlocked.
        lockRoll = false;
        // Hidden by default; only the no-guild case below shows it.
        guildBtn.gameObject.SetActive(false);
        voiceCtrl.chatChannel = _channel;

        // The language channels share one layout with input shown. Team and guild hide the input
        // while the player has no team or guild, and guild then offers the create-guild button and
        // skips the message list.
        if (_channel >= ChatChannel.language)
        {
            Utils.SetActive(chatInput, true);
            SetViewHeight(viewUp, viewLow);
            chatScrollView.Clear();
            CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
        }
        else
        {
            switch (_channel)
            {
                case ChatChannel.map:
                    Utils.SetActive(chatInput, true);
                    SetViewHeight(viewUp, viewLow);
                    chatScrollView.Clear();
                    CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
                    break;
                case ChatChannel.world:
                case ChatChannel.language:
                    Utils.SetActive(chatInput, true);
                    SetViewHeight(viewUp, viewLow);
                    chatScrollView.Clear();
                    CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
                    break;
                case ChatChannel.system:
                    Utils.SetActive(chatInput, false);
                    SetViewHeight(frameUp, frameLow);
                    chatScrollView.Clear();
                    CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
                    break;
                case ChatChannel.team:
                    chatScrollView.Clear();
                    if (MyTeamInfo.Instance.teamid == 0)
                    {
                        SetViewHeight(frameUp, frameLow);
                        Utils.SetActive(chatInput, false);
                    }
                    else
                    {
                        SetViewHeight(viewUp, viewLow);
                        Utils.SetActive(chatInput, true);

                    }

                    CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
                    break;
                case ChatChannel.guild:
                    chatScrollView.Clear();
                    if (MyTeamInfo.Instance.guildId == 0)
                    {
                        Utils.SetActive(chatInput, false);
                        guildBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        Utils.SetActive(chatInput, true);
                        SetViewHeight(viewUp, viewLow);
                        guildBtn.gameObject.SetActive(false);
                        CreateChatItem(ChatManager.Instance.GetChatInfoList(mChatChannel));
                    }
                    break;
            }
        }
    }
    public UILabel mLanguageText;
    public UILabel mLanguageTextEx;
    /// <summary>
    /// Language channels also write the current language's name into both language labels.
    /// </summary>
    private void ResetChannelBtn(ChatChannel _channel)
    {

        if (_channel >= ChatChannel.language)
        {
            mLanguageText.text = LoaderManager.Instance.GetLanguageText(mCurrentLanguageType);
            mLanguageTextEx.text = LoaderManager.Instance.GetLanguageText(mCurrentLanguageType);
        }
        // The language channels highlight the language tab. On the PK servers checked below, the
        // map tab is always highlighted.
        ChatChannel checkChannel = (ChatChannel)(_channel >= ChatChannel.language ? ChatChannel.language : _channel);
        if (GameUtils.IsServerPk(ServiceMapType.livedekaron))
        {
            checkChannel = ChatChannel.map;
        }
        if (GameUtils.IsServerPk(ServiceMapType.king) || GameUtils.IsServerPk(ServiceMapType.guildfight) || GameUtils.IsCurLevelServerPk(ServiceMapType.cr))
        {
            if (checkChannel != ChatChannel.map)
            {
                checkChannel = ChatChannel.map;
            }
        }
        // Only the tab whose key equals checkChannel is shown as selected.
        foreach (KeyValuePair<ChatChannel, TabBtn> item in mDicPageBtn)
        {
            item.Value.SetSelect(item.Key == checkChannel);
        }
    }

    /// <summary>
    /// Language channels share the language toggle. The matching toggle is shown, for team and
    /// guild only when the player is a member, and loaded from GameSetting. Every other toggle is
    /// hidden.
    /// </summary>
    private void ResetChannelVoice(ChatChannel _channel)
    {
        ChatChannel c = (ChatChannel)(_channel >= ChatChannel.language ? ChatChannel.language : _channel);
        if (mDicAutoBtn.ContainsKey(c))
        {
            switch (c)
            {
                case ChatChannel.guild:
                    mDicAutoBtn[c].gameObject.SetActive(MyTeamInfo.Instance.guildId != 0);
                    break;
                case ChatChannel.team:
                    mDicAutoBtn[c].gameObject.SetActive(MyTeamInfo.Instance.teamid != 0);
                    break;
                default:
                    mDicAutoBtn[c].gameObject.SetActive(true);
                    break;
            }

            mDicAutoBtn[c].value = GameSetting.GetAutoVoiceOpen(c);
        }

        foreach (KeyValuePair<ChatChannel, UIToggle> item in mDicAutoBtn)
        {
            if (item.Key != c)
            {
                item.Value.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Stretches the background to UIManager.height, then defers layout and _back through a
    /// FrameCount started with 2. The this == null check relies on Unity's destroyed-object
    /// equality and skips the callback if the window is gone.
    /// </summary>
    private void RefeshWindowSize(Action _back)
    {
        background.height = (int)UIManager.height;
        frameCount = FrameCount.CreateFrameCount();
        frameCount.Start(2, delegate ()
        {
            if (this == null)
            {
                return;
            }
            SetViewHeight(viewUp, viewLow);
            if (_back != null)
            {
                _back();
            }
        });
    }

    /// <summary>
    /// Reaching the end unlocks and clears the unread count; leaving it locks, so new messages stop
    /// being appended at the end.
    /// </summary>
    private void ViewToEndNotif(bool _end)
    {
        lockRoll = !_end;
        if (_end)
        {
            chatCount = 0;
            SetChatCount(chatCount);
        }
    }
    /// <summary>
    /// The badge is hidden at zero; its text is language entry 5442 formatted with the count.
    /// </summary>
    private void SetChatCount(int _chatCount)
    {
        Utils.SetActive(mTranChatCount, _chatCount != 0);
        string language = LanguageManager.Instance.GetLanguage(5442, _chatCount);
        mLabChatCount.text = language;
    }

    /// <summary>
    /// Centres the scroll view between two widgets and clips it to their vertical distance.
    /// Example: up at y 300 and low at y -200 give a centre of 50 and a clip height of 500. The
    /// clip offset is zeroed and the data background's bottom anchor copies the lower widget's.
    /// </summary>
    private void SetViewHeight(UIWidget _upTrans, UIWidget _lowTrans)
    {
        Vector3 v3 = chatScrollView.transform.localPosition;
        float mid = (_lowTrans.transform.localPosition.y + _upTrans.transform.localPosition.y) / 2;
        v3.y = mid;
        chatScrollView.transform.localPosition = v3;

        Vector4 viewRegion = chatScrollView.panel.baseClipRegion;
        viewRegion.w = _upTrans.transform.localPosition.y - _lowTrans.transform.localPosition.y;

        Vector2 offset = chatScrollView.panel.clipOffset;
        offset.y = 0;
        chatScrollView.panel.clipOffset = offset;
        chatScrollView.panel.baseClipRegion = viewRegion;

        mSprDataBk.bottomAnchor.Set(_lowTrans.bottomAnchor.relative, _lowTrans.bottomAnchor.absolute);
    }

    /// <summary>
    /// Adds a whole list at once, with the same prefab rule as OnChatInfoChange.
    /// </summary>
    private void CreateChatItem(List<ChatInfo> chatInfos)
    {
        chatScrollView.AddToEnds(chatInfos, delegate (ChatInfo info)
        {
            if (info.channel == ChatChannel.system)
            {
                return "SystemChatUI";
            }
            else if (info.playerId == MyTeamInfo.Instance.id)
            {
                return "MyChatUI";
            }
            else
            {
                return "OtherChatUI";
            }
        });
    }

    /// <summary>
    /// Saves the toggle's new value as that channel's auto-voice setting.
    /// </summary>
    private void ToggleChange(GameObject _obj)
    {
        if (_obj != null)
        {
            UIEventListener l = _obj.GetComponent<UIEventListener>();
            if (l != null)
            {
                ChatChannel channel = (ChatChannel)(int)l.parameter;
                UIToggle tg = mDicAutoBtn[channel];
                GameSetting.SetAutoVoiceOpen(channel, tg.value);
            }
        }
    }
    /// <summary>
    /// Copies the draft into the static tempInputValue, which OnOpenWindow restores and OnClickSend
    /// clears.
    /// </summary>
    public void InputValueChange()
    {
        tempInputValue = mInput.value;
    }
    private static string tempInputValue;
    /// <summary>
    /// Lock animation progress from 0 to 1; see OnUpdate.
    /// </summary>
    private float runTime;
    /// <summary>
    /// Raised by the lockRoll setter and cleared by OnUpdate at either end or by ResetLockView.
    /// </summary>
    private bool startRun;
    private bool mLockRoll;
    private bool mIsClose;
}
