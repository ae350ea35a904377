using UnityEngine;

/// <summary>
/// A material of a combat model with its rim light values as they were, so a highlight (pressed
/// or clicked fighter) can be set and taken back.
/// </summary>
public class CombatMaterialInfo
{
    public Material mat;

    private Color mRimColor;
    private float mRimMin;
    private float mRimMax;
    private float mFlash;

    public CombatMaterialInfo(Material _mat)
    {
        mat = _mat;
        mRimColor = _mat.GetColor("_RimColor");
        mRimMin = _mat.GetFloat("_RimMin");
        mRimMax = _mat.GetFloat("_RimMax");
        mFlash = _mat.GetFloat("_Flash");
    }

    public void SetEffect(Color _rimColor, float _rimMin, float _rimMax, float _flash)
    {
        if (mat == null)
            return;
        mat.SetColor("_RimColor", _rimColor);
        mat.SetFloat("_RimMin", _rimMin);
        mat.SetFloat("_RimMax", _rimMax);
        mat.SetFloat("_Flash", _flash);
    }

    public void ReCover()
    {
        SetEffect(mRimColor, mRimMin, mRimMax, mFlash);
    }
}
