using System;
using System.Collections.Generic;

/// <summary>
/// A small state machine keyed by an enum: each state registers enter (with the parameter the
/// change passed), update and leave handlers. Nothing runs before the first SetInitState or
/// ChangeState; after that OnStateUpdate runs the current state's update every time it is called.
/// Changing to a state, even the current one, leaves the old state and enters the new one.
/// </summary>
public class WinStateMachine<T>
{
    private class StateNode
    {
        public Action<object> enter;
        public Action update;
        public Action leave;
    }

    private Dictionary<T, StateNode> mDicState = new Dictionary<T, StateNode>();
    private bool mHasState = false;

    protected T mNowState;

    public void RegisterState(T _state, Action<object> _enter, Action _update, Action _leave)
    {
        StateNode node = new StateNode();
        node.enter = _enter;
        node.update = _update;
        node.leave = _leave;
        mDicState[_state] = node;
    }

    /// <summary>
    /// Starts in a state without leaving the one before.
    /// </summary>
    public virtual void SetInitState(T _state, object _param = null)
    {
        mNowState = _state;
        mHasState = true;
        StateNode node = FindState(_state);
        if (node != null && node.enter != null)
        {
            node.enter(_param);
        }
    }

    public virtual void ChangeState(T _state, object _param = null)
    {
        if (mHasState)
        {
            StateNode old = FindState(mNowState);
            if (old != null && old.leave != null)
            {
                old.leave();
            }
        }
        SetInitState(_state, _param);
    }

    public void OnStateUpdate()
    {
        if (!mHasState)
        {
            return;
        }
        StateNode node = FindState(mNowState);
        if (node != null && node.update != null)
        {
            node.update();
        }
    }

    private StateNode FindState(T _state)
    {
        StateNode node = null;
        mDicState.TryGetValue(_state, out node);
        return node;
    }
}
