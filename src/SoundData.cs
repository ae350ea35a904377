/*
 * Serializable sound row; music is derived from type.
 */
using System;
using UnityEngine;
[Serializable]
public class SoundData
{
    public int id;
    public string name;
    public int type;
    public int spaceFrame;
    public int initLoad;

    /// <summary>
    /// True only when type is 1; 0, 2 or any other value reads false.
    /// </summary>
    public bool music
    {
        get { return type == 1; }
    }
}
