/*
 * Serializable record with an id and two unparsed strings, awardid and items.
 */
using System;


[Serializable]
public class CollectionData
{
    public int id;
    public string awardid;
    public string items;
}
