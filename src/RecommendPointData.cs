/*
 * Serializable row of five integer auto fields, keyed by id.
 */
using System;
[Serializable]
public class RecommendPointData
{
    public int id;
    public int autotili;
    public int autoliliang;
    public int autolingqiao;
    public int autosudu;
    public int autojinsheng;
}
