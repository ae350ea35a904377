/*
 * Places this camera at a fixed Euler rotation looking at a target transform, easing distance and
 * position every LateUpdate. The distance comes from targetDistance, or from occluderDistance
 * while the occlusion flag is set. Every eleventh frame a layer 17 raycast toward a point above
 * the target recomputes that flag and reports it through occluderNotif. SetTarget snaps the camera
 * into place at once, and the distance setters keep targetDistance within
 * minDistance..maxDistance.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FollowCamera : MonoBehaviour
{
    /// <summary>
    /// Set in both Awake and OnEnable, so it points at the instance most recently awakened or
    /// enabled.
    /// </summary>
    public static FollowCamera Instance;
    /// <summary>
    /// Called with true when an occluder is found and false otherwise, on every occlusion check.
    /// </summary>
    public static System.Action<bool> occluderNotif;
    public Transform mTarget;                       //camera will follow this
    /// <summary>
    /// Used instead of targetDistance while occluded, and never smaller than targetDistance.
    /// </summary>
    public float occluderDistance;
    bool occluder;
    public float startDistance = 5.0f;
    public float minDistance = 2.5f;
    public float maxDistance = 7.0f;
    public float distanceSmoothSpeed = 4.0f;        //the distance smooth speed
    public float distanceNoCollision = 10.0f;       //distance to the surface from camera if there is collision
    Vector3 mOffPosition = new Vector3(0, 1, 0);    //offset to the target position
    public Vector3 CameraEuler = new Vector3(60, -90, 0);   //camera rotation

    private Camera mFollowCamera;                   //this camera instance
    private List<GameObject> fadeInGO = new List<GameObject>();
    private Vector3 currentVelocity;
    private Vector3 dir = Vector3.zero;

    private float targetDistance;
    private float nowDistance;
    private Vector3 mTargetPosSpeed;                //target position smooth speed
    /// <summary>
    /// Counts frames between occlusion checks, which run when it passes 10, so once every 11
    /// frames.
    /// </summary>
    private int countFrame;

    void Awake()
    {
		Instance = this;
    }
	void OnEnable ()
	{
		Instance = this;
        // Re-enabling resets both distances, which drops any zoom set through UpdateDistance.
        targetDistance = startDistance;
        nowDistance = startDistance;
	}
    void Start()
    {
    }
    public Camera followCamera
    {
        get
        {
            if (mFollowCamera == null)
            {
                mFollowCamera = camera;
            }
            return mFollowCamera;
        }
    }
    public void SetTarget(Transform _target)
    {
        mTarget = _target;
        // Uses the current nowDistance and places the camera at once instead of easing toward the
        // new target.
        this.ResetPosition();
    }

    void LateUpdate()
    {
        // If the target been set, then update the camera position and rotation
        if (mTarget != null)
        {
            this.UpdateCameraTrans();
        }
    }
    void UpdateCameraTrans()
    {
        if (!occluder)
        {
            UpdateLerpTrans(targetDistance);
        }
        else
        {
			UpdateLerpTrans (occluderDistance);
        }
        countFrame++;
        if (countFrame > 10)
        {
            countFrame = 0;
            UpdateShelter();
        }
    }
    void UpdateLerpTrans(float _distance)
    {
        Vector3 targetPosition = mTarget.position + mOffPosition;      
        Quaternion quatRotation = Quaternion.Euler(CameraEuler);
        if (Application.isPlaying)
        {
            // With speed 4 at 60 fps the factor is about 0.067, so each frame closes roughly 6.7%
            // of the gap to _distance.
            nowDistance = Mathf.Lerp(nowDistance, _distance, Time.deltaTime * distanceSmoothSpeed);
        }
        else
        {
            // In edit mode the camera shows the inspector start distance without easing.
            nowDistance = startDistance;
        }
        // With the default Euler (60, -90, 0), forward is about (-0.5, -0.866, 0), so at distance
        // 5 the camera sits about (2.5, 4.33, 0) from the offset target point.
        Vector3 desiredPosition = targetPosition - quatRotation * Vector3.forward * nowDistance;
        transform.localRotation = quatRotation;
        transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref mTargetPosSpeed, 0.3f);
    }
    public Vector3 GetLookAtPoint()
    {
        if (null == mTarget)
            return Vector3.zero;
        // Aims 0.8 units above the target pivot.
        return mTarget.position + new Vector3(0, 0.8f, 0);
    }
    void UpdateShelter()
    {
        Vector3 lookAtPoint = GetLookAtPoint();
        float ratio = ((float)Screen.width / (float)Screen.height);
        float distanceNoColli = distanceNoCollision * (16f / 9f) / ratio;
        Vector3 startPosition = transform.position;
        Vector3 dir0 = lookAtPoint - startPosition;
        dir = dir0.normalized;
        // Starting 20 units behind the camera also catches colliders that the camera is already
        // inside; the length 20 + nowDistance reaches about as far as the target.
        startPosition += dir * -20;
        RaycastHit[] hits = Physics.RaycastAll(startPosition, dir, 20f + nowDistance, 1 << 17);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                GameObject go = hits[i].collider.gameObject;
                // Unity camera space looks down negative z, so a larger z is nearer the camera.
                // The test compares the hit object's pivot, not the hit point, with the target.
                Vector3 oldCameraTarget = followCamera.worldToCameraMatrix.MultiplyPoint3x4(go.transform.position);
				Vector3 nowPlayerTarget = followCamera.worldToCameraMatrix.MultiplyPoint3x4(mTarget.position);     
                if (nowPlayerTarget.z < oldCameraTarget.z)
                {
                    float distance=(hits [i].point-mTarget.position).magnitude;
                    occluder = true;
					occluderDistance = targetDistance;
                    // This is max(targetDistance, distance): with a target distance of 5 and a hit
                    // point 6.2 from the target, the camera backs off to 6.2.
                    if(distance>targetDistance)
                    {
                        occluderDistance = distance;
                    }
                    if(occluderNotif!=null)
                    {
                        occluderNotif(true);
                    }
                    // RaycastAll results are unordered, so the first qualifying hit found wins.
                    return;
                }
            }
        } 
        occluder = false;
        if(occluderNotif!=null)
        {
            occluderNotif(false);
        }
    }
	//Reset the camera position and rotation
    void ResetPosition()
    {
        Vector3 targetPosition = mTarget.position + mOffPosition;
        Quaternion quatRotation = Quaternion.Euler(CameraEuler);
        Vector3 desiredPosition = targetPosition - quatRotation * Vector3.forward * nowDistance;
        transform.localRotation = quatRotation;
        transform.localPosition = desiredPosition;
    }
    public void UpdateDistance(float _deltaDis)
    {
        // This is additive and clamped: 6.5 plus 1 gives 7 with the default maximum.
        targetDistance = Mathf.Clamp(targetDistance + _deltaDis, minDistance, maxDistance);
    }
    public void SetTargetDistance(float _distance)
    {
        _distance = Mathf.Clamp(_distance, minDistance, maxDistance);
        targetDistance = _distance;
        // Setting nowDistance too skips the distance easing, though the position still
        // SmoothDamps.
        nowDistance = _distance;
    }
    public float GetTargetDistance()
    {
        return targetDistance;
    }

    void OnDrawGizmos()
    {
        if (mTarget)
        {
            Vector3 lookAtPoint = GetLookAtPoint();
            Vector3 startPosition = transform.position;
            startPosition += dir * -20;
            // Draws the same ray segment as the last occlusion check, using the dir it stored.
            Gizmos.DrawRay(startPosition, dir * (20f + nowDistance));
        }
    }
}
