/*
 * Serializable sign row pairing awardid with a vipLevel integer.
 */
using System;
using UnityEngine;
[Serializable]
public class SignData
{
    public int id;
    public int awardid;
    public int vipLevel;
}
