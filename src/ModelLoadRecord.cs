using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a model prefab whose meshes and textures are shipped apart from it (in the Model
/// bundles): it records which material textures and which meshes to fetch, and GenerateModel
/// loads them all into the model's materials, mesh filters and skinned meshes, then calls back.
/// A model with nothing recorded is complete at once.
/// </summary>
public class ModelLoadRecord : MonoBehaviour
{
    public List<MaterialLink> materialList = new List<MaterialLink>();
    public List<MeshFilterLink> meshFilterList = new List<MeshFilterLink>();
    public List<SkinnedMeshRendererLink> skinnedMeshRendererList = new List<SkinnedMeshRendererLink>();

    public void GenerateModel(Action _complete)
    {
        int loadcount = 0;
        for (int i = 0; i < materialList.Count; ++i)
        {
            loadcount += materialList[i].textList.Count;
        }
        loadcount += meshFilterList.Count + skinnedMeshRendererList.Count;

        if (loadcount == 0)
        {
            if (_complete != null)
            {
                _complete();
            }
            return;
        }

        Action callback = () =>
        {
            loadcount--;
            if (loadcount == 0 && _complete != null)
            {
                _complete();
            }
        };

        for (int i = 0; i < materialList.Count; ++i)
        {
            MaterialLink matlink = materialList[i];
            for (int j = 0; j < matlink.textList.Count; ++j)
            {
                MateriaTexturelLink mtlink = matlink.textList[j];
                LoadLink(mtlink.linkData, (a) =>
                {
                    if (matlink.mat != null)
                    {
                        matlink.mat.SetTexture(mtlink.matProperty, a as Texture);
                    }
                    callback();
                });
            }
        }

        for (int i = 0; i < meshFilterList.Count; ++i)
        {
            MeshFilterLink mflink = meshFilterList[i];
            LoadLink(mflink.linkData, (a) =>
            {
                if (this != null && mflink.meshFilter != null)
                {
                    mflink.meshFilter.sharedMesh = a as Mesh;
                }
                callback();
            });
        }

        for (int i = 0; i < skinnedMeshRendererList.Count; ++i)
        {
            SkinnedMeshRendererLink smrlink = skinnedMeshRendererList[i];
            LoadLink(smrlink.linkData, (a) =>
            {
                if (this != null && smrlink.skinnedMesh != null)
                {
                    smrlink.skinnedMesh.sharedMesh = a as Mesh;
                }
                callback();
            });
        }
    }

    /// <summary>
    /// Takes the object dataName from the model bundle assetName; a failed download still counts
    /// as done, with nothing loaded, so the model is never left waiting.
    /// </summary>
    private void LoadLink(DataLink _link, Action<UnityEngine.Object> _callback)
    {
        if (_link == null)
        {
            _callback(null);
            return;
        }
        AssetLoader.Instance.DownLoad(GameUtils.GetModelPath(_link.assetName), (w, e) =>
        {
            UnityEngine.Object obj = null;
            if (e == AssetLoader.EResult.Success && w.assetBundle != null)
            {
                obj = w.assetBundle.Load(_link.dataName, typeof(UnityEngine.Object));
            }
            _callback(obj);
        }, null, WWWExistType.ExistTime);
    }
}
