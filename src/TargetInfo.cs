/// <summary>
/// One condition of a game target (a TargetData row) with the player's progress towards its
/// count.
/// </summary>
public class TargetInfo
{
    private TargetData mData;

    public int count;

    protected TargetInfo(TargetData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the condition has no config row.
    /// </summary>
    public static TargetInfo NewTargetInfo(int _id)
    {
        TargetData data = LoaderManager.Instance.GetConfigData<TargetData>(_id);
        if (data == null)
        {
            Debuger.LogError("can not find the TargetData id = " + _id);
            return null;
        }
        return new TargetInfo(data);
    }

    public bool isFinish
    {
        get { return count >= mData.targetCount; }
    }

    /// <summary>
    /// The condition's text with the progress, e.g. "Reach level 20 (5/20)".
    /// </summary>
    public string desStr
    {
        get { return LanguageManager.Instance.GetLanguage(mData.desLanID, count, mData.targetCount); }
    }
}
