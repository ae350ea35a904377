// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledRaw = true;

        /// <summary>
        /// Only MonoBehaviours get OnEnable/OnDisable calls here; for any other Behaviour, this
        /// only stores the flag, while Unity stops that component's engine work.
        /// </summary>
        public bool enabled
        {
            get { return enabledRaw; }
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                var mb = this as MonoBehaviour;
                if (mb != null && !mb.destroyed) Lifecycle.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return enabledRaw && gameObject != null && !destroyed && gameObject.activeInHierarchy; } }
    }
}
