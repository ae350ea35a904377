using UnityEngine;

/// <summary>
/// Walks another player round the town's route points (TownAiInfo) when the server sends no
/// positions for the level. At each point the player stays a random time between the point's
/// minTime and maxTime (a run point is only passed through, a disappear point hides the player
/// for that time), then walks to a random spot within the next point's range. The next point is
/// one of the point's nextAi, drawn by the level's TownAiManager. A player following a team head
/// is left to the follow code.
/// </summary>
public class TownPlayerAi
{
    /// <summary>
    /// Distance on the ground at which a walk counts as arrived.
    /// </summary>
    private const float ArriveDistance = 0.2f;

    private TownAiInfo mNowAi;
    private NetPlayerBehaviour mPlayer;
    private bool mIsMoving;
    private bool mIsDisappear;
    private float mLeftTime;

    public TownPlayerAi(TownAiInfo _ai, NetPlayerBehaviour _player)
    {
        mNowAi = _ai;
        mPlayer = _player;
        // The player is created at the point itself, so it starts by staying there.
        OnArrivePoint();
    }

    public TownAiInfo nowAi
    {
        get { return mNowAi; }
    }

    public void OnStateUpdate()
    {
        if (mPlayer == null || mNowAi == null)
        {
            return;
        }
        if (mPlayer.masterBehaviour != null)
        {
            return;
        }

        if (mIsMoving)
        {
            if (mPlayer.GetTargetPositonDistance() <= ArriveDistance)
            {
                mIsMoving = false;
                OnArrivePoint();
            }
            return;
        }

        mLeftTime -= GameTime.fixDeltaTime;
        if (mLeftTime > 0f)
        {
            return;
        }

        if (mIsDisappear)
        {
            mIsDisappear = false;
            mPlayer.SetDisappear(false);
        }

        TownAiInfo next = null;
        if (TownStage.Instance != null && TownStage.Instance.aiManager != null)
        {
            next = TownStage.Instance.aiManager.GetNextAiInfo(mNowAi, mPlayer.isRobot);
        }
        if (next == null)
        {
            // A dead end: stay on and look again after another stay.
            mLeftTime = GetStayTime(mNowAi);
            return;
        }

        mNowAi = next;
        Vector3 target = next.position;
        if (next.range > 0f)
        {
            target += new Vector3(Random.Range(-next.range, next.range), 0, Random.Range(-next.range, next.range));
        }
        mIsMoving = true;
        mPlayer.MoveTo(Utils.GetPositionOnNavMesh(target));
    }

    private void OnArrivePoint()
    {
        switch (mNowAi.aiState)
        {
            case TownAiState.run:
                mLeftTime = 0f;
                break;
            case TownAiState.disappear:
                mIsDisappear = true;
                mPlayer.SetDisappear(true);
                mLeftTime = GetStayTime(mNowAi);
                break;
            default:
                mLeftTime = GetStayTime(mNowAi);
                break;
        }
    }

    private static float GetStayTime(TownAiInfo _ai)
    {
        if (_ai.maxTime <= _ai.minTime)
        {
            return _ai.minTime;
        }
        return Random.Range(_ai.minTime, _ai.maxTime);
    }
}
