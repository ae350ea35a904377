/*
 * Wraps world-map and world-city config records in info objects for a tree: WorldMapInfo is the
 * head and builds its WorldCityInfo nodes in its constructor. Each city resolves its level list on
 * first access, and names are looked up through LanguageManager by language id. ContainLevel and
 * GetWorldCityInfo scan the cities in order, which loads each city's levels as they go.
 */
using System.Collections.Generic;

/// <summary>
/// Base for a tree head that exposes its child nodes as a list.
/// </summary>
public abstract class TreeHeadInfo<B>
{
    public abstract List<B> GetNodeList();
}

public class WorldCityInfo
{
    private WorldCityData mWorldCityData;

    private List<LevelInfo> mListLevelInfo;
    public WorldCityInfo(WorldCityData _data)
    {
        mWorldCityData = _data;
    }

    public int configid
    {
        get { return mWorldCityData.id; }
    }

    public int showLevel
    {
        get { return mWorldCityData.showLevel;}
    }

    public string cityName
    {
        get { return LanguageManager.Instance.GetLanguage(mWorldCityData.nameLid); }
    }

    public List<LevelInfo> levelList
    {
        get
        {
            // Built once; level ids that LevelManager cannot resolve are skipped, and later config
            // changes are not picked up.
            if (mListLevelInfo == null)
            {
                mListLevelInfo = new List<LevelInfo>();
                List<int> indexList = Utils.GetIntListByComma(mWorldCityData.levelIDs);
                foreach (var index in indexList)
                {
                    LevelInfo info = LevelManager.Instance.GetLevelInfo(index);
                    if (info != null)
                    {
                        mListLevelInfo.Add(info);
                    }
                }
            }
            return mListLevelInfo;
        }
    }
}

public class WorldMapInfo : TreeHeadInfo<WorldCityInfo>
{
    private WorldMapData mWorldMapData;

    private List<WorldCityInfo> mListCityInfo = new List<WorldCityInfo>();

    public WorldMapInfo(WorldMapData _data)
    {
        mWorldMapData = _data;
        for (int i = 0; i < _data.levelCount; i++)
        {
            // City config ids are the map id times 100 plus an index: map 3 with levelCount 4
            // looks up 300 to 303; missing records are skipped, so the list may be shorter than
            // levelCount.
            WorldCityData cityData = LoaderManager.Instance.GetConfigData<WorldCityData>(_data.id * 100 + i);
            if (cityData != null)
            {
                WorldCityInfo cityInfo = new WorldCityInfo(cityData);
                mListCityInfo.Add(cityInfo);
            }
        }
    }

    public int worldMapID
    {
        get { return mWorldMapData.id; }
    }

    public string mapName
    {
        get { return LanguageManager.Instance.GetLanguage(mWorldMapData.nameLid); }
    }
    public override List<WorldCityInfo> GetNodeList()
    {
        return mListCityInfo;
    }
    public bool ContainLevel(LevelInfo _level)
    {
        foreach (WorldCityInfo cityInfo in mListCityInfo)
        {
            if (cityInfo.levelList.Contains(_level))
            {
                return true;
            }
        }
        return false;
    }
    public WorldCityInfo GetWorldCityInfo(LevelInfo _level)
    {
        foreach (WorldCityInfo cityInfo in mListCityInfo)
        {
            // The first city whose level list holds the level wins; null means no city has it.
            if (cityInfo.levelList.Contains(_level))
            {
                return cityInfo;
            }
        }
        return null;
    }
}
