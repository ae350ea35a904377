using System;
using UnityEngine;

/// <summary>
/// A mesh filter of an effect prefab whose mesh was stripped from the prefab and is loaded apart
/// from the asset bundle entry linkData (ParticleEffectLink.GenerateEffect).
/// </summary>
[Serializable]
public class MeshFilterLink
{
    public MeshFilter meshFilter;
    public DataLink linkData;
}
