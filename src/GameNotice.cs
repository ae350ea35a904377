using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the notices of the GameNotice table. The notice's type picks the window: plain and pop
/// notices go to NoticeWindow, announcements and survival notices to AnnouncementWindow, and the
/// choose/confirm kinds (and any notice given a button callback) to ComfirmWindow, whose buttons
/// call the callbacks with the given param object. The table text is a format string for the
/// extra arguments.
///
/// ComfirmWindow takes the parameter list { GameNoticeData data, string text, Action&lt;object&gt; ok,
/// Action&lt;object&gt; cancel, object param }.
///
/// kickoutCode/kickoutParam hold the notice id and parameters with which the server ended the
/// session (-1 when none); the stages read them when the connection is lost.
/// </summary>
public class GameNotice
{
    public static int kickoutCode = -1;
    public static string kickoutParam = string.Empty;

    public static MyWindow ShowNotice(int _id, Action<object> _ok = null, Action<object> _cancel = null, object _param = null, params object[] _args)
    {
        GameNoticeData data = GetData(_id);
        if (data == null)
            return null;
        return Show(data, Format(data.info, _args), _ok, _cancel, _param);
    }

    public static MyWindow ShowNotice(int _id, params object[] _args)
    {
        return ShowNotice(_id, null, null, null, _args);
    }

    /// <summary>
    /// A plain notice whose text is the language text of _languageKey.
    /// </summary>
    public static MyWindow ShowNotice(string _languageKey)
    {
        GameNoticeData data = new GameNoticeData();
        data.noticeType = GameNoticeType.notice;
        return Show(data, LanguageManager.Instance.GetLanguage(_languageKey), null, null, null);
    }

    /// <summary>
    /// Shows notice _id with a text already made (by the server) instead of the table text.
    /// </summary>
    public static MyWindow ShowNoticeExcludeSystem(int _id, string _info)
    {
        GameNoticeData data = GetData(_id);
        if (data == null)
            return null;
        return Show(data, _info, null, null, null);
    }

    /// <summary>
    /// Like ShowNotice; an announcement also carries the raw server parameters, the name and chat
    /// line of the player who sent it and the scroll start of its text.
    /// </summary>
    public static MyWindow ShowNoticeWithChat(int _id, Action<object> _ok, Action<object> _cancel, object _param, string _originParam, string _name, ChatInfo _chatInfo, float _textX, params object[] _args)
    {
        GameNoticeData data = GetData(_id);
        if (data == null)
            return null;
        string text = Format(data.info, _args);
        if (IsAnnounce(data) && _ok == null && _cancel == null)
        {
            return UIManager.Instance.OpenWindowByParamList<AnnouncementWindow>(new List<object>
            {
                data, text, false, _name, _chatInfo, _originParam, _textX
            });
        }
        return Show(data, text, _ok, _cancel, _param);
    }

    private static GameNoticeData GetData(int _id)
    {
        GameNoticeData data = LoaderManager.Instance.GetConfigData<GameNoticeData>(_id);
        if (data == null)
        {
            Debug.LogError("can not find noticeid = " + _id);
        }
        return data;
    }

    private static bool IsAnnounce(GameNoticeData _data)
    {
        return _data.noticeType == GameNoticeType.announce || _data.noticeType == GameNoticeType.survival;
    }

    private static string Format(string _info, object[] _args)
    {
        if (_info == null)
            return string.Empty;
        if (_args == null || _args.Length == 0)
            return _info;
        try
        {
            return string.Format(_info, _args);
        }
        catch (FormatException)
        {
            return _info;
        }
    }

    private static MyWindow Show(GameNoticeData _data, string _text, Action<object> _ok, Action<object> _cancel, object _param)
    {
        if (_ok == null && _cancel == null)
        {
            switch (_data.noticeType)
            {
                case GameNoticeType.none:
                    return null;
                case GameNoticeType.notice:
                case GameNoticeType.popnotice:
                    return UIManager.Instance.OpenWindowByParamList<NoticeWindow>(new List<object> { _data, _text });
                case GameNoticeType.announce:
                case GameNoticeType.survival:
                    return UIManager.Instance.OpenWindowByParamList<AnnouncementWindow>(new List<object>
                    {
                        _data, _text, false, string.Empty, null, string.Empty, 0f
                    });
            }
        }
        return UIManager.Instance.OpenWindowByParamList<ComfirmWindow>(new List<object>
        {
            _data, _text, _ok, _cancel, _param
        });
    }
}
