// Stands in for Unity's rendering types (Renderer, Material, Shader, Texture, Mesh, Font, Light, LayerMask): they keep what the code sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mMaterials = { new Material((Shader)null) { name = "Default-Material" } };
        bool mOwnMaterials;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// The bounds always have zero size, centred on the transform's position; Unity's bounds
        /// enclose the rendered mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; mOwnMaterials = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mMaterials.Clone(); }
            set { mMaterials = value != null ? (Material[])value.Clone() : new Material[0]; mOwnMaterials = false; }
        }

        /// <summary>This renderer's own copy of its first material (made on first use, as in Unity).</summary>
        public Material material
        {
            get { OwnMaterials(); return sharedMaterial; }
            set { sharedMaterial = value; mOwnMaterials = true; }
        }

        public Material[] materials
        {
            get { OwnMaterials(); return sharedMaterials; }
            set { sharedMaterials = value; mOwnMaterials = true; }
        }

        void OwnMaterials()
        {
            if (mOwnMaterials) return;
            mOwnMaterials = true;
            for (int i = 0; i < mMaterials.Length; i++)
                if (mMaterials[i] != null) mMaterials[i] = new Material(mMaterials[i]) { name = mMaterials[i].name + " (Instance)" };
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Material : Object
    {
        Shader mShader;
        int mRenderQueue = -1;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { mShader = shader; name = shader != null ? shader.name : ""; }

        /// <summary>A copy of source's shader and properties.</summary>
        public Material(Material source)
        {
            if (source == null) return;
            mShader = source.mShader;
            mRenderQueue = source.mRenderQueue;
            foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value;
            name = source.name;
        }

        internal Material() { }

        public Shader shader { get { return mShader; } set { mShader = value; } }

        /// <summary>The queue set on this material, else its shader's.</summary>
        public int renderQueue
        {
            get { return mRenderQueue >= 0 ? mRenderQueue : mShader != null ? mShader.renderQueue : 2000; }
            set { mRenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string n, T def) { object v; return n != null && props.TryGetValue(n, out v) && v is T ? (T)v : def; }

        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
        public void SetVector(string propertyName, Vector4 vector) { props[propertyName] = vector; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>Render queue: 3000 for transparent/particle shaders, else 2000 (geometry).</summary>
        public int renderQueue { get; private set; } = 2000;

        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // An unknown name gives a new shader here, where Unity's Shader.Find returns null. The
            // render queue is guessed from the name, not read from the shader's code.
            if (!shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                if (name.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Particles", StringComparison.OrdinalIgnoreCase) >= 0)
                    s.renderQueue = 3000;
                shaders[name] = s;
            }
            return s;
        }
    }

    public class Texture : Object
    {
        internal int mWidth = 8, mHeight = 8;
        public virtual int width { get { return mWidth; } set { mWidth = value; } }
        public virtual int height { get { return mHeight; } set { mHeight = value; } }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { mWidth = width; mHeight = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public void Apply() { }
        /// <summary>
        /// Reads nothing; Unity's ReadPixels copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        static readonly byte[] pngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>Nothing is rendered, so the encoded image holds no pixels: only the PNG signature.</summary>
        public byte[] EncodeToPNG() { return (byte[])pngSignature.Clone(); }
        /// <summary>
        /// Always the same four bytes with no pixel data; Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToJPG() { return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }; }

        /// <summary>A blank texture for downloaded image bytes (a PNG keeps its size; anything else is 8x8, as Unity's "?" image).</summary>
        internal static Texture2D FromBytes(string name, byte[] data)
        {
            var t = new Texture2D { name = name ?? "" };
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                t.mWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                t.mHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return t;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            mWidth = width; mHeight = height; this.depth = depth; this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // A new texture on every call; Unity hands out pooled textures, and ReleaseTemporary
            // below does nothing here, while in Unity it returns the texture to that pool.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Mesh : Object { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns and sets the shared mesh itself; Unity's mesh getter gives this filter its own
        /// copy of the shared mesh on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public sealed class Font : Object { }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public int cullingMask { get; set; } = -1;
    }

    public struct LayerMask
    {
        // the project's layers (Unity's built-in ones and the game's own, as LayerManager names them)
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "NGUI", "UIEffect", "Background", "Obstacle", "Player", "Skill", "Preview", "Preview1", "Preview2", "Wall"
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}
