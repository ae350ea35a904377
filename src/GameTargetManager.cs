/*
 * Keeps one GameTargetInfo per target config id, created on demand. Init seeds an entry for every
 * GameTargetData config row. RefreshTargetInfo applies a batch of server records to the matching
 * entries, creating any that are missing, and then raises actionTargetRefresh once. HasAwardToGet
 * and IsGetAllAward scan a snapshot of all entries for claimable and for claimed awards.
 */
using System;
using System.Collections.Generic;

public class GameTargetManager : IGameData
{
    public static GameTargetManager Instance;
    public System.Action actionTargetRefresh;
    public System.Action<GameTargetInfo> actionTargetAwardUpdate;

    private Dictionary<int, GameTargetInfo> mDicGameTargetInfo = new Dictionary<int, GameTargetInfo>();

    public void Init()
    {
        Instance = this;

        List<GameTargetData> mListGameTargetInfoData = LoaderManager.Instance.GetAllConfigData<GameTargetData>();
        for (int i = 0; i < mListGameTargetInfoData.Count; ++i)
        {
            GetGameTargetInfo(mListGameTargetInfoData[i].id);
        }
    }

    public void Clear()
    {
        mDicGameTargetInfo.Clear();
    }

    public GameTargetInfo GetGameTargetInfo(int _configID)
    {
        GameTargetInfo mGameTargetInfo;
        // Get-or-create: a repeated id returns the same object, so duplicate config rows or server
        // ids never add a second entry.
        if (!mDicGameTargetInfo.TryGetValue(_configID, out mGameTargetInfo))
        {
            mGameTargetInfo = GameTargetInfo.NewGameTargetInfo(_configID);
            mDicGameTargetInfo.Add(_configID, mGameTargetInfo);
        }
        return mGameTargetInfo;
    }

    public void RefreshTargetInfo(List<ServerGameTargetData> _list)
    {
        for (int i = 0; i < _list.Count; ++i)
        {
            GameTargetInfo gameTargetInfo = GetGameTargetInfo(_list[i].configID);
            gameTargetInfo.UpdateInfo(_list[i]);
        }
        // Raised once per batch, including for an empty list.
        if (null != actionTargetRefresh)
        {
            actionTargetRefresh();
        }
    }

    public List<GameTargetInfo> GetGameTargetInfoList()
    {
        // Returns a copy, so callers may iterate it while entries are being added.
        return new List<GameTargetInfo>(mDicGameTargetInfo.Values);
    }

    public bool HasAwardToGet()
    {
        List<GameTargetInfo> infoList = GetGameTargetInfoList();
        for (int i = 0; i < infoList.Count; i++)
        {
            // True at the first target the player's level has reached that CanGet reports ready
            // and that is not yet claimed.
            if (MyTeamInfo.Instance.level >= infoList[i].needLevel && infoList[i].CanGet() && !infoList[i].hasGet)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsGetAllAward()
    {
        List<GameTargetInfo> list = new List<GameTargetInfo>();
        list = GetGameTargetInfoList();
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].hasGet)
                return false;
        }
        // An empty set counts as all claimed.
        return true;
    }
}
