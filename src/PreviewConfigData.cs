/*
 * Stores preview setup rows in itemList, filled by AddDataObj, as plain serialized fields. They
 * describe a camera transform, an optional light, and root and light transforms with Quaternion
 * rotations. Unlike the other rows, a row here has no id field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PreviewConfigTable : ScriptableObject, IDataList
{

	public List<PreviewConfigData> itemList = new List<PreviewConfigData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PreviewConfigData)_data);
    }
}
[Serializable]
public class PreviewConfigData{
	public string preview;
	public Vector3 transformPosition;
	public Vector3 transformScale;
	public int transformCameraFlags;
	public int transformCamermMask;
	public int transformHaveLight;
	/// <summary>
	/// Camera near, far, field of view, light intensity and colour are stored as strings, so any
	/// number or colour has to be parsed from them wherever they are used.
	/// </summary>
	public string transformCameraNear;
	public string transformCameraFar;
	public string transformLinghtIntensity;
	public string transformLightColor;
	public string transformCamerFieldOfView;
	public int haveLight;
	public Vector3 rootLocalPosition;
	public Quaternion rootLocalRotate;
	public Vector3 rootLocalScale;
	public Vector3 lightLocalPosition;
	public Quaternion lightLocalRotate;
	public Vector3 lightLocalScale;
	public string lightColor;
	public int lightType;
	public float lightRange;
	public float lightAngle;
	public string linghtIntensity;
}
