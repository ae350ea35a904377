using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DraviLix;

/// <summary>
/// The small chat box under the town and combat windows (their related window): it shows the last
/// few chat lines of every channel as they arrive; a click opens the full ChatWindow.
/// </summary>
public class ChatSmallWindow : MyWindow
{
    private const int maxLine = 3;

    public UILabel mLabChat;

    private List<ChatInfo> mListChatInfo = new List<ChatInfo>();

    protected override void OnInitWindow()
    {
        mbIndependent = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshChat();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
    }

    protected override void OnUnRegister()
    {
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
    }

    protected override void OnUpdate()
    {
    }

    private void OnChatInfoChange(ChatChannel _channel, ChatInfo _info)
    {
        if (_info == null || mListChatInfo.Contains(_info))
        {
            return;
        }
        mListChatInfo.Add(_info);
        if (mListChatInfo.Count > maxLine)
        {
            mListChatInfo.RemoveAt(0);
        }
        RefreshChat();
    }

    private void RefreshChat()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mListChatInfo.Count; i++)
        {
            ChatInfo info = mListChatInfo[i];
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.Append('[').Append(LanguageManager.Instance.GetChatChannelName(info.channel)).Append(']');
            if (!string.IsNullOrEmpty(info.name))
            {
                sb.Append(info.name).Append(": ");
            }
            // The line's text parts (the raw info of a typed line is its JSON payload).
            foreach (KeyValuePair<string, string> part in info.chatinfo)
            {
                if (part.Key == "Text")
                {
                    sb.Append(part.Value);
                }
            }
        }
        mLabChat.text = sb.ToString();
    }

    public void OnClickChat()
    {
        // ChatWindow picks its starting channel itself (team, guild or language).
        UIManager.Instance.OpenWindowByParam<ChatWindow>(ChatChannel.all);
    }
}
