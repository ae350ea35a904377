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
