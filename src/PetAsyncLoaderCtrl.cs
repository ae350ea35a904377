using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the town's pet stalls a few at a time instead of all on entry: stalls of the current
/// level that MallManager knows, or that enter later, wait in a queue, and each OnUpdate (TownStage
/// calls it every 0.2 s) creates the next ones under the stall root. A stall that leaves is
/// removed at once, whether built or still waiting. Clear unhooks and removes everything.
/// </summary>
public class PetAsyncLoaderCtrl
{
    /// <summary>
    /// Stalls built per OnUpdate.
    /// </summary>
    private const int LoadCountPerUpdate = 2;

    private Transform mTrRoot;
    private List<StallPartnerInfo> mListWait = new List<StallPartnerInfo>();
    private Dictionary<long, PetStallBehaviour> mDicBehaviour = new Dictionary<long, PetStallBehaviour>();

    public PetAsyncLoaderCtrl(Transform _root)
    {
        mTrRoot = _root;
    }

    public void Init()
    {
        MallManager.Instance.actionStallPartnerChange += OnStallPartnerChange;

        List<StallPartnerInfo> list = MallManager.Instance.GetStallPartnerInfoList();
        for (int i = 0; i < list.Count; ++i)
        {
            AddWait(list[i]);
        }
    }

    public void OnUpdate()
    {
        int count = 0;
        while (mListWait.Count > 0 && count < LoadCountPerUpdate)
        {
            StallPartnerInfo info = mListWait[0];
            mListWait.RemoveAt(0);
            if (mDicBehaviour.ContainsKey(info.id) || mTrRoot == null)
            {
                continue;
            }
            PetStallBehaviour behaviour = PetStallBehaviour.NewPetStallBehaviour(info, mTrRoot, info.position);
            mDicBehaviour.Add(info.id, behaviour);
            ++count;
        }
    }

    public void Clear()
    {
        MallManager.Instance.actionStallPartnerChange -= OnStallPartnerChange;
        mListWait.Clear();
        foreach (PetStallBehaviour behaviour in mDicBehaviour.Values)
        {
            if (behaviour != null)
            {
                behaviour.Recycle();
            }
        }
        mDicBehaviour.Clear();
    }

    private void OnStallPartnerChange(StallPartnerInfo _info, bool _enter)
    {
        if (_enter)
        {
            AddWait(_info);
        }
        else
        {
            mListWait.Remove(_info);
            PetStallBehaviour behaviour;
            if (mDicBehaviour.TryGetValue(_info.id, out behaviour))
            {
                mDicBehaviour.Remove(_info.id);
                if (behaviour != null)
                {
                    behaviour.Recycle();
                }
            }
        }
    }

    private void AddWait(StallPartnerInfo _info)
    {
        LevelInfo level = MainGame.Instance.GetCurLevelInfo();
        if (_info == null || level == null || _info.levelID != level.levelID)
        {
            return;
        }
        if (!mDicBehaviour.ContainsKey(_info.id) && !mListWait.Contains(_info))
        {
            mListWait.Add(_info);
        }
    }
}
