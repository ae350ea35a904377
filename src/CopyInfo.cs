/*
 * Wraps a copy config row together with two values that callers set at runtime: a bit mask of
 * claimed awards and the current star count. isOpen combines the team level with the total stars
 * that HangUpManager reports for the copy's type.
 */
using UnityEngine;


//副本的info
public class CopyInfo
{
    private CopyInfo(long _id)
    {

    }
    public static CopyInfo NewCopyInfo(int _copyId)
    {
        CopyData data = LoaderManager.Instance.GetConfigData<CopyData>(_copyId);

        if (data != null)
        {
            CopyInfo info = new CopyInfo(_copyId);
            info.ReSetItemData(data);
            return info;
        }

        Debuger.LogError("can not find the CopyData id = " + _copyId);

        return null;
    }

    protected void ReSetItemData(CopyData _data)
    {
        mCopyData = _data;
    }

    public int configId
    {
        get { return mCopyData.id; }
    }

    //副本编号（用于区分不同副本）
    public int chapterNum
    {
        get { return mCopyData.numId; }
    }

    public CopyType type
    {
        // The difficulty number is cast straight to the enum.
        get { return (CopyType)mCopyData.difficulty; }
    }

    //副本开启等级
    public int openLevel
    {
        get { return mCopyData.openLevel; }
    }

    //副本开启需要的星星数（星星数多少会解锁一个宝箱）
    public int needStar
    {
        get { return mCopyData.needStar; }
    }

    //最大星星数（副本的满星规则）
    public int maxStar
    {
        get { return mCopyData.maxStar; }
    }

    //宝箱奖励
    public string award
    {
        get { return mCopyData.starId; }
    }

    //副本名称
    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mCopyData.nameLid);
        }
    }

    //“第几章”
    public string chapterStr
    {
        get { return LanguageManager.Instance.GetLanguage(mCopyData.numberLid, mCopyData.numId); }
    }


    public int chapterStrLid
    {
        get { return mCopyData.numberLid; }
    }

    public long awardGet
    {
        // This is write-only and is read back through HasGetAward.
        set { mAwardGet = value;}
    }

    public bool HasGetAward(int num)
    {
        // Tests bit num+1. For example, num 0 checks the value 2 and num 2 checks the value 8.
        return (mAwardGet & (1 << (num+1))) > 0;
    }

    public string icon
    {
        get { return mCopyData.picture; }
    }

    public int NowStarCount
    {
        get { return mNowStar; }
        set { mNowStar = value; }
    }

    public bool isMaxStar()
    {
        // True only when the set star count exactly equals the configured maximum.
        return mNowStar == maxStar;
    }

    public bool isOpen()
    {
        // Both the level requirement and the star requirement must be met.
        if (MyTeamInfo.Instance.level < openLevel)
        {
            return false;
        }

        if(HangUpManager.Instance.GetAllStarCount(type) < needStar)
        {
            return false;
        }

        return true;
    }

    public int showPetId
    {
        get { return mCopyData.partnerid; }
    }

    public bool canShowPetEffect
    {
        get { return mCopyData.effectshow > 0; }
    }

    


    CopyData mCopyData;

    long mAwardGet = 0;
    int mNowStar = 0;
}
