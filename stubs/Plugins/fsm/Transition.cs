// Stand-in for the fsm plug-in's transitions: Transition (from a source state to a target state) and EventTransition (taken on an event id).
namespace fsm
{
    public abstract class Transition
    {
        public State source { get; internal set; }
        public State target { get; internal set; }
        public int eventId { get; internal set; }

        /// <summary>True when this transition is taken for the event.</summary>
        public abstract bool Accept(Event _event);
    }

    public class EventTransition : Transition
    {
        public override bool Accept(Event _event)
        {
            return _event != null && _event.id == eventId;
        }
    }
}
