using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A filled regular polygon widget (a radar chart): sides corners round the widget's centre, the
/// first straight up, then clockwise. Each corner sits at its ratio (0 to 1) of the widget's
/// half size, so the shape shows one value per side; TweenPolygon animates the ratios.
/// </summary>
public class UIPolygon : UIWidget
{
    [SerializeField]
    private int mSides = 5;
    [SerializeField]
    private List<float> mSidesRatio = new List<float>();

    public int sides
    {
        get { return mSides; }
        set
        {
            int count = Mathf.Max(3, value);
            if (mSides != count)
            {
                mSides = count;
                FitRatioList();
                MarkAsChanged();
            }
        }
    }

    public float GetSideRatio(int _side)
    {
        FitRatioList();
        if (_side < 0 || _side >= mSidesRatio.Count)
        {
            return 0f;
        }
        return mSidesRatio[_side];
    }

    public void SetSidesRatio(int _side, float _ratio)
    {
        FitRatioList();
        if (_side < 0 || _side >= mSidesRatio.Count)
        {
            return;
        }
        float ratio = Mathf.Clamp01(_ratio);
        if (mSidesRatio[_side] != ratio)
        {
            mSidesRatio[_side] = ratio;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// One quad per side: the centre, two neighbouring corners and the second corner again, so
    /// each quad draws as the triangle of that side.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        FitRatioList();
        Vector4 v = drawingDimensions;
        Vector3 center = new Vector3((v.x + v.z) * 0.5f, (v.y + v.w) * 0.5f, 0f);
        float radiusX = (v.z - v.x) * 0.5f;
        float radiusY = (v.w - v.y) * 0.5f;
        Color32 c = color;

        for (int i = 0; i < mSides; ++i)
        {
            int next = (i + 1) % mSides;
            Vector3 a = GetCorner(center, radiusX, radiusY, i);
            Vector3 b = GetCorner(center, radiusX, radiusY, next);

            verts.Add(center);
            verts.Add(a);
            verts.Add(b);
            verts.Add(b);

            uvs.Add(new Vector2(0.5f, 0.5f));
            uvs.Add(new Vector2(0.5f + (a.x - center.x) / Mathf.Max(1f, radiusX * 2f), 0.5f + (a.y - center.y) / Mathf.Max(1f, radiusY * 2f)));
            uvs.Add(new Vector2(0.5f + (b.x - center.x) / Mathf.Max(1f, radiusX * 2f), 0.5f + (b.y - center.y) / Mathf.Max(1f, radiusY * 2f)));
            uvs.Add(new Vector2(0.5f + (b.x - center.x) / Mathf.Max(1f, radiusX * 2f), 0.5f + (b.y - center.y) / Mathf.Max(1f, radiusY * 2f)));

            cols.Add(c);
            cols.Add(c);
            cols.Add(c);
            cols.Add(c);
        }
    }

    private Vector3 GetCorner(Vector3 _center, float _radiusX, float _radiusY, int _side)
    {
        float angle = Mathf.PI * 0.5f - _side * 2f * Mathf.PI / mSides;
        float ratio = mSidesRatio[_side];
        return new Vector3(_center.x + Mathf.Cos(angle) * _radiusX * ratio, _center.y + Mathf.Sin(angle) * _radiusY * ratio, 0f);
    }

    /// <summary>
    /// Keeps one ratio per side: new sides start full, extra ratios are dropped.
    /// </summary>
    private void FitRatioList()
    {
        if (mSides < 3)
        {
            mSides = 3;
        }
        while (mSidesRatio.Count < mSides)
        {
            mSidesRatio.Add(1f);
        }
        if (mSidesRatio.Count > mSides)
        {
            mSidesRatio.RemoveRange(mSides, mSidesRatio.Count - mSides);
        }
    }
}
