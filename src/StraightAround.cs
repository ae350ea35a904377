using UnityEngine;

/// <summary>
/// Runs the effect it sits on round the edge of a target widget (a button's glow that circles
/// its border): at a constant speed along the straight sides of the target's rectangle, clockwise
/// from the top-left corner. The effect goes and comes with the target: while the target is gone
/// or hidden, the effect's children are hidden too. A target with no widget is simply followed.
/// </summary>
public class StraightAround : MonoBehaviour
{
    /// <summary>
    /// Time in seconds for one lap round the target.
    /// </summary>
    public float lapTime = 2f;

    private Transform mTarget;
    private UIWidget mTargetWidget;
    private float mLapRate;
    private bool mChildShow = true;

    public void SetTarget(Transform _target)
    {
        mTarget = _target;
        mTargetWidget = _target != null ? _target.GetComponent<UIWidget>() : null;
        mLapRate = 0f;
        UpdatePosition();
    }

    void LateUpdate()
    {
        if (lapTime > 0f)
        {
            mLapRate += Time.deltaTime / lapTime;
            mLapRate -= Mathf.Floor(mLapRate);
        }
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        bool targetShown = mTarget != null && mTarget.gameObject.activeInHierarchy;
        SetChildShow(targetShown);
        if (!targetShown)
        {
            return;
        }

        if (mTargetWidget == null)
        {
            transform.position = mTarget.position;
            return;
        }

        // Corners in world space: bottom-left, top-left, top-right, bottom-right.
        Vector3[] corners = mTargetWidget.worldCorners;
        Vector3[] path = new Vector3[] { corners[1], corners[2], corners[3], corners[0] };
        float[] lengths = new float[4];
        float perimeter = 0f;
        for (int i = 0; i < 4; ++i)
        {
            lengths[i] = Vector3.Distance(path[i], path[(i + 1) % 4]);
            perimeter += lengths[i];
        }
        if (perimeter <= 0f)
        {
            transform.position = path[0];
            return;
        }

        float walk = mLapRate * perimeter;
        for (int i = 0; i < 4; ++i)
        {
            if (walk <= lengths[i] || i == 3)
            {
                float t = lengths[i] > 0f ? Mathf.Clamp01(walk / lengths[i]) : 0f;
                transform.position = Vector3.Lerp(path[i], path[(i + 1) % 4], t);
                return;
            }
            walk -= lengths[i];
        }
    }

    private void SetChildShow(bool _show)
    {
        if (mChildShow == _show)
        {
            return;
        }
        mChildShow = _show;
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(_show);
        }
    }
}
