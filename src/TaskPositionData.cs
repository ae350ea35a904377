/*
 * Serializable row pairing an integer id with a Unity Vector3 position.
 */
using System;
using UnityEngine;
[Serializable]
public class TaskPositionData
{
    public int id;
    public Vector3 pos;
}
