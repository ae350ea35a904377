// Stands in for UnityEngine.WWW and WWWForm: file://, jar:file://<dataPath>!/assets/… (Assets/StreamingAssets/…) and
// http(s) URLs; a URL whose path names a StreamingAssets file reads it, other loopback URLs get a real HTTP request.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IEngineWait
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        readonly string mUrl;
        volatile bool done;
        byte[] data;
        string mError;
        string localPath;          // the local file the URL names (may not exist)
        string folders = "";       // folders of the URL path, for the kind of blank assets
        bool bundle;
        AssetBundle mBundle;
        Texture2D mTexture;
        AudioClip mAudio;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            mUrl = url ?? "";
            threadPriority = ThreadPriority.Normal;
            Start(form);
        }

        /// <summary>
        /// The version is ignored and nothing is cached, unlike Unity. This just starts a fresh
        /// request every time.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get { return mUrl; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1. Unity reports fractional progress while a download
        /// is under way.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public ThreadPriority threadPriority { get; set; }
        /// <summary>null when the request succeeded.</summary>
        public string error { get { return done ? mError : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>For a .unity3d URL: the bundle (always there, its assets come from the files beside it); else null.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!done || !bundle) return null;
                if (mBundle == null) mBundle = new AssetBundle(localPath.Substring(0, localPath.Length - ".unity3d".Length), folders);
                return mBundle;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (mTexture == null && done) mTexture = Texture2D.FromBytes(Path.GetFileNameWithoutExtension(localPath ?? mUrl), bytes);
                return mTexture;
            }
        }

        public AudioClip audioClip
        {
            get
            {
                // This gives an empty named clip without decoding the downloaded bytes. Unity
                // builds the clip from the audio data instead.
                if (mAudio == null && done) mAudio = new AudioClip { name = Path.GetFileNameWithoutExtension(localPath ?? mUrl) };
                return mAudio;
            }
        }

        /// <summary>
        /// This does nothing, so a running request keeps going. Unity's Dispose aborts the download
        /// and frees it.
        /// </summary>
        public void Dispose() { }

        bool IEngineWait.IsDone { get { return done; } }

        void Start(WWWForm form)
        {
            string u = mUrl.Trim();
            int q = u.IndexOf('?');
            string noQuery = q < 0 ? u : u.Substring(0, q);
            bundle = noQuery.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase);
            string sa = Application.streamingAssetsPath;
            int jar = noQuery.IndexOf("!/assets/", StringComparison.Ordinal);
            Uri uri;
            if (noQuery.StartsWith("jar:", StringComparison.OrdinalIgnoreCase) && jar >= 0)
                ReadLocal(sa + "/" + Uri.UnescapeDataString(noQuery.Substring(jar + "!/assets/".Length)));
            else if (noQuery.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(noQuery.Substring(5));
                while (p.StartsWith("//", StringComparison.Ordinal)) p = p.Substring(1);
                if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1); // file:///C:/…
                ReadLocal(p);
            }
            else if (Uri.TryCreate(u, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                string rel = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
                string file = sa + "/" + rel;
                if (!File.Exists(file) && rel.StartsWith("assets/", StringComparison.Ordinal)) file = sa + "/" + rel.Substring("assets/".Length);
                if (File.Exists(file) || bundle) { ReadLocal(file); return; }
                if (uri.IsLoopback) { Request(uri, form); return; }
                // Unity would fetch from any reachable host. Here, a non-loopback URL with no
                // matching StreamingAssets file never leaves the machine and fails with this
                // message.
                Finish(null, "Couldn't resolve host '" + uri.Host + "'");
            }
            else ReadLocal(noQuery);
        }

        void ReadLocal(string path)
        {
            try { path = Path.GetFullPath(path); } catch (Exception) { }
            localPath = path.Replace('\\', '/');
            string sa = Path.GetFullPath(Application.streamingAssetsPath).Replace('\\', '/') + "/";
            folders = AssetStore.FolderOf(localPath.StartsWith(sa, StringComparison.Ordinal) ? localPath.Substring(sa.Length) : localPath);
            if (File.Exists(localPath)) Finish(File.ReadAllBytes(localPath), null);
            else if (bundle) Finish(new byte[0], null);   // every bundle the game asks for loads (its art is blank)
            else Finish(null, "Couldn't open file " + localPath);
        }

        void Request(Uri uri, WWWForm form)
        {
            string rel = Uri.UnescapeDataString(uri.AbsolutePath);
            localPath = rel;
            folders = AssetStore.FolderOf(rel);
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage resp = form == null ? await http.GetAsync(uri) : await http.PostAsync(uri, form.Content());
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    Finish(body, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
                }
                catch (Exception e)
                {
                    Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
                }
            });
        }

        void Finish(byte[] body, string err)
        {
            data = body;
            mError = err;
            done = true;
        }

        /// <summary>Escapes a string for a URL query (spaces as '+', other reserved bytes as %xx).</summary>
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public sealed class WWWForm
    {
        readonly MultipartFormDataContent parts = new MultipartFormDataContent();

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            var c = new ByteArrayContent(contents ?? new byte[0]);
            c.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
            parts.Add(c, fieldName, fieldName + ".dat");
        }

        internal HttpContent Content() { return parts; }
    }
}
