using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GameParamData rows in file order.
/// Loaded from Config/GameParamTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GameParamTable : ScriptableObject, IDataList
{
    public List<GameParamData> itemList = new List<GameParamData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GameParamData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GameParamData)_data);
    }
}

/// <summary>
/// One row of GameParamTable.
/// </summary>
[Serializable]
public class GameParamData
{
    public int id;
    public int showModelID;
    public int maxPartnerCount;
    public int tameItem;
    public int equipBagMax;
    public int refreshMallMoney;
    public int tradeMaxPrice;
    public int addExpValue;
    public int buydblExp;
    public int guildMaxLevel;
    public int hangcombattime;
    public int hangseektime;
    public int maxQuality;
    public int goldboxId;
    public string guildCombin;
    public int mallMaxPriceRate;
    public int mallPerPriceRate;
    public int masterRenameCostType;
    public int masterResetCost;
    public int monthBuyTimes;
    public int partnerResetCost;
    public int sealedGroundsMaxLevel;
    public int tameCycle;
    public int tameTime;
    public string viewPlayerNum;
    public float aotoTaskTime;
    public int completeTask;
    public int crystalBonusGrowth;
    public string equipNeedItem;
    public int grapItemID;
    public int hangUpCost;
    public int hollystoneItem;
    public int mallSellCount;
    public int masterCarryPassiveSkillCount;
    public int maxTradePoundage;
    public int minTradePoundage;
    public int partnerCarryPassiveSkillCount;
    public int partnerRenameCostType;
    public int showMarkLevel;
    public int tameCount;
    public int tameIntimacy;
    public int tradeEverydayTax;
    public int tradePoundageCoeff;
    public int autoFightLevel;
    public string boothsLevel;
    public string buyGoldshowModelID;
    public int changeGuildNoticeCostMallMoney;
    public int cost;
    public int equipBagMin;
    public int friendLimitNum;
    public int masterRenameCost;
    public int maxBagNum;
    public int needGold;
    public int partnerRenameCost;
    public int petshopcoeff;
    public int treasureMapRankCount;
    public int vpItemID;
    public int Autopointlevel;
    public float ChatCD;
    public int arenaShopID;
    public int battleExitLevel;
    public int beastSoulMaxNum;
    public int chatqueeNum;
    public int commentIos;
    public int commentLater;
    public int completeTower;
    public int darkTime;
    public int duration;
    public string equipNeedLv;
    public string equipTypeIcon;
    public string expItemID;
    public int fbshowAwardId;
    public int forgetBeastSoulCost;
    public int forgetBeastSoulType;
    public int gemID;
    public int getPartnerSoulType;
    public int givedblExp;
    public string grabPetItemID;
    public int guildProtectDay;
    public int hangbagmax;
    public int initBagNum;
    public int initcaijibag;
    public int intimacyItem;
    public int leasthp;
    public int leastmp;
    public int lockBeastSoulCost;
    public int lockBeastSoulType;
    public float loveTaskMatchTime;
    public int mallNpc;
    public int marqueeNum;
    public float maxAnLeiTime;
    public int maxEquipTitleNum;
    public float minAnLeiTime;
    public int monthBuyGift;
    public int petShopNpc;
    public string qualityCoeff;
    public int reCareerNpcID;
    public int shareAwardId;
    public int showEffectLevel;
    public int tameNPC;
    public int target;
    public float teamDistance;
    public int totalCareerCnt;
    public string washOpen;
    public int worldBuffNeedLevel;
    public int worldChatLv;

    /// <summary>
    /// The row whose Init runs last; null until a row of the table has been loaded.
    /// </summary>
    public static GameParamData Instance;

    /// <summary>
    /// Makes this row the shared Instance. If the table has several rows, the last one
    /// initialised wins.
    /// </summary>
    public void Init()
    {
        Instance = this;
    }
}
