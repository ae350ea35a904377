/*
 * Serializable rank page row, keyed by a string id rather than an int.
 */
using System;
[Serializable]
public class RankPageData
{
    public string id;
    public int nameLid;
    public int dataFormatLid;
}
