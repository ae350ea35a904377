/// <summary>
/// Tween the polygon's side ratios.
/// </summary>

public class TweenPolygon : UITweener
{
    /// <summary>
    /// Each accessor fetches and caches this object's UIPolygon on first use; without one they do
    /// nothing or return 0.
    /// </summary>
    UIPolygon polygon;

    public  System.Collections.Generic.List<float> from = new System.Collections.Generic.List<float>();
    public System.Collections.Generic.List<float> to = new System.Collections.Generic.List<float>();


    public void SetSideRatio(int side, float rotio)
    {


        if (polygon == null)
        {
            polygon = GetComponent<UIPolygon>();
        }

        if (polygon != null)
        {
            polygon.SetSidesRatio(side, rotio);
        }

    }

    public float GetSideRatio(int side)
    {
        if (polygon == null)
        {
            polygon = GetComponent<UIPolygon>();
        }

        if (polygon != null)
        {
            return polygon.GetSideRatio(side);
        }
        return 0;
    }

    public int GetSide()
    {
        if (polygon == null)
        {
            polygon = GetComponent<UIPolygon>();
        }

        if (polygon != null)
        {
            return polygon.sides;
        }
        return 0;
    }

    /// <summary>
    /// Tween the value.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Lists of different lengths skip the whole update, leaving the polygon unchanged.
        if (from.Count == to.Count)
            for (int i = 0, imax = from.Count; i < imax; ++i)
            {
                // Example: from 0.5, to 1.0 and factor 0.4 give 0.7 for that side.
                float newValue = UnityEngine.Mathf.Lerp(from[i], to[i], factor);
                SetSideRatio(i, newValue);
            }
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPolygon Begin(UnityEngine.GameObject go, float duration, params System.Collections.Generic.KeyValuePair<int,float>[] kvp)
    {
        TweenPolygon comp = UITweener.Begin<TweenPolygon>(go, duration);

        // from captures the current ratio of every side, so the tween starts from the polygon's
        // present shape.
        comp.from = new System.Collections.Generic.List<float>();
        for (int i = 0; i < comp.GetSide(); i++)
        {
            comp.from.Add(comp.GetSideRatio(i));
        }

        // to starts as a copy of from, so sides not named in kvp keep their ratio.
        comp.to = new System.Collections.Generic.List<float>();
        for (int i = 0; i < comp.GetSide(); i++)
        {
            comp.to.Add(comp.from[i]);
        }

        for (int i = 0; i < kvp.Length; i++)
        {
            // Example: with 5 sides, the pair (2, 0.8) sets to[2] and the pair (7, 0.3) is
            // ignored.
            if (kvp[i].Key < comp.to.Count)
            {
                comp.to[kvp[i].Key] = kvp[i].Value;
            }
        }

        // A zero or negative duration applies the final shape at once and disables the tween.
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

}
