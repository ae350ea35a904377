/*
 * Serializable robot row with nameLid, masterPartner and level integers.
 */
using System;
[Serializable]
public class RobotData
{
    public int id;
    public int nameLid;
    public int masterPartner;
    public int level;
}
