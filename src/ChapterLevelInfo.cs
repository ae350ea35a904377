using System;
using System.Collections.Generic;

/// <summary>
/// One chapter level (a ChapterLevelData row): the battle offered by a chapter NPC or used for
/// hang-up, with its entry conditions (level, players, vigour), rewards shown and given, the
/// monster shown, the multi-team settings, the copy settlement rule (type, value, text, icon)
/// and the story shown on given turns (turnStory, "turn,storyid;...").
/// </summary>
public class ChapterLevelInfo
{
    private ChapterLevelData mData;

    protected ChapterLevelInfo(ChapterLevelData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the chapter level has no config row.
    /// </summary>
    public static ChapterLevelInfo NewChapterLevelInfo(int _id)
    {
        ChapterLevelData data = LoaderManager.Instance.GetConfigData<ChapterLevelData>(_id);
        if (data == null)
        {
            Debuger.LogError("can not find the ChapterLevelData id = " + _id);
            return null;
        }
        return new ChapterLevelInfo(data);
    }

    public int configid
    {
        get { return mData.id; }
    }

    public int needLevel
    {
        get { return mData.needLevel; }
    }

    public int needLevelNoticeId
    {
        get { return mData.needLevelNoticeId; }
    }

    public int wuxingNoticeLid
    {
        get { return mData.wuxingNoticeLid; }
    }

    public int needVp
    {
        get { return mData.needVp; }
    }

    public int needPlayerNum
    {
        get { return mData.needPlayerNum; }
    }

    public int recommendPlayerNum
    {
        get { return mData.recommendPlayerNum; }
    }

    public int maxPlayerNum
    {
        get { return mData.maxPlayerNum; }
    }

    /// <summary>
    /// A level the player's own team fights (the player recruits the members).
    /// </summary>
    public bool isOwnerChapter
    {
        get { return mData.isOwnerChapter > 0; }
    }

    public int multiTeamId
    {
        get { return mData.multiTeamId; }
    }

    public int multiTeamLevelId
    {
        get { return mData.multiTeamLevelId; }
    }

    public int awardId
    {
        get { return mData.awardId; }
    }

    public int showGold
    {
        get { return mData.showGold; }
    }

    public int showExp
    {
        get { return mData.showExp; }
    }

    public string showItem
    {
        get { return mData.showItem; }
    }

    public int showMobId
    {
        get { return mData.showMob; }
    }

    /// <summary>
    /// Name of the monster shown.
    /// </summary>
    public string showMob
    {
        get
        {
            MobData mob = LoaderManager.Instance.GetConfigData<MobData>(mData.showMob);
            return mob != null ? LanguageManager.Instance.GetLanguage(mob.nameLid) : string.Empty;
        }
    }

    public int copyChapterFightId
    {
        get { return mData.copyChapterFightId; }
    }

    /// <summary>
    /// Whether the battle is played by the client itself (not driven by the server).
    /// </summary>
    public int contrlBattle
    {
        get { return mData.contrlBattle; }
    }

    /// <summary>
    /// 1 within a number of turns, 2 with at most a number of deaths, 3 with at least a percent of
    /// hp left.
    /// </summary>
    public int settlementType
    {
        get { return mData.settlementType; }
    }

    public int settlementValue
    {
        get { return mData.settlementValue; }
    }

    public int settlementLid
    {
        get { return mData.settlementLid; }
    }

    public string settlementIcon
    {
        get { return mData.settlementIcon; }
    }

    /// <summary>
    /// Story shown at the start of a turn, 0 when none.
    /// </summary>
    public int getTurnStory(int _turn)
    {
        if (string.IsNullOrEmpty(mData.turnStory))
            return 0;
        string[] entries = mData.turnStory.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in entries)
        {
            List<int> pair = Utils.GetIntListByComma(each);
            if (pair != null && pair.Count >= 2 && pair[0] == _turn)
                return pair[1];
        }
        return 0;
    }
}
