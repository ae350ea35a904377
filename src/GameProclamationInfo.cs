using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One game proclamation (a row of the server-side NoticeData table) and the choice of those that
/// are in force now.
/// </summary>
public class GameProclamationInfo
{
    private NoticeData mData;

    public GameProclamationInfo(NoticeData _data)
    {
        mData = _data;
    }

    public int id { get { return mData.id; } }
    public int tabID { get { return mData.tabID; } }
    public string tabMark { get { return mData.tabMark; } }
    public string title { get { return mData.tabTitle; } }
    public string content { get { return mData.contentText; } }
    public string picture { get { return mData.picture; } }

    /// <summary>
    /// Proclamations whose time window holds the current server time, ordered by tab. A begin or
    /// end time that is empty or unreadable does not limit the window.
    /// </summary>
    public static List<GameProclamationInfo> SelectProclamation()
    {
        List<GameProclamationInfo> list = new List<GameProclamationInfo>();
        List<NoticeData> datas = LoaderManager.Instance.GetAllConfigData<NoticeData>();
        if (datas == null)
        {
            return list;
        }
        DateTime now = GameTime.ServerDataTime;
        foreach (NoticeData data in datas)
        {
            DateTime begin;
            DateTime end;
            if (TryParseTime(data.beginTime, out begin) && now < begin)
            {
                continue;
            }
            if (TryParseTime(data.endTime, out end) && now > end)
            {
                continue;
            }
            list.Add(new GameProclamationInfo(data));
        }
        list.Sort((a, b) => a.tabID != b.tabID ? a.tabID.CompareTo(b.tabID) : a.id.CompareTo(b.id));
        return list;
    }

    private static bool TryParseTime(string _time, out DateTime _result)
    {
        _result = DateTime.MinValue;
        if (string.IsNullOrEmpty(_time) || _time == "0")
        {
            return false;
        }
        return DateTime.TryParse(_time, CultureInfo.InvariantCulture, DateTimeStyles.None, out _result);
    }
}
