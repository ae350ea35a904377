/*
 * Wraps a chapter config row and works out progress from HangUpManager: stars earned, whether the
 * chapter is locked, and whether it is passed. Creating the object also asks HangUpManager for the
 * chapter's copy. The copy's type, or daily when there is no copy, picks which progress track
 * every query uses.
 */
using UnityEngine;



//副本-关卡-大关卡的info
public class CopyChapterInfo
{
    private CopyChapterInfo(long _id)
    {

    }

    public static CopyChapterInfo NewCopyChapterInfo(int _copyChapterId)
    {
        CopyChapterData data = LoaderManager.Instance.GetConfigData<CopyChapterData>(_copyChapterId);

        if (data != null)
        {
            CopyChapterInfo info = new CopyChapterInfo(_copyChapterId);
            info.ReSetItemData(data);
            return info;
        }

        Debuger.LogError("can not find the CopyChapterData id = " + _copyChapterId);

        return null;
    }

    protected void ReSetItemData(CopyChapterData _data)
    {
        mCopyChapterData = _data;
        //大关卡-大副本（只有直线副本的关卡会有对应的大副本）
        mCopyInfo = HangUpManager.Instance.GetCopyInfo(copyId);
    }

    //大关卡id,“1_1 ,	1_2,	1_3…”
    public int configId
    {
        get { return mCopyChapterData.id; }
    }

    //解锁下一个大关卡需要的星星
    public int needStar
    {
        get { return mCopyChapterData.needStar; }
    }

    //大关卡对应的大副本
    public int copyId
    {
        get { return mCopyChapterData.copyId; }
    }


    //是否是关卡
    public bool isHangUp
    {
        get { return mCopyChapterData.chapterLevelId > 0; }
    }

    //关卡的id
    public int hangUpChapLevelId
    {
        get { return mCopyChapterData.chapterLevelId; }
    }

    //获取该大关卡-包含的-小关卡的info
    public CopyChapterFightInfo GetCopyFightInfo()
    {
        return HangUpManager.Instance.GetCopyFightInfo(configId, type);
    }

    //获取大关卡-有大副本的info
    public CopyInfo GetCopyInfo()
    {
        return mCopyInfo;
    }

    public CopyType type
    {
        get 
        {
            // Chapters without a copy fall back to the daily track.
            if (GetCopyInfo() == null)
                return CopyType.CT_DAILY;
            return GetCopyInfo().type;
        }
    }

    //获取该关卡已挑战获得的星数
    public int GetNowStarCount()
    {
        //已完成所有小关卡
        if (GetCopyInfo() != null && GetCopyInfo().isMaxStar())
        {
            return maxStar;
        }

        if (configId < HangUpManager.Instance.GetCopyChapterId(type))
        {
            return maxStar;
        }

        //挑战到当前大副本 当前大关卡 当前小关卡的boss 返回该小副本 需要的星数
        if (configId == HangUpManager.Instance.GetCopyChapterId(type))
        {
            CopyChapterFightInfo info = GetCopyFightInfo();
            if (info == null)
                return 0;
            return info.needStar;
        }

        return 0;
    }


    /// <summary>
    /// Chapters with a chapterLevelId above zero are never locked here. Any other chapter is locked
    /// when it is ahead of the current chapter or when the total stars are below needStar.
    /// </summary>
    public bool isLock()
    {
        if (!isHangUp)
        {
            if (configId > HangUpManager.Instance.GetCopyChapterId(type) || HangUpManager.Instance.GetAllStarCount(type) < needStar )
            {
                return true;
            }
        }

        return false;
    }

    //大关卡最大星数
    public int maxStar
    {
        get { return 3; }
    }

    //大关卡是否已通关
    public bool isPass
    {
        // Counts as passed only when the star count is exactly 3.
        get { return maxStar == GetNowStarCount(); }
    }




    private CopyChapterData mCopyChapterData;

    private CopyInfo mCopyInfo;
}
