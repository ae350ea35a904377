// Stands in for the iTween animation plug-in: MoveTo, ScaleTo and ShakePosition run as plain per-frame tweens on the target (eased as "easetype" names), Stop removes them.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum TweenKind { Move, Scale, Shake }

    private TweenKind mKind;
    private bool mIsLocal;
    private float mTime;
    private float mDelay;
    private string mEaseType;
    private Vector3 mTo;
    private Vector3 mFrom;
    private float mElapsed;
    private bool mStarted;

    /// <summary>
    /// Keys read: "position" (Vector3 or Transform), "islocal", "time" (default 1), "delay",
    /// "easetype".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = TweenKind.Move;
        tween.ReadCommon(args);
        tween.mIsLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        object pos = args["position"];
        if (pos is Transform)
        {
            Transform tr = (Transform)pos;
            tween.mTo = tween.mIsLocal ? tr.localPosition : tr.position;
        }
        else if (pos is Vector3)
        {
            tween.mTo = (Vector3)pos;
        }
        else
        {
            // iTween also takes separate x, y and z keys or a path. They are not read here, so a
            // call without a position keeps the current position and the object does not move.
            tween.mTo = tween.mIsLocal ? target.transform.localPosition : target.transform.position;
        }
    }

    /// <summary>
    /// Keys read: "scale" (Vector3 or Transform), "time" (default 1), "delay", "easetype".
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = TweenKind.Scale;
        tween.ReadCommon(args);
        object scale = args["scale"];
        if (scale is Transform)
        {
            tween.mTo = ((Transform)scale).localScale;
        }
        else if (scale is Vector3)
        {
            tween.mTo = (Vector3)scale;
        }
        else
        {
            tween.mTo = target.transform.localScale;
        }
    }

    /// <summary>
    /// Jolts the object's position by up to amount on each axis, less each frame, for time seconds,
    /// then puts it back where it was.
    /// </summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        if (target == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = TweenKind.Shake;
        tween.mTime = time;
        tween.mTo = amount;
        tween.mEaseType = "linear";
    }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        iTween[] tweens = target.GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].Finish();
        }
    }

    private void ReadCommon(Hashtable args)
    {
        // Other iTween keys, such as speed, looptype and the oncomplete, onstart and onupdate
        // callbacks, are ignored. Each tween runs once over its time and calls nothing when it
        // ends.
        mTime = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        mDelay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        mEaseType = args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo";
    }

    private void Update()
    {
        if (!mStarted)
        {
            if (mDelay > 0f)
            {
                mDelay -= Time.deltaTime;
                if (mDelay > 0f) return;
            }
            Begin();
        }

        mElapsed += Time.deltaTime;
        float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        Apply(t);
        if (t >= 1f)
        {
            Finish();
        }
    }

    /// <summary>
    /// As in iTween, a tween that starts ends any other running tween of the same kind on the
    /// object, so the newest one wins.
    /// </summary>
    private void Begin()
    {
        mStarted = true;
        iTween[] tweens = GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i] != this && tweens[i].mStarted && tweens[i].mKind == mKind)
            {
                tweens[i].Finish();
            }
        }
        switch (mKind)
        {
            case TweenKind.Move:
                mFrom = mIsLocal ? transform.localPosition : transform.position;
                break;
            case TweenKind.Scale:
                mFrom = transform.localScale;
                break;
            case TweenKind.Shake:
                mFrom = transform.localPosition;
                break;
        }
    }

    private void Apply(float t)
    {
        switch (mKind)
        {
            case TweenKind.Move:
            {
                Vector3 pos = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEaseType, t));
                if (mIsLocal) transform.localPosition = pos; else transform.position = pos;
                break;
            }
            case TweenKind.Scale:
                transform.localScale = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEaseType, t));
                break;
            case TweenKind.Shake:
            {
                float left = 1f - t;
                Vector3 jolt = new Vector3(Random.Range(-mTo.x, mTo.x), Random.Range(-mTo.y, mTo.y), Random.Range(-mTo.z, mTo.z)) * left;
                transform.localPosition = t >= 1f ? mFrom : mFrom + jolt;
                break;
            }
        }
    }

    private void Finish()
    {
        if (mKind == TweenKind.Shake && mStarted)
        {
            transform.localPosition = mFrom;
        }
        mStarted = false;
        enabled = false;
        Destroy(this);
    }

    private static float Ease(string easetype, float t)
    {
        switch (easetype)
        {
            case "linear":
                return t;
            case "easeInExpo":
                return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case "easeInOutExpo":
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                if (t < 0.5f) return 0.5f * Mathf.Pow(2f, 10f * (2f * t - 1f));
                return 0.5f * (2f - Mathf.Pow(2f, -10f * (2f * t - 1f)));
            case "easeInQuad":
                return t * t;
            case "easeOutQuad":
                return t * (2f - t);
            case "easeInOutQuad":
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            // Any name not listed above, such as easeOutBounce or spring, which iTween draws as
            // their own curves, is eased here as easeOutExpo.
            default:
                // easeOutExpo, iTween's default ease.
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
