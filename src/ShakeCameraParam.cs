/*
 * Serializable camera shake settings: trigger time, direction vector and shake duration.
 */
using System;
using UnityEngine;

[Serializable]
public class ShakeCameraParam
{
    public float triggelTime;//触发时间
    public Vector3 shakeDir;
    public float shakeTime;//抖动时间
}
