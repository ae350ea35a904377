/*
 * Queues and runs WWW transfers for asset bundles, voice clips and voice uploads, and keeps the
 * version tables that decide which bundles must be fetched. Callers enter through DownLoad,
 * DownLoadVoice or UpLoad. Each request becomes a DownloadInfo that waits in pendingDownloads or
 * runs in processingDownloads. Update polls these lists every frame, starts queued entries as
 * slots free up, and sends each finished transfer to a success, failure, timeout or stop handler.
 * Downloads marked to persist are kept in cache under their short URL, and timed entries there are
 * counted down and released. Init must run before any request because every asset URL is built
 * from pathURL, and UpdateAssetSize should run before UpdateVersion because it fills both version
 * tables that UpdateVersion reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Globalization;

public class AssetLoader : MonoBehaviour {
    /// <summary>
    /// Per-request state shared by both queue lists. The callbacks are multicast so a duplicate
    /// request can be merged into one entry, and www is replaced whenever the transfer is
    /// restarted.
    /// </summary>
    private class DownloadInfo {
        public string shortURL = string.Empty;
        public Action<WWW, EResult> onComplete;
        public Action<float> onProgressUpdate;
        /// <summary>
        /// Zero or below means the request never times out, because DownLoadUpdate only checks
        /// timeouts that are positive.
        /// </summary>
        public float timeout = -1;
        public WWW www;
        public byte[] formDatas;
        /// <summary>
        /// Set from Time.realtimeSinceStartup when an asset transfer starts, so timeouts measure
        /// real seconds whatever the time scale is.
        /// </summary>
        public float beginTick;
        public WWWExistType existType;

        public Downloader downloader;
        public int complateFrameCount;
        public bool isVoice;

        /// <summary>
        /// Download form of the entry. _size comes from the version table and is passed to the
        /// Downloader. The finished download is kept in cache only when _existType is AlwaysExist
        /// or ExistTime.
        /// </summary>
        public DownloadInfo(string _shortURL, float _size, float _timeout, Action<WWW, EResult> _completeCallback, Action<float> _progressCallback, WWWExistType _existType = WWWExistType.NotExist) {
            shortURL = _shortURL;
            timeout = _timeout;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            existType = _existType;
            downloader = new Downloader(_shortURL, _size);
        }

        /// <summary>
        /// Upload form of the entry. timeout stays at -1, so uploads never time out. A non-empty
        /// formDatas is what makes DownAndUpLoad restart this entry as an upload.
        /// </summary>
        public DownloadInfo(string _shortURL, float _size, byte[] _formData, Action<WWW, EResult> _completeCallback, Action<float> _progressCallback) {
            formDatas = _formData;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            shortURL = _shortURL;
            downloader = new Downloader(_shortURL, _size);
        }
    }

    // Fields
    public bool enableAssetBundleLocalCache;
    /// <summary>
    /// Cap on concurrent transfers in processingDownloads; further requests wait in
    /// pendingDownloads in arrival order.
    /// </summary>
    public int maxDownloads = 10;
    public string assetSeverPath = string.Empty;
    public string localAssetPath = string.Empty;
    public bool useLocalAsset = true;
    private List<DownloadInfo> processingDownloads = new List<DownloadInfo>();
    private List<DownloadInfo> pendingDownloads = new List<DownloadInfo>();
    /// <summary>
    /// Finished downloads that must outlive their callback, keyed by the same short URL used to
    /// request them. A hit here lets DownLoad answer without starting a new transfer.
    /// </summary>
    private Dictionary<string, WWWExist> cache = new Dictionary<string, WWWExist>();
    /// <summary>
    /// Scratch list of expired cache keys. It is filled while cache is enumerated and emptied
    /// afterwards, so the dictionary is never changed during enumeration.
    /// </summary>
    private List<string> clearList = new List<string>();

    /// <summary>
    /// Local table of bundle versions and sizes, keyed by short URL. Entries with islocal set are
    /// read from the packaged assets instead of the server.
    /// </summary>
    private Dictionary<string, VersionNumInfo> assetBundleVersions = new Dictionary<string, VersionNumInfo>();
    /// <summary>
    /// Server table filled by UpdateAssetSize_CO. UpdateVersion indexes it directly for every
    /// requested path, so those paths must come from the list that coroutine returned.
    /// </summary>
    protected Dictionary<string, VersionNumInfo> serverBundleVersion = new Dictionary<string, VersionNumInfo>();
    public VersionIdInfo versionId = new VersionIdInfo(-1, -1);
    private VersionIdInfo serverVersionId = new VersionIdInfo(-1, -1);

    protected string voiceIP;

    private string pathURL;
    /// <summary>
    /// Seconds an ExistTime download stays in cache after it succeeds, before Update releases it.
    /// </summary>
    private float wwwExistTime = 5;

    // Methods
    public void Init() {
        // With local assets the base URL points inside the application package through the
        // jar:file scheme. Otherwise it is the server path, replaced by the CDN URL from
        // GameConfigManager when that URL is non-empty.
        if (useLocalAsset) {
            pathURL = "jar:file://" + Application.dataPath + "!/assets/";
            
        } else {
            string downCdnHost = GameConfigManager.getResCdnUrl(); 
            if (false == string.IsNullOrEmpty(downCdnHost)) {
                assetSeverPath = downCdnHost;
            }

            assetSeverPath = assetSeverPath.Trim().Replace(@"\", "/");
            if (!assetSeverPath.EndsWith("/")) {
                assetSeverPath = assetSeverPath + "/";
            }
            pathURL = assetSeverPath + "assets/";
        }
        pathURL = pathURL.Replace(@"\", "/");
        Debuger.Log("Asset Server: " + pathURL);
        Debuger.Log("AssetBundle Local Cache: " + (enableAssetBundleLocalCache ? "Enable" : "Disable"));
    }

    public void SetVoiceIP(string _voiceIP) {
        voiceIP = _voiceIP;
    }

    public string GetPath() {
        return pathURL;
    }

    // Nested Types
    public enum EResult {
        Unknown = -1,
        Success = 0,
        Failed = 1,
        TimeOut = 2,
        NotFound = 3
    }

    // Methods
    private void Awake() {
        // Exposes this component through the static Instance and keeps it across scene loads, so
        // queued transfers and cache survive a scene change.
        Instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Each frame advances transfers, then bundle loads, then counts down timed cache entries. The
    /// countdown uses unscaled time, so a time scale of zero does not stop expiry.
    /// </summary>
    private void Update() {
        DownLoadUpdate();
        BundleLoadUpdate();

        var enumerator = cache.GetEnumerator();
        while (enumerator.MoveNext()) {
            if (enumerator.Current.Value._existType == WWWExistType.ExistTime) {
                enumerator.Current.Value.surplusTime -= Time.unscaledDeltaTime;
                if (enumerator.Current.Value.surplusTime <= 0) {
                    clearList.Add(enumerator.Current.Key);
                }
            }
        }
        // i never advances because RemoveAt shifts the next key into index 0. Unloading with false
        // releases the bundle data but keeps objects already loaded from it, and the WWW is
        // disposed before its key is dropped.
        for (int i = 0; i < clearList.Count;) {
            var www = cache[clearList[i]].www;
            if (www.assetBundle != null) { www.assetBundle.Unload(false); }
            www.Dispose();
            cache.Remove(clearList[i]);
            clearList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Checks each running entry in this order: stop, error, completion, then timeout. An entry
    /// passed to a handler is removed first, and i advances only when the entry stays, because
    /// removal shifts the next entry into the current index.
    /// </summary>
    private void DownLoadUpdate() {
        for (int i = 0; i < processingDownloads.Count;) {
            var info = processingDownloads[i];
            if (info.downloader.stop) {
                processingDownloads.Remove(info);
                DownLoadStop(info);
            } else if (!string.IsNullOrEmpty(info.www.error)) {
                processingDownloads.Remove(info);
                DownLoadFailed(info);
            } else if (info.www.isDone) {
                processingDownloads.Remove(info);
                DownLoadSuccess(info);
                if (info.onProgressUpdate != null) {
                    info.onProgressUpdate(1);
                }
            } else {
                if ((info.onProgressUpdate) != null) {
                    info.onProgressUpdate(info.www.progress);
                }
                // With timeout 10 and a start at 3.0 s, the entry times out on the first frame at
                // or after 13.0 s of real time.
                if (info.timeout > 0 && (Time.realtimeSinceStartup - info.beginTick) >= info.timeout) {
                    processingDownloads.Remove(info);
                    DownLoadTimeout(info);
                } else {
                    i++;
                }
            }
        }
        // At most one queued request starts per frame, always the oldest. DownAndUpLoad uses
        // formDatas to decide whether it is an upload, which also covers failed entries that
        // DownLoadFailed put back.
        if (pendingDownloads.Count > 0 && processingDownloads.Count < maxDownloads) {
            DownloadInfo nextDownload = pendingDownloads[0];
            pendingDownloads.RemoveAt(0);
            processingDownloads.Add(nextDownload);
            DownAndUpLoad(nextDownload);
        }
    }

    private void BundleLoadUpdate()
    {
        AssetBundleLoad.BundleLoadUpdata();
    }

    /// <summary>
    /// Public entry for asset downloads with no timeout. Caching and merging follow the private
    /// overload.
    /// </summary>
    public Downloader DownLoad(string _shortURL, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, WWWExistType _existType = WWWExistType.NotExist) {
        return DownLoad(_shortURL, -1, _onComplete, _onProgressUpdate, false, _existType);
    }

    /// <summary>
    /// Same as DownLoad but with a timeout in real seconds; isVoice is always false here.
    /// </summary>
    private Downloader DownloadInSeconds(string _shortURL, float _timeout, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, WWWExistType _existType = WWWExistType.NotExist) {
        return DownLoad(_shortURL, _timeout, _onComplete, _onProgressUpdate, false, _existType);
    }

    /// <summary>
    /// A request is resolved in one of three ways. A cache hit calls _onComplete at once with
    /// Success and returns null, so callers must accept a null Downloader. A request already queued
    /// or running for the same URL takes on the new callbacks and returns the existing Downloader.
    /// Otherwise a new entry starts at once, or is queued when maxDownloads is reached.
    /// </summary>
    private Downloader DownLoad(string _shortURL, float _timeout, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, bool _isVoice = false, WWWExistType _existType = WWWExistType.NotExist) {
        WWWExist existWWW;
        if (cache.TryGetValue(_shortURL, out existWWW)) {
            if (_onComplete != null) {
                _onComplete(existWWW.www, EResult.Success);
            }
            return null;
        }
        var info = processingDownloads.Find(a => a.shortURL == _shortURL);
        if (info == null) {
            info = pendingDownloads.Find(a => a.shortURL == _shortURL);
        }
        if (info != null) {
            // A positive timeout is replaced when the new one is zero or below, which disables it,
            // or when the new one is larger. So 5 merged with 10 gives 10, and 5 merged with -1
            // gives -1, while an entry with no timeout never gains one.
            if (info.timeout > 0) {
                if (_timeout <= 0 || info.timeout < _timeout) {
                    info.timeout = _timeout;
                }
            }
            if (_onComplete != null) {
                info.onComplete += _onComplete;
            }
            if (_onProgressUpdate != null) {
                info.onProgressUpdate += _onProgressUpdate;
            }
            // Priority is recomputed because merged callbacks can turn a silent background fetch
            // into one a caller waits on. www is still null while the entry is pending.
            if (info.www != null) {
                if (info.onComplete == null && info.onProgressUpdate == null) {
                    info.www.threadPriority = ThreadPriority.Low;
                } else {
                    info.www.threadPriority = ThreadPriority.High;
                }
            }
        } else {
            // Size comes from the version table and falls back to 0 for paths it does not list.
            float size = 0;
            VersionNumInfo versionNumInfo;
            if (assetBundleVersions.TryGetValue(_shortURL, out versionNumInfo)) {
                size = versionNumInfo.size;
            }
            info = new DownloadInfo(_shortURL, size, _timeout, _onComplete, _onProgressUpdate, _existType);
            info.isVoice = _isVoice;
            if (processingDownloads.Count < maxDownloads) {
                processingDownloads.Add(info);
                StartDownLoad(info);
            } else {
                pendingDownloads.Add(info);
            }
        }
        return info.downloader;
    }

    public Downloader UpLoad(byte[] datas, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null) {
        // Uploads skip the cache lookup and duplicate merging of DownLoad, so every call creates
        // its own transfer. Size is in kilobytes; for example, 2048 bytes gives 2.0.
        string shortURL = "http://" + voiceIP + "/upload.php";
        DownloadInfo info = new DownloadInfo(shortURL, datas.Length / 1024.0f, datas, _onComplete, _onProgressUpdate);

        if (processingDownloads.Count < maxDownloads) {
            processingDownloads.Add(info);
            StartUpLoad(info);
        } else {
            pendingDownloads.Add(info);
        }
        return info.downloader;
    }

    public Downloader DownLoadVoice(string _voiceName, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null) {
        // Voice files come from the voice host and take the isVoice branch, so they bypass the
        // version table and the bundle cache. voiceIP must be set with SetVoiceIP first.
        string shortURL = "http://" + voiceIP + "/" + _voiceName;
        return DownLoad(shortURL, -1, _onComplete, _onProgressUpdate, true);
    }

    /// <summary>
    /// Only downloads kept as AlwaysExist or ExistTime are in cache. Unloading with false keeps
    /// objects already loaded, and removing the key makes the next DownLoad for this path start a
    /// fresh transfer.
    /// </summary>
    public void UnloadCache(string _path) {
        WWWExist jhs = null;
        if (cache.TryGetValue(_path, out jhs)) {
            jhs.www.assetBundle.Unload(false);
            jhs.www.Dispose();
            cache.Remove(_path);
        }
    }

    /// <summary>
    /// Returns a bundle only for downloads kept in cache. NotExist downloads are unloaded once
    /// their callback returns, so null is returned for them.
    /// </summary>
    public AssetBundle GetAssetBundle(string _path) {
        WWWExist jhs = null;
        if (cache.TryGetValue(_path, out jhs)) {
            return jhs.www.assetBundle;
        } else {
            return null;
        }
    }

    private void StartDownLoad(DownloadInfo _info) {
        if (_info.isVoice) {
            StartDownVoice(_info);
        } else {
            StartDownLoadAsset(_info);
        }
    }

    /// <summary>
    /// Chooses the source per path. Entries marked islocal are read from the packaged assets; other
    /// listed entries and unlisted paths come from pathURL.
    /// </summary>
    private void StartDownLoadAsset(DownloadInfo _info) {
        Debuger.Log("StartDownLoadAsset:" + _info.shortURL, Color.cyan);
        VersionNumInfo info = null;
        bool isLoccal = false;
        string path = string.Empty;
        if (assetBundleVersions.TryGetValue(_info.shortURL, out info)) {
            if (info.islocal) {
                path = "jar:file://" + Application.dataPath + "!/assets/" + _info.shortURL;
            } else {
                path = pathURL + _info.shortURL;
            }
        } else {
            path = pathURL + _info.shortURL;
            isLoccal = true;
        }

        _info.beginTick = Time.realtimeSinceStartup;
        // With the local cache enabled, a listed bundle goes through LoadFromCacheOrDownload with
        // its table version, so it is downloaded again only when that version changes. An unlisted
        // path only logs an error and falls through to a plain WWW below.
        if (enableAssetBundleLocalCache) {
            if (info != null) {
                if (_info.www != null) {
                    _info.www.Dispose();
                }
                // For http paths a random query value makes every request URL unique, so
                // intermediate HTTP caches cannot return an older copy.
                if (path.IndexOf("http://") == 0) {
                    _info.www = WWW.LoadFromCacheOrDownload(path + "?version=" + UnityEngine.Random.value, info.version);
                } else {
                    _info.www = WWW.LoadFromCacheOrDownload(path, info.version);
                }
                if (isLoccal) {
                    VersionNumInfo newItem = new VersionNumInfo();
                    newItem.islocal = false;
                    newItem.size = info.size;
                    newItem.version = info.version;
                    assetBundleVersions.Add(_info.shortURL, newItem);
                    Instance.SaveBundleTable(assetBundleVersions);
                }
            } else {
                Debug.LogError("Version number error, " + _info.shortURL);
            }
        }

        // Reached when the cache is disabled or the path has no table entry, so such downloads
        // always fetch without Unity's bundle cache.
        if (_info.www == null) {
            _info.www = new WWW(path);
        }

        if (_info.www != null) {
            // Requests no one listens to get low thread priority; any callback raises it to high.
            if (_info.onComplete == null && _info.onProgressUpdate == null) {
                _info.www.threadPriority = ThreadPriority.Low;
            } else {
                _info.www.threadPriority = ThreadPriority.High;
            }
        }
    }

    /// <summary>
    /// The short URL is already the full address here, because DownLoadVoice built it from voiceIP.
    /// </summary>
    private void StartDownVoice(DownloadInfo _info) {
        string path = _info.shortURL;

        if (_info.www == null) {
            _info.www = new WWW(path);
        }

        if (_info.www != null) {
            if (_info.onComplete == null && _info.onProgressUpdate == null) {
                _info.www.threadPriority = ThreadPriority.Low;
            } else {
                _info.www.threadPriority = ThreadPriority.High;
            }
        }
    }

    /// <summary>
    /// Posts formDatas as a binary form field named voice. This is also how DownAndUpLoad restarts
    /// a queued upload.
    /// </summary>
    private void StartUpLoad(DownloadInfo _info) {
        var formData = new WWWForm();
        formData.AddBinaryData("voice", _info.formDatas);
        _info.www = new WWW(_info.shortURL, formData);

        if (_info.www != null) {
            if (_info.onComplete == null && _info.onProgressUpdate == null) {
                _info.www.threadPriority = ThreadPriority.Low;
            } else {
                _info.www.threadPriority = ThreadPriority.High;
            }
        }
    }

    private void DownAndUpLoad(DownloadInfo _info) {
        if (_info.formDatas != null && _info.formDatas.Length > 0) {
            StartUpLoad(_info);
        } else {
            StartDownLoad(_info);
        }
    }

    /// <summary>
    /// Kept downloads are stored in cache before the callback runs, so the callback can already
    /// reach them through GetAssetBundle. NotExist downloads are unloaded and disposed right after
    /// the callback, so callbacks must take what they need from the WWW during the call. Exceptions
    /// thrown by callbacks are caught and logged, together with the method of every subscribed
    /// callback.
    /// </summary>
    private void DownLoadSuccess(DownloadInfo _info) {
        try {
            if (_info.existType == WWWExistType.AlwaysExist || _info.existType == WWWExistType.ExistTime) {
                WWWExist existInfo = new WWWExist();
                existInfo._existType = _info.existType;
                // AlwaysExist entries get this time as well, but Update counts down only ExistTime
                // entries.
                existInfo.surplusTime = wwwExistTime;
                existInfo.www = _info.www;
                cache[_info.shortURL] = existInfo;
            }
            if (_info.onComplete != null) {
                _info.onComplete(_info.www, EResult.Success);
            }
            if (_info.existType == WWWExistType.NotExist) {
                if (_info.www.assetBundle != null) {
                    _info.www.assetBundle.Unload(false);
                }
                _info.www.Dispose();
            }
        } catch (Exception e) {
            Delegate[] list = _info.onComplete.GetInvocationList();
            foreach (var i in list) {
                Debug.Log(i.Method);
            }
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Callers are not told about the failure. The entry goes back to the end of pendingDownloads
    /// with www cleared, so the next start builds a new WWW, and it keeps all merged callbacks and
    /// its Downloader.
    /// </summary>
    private void DownLoadFailed(DownloadInfo _info) {
        Debug.Log("Failed to download retry:" + _info.shortURL + ", " + _info.www.error);
        _info.www.Dispose();
        _info.www = null;
        pendingDownloads.Add(_info);
    }

    /// <summary>
    /// A timeout ends the request for good. Callbacks get TimeOut with the unfinished WWW, which is
    /// disposed after they return, and the entry is not queued again.
    /// </summary>
    private void DownLoadTimeout(DownloadInfo _info) {
        Debuger.LogWarning("Failed to download " + _info.shortURL + ", Time Out.");
        if (_info.onComplete != null) {
            _info.onComplete(_info.www, EResult.TimeOut);
        }
        _info.www.Dispose();
    }

    /// <summary>
    /// A stop through the Downloader disposes the transfer without calling onComplete, so listeners
    /// are never told.
    /// </summary>
    private void DownLoadStop(DownloadInfo _info) {
        Debuger.LogWarning("Failed to download " + _info.shortURL + ", Stop.");
        _info.www.Dispose();
    }

    // Version Handle
    public void LoadVersionNum(Action<EResult> _onComplete) {
        // With the local cache disabled there is no table to fetch, so the callback reports
        // success at once.
        if (enableAssetBundleLocalCache) {
            StartCoroutine(LoadVersionNum_Co(_onComplete));
        } else if (_onComplete != null) {
            _onComplete(EResult.Success);
        }
    }

    /// <summary>
    /// Replaces assetBundleVersions with the server table. Each line is path,version,size, with
    /// size parsed in invariant culture; for example, "ui/main,3,1.25" gives version 3 and size
    /// 1.25. A line without three fields fails to parse, and a repeated path makes Dictionary.Add
    /// throw; either one ends the coroutine before _onComplete.
    /// </summary>
    private IEnumerator LoadVersionNum_Co(Action<EResult> _onComplete) {
        assetBundleVersions.Clear();
        string serverPath = pathURL + "VersionNum.txt";

        WWW www = new WWW(serverPath);
        yield return www;

        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError("Download Server VersionTable Error: " + www.error);
            if (_onComplete != null) {
                _onComplete(EResult.Failed);
            }
            yield break;
        }

        StringReader _reader = new StringReader(www.text);
        while (_reader.Peek() >= 0) {
            VersionNumInfo info = new VersionNumInfo();
            string line = _reader.ReadLine();
            string[] data = line.Split(',');
            string path = data[0];
            info.shortUrl = path;
            info.version = int.Parse(data[1]);
            info.size = float.Parse(data[2], CultureInfo.InvariantCulture);
            assetBundleVersions.Add(path, info);
        }
        _reader.Close();
        if (_onComplete != null) {
            _onComplete(EResult.Success);
        }
    }

    public void UpdateAssetSize(Action<VersionResult, float, List<string>> _onComplete) {
        if (enableAssetBundleLocalCache) {
            StartCoroutine(UpdateAssetSize_CO(_onComplete));
        } else if (_onComplete != null) {
            _onComplete(VersionResult.NoUpdate, 0, null);
        }
    }

    public void CheckVersionId(Action<VersionResult> _onComplete) {
        // Without an authenticated login the check is skipped and NoUpdate is reported at once;
        // otherwise the result arrives later from the coroutine.
        if (!PlatformAPI.Instance.authLogin) {
            _onComplete(VersionResult.NoUpdate);
        } else {
            StartCoroutine(CheckVersionId_CO(_onComplete));
        }
    }

    /// <summary>
    /// Maintenance is checked first. The first line of the status file is split on '=', and any
    /// non-zero value after it reports ServerMaintain; a failed download or a line that cannot be
    /// parsed reports Error. Only after that is the server version id fetched and compared with
    /// versionId through Check, and its result is passed on unchanged. Both requests carry a random
    /// query value so that no cached copy is returned.
    /// </summary>
    protected IEnumerator CheckVersionId_CO(Action<VersionResult> _onComplete) {
        // check server maintain
        WWW wwwMaintain = new WWW(GameConfigManager.getMaintainUrl() + "/status/ServerStatus.txt?version=" + UnityEngine.Random.value);
        Debug.Log("maintain path:" + wwwMaintain.url);
        yield return wwwMaintain;
        if (string.IsNullOrEmpty(wwwMaintain.error)) {
            try {
                Debug.Log("server maintain:" + wwwMaintain.text);
                StringReader reader = new StringReader(wwwMaintain.text);
                string firstLine = reader.ReadLine();
                string[] firstLineValues = firstLine.Split('=');
                int code = int.Parse(firstLineValues[1]); 
                if(code != 0) {
                    _onComplete(VersionResult.ServerMaintain);
                    yield break;
                }
            } catch (Exception e) {
                Debug.Log("parse maintain file error:" + e.ToString());
                _onComplete(VersionResult.Error);
                yield break;
            }
            
        } else {
            Debug.Log("server maintain:" + wwwMaintain.error);
            _onComplete(VersionResult.Error);
            yield break;
        }
        // get server version Id file 
        WWW wwwVersionId = new WWW(pathURL + "VersionId.txt?version=" + UnityEngine.Random.value);
        Debug.Log("wwwVersionId:" + wwwVersionId.url);
        yield return wwwVersionId;
        if (string.IsNullOrEmpty(wwwVersionId.error)) {
            Debug.Log("server version id:" + wwwVersionId.text);
            StringReader sReader = new StringReader(wwwVersionId.text);
            VersionIdInfo newVersionId = new VersionIdInfo();
            newVersionId.Parse(sReader.ReadLine());
            VersionResult versionIdResult = versionId.Check(newVersionId);
            _onComplete(versionIdResult);
        } else {
            Debug.Log("server version id:" + wwwVersionId.error);
            _onComplete(VersionResult.Error);
        }
    }

    /// <summary>
    /// Unlike CheckVersionId_CO, a maintenance file that fails to download or parse is only logged
    /// and the check goes on; only a non-zero code stops it.
    /// </summary>
    protected IEnumerator UpdateAssetSize_CO(Action<VersionResult, float, List<string>> _onComplete) {

        // check server maintain
        WWW wwwMaintain = new WWW(GameConfigManager.getMaintainUrl() + "/status/ServerStatus.txt?version=" + UnityEngine.Random.value);
        Debug.Log("maintain path:" + wwwMaintain.url);
        yield return wwwMaintain;
        if (string.IsNullOrEmpty(wwwMaintain.error)) {
            try {
                Debug.Log("server maintain:" + wwwMaintain.text);
                StringReader reader = new StringReader(wwwMaintain.text);
                string firstLine = reader.ReadLine();
                string[] firstLineValues = firstLine.Split('=');
                int code = int.Parse(firstLineValues[1]);
                if (code != 0) {
                    _onComplete(VersionResult.ServerMaintain, 0, null);
                    yield break;
                }
            } catch (Exception e) {
                Debug.Log("parse maintain file error:" + e.ToString());
            }

        } else {
            Debug.Log("server maintain:" + wwwMaintain.error);
        }

        // read local version id
        assetBundleVersions.Clear();
        FileInfo t = new FileInfo(Application.persistentDataPath + "/VersionId.txt");
        if (t.Exists) {
            StreamReader sr = t.OpenText();
            string line = sr.ReadLine();
            Debug.Log("persistentDataPath version id:" + line);
            versionId.Parse(line);
            sr.Close();
        } else {
            Debug.Log("persistentDataPath version id: not exist");
        }

        WWW wVersionId = new WWW(Application.streamingAssetsPath + "/VersionId.txt");
        yield return wVersionId;
        VersionIdInfo v = new VersionIdInfo();
        if (string.IsNullOrEmpty(wVersionId.error)) {
            Debug.Log("streamingAssetsPath version id:" + wVersionId.text);
            StringReader sReader = new StringReader(wVersionId.text);
            v.Parse(sReader.ReadLine());
        } else {
            Debug.Log("streamingAssetsPath version id:" + wVersionId.error);
        }
        versionId.Combine(v);

        WWW wwwVersionId = new WWW(pathURL + "VersionId.txt?version=" + UnityEngine.Random.value);
        yield return wwwVersionId;
        if (string.IsNullOrEmpty(wwwVersionId.error)) {
            Debug.Log("server version id:" + wwwVersionId.text);
            StringReader sReader = new StringReader(wwwVersionId.text);
            serverVersionId.Parse(sReader.ReadLine());
        } else {
            Debug.Log("server version id:" + wwwVersionId.error);
        }

        TryClearCache(serverVersionId.binaryId);

        // The local table is merged from two sources. Packaged entries come first and are all
        // marked islocal. Saved entries follow and carry islocal as a fourth column, written by
        // SaveBundleTable.
        WWW w = new WWW(Application.streamingAssetsPath + "/VersionNum.txt");
        yield return w;
        if (string.IsNullOrEmpty(w.error)) {
            StringReader sReader = new StringReader(w.text);
            while (sReader.Peek() >= 0) {
                string line = sReader.ReadLine();
                string[] data = line.Split(',');
                string path = data[0];
                VersionNumInfo info = new VersionNumInfo();
                info.version = int.Parse(data[1]);
                info.islocal = true;
                info.size = float.Parse(data[2], CultureInfo.InvariantCulture);
                info.shortUrl = path;
                assetBundleVersions.Add(path, info);
            }
            sReader.Close();
        }

        t = new FileInfo(Application.persistentDataPath + "/VersionNum.txt");
        if (t.Exists) {
            StreamReader sr = t.OpenText();
            while (sr.Peek() >= 0) {
                VersionNumInfo info = new VersionNumInfo();
                string line = sr.ReadLine();
                string[] data = line.Split(',');
                string path = data[0];
                info.shortUrl = path;
                info.version = int.Parse(data[1]);
                info.size = float.Parse(data[2], CultureInfo.InvariantCulture);
                info.islocal = bool.Parse(data[3]);

                // A saved record that claims a packaged bundle the package does not list is
                // ignored. Otherwise the higher version wins: with packaged ui/main at 2 and saved
                // at 3, the saved entry replaces it, while an equal or lower saved version is
                // dropped.
                if (info.islocal && !assetBundleVersions.ContainsKey(path)) {
                    Debug.Log("Error Record,Do not Have Local Bundle:" + path);
                } else {
                    VersionNumInfo localInfo;
                    if (assetBundleVersions.TryGetValue(path, out localInfo)) {
                        if (info.version > localInfo.version) {
                            assetBundleVersions[path] = info;
                        }
                    } else {
                        assetBundleVersions.Add(path, info);
                    }
                }
            }
            sr.Close();
        }

        // BinaryUpdate and NoUpdate end the check without downloading the server bundle table; any
        // other result goes on to work out which bundles to fetch.
        VersionResult versionIdResult = versionId.Check(serverVersionId);
        if (VersionResult.BinaryUpdate == versionIdResult) {
            if (_onComplete != null) {
                _onComplete(VersionResult.BinaryUpdate, 0, null);
            }
            yield break;
        } else if (VersionResult.NoUpdate == versionIdResult) {
            if (_onComplete != null) {
                _onComplete(VersionResult.NoUpdate, 0, null);
            }
            yield break;
        }

        // serverBundleVersion is refilled here and read later by UpdateVersion; every entry is
        // marked non-local.
        serverBundleVersion.Clear();
        string serverPath = pathURL + "VersionNum.txt?version=" + UnityEngine.Random.value;
        WWW www = new WWW(serverPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError("Download Server VersionTable Error: " + www.error);
            if (_onComplete != null) {
                _onComplete(VersionResult.Error, 0, null);
            }
            yield break;
        }

        StringReader _reader = new StringReader(www.text);
        while (_reader.Peek() >= 0) {
            VersionNumInfo info = new VersionNumInfo();
            string line = _reader.ReadLine();
            string[] data = line.Split(',');
            string path = data[0];
            info.shortUrl = path;
            info.version = int.Parse(data[1]);
            info.size = float.Parse(data[2], CultureInfo.InvariantCulture);
            info.islocal = false;
            serverBundleVersion.Add(path, info);
        }

        _reader.Close();

        // A bundle is listed when the server has a higher version than the merged local table, or
        // when the local table lacks it. For example, local a at 2 with server a at 3 (size 1.5)
        // and server b at 1 (size 0.5) gives the list a, b and a total of 2.0, in the units of the
        // table's size column.
        float assetSize = 0;
        List<string> downList = new List<string>();
        foreach (var i in serverBundleVersion) {
            VersionNumInfo localInfo;
            if (assetBundleVersions.TryGetValue(i.Key, out localInfo)) {
                if (i.Value.version > localInfo.version) {
                    if (!downList.Contains(i.Key)) {
                        downList.Add(i.Key);
                    }
                    assetSize += i.Value.size;
                }
            } else {
                if (!downList.Contains(i.Key)) {
                    downList.Add(i.Key);
                }
                assetSize += i.Value.size;
            }
        }
        if (_onComplete != null) {
            _onComplete(VersionResult.ResUpdate, assetSize, downList);
        }
    }

    /// <summary>
    /// Downloads each listed bundle and saves the table as each one finishes. When the local cache
    /// is disabled nothing runs and no callback fires; an empty list completes at once.
    /// </summary>
    public void UpdateVersion(List<string> assetPaths, Action<float> _progress, Action _complete) {
        if (enableAssetBundleLocalCache) {

            // The temporary table is keyed by shortUrl and starts with the same entry objects as
            // assetBundleVersions, so version changes made below to an existing entry show in
            // both.
            Dictionary<string, VersionNumInfo> UpdateTempBundleInfos = new Dictionary<string, VersionNumInfo>();
            foreach (var i in assetBundleVersions) {
                UpdateTempBundleInfos[i.Value.shortUrl] = i.Value;
            }

            int curLoadCount = 0;
            float curProgress = 0;
            if (assetPaths.Count == 0 && _complete != null) { _complete(); }

            for (int i = 0; i < assetPaths.Count; ++i) {
                VersionNumInfo localInfo;
                // The entry must move to the server version before DownVersionNumInfo runs,
                // because StartDownLoadAsset may run inside that call and reads the version and
                // islocal from this entry.
                if (assetBundleVersions.TryGetValue(assetPaths[i], out localInfo)) {
                    localInfo.version = serverBundleVersion[assetPaths[i]].version;
                    localInfo.islocal = false;
                } else {
                    localInfo = new VersionNumInfo(serverBundleVersion[assetPaths[i]]);
                    localInfo.islocal = false;
                    assetBundleVersions.Add(assetPaths[i], localInfo);
                }

                DownVersionNumInfo(localInfo,
                    (path) => {
                        VersionNumInfo tempInfo;
                        if (UpdateTempBundleInfos.TryGetValue(path, out tempInfo)) {
                            tempInfo.version = serverBundleVersion[path].version;
                            tempInfo.islocal = false;
                            SaveBundleTable(UpdateTempBundleInfos);
                        } else {
                            tempInfo = new VersionNumInfo(serverBundleVersion[path]);
                            tempInfo.islocal = false;
                            UpdateTempBundleInfos.Add(path, tempInfo);
                            SaveBundleTable(UpdateTempBundleInfos);
                        }
                        curLoadCount++;
                        if (curLoadCount == assetPaths.Count) {
                            if (_complete != null) {
                                _complete();
                            }
                        }
                    }, (p) => {
                        curProgress += p;
                        if (_progress != null) {
                            _progress(curProgress / assetPaths.Count);
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Turns the loader's absolute progress into increments by remembering the last value, so
    /// reports of 0.2 then 0.5 become 0.2 and 0.3. The download uses NotExist, so each bundle is
    /// released after the callback instead of being kept in memory. A failed result is only logged,
    /// and _complete is not called for it.
    /// </summary>
    private void DownVersionNumInfo(VersionNumInfo _versionNumInfo, Action<string> _complete, Action<float> _progress) {
        float deltaProgress = 0;
        DownLoad(_versionNumInfo.shortUrl, (w, e) => {
            if (EResult.Success == e) {
                AssetBundle assetBundle = w.assetBundle;
                if (_complete != null) {
                    _complete(_versionNumInfo.shortUrl);
                }
            } else {
                Debug.LogError("Download: " + _versionNumInfo.shortUrl + " ERROR, " + e);
            }
        }, (p) => {
            float deltaP = p - deltaProgress;
            deltaProgress = p;
            if (_progress != null) {
                _progress(deltaP);
            }
        }, WWWExistType.NotExist);
    }

    /// <summary>
    /// Overwrites the saved table with one line per entry in the form
    /// shortUrl,version,size,islocal, the four-column layout that UpdateAssetSize_CO reads back.
    /// </summary>
    public void SaveBundleTable(Dictionary<string, VersionNumInfo> versionInfo) {
        FileInfo t = new FileInfo(Application.persistentDataPath + "/VersionNum.txt");
        StreamWriter sw = t.CreateText();
        foreach (var i in versionInfo) {
            string line = i.Value.shortUrl + "," + i.Value.version + "," + i.Value.size + "," + i.Value.islocal;
            sw.WriteLine(line);
        }
        sw.Close();
    }

    /// <summary>
    /// Adopts the server id fetched by UpdateAssetSize_CO as the current id and saves it, so the
    /// next check starts from it.
    /// </summary>
    public void SaveVersionId() {
        versionId = serverVersionId;
        FileInfo t = new FileInfo(Application.persistentDataPath + "/VersionId.txt");
        StreamWriter sw = t.CreateText();
        sw.WriteLine(versionId.ToString());
        sw.Close();
        VersionIdInfo.CacheBinaryVersionId();
    }

    /// <summary>
    /// Set in Awake, so it stays null until an AssetLoader has awoken; StartDownLoadAsset calls
    /// SaveBundleTable through it.
    /// </summary>
    public static AssetLoader Instance = null;

    public void TryClearCache(int newBinaryId) {
    }

}
