/*
 * Sets which chat channels are on, using one toggle per channel found as a child named after the
 * ChatChannel value. Opening copies the saved state into the toggles, and each click writes that
 * toggle's current value back to GameSetting.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class ChannelWindow : MyWindow
{
    private Dictionary<ChatChannel, UIToggle> channelToggle = new Dictionary<ChatChannel, UIToggle>();

    protected override void OnInitWindow()
    {
        ChatChannel[] _channels = new ChatChannel[] { 
            ChatChannel.language,
            ChatChannel.map,
            ChatChannel.world, 
            ChatChannel.guild,
            ChatChannel.team, 
            ChatChannel.system
        };
        for (int i = 0; i < _channels.Length; ++i)
        {
            UIToggle _toggle = transform.Find(_channels[i].ToString()).GetComponent<UIToggle>();
            channelToggle[_channels[i]] = _toggle;
            UIEventListener _listener = UIEventListener.Get(_toggle.gameObject);
            // 记录频道类型
            _listener.parameter = _channels[i];
            _listener.onClick = ToggleChange;
        }
    }
    protected override void OnOpenWindow()
    {
        foreach (KeyValuePair<ChatChannel, UIToggle> _iter in channelToggle)
        {
            bool _value = GameSetting.GetChatChannelOpen(_iter.Key);
            _iter.Value.value = _value;
        }
    }

    public void ToggleChange(GameObject _obj)
    {
        if (_obj != null)
        {
            UIEventListener _listener = _obj.GetComponent<UIEventListener>();
            if (_listener != null)
            {
                ChatChannel _channel = (ChatChannel)_listener.parameter;
                UIToggle _toggle = channelToggle[_channel];

                // The toggle's own value is saved as the channel's open state.
                GameSetting.SetChatChannelOpen(_channel, _toggle.value);
            }
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChannelWindow>();
    }
}
