/*
 * Serializable career record holding only public fields. It does no lookups or checks, so
 * references such as nextCareer are bare ints, and nothing confirms that they match any record.
 */
using System;


[Serializable]
public class CareerData
{
    public int id;
    public int nameLid;
    public int type;
    public int isFirst;
    public int gold;
    public int title;
    public int nextCareer;
    public int needTask;
    public string needItem;
    public int upInfoLid;
    public int needlevel;
    public string icon;
    public string bigIcon;
    public string mainEquip;
    public int careerDesLid;
    public int needBreakLevel;
    public int skillMaxLevelDesLid;
    public int equipMaxLevelDesLid;
    public string unlockSkill;
    public int npc;

    public int recommendPointID;

    public string showSpecialSkill;

    public int careerTitleLid;
    /// <summary>
    /// openCareer and openCareerServer are separate fields, as are bonusGrowth and
    /// bonusGrowthServer below. Nothing here keeps either pair in step.
    /// </summary>
    public string openCareer;
    public string openCareerServer;
    public int changeLevel;
    public int quality;
    public string SpecialSkill;
    public int costType;
    public int costNum;
    /// <summary>
    /// maxLevel and nowMaxLevel are independent fields. The class does not require nowMaxLevel to
    /// stay at or below maxLevel.
    /// </summary>
    public int maxLevel;
    public int nowMaxLevel;
    public int qualityCount;
    public int levelReduce;
    public int needIntimacy;
    public int intimacyReduce;

    public int bonusGrowth;
    public int bonusGrowthServer;
    public int crystalNum;
    public int taskDesLid;
    public int showLevelReduce;

    public int intimacyLv;
    public int showWeaponId;

    public int strengthenLevel;

    public int showMagicAni;
}
