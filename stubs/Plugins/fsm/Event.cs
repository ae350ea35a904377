// Stand-in for the fsm plug-in's Event: an event sent to a state machine, identified by its id.
namespace fsm
{
    public class Event
    {
        public int id { get; private set; }

        public Event(int _id)
        {
            id = _id;
        }

        public override string ToString()
        {
            return "Event(" + id + ")";
        }
    }
}
