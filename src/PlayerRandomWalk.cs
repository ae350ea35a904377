using UnityEngine;

/// <summary>
/// Walks the local player about at random (while a detector item runs or an encounter task waits
/// for its fight): it keeps sending the player to random spots within walkRadius of where the walk
/// started, a new one each time the last is reached. Disabling or removing the component ends the
/// walk.
/// </summary>
public class PlayerRandomWalk : MonoBehaviour
{
    public float walkRadius = 6f;

    /// <summary>
    /// Ground distance left at which a spot counts as reached.
    /// </summary>
    private const float ArriveDistance = 0.2f;

    private MasterBehaviour mMaster;
    private Vector3 mCenter;
    private bool mHasTarget;

    void Start()
    {
        mMaster = GetComponent<MasterBehaviour>();
        if (mMaster != null)
        {
            mCenter = mMaster.position;
        }
    }

    void Update()
    {
        if (mMaster == null)
        {
            return;
        }
        if (mHasTarget && mMaster.GetTargetPositonDistance() > ArriveDistance)
        {
            return;
        }
        Vector3 target = Utils.GetPositionOnNavMeshByDistance(mCenter, Random.Range(walkRadius * 0.3f, walkRadius));
        mHasTarget = true;
        mMaster.MoveTo(target);
    }
}
