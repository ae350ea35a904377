// Stands in for Unity's physics (colliders, rigidbodies, raycasts): components keep their settings; there is no collision world, rays hit only the enabled BoxColliders of active objects (as boxes at the object's position, unrotated).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, float distance) { RaycastHit hit; return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = new RaycastHit();
            foreach (RaycastHit h in hits)
                if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }

        /// <summary>Every enabled BoxCollider of an active object in the mask's layers that the ray meets within the distance
        /// (the box scaled with its object, as Unity does; a ray starting inside a box meets it at its origin).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new System.Collections.Generic.List<RaycastHit>();
            foreach (GameObject go in GameObject.live)
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    var box = c as BoxCollider;
                    float t; Vector3 normal;
                    if (box != null && box.enabled && HitBox(ray, go.transform.position + Vector3.Scale(box.center, go.transform.lossyScale), Vector3.Scale(box.size, go.transform.lossyScale) * 0.5f, out t, out normal) && t <= distance)
                        hits.Add(new RaycastHit { point = ray.GetPoint(t), normal = normal, collider = box, distance = t });
                }
            }
            return hits.ToArray();
        }

        // slabs: the ray's entry and exit along each axis of the axis-aligned box
        static bool HitBox(Ray ray, Vector3 center, Vector3 half, out float t, out Vector3 normal)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], min = center[i] - half[i], max = center[i] + half[i];
                if (d == 0f)
                {
                    if (o < min || o > max) { t = 0f; return false; }
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > enter) { enter = t1; normal = Vector3.zero; normal[i] = d > 0f ? -1f : 1f; }
                if (t2 < exit) exit = t2;
            }
            t = Mathf.Max(enter, 0f);
            return enter <= exit && exit >= 0f;
        }
    }
}
