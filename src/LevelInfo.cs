/*
 * Wraps one level config row loaded by ID and exposes its fields, plus derived data for the
 * level's NPC tree, minimap coordinates and preset positions. GetNodeList builds the tree's NPC
 * children from the row's comma-separated NPC list. The position info is loaded on first use and
 * cached. The map conversions translate between world space and a minimap rectangle using the
 * row's leftbottom and rightUp corners. The combat helpers parse the encoded mob entries of a
 * combat row into MobInfo objects.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class LevelInfo
	: TreeHeadInfo<NpcInfo>
{
    public static int maxStarNum = 3;
	private LevelData mLevelData;
	private LevelInfo(LevelData _data)
	{
		mLevelData = _data;
	}

	public static LevelInfo NewLevelInfo(int _id)
	{
		LevelData data = LoaderManager.Instance.GetConfigData<LevelData>(_id);
		if (data == null)
		{
			Debuger.LogError("Can not find the LevelInfo id = " + _id);
			return null;
		}
		LevelInfo levelinfo = new LevelInfo(data);
		return levelinfo;
	}

    /// <summary>
    /// 大地图时相机朝向
    /// </summary>
    public Quaternion masterRotate
    {
        get
        {
            // Parsed with the invariant culture so a '.' decimal point reads the same under any
            // system locale; fewer than three entries give no rotation.
            List<string> list = Utils.GetStringListByComma(mLevelData.defaultRotation);
            // Three entries are read and used as Euler angles.
            if (list.Count > 2)
            {
                return Quaternion.Euler(float.Parse(list[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(list[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(list[2], System.Globalization.CultureInfo.InvariantCulture));
            }
            return Quaternion.identity;
        }
    }

    /// <summary>
    /// Starts at -1; only the mapLine setter changes it.
    /// </summary>
    private int mMapLine = -1;
    /// <summary>
    /// 当前地图线路
    /// </summary>
    public int mapLine
    {
        get { return mMapLine; }
        set { mMapLine = value; }
    }
    /// <summary>
    /// 根据战斗ID 获得战斗信息 （通过战斗ID 创建对应lid下战斗列表）
    /// </summary>
    private List<TeamInfo> CreateCombatTeamList(int _combatID)
    {
        // Each non-empty mob entry becomes its own TeamInfo with id 0 led by that mob. The slot
        // index i is passed on even when empty slots are skipped, so mob ids still reflect the
        // slot position.
        CombatData combatData = LoaderManager.Instance.GetConfigData<CombatData>(_combatID);
        if (combatData == null)
        {
            Debuger.LogError("Can not find the CombatData id = " + _combatID + " in the LevelData id = " + levelID);
            return null;
        }
        List<TeamInfo> teamlist = new List<TeamInfo>();
        for (int i = 0; i < combatData.mob.Count; i++)
        {
            if(string.IsNullOrEmpty(  combatData.mob[i])) continue;
            MobInfo mobInfo = CreateMobInfo(combatData.mob[i], i);

            TeamInfo teaminfo = new TeamInfo();
            teaminfo.id = 0;
            teaminfo.combatMaster = mobInfo;
            teamlist.Add(teaminfo);
        }
        return teamlist;
    }

	private MobInfo CreateMobInfo(string _info, int _pos)
	{
		// The entry is split by WinUtils.defineSemicolonSplitChar. The first part is the mob
		// config ID, read with int.Parse, which throws on non-numeric text, and an optional second
		// part is a comma list of AI IDs.
		string[] mobInfo = _info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		int id = int.Parse(mobInfo[0]);
		// The instance id is negative and combines config ID and slot, e.g. mob 12 in slot 3 gets
		// -1203, so pairs stay distinct while slots are below 100.
		MobInfo mobInfo1 = MobInfo.NewMobInfo(id, -id * 100 - _pos);
        if (mobInfo.Length >= 2)
        {
            List<int> ais = Utils.GetIntListByComma(mobInfo[1]);
            // The AI IDs from the entry are appended to any list NewMobInfo already set up rather
            // than replacing it.
            if (mobInfo1.combatAIIDs == null)
            {
                mobInfo1.combatAIIDs = ais;
            }
            else
            {
                mobInfo1.combatAIIDs.AddRange(ais);
            }
        }
		return mobInfo1;
	}

    /// <summary>
    /// 地图ID 唯一
    /// </summary>
    public int levelID
    {
        get { return mLevelData.id; }
    }

    public Vector3 boxAreaBornPos
    {
        get { return mLevelData.boxAreaBornPos; }
    }

	/// <summary>
	/// 名称
	/// </summary>
	public string name
	{
		get { return LanguageManager.Instance.GetLanguage(mLevelData.nameLid); }
	}

	/// <summary>
	/// 场景名 （资源文件夹名）
	/// </summary>
	public string sceneName
	{
		get { return mLevelData.sceneName; }
	}

	/// <summary>
	/// 场景显示的Object 名称
	/// </summary>
	public string sceneActive
	{
		get { return mLevelData.sceneActive; }
	}

	/// <summary>
	/// 是否自动同步坐标
	/// </summary>
	public bool isUpdatePos
	{
		get { return mLevelData.updatepos > 0; }
	}

	/// <summary>
	/// 地图的相机动画（玩家获取的）
	/// </summary>
	public string winAnimationPath
	{
		get { return "CameraAni/" + mLevelData.winAnimation; }
	}

	/// <summary>
	/// 起始相机动画
	/// </summary>
	public string startAnimation
	{
		get { return "CameraAni/" + mLevelData.startAnimation; }
	}

	/// <summary>
	/// 最大人数
	/// </summary>
	public int maxPlayerCount
	{
		get { return mLevelData.maxCount; }
	}

    public bool canPk
    {
        get { return mLevelData.canPk > 0; }
    }

    public int deathLevelID
    {
        get { return mLevelData.deathLevelID; }
    }

	public int leveltype
	{
		get { return mLevelData.levelType; }
	}

    /// <summary>
    /// 是否可以跨服
    /// </summary>
    public bool cutline
    {
        get { return mLevelData.cutline > 0; }
    }
    
    /// <summary>
    /// 出生点
    /// </summary>
    public Vector3 bornPos
    {
		get { return mLevelData.bornPos; }
    }

	/// <summary>
	/// 战斗怪物列表
	/// </summary>
	public List<WinInfo> GetCombatMobList()
	{
		List<WinInfo> teamlist = new List<WinInfo>();
		return teamlist;
	}

    public LevelType levelType
    {
        get { return (LevelType)mLevelData.levelType; }
    }

    public bool canCutLine
    {
        // Reads the same cutline column as cutline above.
        get { return mLevelData.cutline > 0; }
    }

    public ChapterMapInfo chapterInfo { get; set; }

    public bool isControlbySever
    {
		get { return true; }
    }

    /// <summary>
    /// 是否为城镇
    /// </summary>
    public bool isTown
    {
        get { return levelType == LevelType.town; }
    }

    /// <summary>
    /// 是否有战斗信息
    /// </summary>
    public bool isCombat
    {
        get { return levelType == LevelType.combat; }
    }

    public int pkLevelId
    {
        get { return mLevelData.pvpLevelID; }
    }

    public int stallLevelID
    {
        get { return mLevelData.stallLevelID; }
    }

	public AutoTriggerBattleType combatType
	{
		get { return (AutoTriggerBattleType)mLevelData.combatType; }
	}

	public int combatMin
	{
		get { return mLevelData.combatMin; }
	}
	public int combatMax
	{
		get { return mLevelData.combatMax; }
	}

	public ServiceMapType serviceMap
	{
		get { return (ServiceMapType)mLevelData.serviceMap; }
	}

    public bool isCopyMap
    {
        get { return mLevelData.copyMap > 0; }
    }

    public CopyMapType copyMapType
    {
        get { return (CopyMapType)mLevelData.copyMap; }
    }

    /// <summary>
    /// 当前地图是不是可被操控
    /// </summary>
    public bool canOperateLevel
    {
        get { return serviceMap == ServiceMapType.normal; }
    }

    public int combatLevelMin
    {
        get { return mLevelData.combatLevelMin; }
    }

    public int combatLevelMax
    {
        get { return mLevelData.combatLevelMax; }
    }

	public  string mapbg
	{
		get { return mLevelData.mapbg; }
	}
	public string BGMName
    {
		get { return mLevelData.bgmName; }
	}
    public int effectSceneID
    {
        get { return mLevelData.effectSceneID; }
    }

	public List<int> GetNpcList()
	{
		return Utils.GetIntListByComma(mLevelData.npclist);
	}

    protected LevelPositionInfo mLevelPositionInfo;
    /// <summary>
    /// 获得关卡的随机坐标信息
    /// </summary>
    public LevelPositionInfo levelPositionInfo
    {
        get
        {
            // A missing position row makes the factory return null, so the lookup and its error
            // log repeat on every access until a row exists.
            if (mLevelPositionInfo == null)
            {
                mLevelPositionInfo = LevelPositionInfo.NewLevelPositionInfo(levelID);
            }
            return mLevelPositionInfo;
        }
    }

    /// <summary>
    /// 战斗剧情列表
    /// </summary>
    public List<CombatStoryData> GetCombatStoryList()
    {
        List<CombatStoryData> cslist = new List<CombatStoryData>();
        return cslist;
    }
    /// <summary>
    /// 获得章节线路信息
    /// </summary>
    public ChapterLevelInfo GetChapterLevelInfo(int _id)
    {
        // Resolves the chapter map named in this level's row, then searches it for the chapter
        // level _id; an unknown chapter map is logged and gives null.
        ChapterMapInfo cpmapinfo = LevelManager.Instance.GetChapterMapInfo(mLevelData.chapterMapID);
        if (cpmapinfo != null)
            return cpmapinfo.FindChapterLevelInfo(_id);
        Debug.LogError("can not find chapterMapID id = " + mLevelData.chapterMapID + " in level ID = " + mLevelData.id);
        return null;
    }

	public override List<NpcInfo> GetNodeList()
	{
		List<int> nponids = GetNpcList();
		List<NpcInfo> npclist = new List<NpcInfo>();
		foreach(int npcid in nponids)
		{
			NpcInfo npcinfo = NpcInfo.NewNPCInfo(npcid, npcid);
            // The NPC id is passed as both arguments. NPCs that fail to load and those whose
            // mapSee equals 1 are left out of the tree.
            if (npcinfo != null && npcinfo.mapSee != 1)
			    npclist.Add(npcinfo);
		}
		return npclist;
	}

    public Vector3 GetMapPosition(Vector3 _pos)
    {
        // Offset from the map's leftbottom corner; GetWorldPosition is its exact inverse.
        return _pos - mLevelData.leftbottom;
    }

    public string GetMapPositionStr(Vector3 _pos)
    {
        Vector3 mappos = GetMapPosition(_pos);
        // Only x and z are shown, rounded to whole numbers; height is dropped.
        return string.Format("{0},{1}", mappos.x.ToString("0"), mappos.z.ToString("0"));
    }

    public Vector3 GetWorldPosition(Vector3 _pos)
    {
        return _pos + mLevelData.leftbottom;
    }

    public Vector3 GetMapSize()
    {
        return mLevelData.rightUp - mLevelData.leftbottom;
    }

    public Vector3 TranslatePositionToMap(Vector3 _pos, float _w, float _h)
    {
        Vector3 nomalPos = GetMapPosition(_pos);
        Vector3 mapSize = GetMapSize();
        // Scales the offset into a w-by-h rectangle centred on the origin, with world z becoming
        // 2D y. On a 200x200 map, offset (50, _, 150) with w = h = 400 gives (-100, 100, 0).
        return new Vector3(nomalPos.x * _w / mapSize.x - _w / 2, nomalPos.z * _h / mapSize.z - _h / 2, 0);
    }

    public Vector3 TranslatePositionToWorld(Vector3 _pos, float _w, float _h)
    {
        Vector3 mapSize = GetMapSize();
        // Inverse of TranslatePositionToMap: with w = h = 400 on a 200x200 map, (-100, 100) gives
        // offset (50, 0, 150) before leftbottom is added; height is always 0.
        return GetWorldPosition(new Vector3((_pos.x + _w / 2) * mapSize.x / _w, 0, (_pos.y + _h / 2) * mapSize.z / _h));
    }

}
