// Stand-in for the fsm plug-in's FSMBase: a MonoBehaviour that owns a StateMachine, built in Awake by InitStateMachine.
namespace fsm
{
    public class FSMBase : UnityEngine.MonoBehaviour
    {
        protected StateMachine stateMachine;

        protected virtual void Awake()
        {
            stateMachine = new StateMachine(GetType().Name, this);
            InitStateMachine();
        }

        /// <summary>Adds the states and transitions to stateMachine; the first state added is the one Start enters.</summary>
        protected virtual void InitStateMachine()
        {
        }
    }
}
