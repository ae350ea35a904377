/*
 * Holds client state for idle hang-up runs and for copy chapters: a rolling log of hang-up
 * reports, partner hang-up flags, a pending offline result, and the current easy and hard fight
 * ids. Copy and chapter ids are derived from those fight ids by integer division. Init must run
 * first: it sets the static Instance, counts the free and bought partner slot config rows, and
 * groups chapter and fight config rows by parent id. Server handlers such as OnUpdateHangUpState,
 * OnHangResult and updateCopyInfo store what arrives and then invoke the matching Action fields so
 * listeners can refresh. Query methods read the grouped config and the fight ids to choose which
 * chapters and fights to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class HangUpManager : IGameData 
{    
    public static HangUpManager Instance;

    /// <summary>
    /// Invoked with only the batch just received, not with the whole kept log.
    /// </summary>
    public Action<List<HangUpInfo>> actionHangUpInfoChange;

    public Action<PartnerInfo, bool> actionPartnerHangUpState;

    public Action<HangResultAck> actonOffLineHangResult;

    public Action actonSetHangUpActiveTrue;

	public Action actionChangeCopy;

    public Action actionEffectChange;

    /// <summary>
    /// Row counts of the two partner slot config tables, set once in Init.
    /// </summary>
    public int freePartnerHangUpNum = 0;
    public int buyPartnerHangUpNum = 0;
    /// <summary>
    /// Last entry of the most recent batch; isLastInfo compares against it by reference.
    /// </summary>
    private HangUpInfo mCurHangUpInfo;    

    List<HangUpInfo> mListHangUpInfo = new List<HangUpInfo>();

    /// <summary>
    /// Chapter config rows keyed by copyId, in config order, filled by InitCopyChapter.
    /// </summary>
    Dictionary<int, List<CopyChapterData>> mDicCopyChapterData = new Dictionary<int, List<CopyChapterData>>();
    /// <summary>
    /// Fight config rows keyed by copyChapterId; GetCopyFightInfo relies on this list order to pick
    /// the first or last fight of a chapter.
    /// </summary>
    Dictionary<int, List<CopyChapterFightData>> mDicCopyFightData = new Dictionary<int, List<CopyChapterFightData>>();

	List<CopyInfo> mListCopyInfo = new List<CopyInfo>();

    /// <summary>
    /// Current fight ids. Copy id is id / 1000 and chapter id is id / 10, so 1011 gives copy 1 and
    /// chapter 101, and 101011 gives copy 101 and chapter 10101. updateCopyInfo replaces them.
    /// </summary>
    private int easyFightId = 1011;
    private int hardFightId = 101011;

    public void Init()
    {        
        Instance = this;        

        List<HangUpLevelPetData> tmplist = LoaderManager.Instance.GetAllConfigData<HangUpLevelPetData>();
        freePartnerHangUpNum = tmplist.Count;

        List<HangUpBuyPetData> tmpbuylist = LoaderManager.Instance.GetAllConfigData<HangUpBuyPetData>();
        buyPartnerHangUpNum = tmpbuylist.Count;

		InitCopyChapter();
    }

    public void Clear()
    {
        // Only the config caches and the copy list are emptied. The hang-up log, fight ids and
        // star totals keep their values, and the caches stay empty until Init runs again.
        mDicCopyFightData.Clear();
        mDicCopyChapterData.Clear();
		mListCopyInfo.Clear();
    }

    public List<HangUpInfo> hangUplist
    {
        get { return mListHangUpInfo; }
    }

    public void OnUpdateHangUpState(List<HangUpInfo> _list)
    {
        foreach (HangUpInfo tmpinfo in _list)
        {
            // Keeps at most maxShowCount (50) entries: adding the 51st first drops the oldest one
            // at index 0.
            if (mListHangUpInfo.Count >= maxShowCount)
            {
                mListHangUpInfo.RemoveAt(0);
            }
            mCurHangUpInfo = tmpinfo;
            mListHangUpInfo.Add(tmpinfo);
        }

        if (actionHangUpInfoChange != null)
        {
            actionHangUpInfoChange(_list);
        }
    }

    public int levelOpenCount
    {
        get
        {
            int tmpcount = 0;
            // Counts the config rows whose needLevel the team level has reached. For example,
            // needLevel values 1, 10 and 20 at level 12 give 2.
            List<HangUpLevelPetData> tmplist = LoaderManager.Instance.GetAllConfigData<HangUpLevelPetData>();
            foreach (HangUpLevelPetData tmpdata in tmplist)
            {
                if (MyTeamInfo.Instance.level >= tmpdata.needLevel)
                {
                    tmpcount++;
                }
            }
            return tmpcount;
        }
    }

    public ChapterLevelInfo nowChapterLevelInfo;
    public MobInfo nowMobInfo;

    public void SetChapterLevelInfoMobInfo(ChapterLevelInfo _clinfo, MobInfo _minfo)
    {
        nowChapterLevelInfo = _clinfo;
        nowMobInfo = _minfo;
    }

    public int sumOpenCount
    {
        // Level-unlocked slots plus the bought slots counted by MyTeamInfo.hangPetBuyCount.
        get { return levelOpenCount + MyTeamInfo.Instance.hangPetBuyCount; }
    }

    public bool isLastInfo(HangUpInfo _info)
    {
        return mCurHangUpInfo == _info;
    }

    public void ClearHangUpInfo()
    {
        mListHangUpInfo.Clear();
    }

    public void OnUpdatePartnerHangUpState(PartnerInfo _p, bool _hangup)
    {
        // The flag is written on the partner object before listeners run, so they read the new
        // state.
        _p.inHangUp = _hangup;
        if (actionPartnerHangUpState != null)
        {
            actionPartnerHangUpState(_p, _hangup);
        }
    }

    public void OnHangResult(HangResultAck _msg)
    {
        // Kept until ShowHangResult consumes it; a later ack replaces one that has not been shown.
        mHangResultAck = _msg;
        if (actonOffLineHangResult != null)
        {
            actonOffLineHangResult(_msg);
        }
    }

    public void SetHangUpActiveTrue()
    {
        // The window opens only after SetChapterLevelInfoMobInfo has stored both values; the
        // callback fires either way.
        if (nowChapterLevelInfo != null && nowMobInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>(new object[] { nowChapterLevelInfo, nowMobInfo }));
        }
        if (actonSetHangUpActiveTrue != null)
        {
            actonSetHangUpActiveTrue();
        }
    }
    
    HangResultAck mHangResultAck = null;
    public void ShowHangResult()
    {
        if (mHangResultAck != null)
        {
            // A missing chapter row shows "??" in place of the chapter name.
            ChapterLevelData tmpdata = LoaderManager.Instance.GetConfigData<ChapterLevelData>(mHangResultAck.chapterid);
            ServerAwardData tmpsaDeat = new ServerAwardData(mHangResultAck.info);
            // Builds the reward text in order. First a gold line, then the experience text; when a
            // hang partner exists, a second text follows with its name and the same exp value.
            // Last comes the item list, joined as name, "x" and count, separated by commas.
            string tmpvalues = string.Empty;
            if (tmpsaDeat.gold > 0)
            {
                tmpvalues += LanguageManager.Instance.GetLanguage(289, tmpsaDeat.gold.ToString());
                tmpvalues += "\n";
            }
            if (tmpsaDeat.exp > 0)
            {
                tmpvalues += LanguageManager.Instance.GetLanguage(286, tmpsaDeat.exp.ToString());
                tmpvalues += ",";
                PartnerInfo curpartner = MyTeamInfo.Instance.GetHangPet;
                if (curpartner != null)
                {
                    tmpvalues += LanguageManager.Instance.GetLanguage(287, curpartner.name, tmpsaDeat.exp.ToString());
                    tmpvalues += "\n";
                }                
            }
            if (tmpsaDeat.itemList.Count > 0)
            {
                string tmpstr = string.Empty;
                foreach (ItemInfo tmpinfo in tmpsaDeat.itemList)
                {
                    if (tmpstr != string.Empty)
                    {
                        tmpstr += ",";
                    }
                    tmpstr += tmpinfo.name + "x" + tmpinfo.count;
                }
                tmpvalues += LanguageManager.Instance.GetLanguage(290, tmpstr);
            }            
            // Confirming the notice sends a bag request for Place.GUAJI_BAG. The minute count is
            // mintime / 60 with a floor of 1, so 150 gives 2 and 30 gives 1.
            GameNotice.ShowNotice(169, (A) => 
            {
                MsgManager.Instance.SendToBag(Place.GUAJI_BAG);
            }, null, null, 
                tmpdata == null ? "??" : LanguageManager.Instance.GetLanguage(tmpdata.nameLid),
                Mathf.Max(1, mHangResultAck.mintime / 60).ToString(),
                tmpvalues);
            // Cleared so the same result is shown only once.
            mHangResultAck = null;
        }
    }

    public bool CanShowHangUpFlag()
    {
        // True when any triggered task has the hangup sub type; triggers without taskInfo are
        // skipped.
        List<TaskTriggerInfo> tmplist = TaskManager.Instance.GetTriggerTaskList(false);
        foreach (TaskTriggerInfo tmpinfo in tmplist)
        {
            if (tmpinfo.taskInfo != null && tmpinfo.taskInfo.subType == (int)TaskSubType.hangup)
            {
                return true;
            }
        }
        return false;
    }

    private void InitCopyChapter()
    {
        // Each table is grouped by its parent id, and null rows are skipped.
        List<CopyChapterFightData> alldata = LoaderManager.Instance.GetAllConfigData<CopyChapterFightData>();
        foreach (CopyChapterFightData fightdata in alldata)
        {
            if(fightdata == null)
                continue;

            List<CopyChapterFightData> listdata;
            if (mDicCopyFightData.ContainsKey(fightdata.copyChapterId))
            {
                listdata = mDicCopyFightData[fightdata.copyChapterId];
                listdata.Add(fightdata);
            }
            else
            {
                listdata = new List<CopyChapterFightData>();
                listdata.Add(fightdata);
                mDicCopyFightData.Add(fightdata.copyChapterId, listdata);
            }
        }

        List<CopyChapterData> alldata1 = LoaderManager.Instance.GetAllConfigData<CopyChapterData>();
        foreach (CopyChapterData copydata in alldata1)
        {
            if (copydata == null)
                continue;
            List<CopyChapterData> listdata;
            if (mDicCopyChapterData.ContainsKey(copydata.copyId))
            {
                listdata = mDicCopyChapterData[copydata.copyId];
                listdata.Add(copydata);
            }
            else
            {
                listdata = new List<CopyChapterData>();
                listdata.Add(copydata);
                mDicCopyChapterData.Add(copydata.copyId, listdata);
            }
        }

        List<CopyData> alldata2 = LoaderManager.Instance.GetAllConfigData<CopyData>();
		foreach (CopyData data in alldata2)
		{
            if(data == null)
                continue;
            // Copies for which CopyInfo.NewCopyInfo returns null are left out of the list.
            CopyInfo tmpinfo = CopyInfo.NewCopyInfo(data.id);
            if (tmpinfo != null)
            {
                mListCopyInfo.Add(tmpinfo);
            }
		}
    }

    #region window

    public bool IsOpenHangUp()
    {
        // Hang-up counts as open when the copy before the current easy copy has a chapter with a
        // chapter level.
        ChapterLevelInfo tmpinfo = GetHangUpChapterLevelInfo();
        return tmpinfo != null;
    }

    public void OpenHangupWnd()
    {
        if (IsOpenHangUp())
        {			
            ChapterLevelInfo tmpinfo = GetHangUpChapterLevelInfo();
            // Below the chapter level's needLevel, a notice is shown and no window opens. A null
            // MobInfo also stops, without a notice.
            if (tmpinfo.needLevel > MyTeamInfo.Instance.level)
            {
                GameNotice.ShowNotice(176);
                return;
            }
            MobInfo tmpmobinfo = MobInfo.NewMobInfo(tmpinfo.showMobId, 0);
            if (tmpmobinfo == null)
            {
                return;
            }
			// Path finding is cancelled and SetCauseAnLei(false) is called before the window
			// opens.
			if (LevelManager.Instance != null)
			{
				LevelManager.Instance.CancelFinder();
			}
            TaskManager.Instance.SetCauseAnLei(false);
            UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object> { tmpinfo, tmpmobinfo });
        }
        else
        {
            GameNotice.ShowNotice(800);
        }
    }
	
    //得到在地图上显示的挂机副本的章节列表
    public List<CopyChapterInfo> GetCopyChapterInfoList(int copyId, CopyType type)
    {
        List<CopyChapterData> listdata;
        // An unknown copy id returns null, while a known copy with nothing to show returns an
        // empty list.
        if (mDicCopyChapterData.ContainsKey(copyId))
        {
            listdata = mDicCopyChapterData[copyId];
        }
        else
        {
            return null;
        }
        List<CopyChapterInfo> showList = new List<CopyChapterInfo>();
        foreach (CopyChapterData copychapterdata in listdata)
        {
            CopyChapterInfo tmpinfo = CopyChapterInfo.NewCopyChapterInfo(copychapterdata.id);
            if (tmpinfo == null)
            {
                continue;
            }
            // The first chapter whose copy is not open is added, and it ends the walk, since the
            // count is then 1.
            if (!tmpinfo.GetCopyInfo().isOpen())
            {  
                showList.Add(tmpinfo);
                if (showList.Count >= 1)
                {
                    break;
                }
            }
            else if(tmpinfo.configId >= GetCopyChapterId(type) && !tmpinfo.GetCopyInfo().isMaxStar() || showEffectFightId > 0 && tmpinfo.GetCopyFightInfo().configId == showEffectFightId)
            {
                // Reached because && binds before ||. The chapter is at or after the current
                // chapter and its copy is short of max stars, or it holds the fight in
                // showEffectFightId. Chapters already hung up are not added, and the walk stops at
                // two entries.
                if(!tmpinfo.isHangUp)
                {       
                    showList.Add(tmpinfo);
                }
                if (showList.Count >= 2)
                {
                    break;
                }
            }
        }
        return showList;
    }
    //变化特效
    public int showEffectFightId
    {
        get { return mShowEffectId; }
        set
        {
            // For values above zero whose last digit is not 3, the stored id becomes that fight's
            // nextFight from config. So 1012 stores the nextFight of row 1012, while 1013 is
            // stored as is. A missing row, or a value of 0 or less, stores 0. Listeners run on
            // every set, even when nothing changes.
            if (value > 0)
            {
                if(value%10 != 3)
                {
                    CopyChapterFightData configdata = LoaderManager.Instance.GetConfigData<CopyChapterFightData>(value);
                    if (configdata == null)
                    {
                        mShowEffectId = 0;
                    }
                    else
                    {
                        mShowEffectId = configdata.nextFight;
                    }
                }
                else
                {
                    mShowEffectId = value;
                }
            }
            else
            {
                mShowEffectId = 0;
            }

            if (actionEffectChange != null)
            {
                actionEffectChange();
            }
        }
    }

    int mShowEffectId;

    public ChapterLevelInfo GetHangUpChapterLevelInfo()
    {
        // Reads the copy one before the current easy copy: easyFightId 1011 gives copy 1, so copy
        // 0 is read. The first chapter with chapterLevelId above 0 wins, and a new
        // ChapterLevelInfo is built on each call.
        int copyId = GetCopyId(CopyType.easy) - 1;
        List<CopyChapterData> listdata;
        if (mDicCopyChapterData.ContainsKey(copyId))
        {
            listdata = mDicCopyChapterData[copyId];
        }
        else
        {            
            return null;
        }
        
        foreach (CopyChapterData copychapterdata in listdata)
        { 
            if(copychapterdata.chapterLevelId > 0)
            {
                ChapterLevelInfo tmpinfo = ChapterLevelInfo.NewChapterLevelInfo(copychapterdata.chapterLevelId);
                return tmpinfo;
            }
        }

        return null;
    }

    //获取副本章节下的副本数据
    public CopyChapterFightInfo GetCopyFightInfo(int copyChapterId, CopyType type)
    {
        CopyChapterFightInfo fightInfo = null;
        // For the current chapter, the effect fight is used when showEffectFightId / 10 equals the
        // chapter id (1012 for chapter 101); otherwise the current fight id is used. Earlier
        // chapters show their last fight row, and later ones their first.
        if (copyChapterId == GetCopyChapterId(type))
        {
            if (showEffectFightId / 10 == copyChapterId)
            {
                fightInfo = CopyChapterFightInfo.NewCopyChapterFightInfo(showEffectFightId);
            }
            else
            {
                fightInfo = CopyChapterFightInfo.NewCopyChapterFightInfo(GetCopyFightId(type));
            }
        }
        else
        {
            List<CopyChapterFightData> listdata;
            if (mDicCopyFightData.ContainsKey(copyChapterId))
            {
                listdata = mDicCopyFightData[copyChapterId];
            }
            else
            {
                return null;
            }
            if (listdata.Count == 0)
            {
                return null;
            }
            if (copyChapterId < GetCopyChapterId(type))
            {
                fightInfo = CopyChapterFightInfo.NewCopyChapterFightInfo(listdata[listdata.Count - 1].id);
            }
            else
            {
                fightInfo = CopyChapterFightInfo.NewCopyChapterFightInfo(listdata[0].id);
            }
        }

        return fightInfo;
    }

    public int GetCopyId(CopyType type)
    {
        return GetCopyFightId(type) / 1000;
    }

    public int GetCopyChapterId(CopyType type)
    {
        return GetCopyFightId(type) / 10;
    }

    public int GetCopyFightId(CopyType type)
    {
        if (type == CopyType.easy)
        {
            return easyFightId;
        }
        return hardFightId;
    }

    /// <summary>
    /// Both totals stay 0 until updateCopyInfo sets them.
    /// </summary>
    int allStar = 0;
    int allStarHard = 0;
    public int GetAllStarCount(CopyType _type)
    {
        if(_type == CopyType.easy)
        {
            return allStar;
        }
        return allStarHard;
    }

	public CopyInfo GetCopyInfo(int copyId)
    {        
        // Linear search. An unknown id is built and cached, but a null result is not cached, so it
        // is rebuilt on each later call.
        foreach (CopyInfo tmpinfo in mListCopyInfo)
        {
            if (tmpinfo.configId == copyId)
            {
                return tmpinfo;
            }
        }
        CopyInfo tmp2 = CopyInfo.NewCopyInfo(copyId);
        if (tmp2 != null)
        {
            mListCopyInfo.Add(tmp2);
        }
        return tmp2;
    }

	public List<CopyInfo> GetAllCopyInfo()
	{
		return mListCopyInfo;
	}

    public void updateCopyInfo(LevelAck msg)
    {
        // Fight ids of 0 in the message keep the current ids.
        allStar = msg.allStar;
        allStarHard = msg.allStar_hard;

        if(msg.easyFightId != 0)
        {
            easyFightId = msg.easyFightId;
        }        
        if(msg.hardFightId != 0)
        {
            hardFightId = msg.hardFightId;
        }

        // Star counts are set from the reported fight ids, before those ids are advanced below.
        // The current copy takes the chapter star from the message, earlier copies take their
        // maxStar, and later copies take 0.
        int copyEasyId = GetCopyId(CopyType.easy);
        int copyHardId = GetCopyId(CopyType.hard);
        foreach(CopyInfo tmpinfo in mListCopyInfo)
        {
            if(tmpinfo.type == CopyType.easy)
            {
                if(tmpinfo.configId == copyEasyId)
                {
                    tmpinfo.NowStarCount = msg.easyChapterStar;
                }
                else if(tmpinfo.configId < copyEasyId)
                {
                    tmpinfo.NowStarCount = tmpinfo.maxStar;
                }
                else
                {
                    tmpinfo.NowStarCount = 0;
                }
            }
            else
            {
                if(tmpinfo.configId == copyHardId)
                {
                    tmpinfo.NowStarCount = msg.hardChapterStar;
                }
                else if(tmpinfo.configId < copyHardId)
                {                    
                    tmpinfo.NowStarCount = tmpinfo.maxStar;
                }
                else
                {
                    tmpinfo.NowStarCount = 0;
                }                
            }
        }

        // info holds entries split by WinUtils.defineSemicolonSplitChar; each entry is split by
        // defineCommaSplitChar into a copy id and awardGet. Entries with fewer than two parts are
        // skipped, and a non-numeric part makes int.Parse or long.Parse throw.
        string[] copyData = msg.info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string tmpstr in copyData)
        {
            string[] tmpstr1 = tmpstr.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            if (tmpstr1.Length >= 2)
            {
                CopyInfo tmpinfo = GetCopyInfo(int.Parse(tmpstr1[0]));
                if (tmpinfo == null)
                {
                    continue;
                }
                tmpinfo.awardGet = long.Parse(tmpstr1[1]);
            }
        }

        // Advances each reported fight id to its config nextFight, so the stored id points one
        // fight past the reported one. A nextFight of 0, or a missing row, keeps the id.
        if (msg.easyFightId != 0)
        {
            CopyChapterFightData tmpdata = LoaderManager.Instance.GetConfigData<CopyChapterFightData>(msg.easyFightId);
            if (tmpdata != null)
                easyFightId = tmpdata.nextFight == 0 ? easyFightId : tmpdata.nextFight;
        }

        if (msg.hardFightId != 0)
        {
            CopyChapterFightData tmpdata = LoaderManager.Instance.GetConfigData<CopyChapterFightData>(msg.hardFightId);
            if (tmpdata != null)
                hardFightId = tmpdata.nextFight == 0 ? hardFightId : tmpdata.nextFight;
        }

		if (actionChangeCopy != null)
		{
			actionChangeCopy();
		}
    }

    

    public bool ShowCopyGetFlag(CopyType _type, bool isAll = false)
    {
        // True when any copy (of _type, unless isAll) has an award whose needStar is reached and
        // whose index i is not yet claimed according to HasGetAward. Award rows missing from
        // config are skipped.
        List<CopyInfo> listData = Instance.GetAllCopyInfo();
        if (listData.Count == 0)
        {
            return false;
        }
        foreach (CopyInfo copyData in listData)
        {
            if(isAll == false)
            {
                if (_type != copyData.type)
                {
                    continue;
                }
            }
            List<int> awardList = Utils.GetIntListByComma(copyData.award);
            if (awardList.Count == 0)
            {
                continue;
            }
            for (int i = 0; i < awardList.Count; i++)
            {
                CopyChapterStarData starData = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(awardList[i]);
                if (starData == null)
                {
                    continue;
                }
                if (copyData.NowStarCount >= starData.needStar && !copyData.HasGetAward(i))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Cap on the hang-up log kept by OnUpdateHangUpState.
    /// </summary>
    const int maxShowCount = 50;

    public static string yellowStar = "star_6";
    public static string blueStar = "star_7";
    public static string noStar = "star_icon_2";
    #endregion
}
