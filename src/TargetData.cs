/*
 * Serializable target row: type, targetCount, conditonA/B, desLanID and needclientlevel integers.
 */
using System;
[Serializable]
public class TargetData
{
    public int id;
    public int type;
    public int targetCount;
    public int conditonA;
    public int conditonB;
    public int desLanID;
    public int needclientlevel;
}
