// Stands in for Unity's navigation mesh: the world is one open walkable plane, so samples land where asked and paths are straight lines.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] mCorners = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])mCorners.Clone(); } }
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.mCorners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Walks its object in a straight line to the destination at speed, one step a frame.</summary>
    public sealed class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get; private set; }
        bool moving;

        public bool SetDestination(Vector3 target) { destination = target; moving = true; return true; }
        public void Stop(bool stopUpdates) { moving = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { transform.position = position; moving = false; velocity = Vector3.zero; return true; }

        void Update()
        {
            if (!moving) return;
            Vector3 to = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step) { transform.position = destination; moving = false; velocity = Vector3.zero; return; }
            velocity = to.normalized * speed;
            transform.position += to.normalized * step;
        }
    }
}
