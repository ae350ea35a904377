using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A material of an effect prefab whose textures were stripped from the prefab and are loaded
/// apart (ParticleEffectLink.GenerateEffect): the material and, per texture, the shader property
/// and the asset bundle entry it comes from.
/// </summary>
[Serializable]
public class MaterialLink
{
    public Material mat;
    public List<MateriaTexturelLink> textList = new List<MateriaTexturelLink>();
}
