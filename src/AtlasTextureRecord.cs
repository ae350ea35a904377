using System;
using UnityEngine;

/// <summary>
/// Sits on a UI atlas prefab whose texture is shipped apart from it: it records the texture's
/// name, and LoadTexture fetches that texture through LoaderManager, puts it on the atlas
/// material and then hands back the atlas. With no name recorded, the texture is named after
/// the prefab.
/// </summary>
public class AtlasTextureRecord : MonoBehaviour
{
    public UIAtlas atlas;
    public string textureName;

    public void LoadTexture(Action<UIAtlas> _onComplete)
    {
        UIAtlas uiatlas = atlas != null ? atlas : GetComponent<UIAtlas>();
        string texname = string.IsNullOrEmpty(textureName) ? gameObject.name : textureName;

        LoaderManager.Instance.GetUITexture(texname, (tex) =>
        {
            if (uiatlas != null && uiatlas.spriteMaterial != null)
            {
                uiatlas.spriteMaterial.mainTexture = tex;
            }
            if (_onComplete != null)
            {
                _onComplete(uiatlas);
            }
        });
    }
}
