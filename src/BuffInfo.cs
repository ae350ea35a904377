using System;

/// <summary>
/// A buff on a fighter (a BuffData row): how many turns it still lasts and its value.
/// actionRoundChange reports turn changes (old, new).
/// </summary>
public class BuffInfo
{
    private BuffData mData;
    private int mRound;

    public int value;
    public Action<int, int> actionRoundChange;

    protected BuffInfo(BuffData _data, int _round, int _value)
    {
        mData = _data;
        mRound = _round;
        value = _value;
    }

    /// <summary>
    /// Null when the buff has no config row.
    /// </summary>
    public static BuffInfo NewBuffInfo(int _buffid, int _round, int _value)
    {
        BuffData data = LoaderManager.Instance.GetConfigData<BuffData>(_buffid);
        if (data == null)
        {
            Debuger.LogError("can not find the BuffData id = " + _buffid);
            return null;
        }
        return new BuffInfo(data, _round, _value);
    }

    public int buffID
    {
        get { return mData.id; }
    }

    public DraviLix.WinBuffTriggerType triggerType
    {
        get { return (DraviLix.WinBuffTriggerType)mData.buffTriggerType; }
    }

    public int effectid
    {
        get { return mData.effectid; }
    }

    public string name
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    public string des
    {
        get { return LanguageManager.Instance.GetLanguage(mData.desLid); }
    }

    public string icon
    {
        get { return mData.icon; }
    }

    public int round
    {
        get { return mRound; }
        set
        {
            if (mRound != value)
            {
                int old = mRound;
                mRound = value;
                if (actionRoundChange != null)
                    actionRoundChange(old, mRound);
            }
        }
    }
}
