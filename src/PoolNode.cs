using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The idle objects an ObjectPool keeps for one path.
/// </summary>
public class PoolNode<T>
{
    public string path;

    public List<T> listObject = new List<T>();

    /// <summary>
    /// Time (Time.time) the node was last taken from or returned to.
    /// </summary>
    public float lastUseTime;

    public PoolNode(string _path)
    {
        path = _path;
        lastUseTime = Time.time;
    }
}
