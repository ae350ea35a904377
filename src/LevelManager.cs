/*
 * Loads chapter and world map config into lists, caches LevelInfo objects by id on demand, works
 * out the sealed-grounds stage from the team's boss and chest flags, and drives auto-pathing.
 * Every GoFinder overload builds a FinderInfo and then asks CanFinder. On refusal the finder is
 * parked as the pending one and null is returned. On success it becomes the current finder and
 * StartFindPath runs. Later start, cancel and arrival notifications are matched against the
 * current finder and forwarded through the public actions, and cancel and arrival then clear it.
 * Init must run first because it assigns the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;


public class LevelManager : IGameData
{

    public static LevelManager Instance = null;
	public static int levelIDBase = 100000;
    public System.Action<int, List<MapLineInfo>> actionMapLineRefresh;
    public System.Action<FinderInfo> actionFinishFinder;
    public System.Action<FinderInfo> actionCancelFinder;
    public System.Action<FinderInfo> actionStartFinder; // 开始寻路
    public System.Action actionCancelAotoFinder;// 取消自动寻路
    public System.Action<long> actionSealedToBox;


     public  enum SealeAreaStage : int
    {
        readycombat = 0,  //准备挑战
        readyaward = 1,   //准备宝箱
        readytransf = 2,  //准备传送
    }
     
    public System.Action actionEnterMapFail;
    private bool mHasSendEnterMap; 


    /// <summary>
    /// Publishes this object as Instance and wraps every chapter and world map config row. The
    /// lists are only appended to and Clear does not empty them, so a second Init call would add
    /// each map again.
    /// </summary>
    public void Init()
    {
        Instance = this;
        var chapterMapDataList = LoaderManager.Instance.GetAllConfigData<ChapterMapData>();
        foreach (var i in chapterMapDataList)
        {
            var mdata = new ChapterMapInfo(i);
            mListChapterMapInfo.Add(mdata);
        }

        var worldMapDataList = LoaderManager.Instance.GetAllConfigData<WorldMapData>();
        foreach (var i in worldMapDataList)
        {
            var worldmap = new WorldMapInfo(i);
            mListWorldMapInfo.Add(worldmap);
        }
    }

    /// <summary>
    /// Drops only the cached LevelInfo objects, which GetLevelInfo rebuilds lazily; the map lists
    /// built by Init stay.
    /// </summary>
    public void Clear()
    {
        mDicLevelInfo.Clear();
    }

	/// <summary>
	/// Boss killed and chest taken gives readytransf, neither gives readycombat, and exactly one of
	/// them (for example boss killed but chest not taken) gives readyaward.
	/// </summary>
	public SealeAreaStage nowSealeAreaStage 
	{
		get
		{
            if (MyTeamInfo.Instance.iskillboss && MyTeamInfo.Instance.isgetbox)
			{
				return SealeAreaStage.readytransf;
			}
            if (!MyTeamInfo.Instance.iskillboss && !MyTeamInfo.Instance.isgetbox)
			{
				return SealeAreaStage.readycombat;
			}
		    return SealeAreaStage.readyaward;
		}
	}
	/// <summary>
	/// True only on the level equal to sealedGroundsMaxLevel once both the boss and the chest are
	/// done.
	/// </summary>
	public bool IsSealeClearStage()
	{
		if (
             MyTeamInfo.Instance.sealeLevelNum == GameParamData.Instance.sealedGroundsMaxLevel
			&& nowSealeAreaStage == SealeAreaStage.readytransf)
		{
			return true;
		}
		return false;
	}

    protected Dictionary<int, LevelInfo> mDicLevelInfo = new Dictionary<int, LevelInfo>();
	/// <summary>
	/// Lazy cache: a miss asks LevelInfo.NewLevelInfo and stores the result only when it is not
	/// null, so an unknown id returns null and is looked up again on every call.
	/// </summary>
	public LevelInfo GetLevelInfo(int _id)
	{
		LevelInfo level;
		if (!mDicLevelInfo.TryGetValue(_id, out level)) {
			level = LevelInfo.NewLevelInfo(_id);
			if (level != null)
			{
			    mDicLevelInfo.Add(_id, level);
			}
		}
		return level;
	}


    protected List<ChapterMapInfo> mListChapterMapInfo = new List<ChapterMapInfo>();
    public List<ChapterMapInfo> chapterMapInfoList
    {
        get
        {
            return mListChapterMapInfo;
        }
    }

    protected List<WorldMapInfo> mListWorldMapInfo = new List<WorldMapInfo>();
    public List<WorldMapInfo> worldMapInfoList
    {
        get
        {
            return mListWorldMapInfo;
        }
    }

    public bool hasSendEnterMap
    {
        get { return mHasSendEnterMap; }
        set { mHasSendEnterMap = value; }
    }


    /// <summary>
    /// Linear search that returns the first chapter whose configid matches, or null.
    /// </summary>
    public ChapterMapInfo GetChapterMapInfo(int _chapterid)
	{
		foreach (var i in mListChapterMapInfo) {
			if (i.configid == _chapterid)
			{
				return i;
			}
		}
		return null;
	}

    /// <summary>
    /// Relays a map line update to the listener, if there is one; nothing is stored here.
    /// </summary>
    public void OnMapLineRefresh(int _levelid, List<MapLineInfo> _list)
	{
        if (actionMapLineRefresh != null)
        {
            actionMapLineRefresh(_levelid, _list);
        }
	}


    /// <summary>
    /// Returns the first world map in config order whose ContainLevel accepts the level, or null
    /// when none does.
    /// </summary>
    public WorldMapInfo GetWorldMapInfo(LevelInfo _levelinfo)
    {
        foreach (var i in mListWorldMapInfo)
        {
            if (i.ContainLevel(_levelinfo))
            {
                return i;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the transfer config for a row with this exact start and target pair. Direction
    /// matters, so a row from B to A does not match a request from A to B. A miss logs an error and
    /// returns 0.
    /// </summary>
    public int FindTransferNpcID(int _form, int _to)
    {
        var list = LoaderManager.Instance.GetAllConfigData<LevelTransferData>();
        foreach (var i in list)
        {
            if (i.startlevelID == _form && i.targetlevelID == _to)
            {
                return i.npcID;
            }
        }
        Debuger.LogError("Can not find the LevelTransfer from " + _form + " _to " + _to);
        return 0;
    }

#region 自动寻路相关

    /// <summary>
    /// Current auto-path: replaced by each GoFinder that passes CanFinder and cleared by cancel or
    /// finish.
    /// </summary>
    protected FinderInfo mFinderInfo;
    /// <summary>
    /// Finder parked when CanFinder refused it; each new refusal overwrites the one parked before.
    /// </summary>
    protected FinderInfo mPreFinderInfo;

    public FinderInfo nowFinderInfo
    {
        get { return mFinderInfo; }
    }
	protected void SetPreFinder(FinderInfo _info)
	{
		mPreFinderInfo = _info;
	}
	/// <summary>
	/// Promotes the parked finder to current and starts it without calling CanFinder or
	/// SetCauseAnLei again, then empties the parked slot. Returns null when nothing is parked. The
	/// notice callbacks in CanFinder use it to resume.
	/// </summary>
	public FinderInfo GoPreFinder()
	{
		if (mPreFinderInfo != null) {
			mFinderInfo = mPreFinderInfo;
			mFinderInfo.StartFindPath();
			mPreFinderInfo = null;
			return mFinderInfo;
		}
		return null;
	}

	/// <summary>
	/// Checks run in order: combat, not moving by self, progress bar, hang-up, and the first that
	/// hits returns false. Only progress type 1 and hang-up show a notice whose callback stops that
	/// activity and then resumes the parked finder. Other progress types return false with no
	/// notice.
	/// </summary>
	protected bool CanFinder()
	{
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(366, null, null, null);
            return false;
		}
		if (!MyTeamInfo.Instance.isMoveBySelf)
		{
            GameNotice.ShowNotice(92, null, null, null);
			return false;
		}
        if (MyTeamInfo.Instance.isProgress)
		{
            if (MyTeamInfo.Instance.progressBarType == 1)
			{
                GameNotice.ShowNotice(160, delegate
				{
                    UIManager.Instance.CloseWindow<LiveSkillWindow>();
					MsgManager.Instance.SendLiveSkillCaijiReq(false, 0,0 );

					GoPreFinder();
				});
			}
			return false;
		}
        if (MyTeamInfo.Instance.isHangUp)
        {
            GameNotice.ShowNotice(503, delegate
            {
                UIManager.Instance.CloseWindow<HangUpWindow>();
                MsgManager.Instance.SendHangBeginReq();
                GoPreFinder();
            });
            return false;
        }
		return true;
	}

    /// <summary>
    /// Resolves the NPC's level from config and delegates to the level overload. Returns null
    /// without pathing when the NPC config or its level is missing. SetCauseAnLei(false) runs here
    /// before CanFinder, so it happens even when the path is refused and parked.
    /// </summary>
    public FinderInfo GoFinder(int _npcid, System.Action<object> _callback = null, object _param = null, string npcfunEffectid = "")
	{
		NpcData ndata = LoaderManager.Instance.GetConfigData<NpcData>(_npcid);
		if (ndata != null)
		{
			LevelInfo level = GetLevelInfo(ndata.levelID);
			if (level != null)
			{
                TaskManager.Instance.SetCauseAnLei(false);
                return GoFinder(level, _npcid, _callback, _param, npcfunEffectid);
			}
		}
		return null;
	}


    /// <summary>
    /// Unlike the plain NPC-id overload, the level is not null-checked before the FinderInfo is
    /// built. _taskinfo is read only after CanFinder passes, and tasks with subType 1 leave
    /// SetCauseAnLei untouched.
    /// </summary>
    public FinderInfo GoFinder(TaskInfo _taskinfo, int _npcid, System.Action<object> _callback = null, object _param = null, string npcfunEffectid = "")
    {
        var ndata = LoaderManager.Instance.GetConfigData<NpcData>(_npcid);
        if (ndata == null)
            return null;
        var level = GetLevelInfo(ndata.levelID);
        var  finder = new FinderInfo(level, _npcid);
        finder.showNpcfunEffect = npcfunEffectid;
        finder.curTaskInfo = _taskinfo;
        finder.callBack = _callback;
        finder.callBackParam = _param;
        if (!CanFinder())
        {
            SetPreFinder(finder);
            return null;
        }
        if (_taskinfo.subType != 1)
        {
            TaskManager.Instance.SetCauseAnLei(false);
        }
        mFinderInfo = finder;
        mFinderInfo.StartFindPath();
        return mFinderInfo;
    }

    /// <summary>
    /// Shared path for NPC targets: build the finder, gate it with CanFinder, park it on refusal,
    /// otherwise clear SetCauseAnLei, make it current and start it.
    /// </summary>
    public FinderInfo GoFinder(LevelInfo _level, int _npcid, System.Action<object> _callback = null, object _param = null, string npcfunEffectid = "" )
	{
        var finder = new FinderInfo(_level, _npcid);
        finder.showNpcfunEffect = npcfunEffectid;
        finder.callBack = _callback;
        finder.callBackParam = _param;
        if (!CanFinder())
        {
            SetPreFinder(finder);
            return null;
        }
         
        TaskManager.Instance.SetCauseAnLei(false);
        mFinderInfo = finder;
        mFinderInfo.StartFindPath();
        return mFinderInfo;
	}

    /// <summary>
    /// Position target tied to a task; the same subType 1 rule applies as in the NPC task overload.
    /// </summary>
    public FinderInfo GoFinder(TaskInfo _taskinfo, LevelInfo _level, Vector3 _targetpos, System.Action<object> _callback = null, object _param = null)
    {
        var finder = new FinderInfo(_level, _targetpos);
        finder.curTaskInfo = _taskinfo;
        finder.callBack = _callback;
        finder.callBackParam = _param;
        if (!CanFinder())
        {
            SetPreFinder(finder);
            return null;
        }
        if (_taskinfo.subType != 1)
        {
            TaskManager.Instance.SetCauseAnLei(false);
        }
        mFinderInfo = finder;
        mFinderInfo.StartFindPath();
        return mFinderInfo;
    }

    public FinderInfo GoFinder(LevelInfo _level, Vector3 _targetpos, System.Action<object> _callback = null, object _param = null)
	{
		var finder = new FinderInfo(_level, _targetpos);
        finder.callBack = _callback;
        finder.callBackParam = _param;
        if (!CanFinder())
        {
            SetPreFinder(finder);
            return null;
        }
         
        TaskManager.Instance.SetCauseAnLei(false);
		mFinderInfo = finder;
		mFinderInfo.StartFindPath();

		return mFinderInfo;
	}

    /// <summary>
    /// False when there is no current level.
    /// </summary>
    public bool IsSealedArea()
    {
         var nowinfo = MainGame.Instance.GetCurLevelInfo();
        if (nowinfo != null && nowinfo.copyMapType == CopyMapType.sealedgrounds)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Targets Vector3.zero and records where the request came from. A finder whose origin is
    /// detertor is never completed by FinishFinderByPosition.
    /// </summary>
    public FinderInfo GoFinder(LevelInfo _level, FinderInfo.FinderFrom _from, System.Action<object> _callback = null, object _param = null)
    {
        var finder = new FinderInfo(_level, Vector3.zero);
        finder.finderFrom = _from;
        finder.callBack = _callback;
        finder.callBackParam = _param;
        if (!CanFinder())
        {
            SetPreFinder(finder);
            return null;
        }
        TaskManager.Instance.SetCauseAnLei(false);
        mFinderInfo = finder;
        mFinderInfo.StartFindPath();

        return mFinderInfo;
    }
     
    /// <summary>
    /// 寻路到npcid后自动打开window
    /// </summary>
    public void GoFindNpcOpenWindow(ItemGetUI.opWindow _window, int _npcid,int params1,int params2, BagObjectInfo _info = null)
    {
        // With no window to open, this is a plain NPC path with no callback.
        if (_window == ItemGetUI.opWindow.none)
        {
            GoFinder(_npcid, null, null, string .Empty);
            return;
        }
        // The callback opens the window chosen by _window. Any value other than machingWindow or
        // shopWindow opens nothing.
        GoFinder(_npcid, delegate(object a)
        {
            switch (_window)
            {
                case ItemGetUI.opWindow.machingWindow:
                    {
                        // params1 is the page and params2 the config id of the gem or soul recipe.
                        // A missing recipe logs and returns without opening the window. For
                        // example, page jewel with params2 42 opens MachingWindow with
                        // GemCombinData row 42.
                        MachingWindow.Machingpage page = ( MachingWindow.Machingpage )params1;
                        if(page == MachingWindow.Machingpage.jewel)
                        {
                            GemCombinData jewelData= LoaderManager.Instance.GetConfigData<GemCombinData>(params2);
                            if (jewelData == null)
                            {
                                Debug.LogError("can not find GemCombinDataId = "+ params2);
                                return;
                            }
                            UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>() { page , jewelData});
                        }
                        if (page == MachingWindow.Machingpage.soul)
                        {
                            SoulCombinData soulData = LoaderManager.Instance.GetConfigData<SoulCombinData>(params2);
                            if (soulData == null)
                            {
                                Debug.LogError("can not find SoulCombinDataId = " + params2);
                                return;
                            }
                            UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>() { page , soulData });
                        }
                        if (page == MachingWindow.Machingpage.map)
                        {
                            // The map page opens with null as its second parameter.
                            UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>() { page, null });
                        }
                    }
                    
                    break;
                case ItemGetUI.opWindow.shopWindow:
                    {
                        // For the shop, params1 is passed on as the shop type and params2 as the
                        // shop id.
                        int _type = params1;
                        int _shopid = params2;
                        UIManager.Instance.OpenWindowByParamList<ShopWindow>( new List<object>() { _type , _shopid});

                        break;
                    }

            }
        }, null, string.Empty);
    }

    /// <summary>
    /// Listeners receive the finder before it is cleared. With no current finder nothing fires, and
    /// the parked finder is left as it is.
    /// </summary>
    public void CancelFinder()
    {
        if (mFinderInfo != null)
        {
            if (actionCancelFinder != null)
            {
                actionCancelFinder(mFinderInfo);
            }
            mFinderInfo = null;
        }
    }
    /// <summary>
    /// Only raises the event; the current and parked finders are unchanged.
    /// </summary>
    public void CancelAotoFinder()
    {
        if (actionCancelAotoFinder != null)
        {
            actionCancelAotoFinder();
        }
    }
    /// <summary>
    /// Ignores a finder that is no longer current, so a replaced or cancelled finder cannot raise a
    /// start event.
    /// </summary>
    public void StartFinder(FinderInfo _finder)
    {
        if (mFinderInfo == _finder )
        {
            if (actionStartFinder != null)
            {
                actionStartFinder( mFinderInfo );
            }
        }
    }
    /// <summary>
    /// Completes the current finder only when its target NPC id equals the reached NPC's id;
    /// listeners see it before it is cleared.
    /// </summary>
    public void FinishFinderByNpc(NpcInfo _info)
    {
        if (null != mFinderInfo && mFinderInfo.targetNpcID == _info.npcID)
        {
            if (actionFinishFinder != null)
            {
                actionFinishFinder( mFinderInfo );
            }
            mFinderInfo = null;
        }
    }

    /// <summary>
    /// Completes only a finder with no target NPC (targetNpcID 0) whose origin is not detertor.
    /// </summary>
    public void FinishFinderByPosition()
    {
        if (null != mFinderInfo
			&& mFinderInfo.targetNpcID == 0
			&& mFinderInfo.finderFrom != FinderInfo.FinderFrom.detertor)
        {
            if (actionFinishFinder != null)
            {
                actionFinishFinder(mFinderInfo );
            }
            mFinderInfo = null;
        }
    }

    /// <summary>
    /// Forwards the id to actionSealedToBox listeners; nothing is stored or returned.
    /// </summary>
    public void GetSealedToBoxNpcId(long  _id)
    {
        if( actionSealedToBox != null)
        {
            actionSealedToBox(_id);
        }
    }
#endregion

}
