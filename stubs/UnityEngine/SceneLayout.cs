// Stand-in addition (Unity reads this from the scene files, which are not here): where a scene's content stands, from
// Assets/SceneLayout.json, applied when the scene loads.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneLayout
    {
        class Entry
        {
            public float[] position { get; set; }
            public float[] rotation { get; set; }
            public float[] box { get; set; }
            public int layer { get; set; }
        }

        static Dictionary<string, Entry> entries;

        /// <summary>Each "Scene/root/child/path" entry of the loaded scene: the object at that path (under the newest root of that
        /// name the host built for the scene, else a new blank placeholder root) gets its local position and rotation (Euler angles), and with "box" an
        /// enabled BoxCollider of that size on "layer", as a scene's ground carries it.</summary>
        internal static void Apply(string scene)
        {
            if (entries == null)
            {
                string file = Application.dataPath + "/SceneLayout.json";
                entries = System.IO.File.Exists(file)
                    ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, Entry>>(System.IO.File.ReadAllText(file))
                    : new Dictionary<string, Entry>();
            }
            Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
            foreach (KeyValuePair<string, Entry> e in entries)
            {
                if (!e.Key.StartsWith(scene + "/")) continue;
                string path = e.Key.Substring(scene.Length + 1);
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                GameObject root;
                if (!made.TryGetValue(rootName, out root))
                {
                    foreach (GameObject g in GameObject.live)
                        if (g.name == rootName && g.transform.parent == null && !g.isPlaceholder) root = g;
                    if (root == null)
                    {
                        root = new GameObject(rootName);
                        root.isPlaceholder = true;
                    }
                    made[rootName] = root;
                }
                Transform t = slash < 0 ? root.transform : Placeholder.Child(root.transform, path.Substring(slash + 1));
                if (e.Value.position != null) t.localPosition = new Vector3(e.Value.position[0], e.Value.position[1], e.Value.position[2]);
                if (e.Value.rotation != null) t.localEulerAngles = new Vector3(e.Value.rotation[0], e.Value.rotation[1], e.Value.rotation[2]);
                if (e.Value.box != null)
                {
                    t.gameObject.layer = e.Value.layer;
                    t.gameObject.AddComponent<BoxCollider>().size = new Vector3(e.Value.box[0], e.Value.box[1], e.Value.box[2]);
                }
            }
        }
    }
}
