/*
 * Serializable skill position row holding only needQuality besides id.
 */
using System;
[Serializable]
public class SkillPosData
{
    public int id;
    public int needQuality;
}
