/*
 * Serializable references to a named object inside an asset bundle, keyed as assetName@dataName,
 * plus a skinned-mesh link and a renderer-and-transform holder component.
 */
using System;
using UnityEngine;

[Serializable]
public class DataLink
{
    public string assetName;
    public string dataName;

    public string fullPath { get { return string.Format("{0}@{1}", assetName, dataName); } }
}

[Serializable]
public class SkinnedMeshRendererLink
{
    public SkinnedMeshRenderer  skinnedMesh;
    public DataLink             linkData;
}

public class T4MBillBObjSC : MonoBehaviour
{
    [HideInInspector]
    public Renderer Render;
    [HideInInspector]
    public Transform Transf;
}
