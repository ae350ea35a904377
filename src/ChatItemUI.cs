/*
 * Renders one chat message in a scrolling chat list and handles taps on its parts. When the list
 * assigns Data, OnChange passes it as a ChatInfo to RefreshUI. RefreshUI empties the group and
 * refills it through GameUtils.ChatInfoGroudWithTranslate, adds any join, go or source-language
 * elements, and then sizes the bubble to fit. Voice messages get a bubble whose width grows with
 * their length instead. Every tappable element reports through OnUIGroupEvent, which splits the
 * element's value into positional fields and calls the matching OnClick handler. Translation takes
 * two steps: translate fills newChatList and sets translating, and onTranlate writes the result
 * back onto the ChatInfo and asks ChatManager to redraw it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DraviLix;

public class ChatItemUI : ChatScrollObj
{
    public bool FriendWndFlag = false;

    public UIGroup mGroup;                       // 群组
    public UISprite mbubble;                     // 气泡容器 
    public UILabel mName;                        // 玩家名字                 
    public UISprite headIcon;                    // 玩家头像
    public UITexture mTexIcon;
    public BoxCollider boxCollider;              // 组件 
    public UISprite mSprCountry;                 // 国家旗帜
    public UIGif voiceGif;                       // 语音动画
    public UILabel voiceSceond;                     // 语音时长  
    public Transform voiceTrans;                   //语音容器 
    public UIDragChatScrollView mUIDragChatScrollView;              // 聊天拖动组建 

    /// <summary>
    /// True while a translation request for this item is waiting for its callback, so repeated taps
    /// do not send more. RefreshUI and onTranlate both clear it.
    /// </summary>
    private bool translating;
    /// <summary>
    /// The message parts collected by TranslateChatInfo for the pending request; onTranlate
    /// overwrites entry 0 with the translated text. RefreshUI sets it to null, so a callback that
    /// arrives after the item has been given another message finds null and changes nothing.
    /// </summary>
    private List<KeyValuePair<string, string>> newChatList;
    protected override void OnInit()
    {

    }

    /// <summary>
    /// Data cast to ChatInfo, or null while nothing is assigned. Handlers below read it at tap
    /// time, so they act on whatever message the item currently shows.
    /// </summary>
    ChatInfo nowChatInfo
    {
        get
        {
            if (Data != null)
                return (ChatInfo)Data;
            return null;
        }
    }

    /// <summary>
    /// When Data is null nothing is redrawn, so the previous content stays visible.
    /// </summary>
    protected override void OnChange()
    {
        if (nowChatInfo != null)
        {
            RefreshUI(nowChatInfo);
        }
    }

    public void RefreshUI(ChatInfo _nowinfo)
    {
        // Translation state is reset first because any pending request belongs to the message
        // shown before this one.
        translating = false;
        newChatList = null;
        if (_nowinfo != null)
        {
            GameUtils.SetPlayerIcon(headIcon, mTexIcon, _nowinfo.GetTeamInfo() != null ? _nowinfo.GetTeamInfo().id:0, _nowinfo.icon,_nowinfo.iconUrl);
                  
            mSprCountry.spriteName = GameUtils.GetCountryIconById(_nowinfo.country);  
            mName.text = _nowinfo.name;


            // The voice container is visible only for voice messages; text messages are drawn in
            // the group instead.
            Utils.SetActive(voiceTrans, _nowinfo.isTalk);

            // The old elements must be cleared and their objects destroyed before refilling, or
            // the new message's elements would be appended after the previous message's.
            mGroup.ClearData();
            Utils.DestroyAllChild(mGroup.transform);
            if (_nowinfo.isTalk == false)
            {
                // Message content goes in first, so the buttons and labels added below always
                // appear at its end.
                GameUtils.ChatInfoGroudWithTranslate(mGroup, _nowinfo, OnUIGroupEvent);
                if (_nowinfo.channel == ChatChannel.team) //队伍申请
                {
                    // funid carries the team id. Tapping the join button raises a Team event that
                    // also passes this ChatInfo, and OnUIGroupEvent takes the target text from it.
                    if (_nowinfo.funid != 0)
                    {
                        SpriteElement sprE = SpriteElement.Create();
                        sprE.SetValue("talk_join", null, (value) =>
                        {
                            OnUIGroupEvent("Team", _nowinfo.funid.ToString(),_nowinfo);
                        });
                        LabelElement labE = LabelElement.Create();
                        // A one-space label is placed before the button to separate it from the
                        // text.
                        labE.SetValue(" ");
                        mGroup.AddElement(labE);
                        mGroup.AddElement(sprE);

                        //多人悬赏任务
                        if (_nowinfo.multiteamLevelId > 0)
                        {
                            // The config lookup can return null for an unknown id. Only a task
                            // whose kind is positive adds the heart icon and the kind label.
                            MultiTeamLevelData data = LoaderManager.Instance.GetConfigData<MultiTeamLevelData>(_nowinfo.multiteamLevelId);
                            if (data != null && data.kind > 0)
                            {
                                SpriteElement sprHeart = SpriteElement.Create();
                                sprHeart.SetValue("aixin");
                                mGroup.AddElement(sprHeart);
                                LabelElement labTaskKind = LabelElement.Create();
                                labTaskKind.SetValue(LanguageManager.Instance.GetLanguage(3989,data.kind));
                                mGroup.AddElement(labTaskKind);
                            }
                        }
                    }
                }

                // Guild messages in the map channel get a join button. The tap becomes a Guild
                // event and ends in OnClickApplyGuild.
                if (_nowinfo.channel == ChatChannel.map && _nowinfo.guildId!=0)
                {
                    SpriteElement sprE = SpriteElement.Create();
                    sprE.SetValue("talk_join", null, (value) =>
                    {
                        OnUIGroupEvent("Guild", _nowinfo.guildId.ToString());
                    });
                    LabelElement labE = LabelElement.Create();
                    labE.SetValue(" ");
                    mGroup.AddElement(labE);
                    mGroup.AddElement(sprE);
                }

                // The number is sent as text and cast back to ChatManager.NoticeLinkBtnType in
                // OnClickNoticeBtn.
                if (_nowinfo.noticeLinkBtnType>0)
                {
                    SpriteElement sprE = SpriteElement.Create();
                    sprE.SetValue("talk_go", null, (value) =>
                    {
                        OnUIGroupEvent("NoticeBtn", _nowinfo.noticeLinkBtnType.ToString());
                    });
                    LabelElement labE = LabelElement.Create();
                    labE.SetValue(" ");
                    mGroup.AddElement(labE);
                    mGroup.AddElement(sprE);
                }

                // For a message already translated, a small label naming the source language is
                // appended. It is found by matching originalLang against each language config's
                // lanTag, and no match adds no label.
                if (_nowinfo.translate)
                {
                    var languageList = LoaderManager.Instance.GetAllConfigData<LanguageDefineData>();

                    var languageData = languageList.Find(t => { return t.lanTag == _nowinfo.originalLang; });
                    if (languageData != null)
                    {
                        LabelElement labE = LabelElement.Create();
                        labE.SetValue(" " + LanguageManager.Instance.GetLanguage(2887, languageData.lanDisplayName), 12);
                        mGroup.AddElement(labE);
                    }
                }

                // Layout is recomputed first so that the group's width and height include the new
                // elements. The bubble is then 20 wider and 15 taller than the group, so a 180x40
                // group gives a 200x55 bubble.
                mGroup.RefeshElement();
                mbubble.width = mGroup.width +20;
                mbubble.height = mGroup.height +15;

                // For the local player's own messages, the group's x becomes the bubble's x minus
                // its width plus 10. A bubble at x 300 with width 200 puts the group at 110.
                if (_nowinfo.playerId == MyTeamInfo.Instance.id)
                {
                    Vector3 localPos = mGroup.transform.localPosition;
                    localPos.x = mbubble.transform.localPosition.x - mbubble.width +10;
                    mGroup.transform.localPosition = localPos;
                }

            }
            else
            {

                // Voice bubbles are 35 high. Their width scales linearly to 200 at 30 seconds with
                // a minimum of 100 and no maximum: 10 s gives 66.7 and so 100, and 45 s gives 300.
                mbubble.height = 35;
                mbubble.width = (int)(Mathf.Max(100,200f * (((float)_nowinfo.talkTime) / 30.0f))); 
                // Any animation left running from this item's previous message is stopped;
                // playback starts only in OnClickPlayVoice.
                voiceGif.StopFinally();
                // The duration is followed by a double-quote mark, so 12 shows as 12".
                voiceSceond.text = _nowinfo.talkTime + "\"";
                mGroup.RefeshElement();
            }

        }
    }


    /// <summary>
    /// Joins every Text part, in order, into one string placed at index 0, and keeps all other
    /// parts in their original order after it, so one request covers all the text. For example,
    /// Text "Hi ", Item "x", Text "all" gives Text "Hi all" followed by Item "x". When chatinfo is
    /// null or has no Text, entry 0 is not Text, and translate stops.
    /// </summary>
    private List<KeyValuePair<string, string>> TranslateChatInfo(ChatInfo chatInfo)
    {
        List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();

        if (chatInfo.chatinfo != null)
        {
            string translateContent = string.Empty;
            for (int i = 0; i < chatInfo.chatinfo.Count; i++)
            {
                var pair = chatInfo.chatinfo[i];
                switch (pair.Key)
                {
                    case "Text":
                        translateContent += pair.Value;
                        break;
                    default:
                        ret.Add(new KeyValuePair<string, string>(pair.Key, pair.Value));
                        break;
                }
            }
            if (!string.IsNullOrEmpty(translateContent))
            {
                ret.Insert(0, new KeyValuePair<string, string>("Text", translateContent));
            }
        }
        return ret;
    }
    private void OnClickName(object _go)
    {
    }
    private void OnClcikGo(object _go)
    {
        Debug.LogError("OnClcikGo = " + (int)_go);
    }

    public void OnClickHead()
    {
        // Only other players with a positive id trigger the team-info request; taps on your own
        // head do nothing.
        if (nowChatInfo.playerId!=MyTeamInfo.Instance.id && nowChatInfo.playerId>0)
            ChatManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.chat, nowChatInfo.GetTeamInfo());
    }

    public void OnClickItem(ItemType _itemType, int _configId, long _id)
    {
        GameUtils.OnQueryTips(_itemType, _configId, _id, DraviLix.TipsQueryType.chat);
    }

    public void OnClickPet(int _configId, long _id)
    {
        GameUtils.OnQueryTips(ItemType.partner, _configId, _id, DraviLix.TipsQueryType.chat);
    }

    /// <summary>
    /// For your own listing, the auction window opens on the sell tab. For someone else's, it opens
    /// on the buy tab and also passes _id, which AuctionPage fills with the listing's mallid.
    /// Nothing opens when BagManager returns no info for the type and config.
    /// </summary>
    public void OnClickAuction(ItemType _itemType, int _configId, long _id)
    {
        ChatInfo nowinfo = nowChatInfo;
        if (nowinfo == null)
            return;

        BagObjectInfo bagInfo = BagManager.Instance.NewBagObjectInfo(_itemType, _configId);

        if (bagInfo != null)
        {
            if (nowinfo.playerId == MyTeamInfo.Instance.id)
            {
                UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.mall, MallWndPage.sell, bagInfo.mallPage, bagInfo.mallPageSubType }, false);
            }
            else
            {
                UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.mall, MallWndPage.buy, bagInfo.mallPage, bagInfo.mallPageSubType, _id }, false);
            }
        }
    }

    public void OnClickTask(int _configId, long _id)
    {
        UIManager.Instance.OpenWindowByParam<TaskTipsWindow>(_configId, false);
    }

    public void OnClickTitle(int _configid)
    {
        TitleInfo tInfo = TitleManager.Instance.FindTitleInfo(_configid);
        UIManager.Instance.OpenWindowByParam<TitleTipsWindow>(tInfo);
    }

    public void OnClickPlayVoice()
    {
        // Voice only. The animation starts here and is stopped by the callback that
        // GameSpeaker.PlaySpeak receives.
        if (nowChatInfo != null && nowChatInfo.isTalk)
        {
            voiceGif.StartPlay();
            GameSpeaker.PlaySpeak(nowChatInfo.info, nowChatInfo.talkTime, (string s, int s2) =>
            {
                voiceGif.StopFinally();
            });
        }
    }

    public void OnClickTeam(long _id , string chatInfo)
    {
        // The target text sent here is the last message part's value after
        // GameUtils.ReplaceToBigSpace.
        TeamTaskQueryReq req = new TeamTaskQueryReq();
        req.teamid = _id;
        req.teamTarget = chatInfo;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    /// <summary>
    /// The checks run in order: a player already in a guild gets one notice, a player below the
    /// creation data's needLevel gets another, and otherwise a join request with flag 1 is sent.
    /// The confirmation notice is shown right away, without waiting for the server.
    /// </summary>
    public void OnClickApplyGuild(int guildId)
    {
        //已加入公会
        if (MyTeamInfo.Instance.guildId > 0)
        {
            GameNotice.ShowNotice(590);
        }
        else
        {
            GuildCreateData createInfo = GuildManager.Instance.GetMyGuildCreateData();
            if (MyTeamInfo.Instance.level < createInfo.needLevel)
            {
                GameNotice.ShowNotice(28);
            }
            else
            {
                GuildJoinReq req = new GuildJoinReq();
                req.guildid = guildId;
                req.flag = 1;
                NetworkManager.Instance.SendMsgToServer(req);
                //您已发送入会申请
                GameNotice.ShowNotice(6020);
            }

        }
    }

    /// <summary>
    /// Value fields are split on WinUtils.defineCommaSplitChar with empty entries dropped and read
    /// by position. For example, Item "3,1001,555" gives type 3, config 1001 and id 555. The field
    /// order matches the values that the pages in ChatOtherWindow pass to clickEvent, and a
    /// trailing quality field is left unread.
    /// </summary>
    private void OnUIGroupEvent(string _key, string _value, ChatInfo _chatinfo = null)
    {
        switch (_key)
        {
            case "Item":
                {
                    string[] _strs = _value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                    ItemType _itemType = (ItemType)int.Parse(_strs[0]);
                    int _configId = int.Parse(_strs[1]);
                    long _id = long.Parse(_strs[2]);
                    OnClickItem(_itemType, _configId, _id);
                    break;
                }
            case "Pet":
                {
                    string[] _strs = _value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                    int _configId = int.Parse(_strs[0]);
                    long _id = long.Parse(_strs[1]);
                    OnClickPet(_configId, _id);
                    break;
                }
            case "Auction":
                {
                    string[] _strs = _value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                    ItemType _itemType = (ItemType)int.Parse(_strs[0]);
                    int _configId = int.Parse(_strs[1]);
                    long _id = long.Parse(_strs[2]);
                    OnClickAuction(_itemType, _configId, _id);
                    break;
                }
            case "Task":
                {
                    string[] _strs = _value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                    int _configId = int.Parse(_strs[0]);
                    long _id = long.Parse(_strs[1]);
                    OnClickTask(_configId, _id);
                    break;
                }
            case "Team":
                {
                    // Only the team id comes from the value. The target text is the value of the
                    // ChatInfo's last part, and nothing is sent without a ChatInfo that has parts.
                    long _id = long.Parse(_value);

                    if (_chatinfo != null && _chatinfo.chatinfo != null && _chatinfo.chatinfo.Count > 0)
                    {                       
                        var info = _chatinfo.chatinfo[_chatinfo.chatinfo.Count - 1];
                        var text = info.Value;  
                        OnClickTeam(_id ,GameUtils.ReplaceToBigSpace(text));
                    }


                    break;
                }
            case "Title":
                {
                    int _configid = int.Parse(_value);
                    OnClickTitle(_configid);
                    break;
                }
            case "Guild":
                {
                    int _guildid = int.Parse(_value);
                    OnClickApplyGuild(_guildid);
                    break;
                }
            // Tapping text opens a one-option menu whose label depends on whether the message is
            // currently translated. Choosing the option calls translate, which toggles the state.
            case "Text":
                {
                    List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();
                    if (!nowChatInfo.translate)
                    {
                        var infoStr = LanguageManager.Instance.GetLanguage(2858);
                        SimpleSelectInfo simpleSelectNormal = new SimpleSelectInfo(infoStr, null, SimpleSelectInfoType.all);
                        list.Add(simpleSelectNormal);
                    }
                    else
                    {
                        var infoStr = LanguageManager.Instance.GetLanguage(2857);
                        SimpleSelectInfo simpleSelectNormal = new SimpleSelectInfo(infoStr, null, SimpleSelectInfoType.all);
                        list.Add(simpleSelectNormal);
                    }

                    System.Action<SimpleSelectInfo> call = (a) => { translate(); };
                    // The menu is placed relative to this item's own transform.
                    Vector3 pos = Utils.GetOffPosition(transform, transform);
                    UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>() { pos, call, list, string.Empty }, false);
                    break;
                }
            case "Player":
                {
                    long playerID = long.Parse(_value);
                    OnClickPlayerName(playerID);
                    break;
                }

            case "NoticeBtn":
                {
                    int noticeBtnType = int.Parse(_value);
                    OnClickNoticeBtn(noticeBtnType);
                    break;
                }
            default:
                break;
        }
    }
    public void OnClickNoticeBtn(int noticeBtnType)
    {
        // Only the guild type does anything, and only when MainGame reports isInGuild as false.
        ChatManager.NoticeLinkBtnType type = (ChatManager.NoticeLinkBtnType)noticeBtnType;
        switch (type)
        {
            case ChatManager.NoticeLinkBtnType.guild:
                {
                    if (!MainGame.Instance.isInGuild)
                        MainGame.Instance.OnBackGuild();
                }
                break;
        }
    }
    public void OnClickPlayerName(long playerID)
    {
        ChatManager.Instance.SendGetPlayerTeamInfoNotice(OperateFrom.chat, null, playerID);
    }
    private void translate()
    {
        // Toggles between states. An untranslated message is sent for translation; a translated
        // one is switched back by clearing its translate flag and letting ChatManager redraw it.
        // It returns at once while a request is pending.
        if (translating)
            return;

        //如果没有翻译，那翻译
        var chatInfo = nowChatInfo;
        if (!chatInfo.translate)
        {
            newChatList = TranslateChatInfo(chatInfo);
            // No request is made when the message has no text parts.
            if (newChatList.Count == 0)
                return;
            var node = newChatList[0];
            if (node.Key != "Text")
            {
                return;
            }
            // A line without a language (0) goes with an empty source language, as a mail does.
            var originalData = LoaderManager.Instance.GetConfigData<LanguageDefineData>(chatInfo.language);
            var originalLang = originalData == null ? string.Empty : originalData.lanTag;
            // The target is the lanTag of the language package currently set in GameSetting.
            var targetLang = LoaderManager.Instance.GetConfigData<LanguageDefineData>(((int)GameSetting.languagePackage)).lanTag;
            // Set just before the call so each item has at most one request outstanding;
            // onTranlate clears it.
            translating = true;
            PlatformAPI.Instance.translate(originalLang, targetLang, node.Value, onTranlate);
        }
        else
        {
            chatInfo.translate = false;
            ChatManager.Instance.ChangeTranlateChatInfo(chatInfo.channel, chatInfo);
        }
    }


    private void onTranlate(string originalLang, string targetLang, string newContent)
    {
        // translating is cleared even for an empty result, so the player can tap again. That
        // result leaves the message untranslated.
        translating = false;
        if (!string.IsNullOrEmpty(newContent))
        {
            if (newChatList != null && newChatList.Count > 0)
            {
                // Only entry 0, the joined text, is replaced. The other parts keep their original
                // values, and the whole list becomes translateChatInfo.
                newChatList[0] = new KeyValuePair<string, string>(newChatList[0].Key, newContent);
                if (nowChatInfo != null)
                {
                    nowChatInfo.translateChatInfo = newChatList;
                    nowChatInfo.translateCountry = MyTeamInfo.Instance.countryId;
                    nowChatInfo.originalLang = originalLang;
                    nowChatInfo.targetLang = targetLang;
                    nowChatInfo.translate = true;
                    ChatManager.Instance.ChangeTranlateChatInfo(nowChatInfo.channel, nowChatInfo);
                }

            }
        }
    }

    /// <summary>
    /// Adds 6 to the height of the base bounds and keeps the collider in step. The collider's
    /// center y follows the bounds center, and its height is the new height plus 10. A base height
    /// of 50 gives bounds of 56 and a collider of 66; the collider's x and z are unchanged.
    /// </summary>
    public override Bounds GetBounds()
    {
        Bounds curBounds = base.GetBounds();
        Vector3 curSize = curBounds.size;
        curSize.y += 6;
        curBounds.size = curSize;   
        curSize = boxCollider.center;
        curSize.y = curBounds.center.y;
        boxCollider.center = curSize;
        curSize = boxCollider.size;
        curSize.y = curBounds.size.y + 10; 
        
        boxCollider.size = curSize;
        return curBounds;
    }

    protected override void OnReset()
    {
        mGroup.ReplacePool();
    }
}
