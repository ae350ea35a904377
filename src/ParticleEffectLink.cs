/*
 * Reconnects an effect to its external assets at runtime. Each listed material texture and mesh is
 * loaded by name from a bundle under Effect/ and assigned back. GenerateEffect counts one pending
 * load per material, mesh filter and skinned mesh, and one shared callback runs the caller's
 * completion and removes this component when the count reaches zero. Loaded objects sit in a
 * static cache shared by every instance until ClearCache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SceneMainfest
{
    public string                   sceneName;
    public List<string>             dependencies    = new List<string>();       /// 依赖列表
}

public class ParticleEffectLink : MonoBehaviour 
{
    public List<MaterialLink>               materialList        = new List<MaterialLink>();
    public List<MeshFilterLink>             meshFilterList      = new List<MeshFilterLink>();
    public List<SkinnedMeshRendererLink>    skinnedMeshRendererList = new List<SkinnedMeshRendererLink>();
    /// <summary>
    /// Renderers under this object whose shared material equals a listed material, keyed by that
    /// material; cleared once every load finishes.
    /// </summary>
    private Dictionary<Material, List<Renderer>> mDicParticleSystemRenderer = new Dictionary<Material, List<Renderer>>();
    /// <summary>
    /// Static, so a loaded object is reused across all effects until ClearCache empties it.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> effectCacheObject = new Dictionary<string, UnityEngine.Object>();

    public void GenerateEffect(Action _complete)
    {
        // A material counts as one unit however many textures it has, because MaterialLoad signals
        // once after its last texture.
        int loadcount = materialList.Count + meshFilterList.Count + skinnedMeshRendererList.Count;
        /// 加载完成action
        Action callback = () =>
        {
            loadcount--;
            if (loadcount == 0)
            {
                mDicParticleSystemRenderer.Clear();
                if (_complete != null)
                {
                    _complete();
                }

                // Destroys only this component, not the GameObject.
                GameObject.Destroy(this);
            }
        };

        if (loadcount == 0)
        {
            // With nothing to load, a count of 1 lets the single callback call run the normal
            // path: clear, complete, self-destroy.
            loadcount = 1;
            callback();

            return;
        }

        Renderer[] iaryRenderer = GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < materialList.Count; ++i)
        {
            for (int j = 0; j < iaryRenderer.Length; ++j)
            {
                Renderer currRenderer = iaryRenderer[j];

                // Renderers are gathered before MaterialLoad because a cache hit calls back at
                // once and reads the dictionary.
                if (currRenderer.sharedMaterial != null && currRenderer.sharedMaterial == materialList[i].mat)
                {
                    List<Renderer> rendererList;
                    if (!mDicParticleSystemRenderer.TryGetValue(materialList[i].mat, out rendererList))
                    {
                        rendererList = new List<Renderer>();

                        mDicParticleSystemRenderer.Add(materialList[i].mat, rendererList);
                    }

                    rendererList.Add(currRenderer);
                }
            }

            MaterialLoad(materialList[i], callback);
        }

        for (int i = 0; i < meshFilterList.Count; ++i)
        {
            MeshFilterLink mflink = meshFilterList[i];

            DownLoadAssetBundle(mflink.linkData, (a)=>
            {
                // Unity's null check: if this component was destroyed mid-load, assignment is
                // skipped but the load is still counted.
                if (this != null)
                {
                    if (mflink.meshFilter != null)
                    {
                        mflink.meshFilter.sharedMesh = a as Mesh;
                    }
                }

                callback();
            });
        }

        for (int i = 0; i < skinnedMeshRendererList.Count; ++i)
        {
            SkinnedMeshRendererLink smrlink = skinnedMeshRendererList[i];

            DownLoadAssetBundle(smrlink.linkData, (a)=>
            {
                if (this != null)
                {
                    if (smrlink.skinnedMesh != null)
                    {
                        smrlink.skinnedMesh.sharedMesh = a as Mesh;
                    }
                }

                callback();
            });
        }
    }
    
    void MaterialLoad(MaterialLink _matlink, Action _complete)
    {
        int loadcount = _matlink.textList.Count;
        // An empty texture list completes at once and the loop below does nothing.
        if (loadcount == 0)
        {
            _complete();
        }

        for (int i = 0; i < _matlink.textList.Count; ++i)
        {
            MateriaTexturelLink mtlink = _matlink.textList[i];

            DownLoadAssetBundle(mtlink.linkData, (a) =>
            {
                if (this != null)
                {
                    _matlink.mat.SetTexture(mtlink.matProperty, a as Texture2D);

                    List<Renderer> dicRenderer;

                    if (mDicParticleSystemRenderer.TryGetValue(_matlink.mat, out dicRenderer))
                    {
                        foreach (var iter in dicRenderer)
                        {
                            // Reaches renderers whose shared material has since been replaced by a
                            // different one, so they get the texture too.
                            if (iter.sharedMaterial != null && iter.sharedMaterial != _matlink.mat)
                            {
                                iter.sharedMaterial.SetTexture(mtlink.matProperty, a as Texture2D);
                            }
                        }
                    }
                }


                // The count is captured by the closure, so the last texture to arrive completes
                // the material.
                loadcount--;
                if (loadcount == 0 && _complete != null)
                {
                    _complete();
                }
            });
        }
    }

    void DownLoadAssetBundle(DataLink _link, Action<UnityEngine.Object> _callback)
    {
        UnityEngine.Object obj;
        // Example: assetName fire and dataName spark give key fire@spark; a hit answers
        // synchronously without loading.
        if (effectCacheObject.TryGetValue(_link.fullPath, out obj))
        {
            if (_callback != null)
            {
                _callback(obj);
            }

            return;
        }

        string iconPath = "Effect/" + _link.assetName + ".unity3d";
        AssetLoader.Instance.DownLoad(iconPath, (w, e) =>
        {         
            if (e == AssetLoader.EResult.Success)
            {
                UnityEngine.Object tmpObj = w.assetBundle.Load(_link.dataName, typeof(UnityEngine.Object));
                // Stored before the callback, so later requests for the same key skip loading.
                effectCacheObject[_link.fullPath] = tmpObj;
                if (_callback != null)
                {
                    _callback(tmpObj);
                }
            }
            else if (_callback != null)
            {
                // On failure the callback still runs with null, keeping the pending counts moving
                // toward zero.
                _callback(null);
            }
        }, null, WWWExistType.ExistTime);
    }

    /// <summary>
    /// Empties the static cache for every instance.
    /// </summary>
    public static void ClearCache()
    {
        effectCacheObject.Clear();
    }

    // Use this for initialization
    void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
