/*
 * Serializable tower configuration row; most settings come in easy and hard pairs, such as
 * easyMinLevel/hardMinLevel, easyMaxChest/hardMaxChest and LevelCnt/hardLevelCnt.
 */
using System;
[Serializable]
public class TowerConfigData
{
    public int ID;
    public int RewardNumber;
    public int easyMinLevel;
    public int hardMinLevel;
    public int OpenLevel;
    public int BackLevelId;
    public int LevelCnt;
    public int hardLevelCnt;
    public int TeamNumbr;
    public int MasterLevels;
    public int easyExpFight;
    public int hardExpFight;
    public int easyMaxChest;
    public int hardMaxChest;
    public int easyBossMax;
    public int hardBossMax;
}
