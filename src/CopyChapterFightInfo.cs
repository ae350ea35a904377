/*
 * Wraps a stage config row and, when created, also builds the CopyChapterInfo of the chapter the
 * stage belongs to. All state comes from ReSetItemData, which the factory calls right after
 * construction. When the row is missing, the factory logs an error and returns null.
 */
using UnityEngine;
//副本-关卡-小关卡的info
public class CopyChapterFightInfo
{
    private CopyChapterFightInfo(long _id)
    {

    }

    public static CopyChapterFightInfo NewCopyChapterFightInfo(int _copyChapterId)
    {
        CopyChapterFightData data = LoaderManager.Instance.GetConfigData<CopyChapterFightData>(_copyChapterId);

        if (data != null)
        {
            CopyChapterFightInfo info = new CopyChapterFightInfo(_copyChapterId);
            // Every getter reads the stored row, so this must run before any property is used.
            info.ReSetItemData(data);
            return info;
        }

        Debuger.LogError("can not find the CopyChapterData id = " + _copyChapterId);

        return null;
    }

    protected void ReSetItemData(CopyChapterFightData _data)
    {
        mCopyChapterFightData = _data;
        //小关卡对应的大关卡
        mCopyChapterInfo = CopyChapterInfo.NewCopyChapterInfo(copyChapterId);
    }
    //小关卡的id,“1 ,		2	,		3	 ,	…”
    public int configId
    {
        get { return mCopyChapterFightData.id; }
    }

    public int copyChapterId
    {
        get { return mCopyChapterFightData.copyChapterId; }
    }

    public int copyChapter
    {
        get { return mCopyChapterFightData.copyChapter; }
    }

    //进入关卡需要的星星数
    public int needStar
    {
        get { return mCopyChapterFightData.needStar; }
    }

    //描述（例如，战斗胜利X次才能通过）
    public string des
    {
        get 
        {
            // winNumber is passed as the format argument of the text. With no text id, this
            // returns an empty string.
            if (mCopyChapterFightData.numberLid > 0)
                return LanguageManager.Instance.GetLanguage(mCopyChapterFightData.numberLid, mCopyChapterFightData.winNumber);
            return string.Empty;
        }
    }

    //关卡的掉落id
    public int awardId
    {
        get { return mCopyChapterFightData.awardId; }
    }

    public CopyChapterInfo GetmCopyChapterInfo()
    {
        return mCopyChapterInfo;
    }


    /// <summary>
    /// Returns 0 when the chapter could not be built.
    /// </summary>
    public int copyId()
    {
        if (mCopyChapterInfo == null)
        {
            return 0;
        }
        return mCopyChapterInfo.copyId;
    }


    private CopyChapterFightData mCopyChapterFightData;

    private CopyChapterInfo mCopyChapterInfo;
}
