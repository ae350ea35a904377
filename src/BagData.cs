/*
 * Serializable record of four ints, with no logic or validation.
 */
using System;

[Serializable]
public class BagData
{
    public int id;
    public int type;
    public int cost;
    public int num;
}
