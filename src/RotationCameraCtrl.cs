/*
 * Turns this object's local yaw by horizontal drags from a DragRecognizer, clamped to minY..maxY.
 * Drags are skipped whenever canRotationCamera returns true.
 */
using UnityEngine;
using System.Collections;

public class RotationCameraCtrl : MonoBehaviour
{
    public delegate bool CanRotationCameraHandle();
    public CanRotationCameraHandle canRotationCamera;

    Transform mTr;
    public static RotationCameraCtrl Instance;
    public float minY = -180;
    public float maxY = 180;
    
    float mDragViewSpeed = 0.1f;

    void Awake()
    {
        mTr = transform;
        Instance = this;
    }

    /// <summary>
    /// Waits frame by frame for FingerGestures.Instance before adding the recognizer, which
    /// delivers gestures through its event rather than SendMessage.
    /// </summary>
    IEnumerator Start()
    {
        while (FingerGestures.Instance == null)
            yield return null;

        DragRecognizer dragrec = gameObject.AddComponent<DragRecognizer>();
        dragrec.UseSendMessage = false;
        dragrec.OnGesture += OnDrag;
    }
    void Update()
    {
    }

    void OnDrag(DragGesture _gesture)
    {
        if (canRotationCamera != null && canRotationCamera())
            return;
        
        float newEulerAngles = mTr.localEulerAngles.y + _gesture.DeltaMove.x * mDragViewSpeed;

        // localEulerAngles.y is in 0..360, so values of 180 and above are shifted by -360 before
        // clamping; for example, 350 becomes -10.
        if (newEulerAngles >= 180)
            newEulerAngles -= 360;
        
        mTr.localRotation = Quaternion.Euler(mTr.localEulerAngles.x, Mathf.Clamp(newEulerAngles, minY, maxY), mTr.localEulerAngles.z);
    }
}
