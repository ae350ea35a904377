using UnityEngine;

/// <summary>
/// One line of NoticeWindow (plain or pop notice). Its tween plays on show and, at its end, calls
/// NoticeWindow.OnFinishShowNotice / OnFinishShowPopnotice.
/// </summary>
public class NoticeNodeUI : MonoBehaviour
{
    public UILabel mLabInfo;
}
