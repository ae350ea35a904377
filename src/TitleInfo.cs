using UnityEngine;
using DraviLix;

/// <summary>
/// One title: its TitleData config row and whether the player owns it (set when the server sends
/// the owned title, cleared when it is taken away).
/// </summary>
public class TitleInfo
{
    private TitleData mData;

    public bool hasGet;

    protected TitleInfo(TitleData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the title has no config row.
    /// </summary>
    public static TitleInfo NewTitleInfo(int _id)
    {
        TitleData data = LoaderManager.Instance.GetConfigData<TitleData>(_id);
        if (data == null)
        {
            Debuger.LogError("can not find the TitleData id = " + _id);
            return null;
        }
        return new TitleInfo(data);
    }

    public void UpdateGetTitleData(ServerTitleData _data)
    {
        hasGet = true;
    }

    public int titleID
    {
        get { return mData.id; }
    }

    public string name
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    public Color qualityColor
    {
        get { return GameUtils.GetQualityColor(mData.quality); }
    }

    public string desStr
    {
        get { return LanguageManager.Instance.GetLanguage(mData.desLid); }
    }

    /// <summary>
    /// How the title is obtained.
    /// </summary>
    public string noticeStr
    {
        get { return LanguageManager.Instance.GetLanguage(mData.noticeLid); }
    }

    /// <summary>
    /// How long the title lasts once obtained (0 = for ever).
    /// </summary>
    public int lifeTime
    {
        get { return mData.time; }
    }

    /// <summary>
    /// Whether the title is listed before it is obtained.
    /// </summary>
    public bool canShow
    {
        get { return mData.isShow > 0; }
    }

    /// <summary>
    /// The attributes the title gives while worn (null when none).
    /// </summary>
    public WinAttributeSet GetWinAttributeSet()
    {
        if (mData.attributeid == 0)
            return null;
        return GameUtils.GetWinAttributeSet(mData.attributeid);
    }
}
