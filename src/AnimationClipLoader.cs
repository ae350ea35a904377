/*
 * Loads AnimationClips from asset bundles and caches them by bundle and clip name, so repeat
 * requests are answered from memory without a download. A shared instance is reached through
 * ResourcesManager, and Clear empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationClipLoader {
    private Dictionary<string, AnimationClip> animationClipCache = new Dictionary<string, AnimationClip>();
    public static AnimationClipLoader Instance { get { return ResourcesManager.Instance.animationClipPool; } }

    public void LoadAnimationClip(string _bundleName, string _clipName, System.Action<string, AnimationClip> _onComplete) {
        // The cache key joins both names, e.g. bundle "hero" and clip "run" give "hero_run", and
        // the same key is passed to the callback.
        string name = _bundleName + "_" + _clipName;
        AnimationClip clip;
        // A cache hit calls back synchronously, before LoadAnimationClip returns; a miss calls
        // back later from the download callback.
        if (animationClipCache.TryGetValue(name, out clip)) {
            if(_onComplete != null) {
                _onComplete(name, clip);
            }
            return;
        }
        string url = "Clip/" + _bundleName + ".unity3d";

        AssetLoader.Instance.DownLoad(url
            , (WWW w, AssetLoader.EResult e) => {
                if (e == AssetLoader.EResult.Success ) {
                    AnimationClip ac = w.assetBundle.Load(_clipName, typeof(AnimationClip)) as AnimationClip;
                    animationClipCache[name] = ac;
                    if(ac != null) {
                        if(_onComplete != null) {
                            _onComplete(name, ac);
                        }
                    }else {
                        Debuger.LogError("_clipName = " + name + " is error!!!");
                    }
                }else {
                    // On a failed download, as for a clip missing from the bundle above, only an
                    // error is logged and _onComplete is not called.
                    Debuger.LogError("Can not find the AnimationClip = " + _bundleName +" "+ _clipName );
                }
            }
            , null, WWWExistType.NotExist
        );
    }

    public void Clear() {
        animationClipCache.Clear();
    }
}
