using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One auto-walk of the master: to an NPC (targetNpcID) or to a position of a level. On another
/// level it first walks to the transfer NPC towards the target level (or asks to enter that level
/// when there is none) and goes on once the master stands in the target level. LevelManager keeps
/// the running finder and finishes it when the NPC or the position is reached; callBack is called
/// with callBackParam on arrival.
/// </summary>
public class FinderInfo
{
    /// <summary>
    /// Where the walk was started from.
    /// </summary>
    public enum FinderFrom
    {
        normal,
        worldMap,
        detertor,
    }

    /// <summary>
    /// Seconds between checks whether the master has arrived in the target level.
    /// </summary>
    private const float levelCheckTime = 0.5f;

    private LevelInfo mTargetLevel;
    private Vector3 mTargetPos;
    private int mTargetNpcID;
    private Vector3 mCurPos;

    public FinderFrom finderFrom = FinderFrom.normal;
    public Action<object> callBack;
    public object callBackParam;
    public TaskInfo curTaskInfo;
    /// <summary>
    /// Effect shown on the NPC function window when the walk ends there.
    /// </summary>
    public string showNpcfunEffect = string.Empty;

    public FinderInfo(LevelInfo _level, Vector3 _targetpos)
    {
        mTargetLevel = _level;
        mTargetPos = _targetpos;
    }

    public FinderInfo(LevelInfo _level, int _npcid)
    {
        mTargetLevel = _level;
        mTargetNpcID = _npcid;
    }

    /// <summary>
    /// Config id of the target NPC, 0 for a position target.
    /// </summary>
    public int targetNpcID
    {
        get { return mTargetNpcID; }
    }

    private LevelInfo targetLevel
    {
        get { return mTargetLevel != null ? mTargetLevel : MainGame.Instance.GetCurLevelInfo(); }
    }

    private bool isCurrent
    {
        get { return LevelManager.Instance.nowFinderInfo == this; }
    }

    public void StartFindPath()
    {
        LevelManager.Instance.StartFinder(this);

        LevelInfo cur = MainGame.Instance.GetCurLevelInfo();
        LevelInfo target = targetLevel;
        if (cur == null || target == null || cur.levelID == target.levelID)
        {
            GoTarget();
            return;
        }

        int transferNpc = LevelManager.Instance.FindTransferNpcID(cur.levelID, target.levelID);
        if (transferNpc != 0 && MasterBehaviour.Instance != null)
        {
            MasterBehaviour.Instance.GoNpc(transferNpc);
        }
        else
        {
            MainGame.Instance.ChangeLevel(target, false);
        }
        WaitForTargetLevel();
    }

    private void WaitForTargetLevel()
    {
        Timer timer = Timer.CreateTimer();
        timer.Start(levelCheckTime, () =>
        {
            if (!isCurrent)
                return;
            LevelInfo cur = MainGame.Instance.GetCurLevelInfo();
            if (cur != null && cur.levelID == targetLevel.levelID && MasterBehaviour.Instance != null && !MainGame.Instance.isInCombat)
            {
                GoTarget();
            }
            else
            {
                WaitForTargetLevel();
            }
        });
    }

    private void GoTarget()
    {
        MasterBehaviour master = MasterBehaviour.Instance;
        if (master == null)
            return;
        mCurPos = master.position;
        if (mTargetNpcID != 0)
        {
            master.GoNpc(mTargetNpcID);
        }
        else if (finderFrom == FinderFrom.detertor)
        {
            master.StartDetector();
        }
        else if (mTargetPos != Vector3.zero)
        {
            MyTeamInfo.Instance.position = mTargetPos;
        }
    }

    /// <summary>
    /// The master's position while walking.
    /// </summary>
    public void UpdatePos(Vector3 _pos)
    {
        mCurPos = _pos;
    }

    private Vector3 GetTargetPosition()
    {
        if (mTargetNpcID != 0)
        {
            NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(mTargetNpcID);
            return npc != null ? npc.position : mCurPos;
        }
        return mTargetPos;
    }

    /// <summary>
    /// Marks of the rest of the way on the map of the current level (map of _w x _h), one every
    /// _space map units; empty when the target is on another level.
    /// </summary>
    public List<Vector3> GetCurMapPosList(float _w, float _h, int _space)
    {
        List<Vector3> list = new List<Vector3>();
        LevelInfo cur = MainGame.Instance.GetCurLevelInfo();
        if (cur == null || cur.levelID != targetLevel.levelID)
            return list;
        if (mTargetNpcID == 0 && mTargetPos == Vector3.zero)
            return list;

        Vector3 from = cur.TranslatePositionToMap(mCurPos, _w, _h);
        Vector3 to = cur.TranslatePositionToMap(GetTargetPosition(), _w, _h);
        float length = Vector3.Distance(from, to);
        int count = _space > 0 ? (int)(length / _space) : 0;
        for (int i = 1; i <= count; i++)
        {
            list.Add(Vector3.Lerp(from, to, (float)(i * _space) / length));
        }
        return list;
    }
}
