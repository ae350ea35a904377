/*
 * One attribute row: a name and a value label under a transform that can be shown or hidden, plus
 * a position tween that plays forward over a given duration or rewinds to its start.
 */
using Utage;
using UnityEngine;

public class TreasureEffectAttrUI : MonoBehaviour
{
    public Transform mTr;
    public UILabel mLabName;
    public UILabel mLabValue;
    public TweenPosition mTween;

    private void Awake()
    {
    }
    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    public void SetAttribute(string name,string _value)
    {
        mLabName.text = name;
        mLabValue.text = _value;
    }

    public void ShowTweens(float _duration)
    {
        mTween.duration = _duration;
        mTween.PlayForward();
    }
    public void ResetTweens()
    {
        mTween.ResetToBeginning();
    }
}
