/*
 * Serializable task row: a large set of integer settings, flags and ids, with npcid, taskProgress,
 * needAttribute, part and monsterPart as strings.
 */
using System;
[Serializable]
public class TaskData
{
    public int id;
    public int type;
    public int subType;
    public int nameLid;
    public int infoLid;
    public int finishLid;
    public int taskCount;
    public int needLevel;
    public int awardID;
    /// <summary>
    /// npcid is a string here, whereas npcFunID and getTargetNpcid are integers.
    /// </summary>
    public string npcid;
    public int npcFunID;
    public int guideItem;
    public int itemType;
    public int itemID;
    public int itemTaskNeed;
    public int mobID;
    public int limitTime;
    public int openGuideFunID;
    public int finish;
    public int needAoto;
    public int combatState;
    /// <summary>
    /// taskProgress is text, so any ids it holds are parsed by whatever reads it.
    /// </summary>
    public string taskProgress;
    public int addTaskStoryID;
    public int finishTaskStoryID;
    public int canCancel;
    public int openWndType;
    public int openNpcFunWnd;
    public int canFly;
    public int simpleDesLid;
    public string needAttribute;
    public int aotoBattle;
    public int battleFlag;
    public int getTargetNpcid;
    public string part;
    public string monsterPart;
    public int topTask;
    public int aotoFindCauseAnLei;
    public int showNotice;
    public int needTeam;
    public int buyAuto;
    public int startNoticeID;
    public int grabPetEffectID;
}
