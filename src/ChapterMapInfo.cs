using System.Collections.Generic;

/// <summary>
/// One chapter of the chapter map (a ChapterMapData row): its name and its chapter levels in
/// order (chapterLevels, ',' separated ChapterLevelData ids), with the monster each one shows
/// and the NPC that offers it.
/// </summary>
public class ChapterMapInfo
{
    private ChapterMapData mData;
    private List<ChapterLevelInfo> mListChapterLevel = new List<ChapterLevelInfo>();

    public ChapterMapInfo(ChapterMapData _data)
    {
        mData = _data;
        List<int> ids = Utils.GetIntListByComma(_data.chapterLevels);
        if (ids != null)
        {
            foreach (int id in ids)
            {
                ChapterLevelInfo info = ChapterLevelInfo.NewChapterLevelInfo(id);
                if (info != null)
                    mListChapterLevel.Add(info);
            }
        }
    }

    public int configid
    {
        get { return mData.id; }
    }

    public string chapterName
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    public ChapterLevelInfo FindChapterLevelInfo(int _id)
    {
        return mListChapterLevel.Find(a => a.configid == _id);
    }

    /// <summary>
    /// The config row of the chapter level at a position of the list.
    /// </summary>
    public ChapterLevelData GetChapterLevelData(int _pos)
    {
        if (_pos < 0 || _pos >= mListChapterLevel.Count)
            return null;
        return LoaderManager.Instance.GetConfigData<ChapterLevelData>(mListChapterLevel[_pos].configid);
    }

    /// <summary>
    /// The monster shown by each chapter level, in order.
    /// </summary>
    public List<MobInfo> GetMobList()
    {
        List<MobInfo> list = new List<MobInfo>();
        foreach (ChapterLevelInfo info in mListChapterLevel)
        {
            MobInfo mob = MobInfo.NewMobInfo(info.showMobId, 0);
            if (mob != null)
                list.Add(mob);
        }
        return list;
    }

    /// <summary>
    /// The NPC of one of this chapter's levels that shows the monster.
    /// </summary>
    public NpcInfo GetNpcInfoByMobInfo(MobInfo _mob)
    {
        if (_mob == null)
            return null;
        List<NpcData> npcs = LoaderManager.Instance.GetAllConfigData<NpcData>();
        if (npcs == null)
            return null;
        foreach (NpcData npc in npcs)
        {
            if (npc.showMob == _mob.configID && FindChapterLevelInfo(npc.chapterLevelID) != null)
                return NpcInfo.NewNPCInfo(npc);
        }
        return null;
    }
}
