/*
 * Serializable shop row with nameLid, pageCount and npcid integers.
 */
using System;
using UnityEngine;
[Serializable]
public class ShopData
{
    public int id;
    public int nameLid;
    public int pageCount;
    public int npcid;
}
