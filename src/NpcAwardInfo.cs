/// <summary>
/// How often the player was rewarded by an NPC battle today (an NpcAwardData row gives the daily
/// limit and the notice shown once it is reached). Made even without a config row, with a limit
/// of 0.
/// </summary>
public class NpcAwardInfo
{
    private NpcAwardData mData;

    public int awardCount;

    protected NpcAwardInfo(NpcAwardData _data)
    {
        mData = _data;
    }

    public static NpcAwardInfo NewNpcAwardInfo(int _configid)
    {
        return new NpcAwardInfo(LoaderManager.Instance.GetConfigData<NpcAwardData>(_configid));
    }

    public int maxAwardCount
    {
        get { return mData != null ? mData.maxCount : 0; }
    }

    public int noticeID
    {
        get { return mData != null ? mData.noticeID : 0; }
    }
}
