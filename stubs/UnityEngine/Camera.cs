// Stands in for UnityEngine.Camera: keeps its settings and maps between world, viewport and screen points (nothing is rendered).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The enabled camera tagged "MainCamera" among live objects; else the scene's main camera stands in as a placeholder.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.live.ToArray())
                {
                    if (go == null || !go.activeInHierarchy || go.tag != "MainCamera") continue;
                    var c = go.FindComponent(typeof(Camera)) as Camera;
                    if (c != null && c.enabled) return c;
                }
                // Unity returns null when no enabled camera is tagged MainCamera; this stub
                // instead reuses or creates a root placeholder object named Main Camera, tags it
                // and adds a Camera if it has none.
                GameObject sc = null;
                foreach (GameObject go in GameObject.live.ToArray())
                    if (go != null && go.isPlaceholder && go.name == "Main Camera" && go.transform.parent == null && go.activeInHierarchy) { sc = go; break; }
                if (sc == null) { sc = new GameObject("Main Camera"); sc.isPlaceholder = true; }
                sc.tag = "MainCamera";
                return sc.FindComponent(typeof(Camera)) as Camera ?? sc.AddComponent<Camera>();
            }
        }

        public float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
        public float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        public float aspect { get { float h = pixelHeight; return h > 0f ? pixelWidth / h : 1f; } }

        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; orthographic = other.orthographic; orthographicSize = other.orthographicSize;
            cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            renderingPath = other.renderingPath; targetTexture = other.targetTexture; rect = other.rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // half extents of the view at distance 1 (perspective) or in world units (orthographic)
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(p.z), hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(p.x / hw * 0.5f + 0.5f, p.y / hh * 0.5f + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var p = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
