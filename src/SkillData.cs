/*
 * Serializable skill row; references such as costmp, needEquip, actionID, buffIds and needWeapon
 * are strings, while targeting, buff removal and requirement counts are integers.
 */
using System;
[Serializable]
public class SkillData
{
    public int id;
    public int groupID;
    public int nameLid;
    public string icon;
    public int desLid;
    public int type;
    public string costmp;
    public int wuXingID;
    public string needEquip;
    public string levelCareer;
    public string learnCareer;
    public string scriptType;
    public int targetSide;
    public int targetFind;
    public int targetDistance;
    public int attackRange;
    public int buffRemoveType;
    public int removeBuffCount;
    public int buffRemoveID;
    public int needSelect;
    /// <summary>
    /// time and turnTime are the only float fields here.
    /// </summary>
    public float time;
    public float turnTime;
    /// <summary>
    /// passiveAttribute and combatAttribute are strings, so any numeric content in them is read
    /// elsewhere.
    /// </summary>
    public string passiveAttribute;
    public string combatAttribute;
    public string actionID;
    public string buffIds;
    public int targetRadomNum;
    public string tipsData;
    public int simpleDesLid;
    public int needItem;
    public int needItemCount;
    public string specialCareer;
    public int learnNeedPartnerLevel;
    public string needWeapon;
    public int needWeaponDesLid;
    public int rare;
    public string skillextra;
    public int updateCostType;
}
