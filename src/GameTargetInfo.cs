using System.Collections.Generic;

/// <summary>
/// One growth target (a GameTargetData row): the level it opens at, its conditions (targets,
/// ',' separated TargetData ids) with the player's progress, its award, and whether the award was
/// taken. The server reports a target's state (0 running, 1 done, 2 award taken) and the
/// progress of its conditions (',' separated counts in condition order).
/// </summary>
public class GameTargetInfo
{
    private GameTargetData mData;
    private List<TargetInfo> mListTarget = new List<TargetInfo>();

    public bool hasGet;
    private bool mbDone;

    protected GameTargetInfo(GameTargetData _data)
    {
        mData = _data;
        List<int> ids = Utils.GetIntListByComma(_data.targets);
        if (ids != null)
        {
            foreach (int id in ids)
            {
                TargetInfo info = TargetInfo.NewTargetInfo(id);
                if (info != null)
                    mListTarget.Add(info);
            }
        }
    }

    /// <summary>
    /// Null when the target has no config row.
    /// </summary>
    public static GameTargetInfo NewGameTargetInfo(int _configID)
    {
        GameTargetData data = LoaderManager.Instance.GetConfigData<GameTargetData>(_configID);
        if (data == null)
        {
            Debuger.LogError("can not find the GameTargetData id = " + _configID);
            return null;
        }
        return new GameTargetInfo(data);
    }

    public void UpdateInfo(ServerGameTargetData _data)
    {
        hasGet = _data.state >= 2;
        mbDone = _data.state >= 1;
        List<int> counts = Utils.GetIntListByComma(_data.progress);
        for (int i = 0; i < mListTarget.Count; i++)
        {
            mListTarget[i].count = counts != null && i < counts.Count ? counts[i] : 0;
        }
    }

    public int configID
    {
        get { return mData.id; }
    }

    public int needLevel
    {
        get { return mData.needLevel; }
    }

    public List<TargetInfo> targetInfoList
    {
        get { return mListTarget; }
    }

    /// <summary>
    /// Whether every condition is met (the award can be taken).
    /// </summary>
    public bool CanGet()
    {
        if (mbDone)
            return true;
        if (mListTarget.Count == 0)
            return false;
        return mListTarget.TrueForAll(a => a.isFinish);
    }

    public AwardInfo GetAwardInfo()
    {
        return AwardInfo.NewAwardInfo(mData.awardId);
    }
}
