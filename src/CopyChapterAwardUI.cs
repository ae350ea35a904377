using System;
using UnityEngine;

/// <summary>
/// One star-award box of a chapter: the stars it needs, whether it can be or has been claimed,
/// and a glow while claimable. Clicking it passes its CopyChapterStar id to actionOnClickBox.
/// </summary>
public class CopyChapterAwardUI : MonoBehaviour
{
    public Action<int> actionOnClickBox;

    /// <summary>
    /// Position of the box in the chapter (0-based), which is also its bit in CopyInfo.awardGet.
    /// </summary>
    public int num;

    public UILabel mLabStar;
    public Transform mTrGet;
    public Transform mTrSelect;
    public GameObject mGoEffect;

    private int mCopyStarId;
    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

    public int copyStarId { get { return mCopyStarId; } }

    public void RefreshItem(int _copyStarId, CopyInfo _copyInfo)
    {
        mCopyStarId = _copyStarId;
        CopyChapterStarData data = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(_copyStarId);
        if (data == null || _copyInfo == null)
        {
            return;
        }
        mLabStar.text = data.needStar.ToString();
        bool hasGet = _copyInfo.HasGetAward(num);
        Utils.SetActive(mTrGet, hasGet);
        if (!hasGet && _copyInfo.NowStarCount >= data.needStar)
        {
            ShowEffect();
        }
        else
        {
            Revert();
        }
    }

    public void SetSelect(bool _select)
    {
        Utils.SetActive(mTrSelect, _select);
    }

    private void ShowEffect()
    {
        if (mGoEffect == null)
        {
            return;
        }
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1033);
    }

    /// <summary>
    /// Returns the pooled glow.
    /// </summary>
    public void Revert()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1033, mParticleEffect);
            mParticleEffect = null;
        }
    }

    public void OnClickBox()
    {
        if (actionOnClickBox != null)
        {
            actionOnClickBox(mCopyStarId);
        }
    }
}
