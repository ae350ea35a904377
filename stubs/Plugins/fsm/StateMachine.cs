// Stand-in for the fsm plug-in's StateMachine: the root of a state tree; Start, Update and Send drive it.
using System.Collections.Generic;

namespace fsm
{
    /// <summary>
    /// The root state of a hierarchical state machine. Its direct sub-states are the top-level states; the first one added
    /// is entered by Start.
    /// Events are queued and handled one at a time, in the order sent: an event sent from inside a callback (onEnter,
    /// onExit, onAction) is handled after the current one is finished; an event sent from outside is handled at once
    /// (before Start, it waits for Start). When the owner given to the constructor is destroyed (for example by a
    /// callback that destroys its own GameObject), the machine stops and drops what is still queued.
    /// </summary>
    public class StateMachine : State
    {
        private readonly Queue<Event> mPending = new Queue<Event>();
        private readonly UnityEngine.Object mOwner;
        private readonly bool mHasOwner;
        private bool mStarted;
        private bool mStopped;
        private bool mBusy;

        public StateMachine(string _name) : base(_name, null)
        {
        }

        public StateMachine(string _name, UnityEngine.Object _owner) : base(_name, null)
        {
            mOwner = _owner;
            mHasOwner = true;
        }

        public bool isStarted
        {
            get { return mStarted && !mStopped; }
        }

        /// <summary>The innermost active state, or null before Start.</summary>
        public State currentState
        {
            get
            {
                if (!isActive)
                {
                    return null;
                }
                State s = this;
                while (s.activeChild != null)
                {
                    s = s.activeChild;
                }
                return s == this ? null : s;
            }
        }

        /// <summary>Enters the first state (and its first sub-states), then handles the events sent so far.</summary>
        public void Start()
        {
            if (mStarted || mStopped)
            {
                return;
            }
            mStarted = true;
            mBusy = true;
            try
            {
                isActive = true;
                RaiseEnter(null, this, null);
                if (Alive())
                {
                    EnterInitial(this, null, null);
                }
            }
            finally
            {
                mBusy = false;
            }
            Drain();
        }

        /// <summary>Stops the machine: no more callbacks, queued events are dropped.</summary>
        public void Stop()
        {
            mStopped = true;
            mPending.Clear();
        }

        public void Send(int _eventId)
        {
            Send(new Event(_eventId));
        }

        public void Send(Event _event)
        {
            if (_event == null || mStopped)
            {
                return;
            }
            mPending.Enqueue(_event);
            if (!mBusy && mStarted)
            {
                Drain();
            }
        }

        /// <summary>Handles queued events, then runs onAction of the active states, outermost first.</summary>
        public void Update()
        {
            if (!mStarted || mStopped || mBusy)
            {
                return;
            }
            Drain();

            List<State> chain = new List<State>();
            for (State s = activeChild; s != null; s = s.activeChild)
            {
                chain.Add(s);
            }
            for (int i = 0; i < chain.Count; i++)
            {
                if (!Alive() || !chain[i].isActive)
                {
                    return;
                }
                mBusy = true;
                try
                {
                    chain[i].RaiseAction();
                }
                finally
                {
                    mBusy = false;
                }
                Drain();
            }
        }

        private bool Alive()
        {
            if (mStopped)
            {
                return false;
            }
            if (mHasOwner && mOwner == null)
            {
                Stop();
                return false;
            }
            return true;
        }

        private void Drain()
        {
            while (mPending.Count > 0 && Alive())
            {
                Event e = mPending.Dequeue();
                mBusy = true;
                try
                {
                    Handle(e);
                }
                finally
                {
                    mBusy = false;
                }
            }
        }

        // The first transition that accepts the event, looked up from the innermost active state outwards, fires.
        // Events no active state has a transition for are dropped.
        private void Handle(Event _event)
        {
            State leaf = currentState;
            for (State s = leaf; s != null; s = s.parent)
            {
                List<Transition> list = s.transitions;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Accept(_event))
                    {
                        Fire(leaf, list[i], _event);
                        return;
                    }
                }
            }
        }

        // Leaves the active states up to (not including) the nearest common ancestor of the source and the target,
        // then enters the states down to the target and the target's first sub-states. A transition to its own source
        // leaves and re-enters the source.
        private void Fire(State _leaf, Transition _transition, Event _event)
        {
            State target = _transition.target;
            if (target == null || target.machine != this)
            {
                return;
            }

            List<State> targetAncestors = new List<State>();
            for (State a = target.parent; a != null; a = a.parent)
            {
                targetAncestors.Add(a);
            }
            State common = _leaf;
            while (common != null && !targetAncestors.Contains(common))
            {
                common = common.parent;
            }
            if (common == null)
            {
                return;
            }

            for (State s = _leaf; s != common; s = s.parent)
            {
                s.isActive = false;
                s.parent.activeChild = null;
                s.RaiseExit(s, target, _event);
                if (!Alive())
                {
                    return;
                }
            }

            List<State> path = new List<State>();
            for (State s = target; s != common; s = s.parent)
            {
                path.Insert(0, s);
            }
            for (int i = 0; i < path.Count; i++)
            {
                Activate(path[i]);
                path[i].RaiseEnter(_leaf, path[i], _event);
                if (!Alive())
                {
                    return;
                }
            }
            EnterInitial(target, _leaf, _event);
        }

        private void EnterInitial(State _state, State _from, Event _event)
        {
            for (State s = _state.initialState; s != null; s = s.initialState)
            {
                Activate(s);
                s.RaiseEnter(_from, s, _event);
                if (!Alive() || !s.isActive)
                {
                    return;
                }
            }
        }

        private static void Activate(State _state)
        {
            _state.isActive = true;
            _state.parent.activeChild = _state;
        }
    }
}
