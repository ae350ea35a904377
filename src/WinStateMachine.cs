using System;
using System.Collections.Generic;

/// <summary>
/// A small state machine: each state has an enter (with the change's parameter), an update and a
/// leave callback. Changing state always leaves the current state and enters the new one, even
/// when they are the same, so a state can be restarted.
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
    private bool mHasState;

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
    /// Starts in _state: it is entered without leaving any state.
    /// </summary>
    public void SetInitState(T _state)
    {
        mNowState = _state;
        mHasState = true;
        StateNode node;
        if (mDicState.TryGetValue(_state, out node) && node.enter != null)
        {
            node.enter(null);
        }
    }

    public virtual void ChangeState(T _state, object _param = null)
    {
        StateNode node;
        if (mHasState && mDicState.TryGetValue(mNowState, out node) && node.leave != null)
        {
            node.leave();
        }
        mNowState = _state;
        mHasState = true;
        if (mDicState.TryGetValue(_state, out node) && node.enter != null)
        {
            node.enter(_param);
        }
    }

    /// <summary>
    /// Runs the current state's update, once a state has been set.
    /// </summary>
    public void OnStateUpdate()
    {
        StateNode node;
        if (mHasState && mDicState.TryGetValue(mNowState, out node) && node.update != null)
        {
            node.update();
        }
    }
}
