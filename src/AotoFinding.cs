using UnityEngine;

/// <summary>
/// The status line shown while the master walks by itself (auto path finding, auto fighting,
/// hang-up): its text and, for a countdown, a blinking mark.
/// </summary>
public class AotoFinding : MonoBehaviour
{
    public UILabel mLabText;
    /// <summary>
    /// Shown while the text is a countdown.
    /// </summary>
    public Transform mTrCountDown;

    public void SetText(string _text, bool _countDown)
    {
        mLabText.text = _text;
        Utils.SetActive(mTrCountDown, _countDown);
    }
}
