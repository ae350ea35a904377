using System;
using System.Collections.Generic;

/// <summary>
/// Choosing the targets of a command by tapping fighters: the candidates show the select mark,
/// and once the wanted number has been tapped the marks go and the callback gets their ids.
/// </summary>
public class CombatTargetSelectCtrl
{
    private List<WinCtrl> mListCandidate = new List<WinCtrl>();
    private List<long> mListSelected = new List<long>();
    private int mSelectCount;
    private Action<List<long>> mCallBack;

    public bool isSelectTarget
    {
        get { return mCallBack != null; }
    }

    /// <summary>
    /// Starts choosing _count of _list (a choice already running is dropped).
    /// </summary>
    public void StartSelect(List<WinCtrl> _list, int _count, Action<List<long>> _callback)
    {
        CancelSelect();
        mListCandidate.AddRange(_list);
        mSelectCount = Math.Max(1, _count);
        mCallBack = _callback;
        foreach (WinCtrl wc in mListCandidate)
        {
            wc.showSlectFlag = true;
        }
        CombatStage.Instance.combatOpType = CombatOpType.choosetarget;
    }

    /// <summary>
    /// A tap on a fighter: a candidate not yet chosen is chosen; the last one needed ends the
    /// choice.
    /// </summary>
    public void SelectTarget(WinCtrl _wc)
    {
        if (!isSelectTarget || _wc == null || !mListCandidate.Contains(_wc) || mListSelected.Contains(_wc.winPlayer.id))
        {
            return;
        }
        mListSelected.Add(_wc.winPlayer.id);
        _wc.showSlectFlag = false;
        if (mListSelected.Count >= mSelectCount)
        {
            Action<List<long>> callback = mCallBack;
            List<long> selected = new List<long>(mListSelected);
            CancelSelect();
            callback(selected);
        }
    }

    /// <summary>
    /// Ends the choice without a result and takes the marks off.
    /// </summary>
    public void CancelSelect()
    {
        foreach (WinCtrl wc in mListCandidate)
        {
            if (wc != null)
            {
                wc.showSlectFlag = false;
            }
        }
        mListCandidate.Clear();
        mListSelected.Clear();
        mCallBack = null;
    }
}
