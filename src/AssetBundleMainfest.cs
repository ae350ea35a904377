using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene manifest shipped as Scene/AssetBundleMainfest.unity3d: one SceneMainfest per scene
/// (its name and the bundles it depends on), which LoaderManager indexes by scene name.
/// </summary>
public class AssetBundleMainfest : ScriptableObject
{
    public List<SceneMainfest> sceneMainfests = new List<SceneMainfest>();
}
