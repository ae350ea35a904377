/*
 * Serializable row; combinitems and useItems are strings, groupLid and desLid integers.
 */
using System;
[Serializable]
public class SoulCombinData
{
    public int id;
    public int groupLid;
    public string combinitems;
    public int desLid;
    public string useItems;
}
