/*
 * Spirals the object in toward mTarget on the XZ plane, then sends it away until it leaves the
 * screen. OnSetTarget turns the current offset into a polar radius and angle and picks the timing.
 * OnUpdate shrinks the radius while spinning, fires actionTrigger at zero radius, then fires
 * actionOver once the object is off screen.
 */
using UnityEngine;

public class TornadoTrack : BaseTrack
{
    protected float mRadius;
    protected float mAngle;
    protected float mRadiusSpeed;

    protected float mAngleSpeed = 2;
    protected float mTime = 2;
    protected float mMoveSpeed = 9;
    private bool mbStart;
    private bool mHasTrigger;
    private Vector3 mOverDir;

    protected override void OnSetTarget()
    {
        Vector3 target = mTarget.position;
        mRadius = Vector3.Distance(transform.position, target);
        // Atan2 of the offset from the target, so cos and sin of mAngle times mRadius reproduce
        // the starting position.
        mAngle = Mathf.Atan2(transform.position.z - target.z, transform.position.x - target.x);

        mTime = Random.Range(trackTime - 0.5f, trackTime + 0.5f);
        mTime = Mathf.Max(mTime, 0.5f);
        // The radius falls linearly to zero in mTime seconds; for example, a distance of 10 over 2
        // seconds shrinks by 5 per second.
        mRadiusSpeed = mRadius / mTime;

        mAngleSpeed = Random.Range(1.6f, 2.2f);

        // A coin flip picks the spin direction.
        if (Random.Range(0, 100) < 50)
            mAngleSpeed = -mAngleSpeed;
        mHasTrigger = false;
        mbStart = true;
    }

    protected override void OnUpdate()
    {
        if (!mbStart)
            return;
        
        if (!mHasTrigger) // track
        {
            if (mTarget != null)
            {
                mRadius -= Time.deltaTime * mRadiusSpeed;
                // Cos and sin are taken before mAngle advances, so the placement and the trigger
                // direction use this frame's starting angle.
                float angleCos = Mathf.Cos(mAngle);
                float angleSin = Mathf.Sin(mAngle);

                if (mRadius <= 0)
                {
                    // trigger 
                    mRadius = 0;
                    mHasTrigger = true;

                    mOverDir = new Vector3(angleCos, 0, angleSin);
                    mOverDir.Normalize();
                   
                    if (actionTrigger != null)
                        actionTrigger(mOverDir);
                }

                mAngle += Time.deltaTime * mAngleSpeed;
                float x = angleCos * mRadius;
                float z = angleSin * mRadius;
                transform.position = mTarget.position + new Vector3(x, 0, z);
            }
        }
        else    // trigger over
        {
            // Moving against mOverDir carries the object from the target away from the side it
            // spiralled in on.
            transform.position -= mOverDir * Time.deltaTime * mMoveSpeed;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

            if (screenPos.x > Screen.width || screenPos.x < 0
                || screenPos.y > Screen.height || screenPos.y < 0)
            {
                if (actionOver != null)
                    actionOver();

                mbStart = false;
            }
        }
    }
}
