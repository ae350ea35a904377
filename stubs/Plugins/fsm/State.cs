// Stand-in for the fsm plug-in's State: a state of a hierarchical state machine, with sub-states, transitions and enter/exit/action callbacks.
using System.Collections.Generic;

namespace fsm
{
    public delegate void EnterStateHandler(State _from, State _to, Event _event);
    public delegate void ExitStateHandler(State _from, State _to, Event _event);
    public delegate void ActionStateHandler(State _curState);

    /// <summary>
    /// A state. A state with sub-states is composite: entering it enters its first sub-state, a transition declared on it
    /// fires while any of its sub-states is active, and its onAction runs before theirs.
    /// </summary>
    public class State
    {
        private readonly List<State> mChildren = new List<State>();
        private readonly List<Transition> mTransitions = new List<Transition>();

        public event EnterStateHandler onEnter;
        public event ExitStateHandler onExit;
        public event ActionStateHandler onAction;

        public string name { get; private set; }
        public State parent { get; private set; }

        /// <summary>True between entering and leaving this state.</summary>
        public bool isActive { get; internal set; }

        /// <summary>The sub-state that is active now, or null.</summary>
        public State activeChild { get; internal set; }

        /// <summary>The sub-state entered when this state is entered (the first one added), or null.</summary>
        public State initialState
        {
            get { return mChildren.Count > 0 ? mChildren[0] : null; }
        }

        public IList<State> children
        {
            get { return mChildren.AsReadOnly(); }
        }

        internal List<Transition> transitions
        {
            get { return mTransitions; }
        }

        /// <summary>The state machine at the root of this state's tree.</summary>
        public StateMachine machine
        {
            get
            {
                State s = this;
                while (s.parent != null)
                {
                    s = s.parent;
                }
                return s as StateMachine;
            }
        }

        /// <summary>Creates a state; with a parent (a state machine or a state) it becomes one of the parent's sub-states.</summary>
        public State(string _name, State _parent)
        {
            name = _name;
            parent = _parent;
            if (_parent != null)
            {
                _parent.mChildren.Add(this);
            }
        }

        /// <summary>Adds a transition from this state to _target, taken on the event _eventId.</summary>
        public T Add<T>(State _target, int _eventId) where T : Transition, new()
        {
            T transition = new T();
            transition.source = this;
            transition.target = _target;
            transition.eventId = _eventId;
            mTransitions.Add(transition);
            return transition;
        }

        internal void RaiseEnter(State _from, State _to, Event _event)
        {
            if (onEnter != null)
            {
                onEnter(_from, _to, _event);
            }
        }

        internal void RaiseExit(State _from, State _to, Event _event)
        {
            if (onExit != null)
            {
                onExit(_from, _to, _event);
            }
        }

        internal void RaiseAction()
        {
            if (onAction != null)
            {
                onAction(this);
            }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
