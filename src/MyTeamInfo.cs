using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The player's own team: the TeamInfo of the logged-in role plus what only the player sees about
/// it (currencies, counters, states, recharge flags). Most values are team attributes that the
/// server sends through SetTeamAttribute, SetTeamLongAttribute and SetTeamStringAttribute, which
/// raise the change events windows listen to. Values the server sends outside the attributes
/// (double-exp counters, cross-realm results) are plain fields set by the message handlers.
/// Rebuilt by GameDataManager on every new session.
/// </summary>
public class MyTeamInfo : TeamInfo, IGameData
{
    public static MyTeamInfo Instance;

    /// <summary>
    /// Raised when a partner goes into or out of combat.
    /// </summary>
    public Action actionCombatPartnerChange;
    /// <summary>
    /// Like actionCombatPartnerChange (and assist position changes), once per frame.
    /// </summary>
    public FrameAction frameActionPartnerStateChange = new FrameAction();
    /// <summary>
    /// Raised when the set of tamed partners or their tame time changes.
    /// </summary>
    public Action actionTamePartnerChange;
    /// <summary>
    /// Raised when the server confirmed added or reset attribute points.
    /// </summary>
    public Action actionAddPointUpdateSuccess;
    /// <summary>
    /// Raised with the partner id when the server confirmed a career (star) advance.
    /// </summary>
    public Action<long> actionCareerUpdateSuccess;

    // Double experience: today's count still to take (dexp_point_pool_sys), the points held (dexp_point_pool), the
    // count bought today (dexp_point_buy_count).
    public int canGetDExpCount;
    public int nowDExpCount;
    public int dExpBuyCount;

    // Cross-realm battle: seconds left of the season, wins, win rate.
    public int crRemainTime;
    public int crWinFight;
    public string crWinRate = string.Empty;

    private bool mbAotoFight;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
    }

    public void AddPointUpdateSuccess()
    {
        if (actionAddPointUpdateSuccess != null)
            actionAddPointUpdateSuccess();
    }

    public void CareerUpdateSuccess(long _partnerId)
    {
        if (actionCareerUpdateSuccess != null)
            actionCareerUpdateSuccess(_partnerId);
    }

    public void UpdateTamePartnerList()
    {
        if (actionTamePartnerChange != null)
            actionTamePartnerChange();
    }

    /// <summary>
    /// Remembers whether the last battle was fought automatically.
    /// </summary>
    public void SetAotoFightFlag(bool _aoto)
    {
        mbAotoFight = _aoto;
    }

    protected override void OnPartnerAttributeChange(WinAttributeType _winattr, int _old, int _new)
    {
        base.OnPartnerAttributeChange(_winattr, _old, _new);
        if (_winattr == WinAttributeType.combatstate)
        {
            if (actionCombatPartnerChange != null)
                actionCombatPartnerChange();
            frameActionPartnerStateChange.FireAction();
        }
        else if (_winattr == WinAttributeType.assistcombatpos)
        {
            frameActionPartnerStateChange.FireAction();
        }
    }

    /// <summary>
    /// Amount of a shop currency the player holds.
    /// </summary>
    public int GetShopCostValue(ShopCostType _type)
    {
        switch (_type)
        {
            case ShopCostType.gold:
                return gold;
            case ShopCostType.money:
                return money;
            case ShopCostType.mallmoney:
                return mallMoney;
            case ShopCostType.kind:
                return kindPoint;
            case ShopCostType.honor:
                return honor;
            case ShopCostType.guildcontribution:
                return guildContribution;
            case ShopCostType.trophy:
                return trophy;
            case ShopCostType.crown:
                return GetTeamAttribute(TeamAttribute.crown);
            case ShopCostType.pitpoint:
                return petPoint;
        }
        return 0;
    }

    public bool HasTeamBuff(TeamBuff _buff)
    {
        switch (_buff)
        {
            case TeamBuff.worldlevel:
                {
                    // The world level bonus is for roles far enough below the world level, once
                    // they have reached the level the buff needs.
                    if (masterPartner == null || FoodManager.Instance == null)
                        return false;
                    int showLevel = masterPartner.showTownLevel;
                    return showLevel >= GameParamData.Instance.worldBuffNeedLevel
                        && showLevel < GameUtils.GetNoCareerShowIntLevel(FoodManager.Instance.worldLevel) - 20;
                }
            case TeamBuff.hp:
                return teamHp > 0;
            case TeamBuff.mp:
                return teamMp > 0;
            case TeamBuff.petcard:
                return petCard > 0 && petCardTime > GameTime.CurrentTime;
            case TeamBuff.pettame:
                return GetTamePartnerInfo().Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Whether a market listing is in the bookmarked list (mall_forever, comma separated ids).
    /// </summary>
    public bool IsViewMallItem(long _mallid)
    {
        string forever = GetTeamStringAttribute(TeamAttribute.mall_forever);
        if (string.IsNullOrEmpty(forever))
            return false;
        List<long> ids = Utils.GetLongListByComma(forever);
        return ids != null && ids.Contains(_mallid);
    }

    /// <summary>
    /// The highest level of the level table.
    /// </summary>
    public int MaxLevel
    {
        get
        {
            int max = 0;
            List<LevelUpData> list = LoaderManager.Instance.GetAllConfigData<LevelUpData>();
            if (list != null)
            {
                foreach (LevelUpData data in list)
                {
                    max = Mathf.Max(max, data.id);
                }
            }
            return max;
        }
    }

    // ---------------------------------------------------------------- currencies
    public int gold
    {
        get { return GetTeamAttribute(TeamAttribute.gold); }
    }

    public int money
    {
        get { return GetTeamAttribute(TeamAttribute.money); }
    }

    public int mallMoney
    {
        get { return GetTeamAttribute(TeamAttribute.mall_money); }
    }

    public int soul
    {
        get { return GetTeamAttribute(TeamAttribute.soul); }
    }

    public int honor
    {
        get { return GetTeamAttribute(TeamAttribute.honor); }
    }

    public int trophy
    {
        get { return GetTeamAttribute(TeamAttribute.trophy); }
    }

    public int kindPoint
    {
        get { return GetTeamAttribute(TeamAttribute.kind); }
    }

    public int petPoint
    {
        get { return GetTeamAttribute(TeamAttribute.pit_point); }
    }

    public int vp
    {
        get { return GetTeamAttribute(TeamAttribute.vp); }
    }

    public int maxVp
    {
        get { return GetTeamAttribute(TeamAttribute.maxVp); }
    }

    public int sp
    {
        get { return GetTeamAttribute(TeamAttribute.sp); }
    }

    // ---------------------------------------------------------------- bags and partners
    public int bagcount
    {
        get { return GetTeamAttribute(TeamAttribute.bagcount); }
    }

    public int equipBagCount
    {
        get { return GetTeamAttribute(TeamAttribute.equipbagcount); }
    }

    /// <summary>
    /// Partner slots the player owns.
    /// </summary>
    public int maxPartnerCount
    {
        get { return GetTeamAttribute(TeamAttribute.partner_count); }
    }

    /// <summary>
    /// Id of the partner following the player in town.
    /// </summary>
    public long showPartnerID
    {
        get { return GetTeamLongAttribute(TeamAttribute.idpetid); }
    }

    public int combatSeat
    {
        get { return GetTeamAttribute(TeamAttribute.combatseat); }
    }

    public int petCard
    {
        get { return GetTeamAttribute(TeamAttribute.pet_card); }
    }

    /// <summary>
    /// End of the pet card, in server seconds.
    /// </summary>
    public long petCardTime
    {
        get { return GetTeamLongAttribute(TeamAttribute.pet_cardtime); }
    }

    public int teamHp
    {
        get { return GetTeamAttribute(TeamAttribute.team_hp); }
    }

    public int teamMp
    {
        get { return GetTeamAttribute(TeamAttribute.team_mp); }
    }

    public bool hasFinishCareerTask
    {
        get { return GetTeamAttribute(TeamAttribute.career_up_task) != 0; }
    }

    public int todayBuyVpCount
    {
        get { return GetTeamAttribute(TeamAttribute.todaybuyvpcount); }
    }

    public int todayWashCount
    {
        get { return GetTeamAttribute(TeamAttribute.todaywashcount); }
    }

    // ---------------------------------------------------------------- hang up
    public bool isHangUp
    {
        get { return GetTeamAttribute(TeamAttribute.is_hang_state) != (int)HangState.NONE; }
    }

    public int hangPoint
    {
        get { return GetTeamAttribute(TeamAttribute.hangpoint); }
    }

    public int hangPetBuyCount
    {
        get { return GetTeamAttribute(TeamAttribute.hang_pet_buy_count); }
    }

    /// <summary>
    /// Seconds left of the extra hang-up experience (hangexptime is its end, in server seconds).
    /// </summary>
    public int hangDoubleExpLeftTime
    {
        get { return Mathf.Max(0, (int)(GetTeamAttribute(TeamAttribute.hangexptime) - GameTime.CurrentTime)); }
    }

    /// <summary>
    /// The partner that hangs up with the player, or null.
    /// </summary>
    public PartnerInfo GetHangPet
    {
        get
        {
            List<PartnerInfo> list = GetPartnerList(a => !a.isMasterPartner && a.inHangUp);
            return list.Count > 0 ? list[0] : null;
        }
    }

    public bool haveHangPartner
    {
        get { return GetHangPet != null; }
    }

    // ---------------------------------------------------------------- gathering
    public bool isCaiJi
    {
        get { return GetTeamAttribute(TeamAttribute.collection_state) != 0; }
    }

    /// <summary>
    /// Seconds left of the gathering speed-up.
    /// </summary>
    public int caijiAddSpeedTime
    {
        get { return GetTeamAttribute(TeamAttribute.caiji_speed_time); }
    }

    public long caijiSpeedCount
    {
        get { return GetTeamLongAttribute(TeamAttribute.caiji_speed_count); }
    }

    /// <summary>
    /// Start of the running gather, in server milliseconds.
    /// </summary>
    public long caijiStamp
    {
        get { return GetTeamLongAttribute(TeamAttribute._unstamp_caiji); }
    }

    public int caijiBagNum
    {
        get { return GetTeamAttribute(TeamAttribute.caiji_bag_max); }
    }

    /// <summary>
    /// Seconds left of the encounter-free item (bidi_item_time is its end, in server seconds).
    /// </summary>
    public int bidiLeftTime
    {
        get { return Mathf.Max(0, (int)(GetTeamLongAttribute(TeamAttribute.bidi_item_time) - GameTime.CurrentTime)); }
    }

    // ---------------------------------------------------------------- sign in, liveness
    public int signCount
    {
        get { return GetTeamAttribute(TeamAttribute.sign); }
    }

    public bool hasSigned
    {
        get { return GetTeamAttribute(TeamAttribute.signed) != 0; }
    }

    public int allSignCount
    {
        get { return GetTeamAttribute(TeamAttribute.sign2); }
    }

    public int livenessCount
    {
        get { return GetTeamAttribute(TeamAttribute.liveness_point); }
    }

    public int livenessWeekCount
    {
        get { return GetTeamAttribute(TeamAttribute.liveness_week_point); }
    }

    // ---------------------------------------------------------------- arena, tower, sealed area
    public int arenaGetEXPCount
    {
        get { return GetTeamAttribute(TeamAttribute.arena_exp_count); }
    }

    public int HasNoticedWhenAwardCountAchieveTen
    {
        get { return GetTeamAttribute(TeamAttribute.arena_noticeWhenAchieveTen); }
        set { SetTeamAttribute(TeamAttribute.arena_noticeWhenAchieveTen, value); }
    }

    public int crTodayTotlefight
    {
        get { return GetTeamAttribute(TeamAttribute.today_cr_fight); }
    }

    public int tower_level
    {
        get { return GetTeamAttribute(TeamAttribute.tower_level); }
    }

    public int tower_history_level
    {
        get { return GetTeamAttribute(TeamAttribute.tower_history_level); }
    }

    public int sealeLevelNum
    {
        get { return GetTeamAttribute(TeamAttribute.sealed_area_level); }
    }

    public bool iskillboss
    {
        get { return GetTeamAttribute(TeamAttribute.sealed_area_boss_flag) != 0; }
    }

    public bool isgetbox
    {
        get { return GetTeamAttribute(TeamAttribute.sealed_area_box_flag) != 0; }
    }

    // ---------------------------------------------------------------- recharge
    public long recharge_history
    {
        get { return GetTeamLongAttribute(TeamAttribute.recharge_history); }
    }

    public long recharge_buy_gold
    {
        get { return GetTeamLongAttribute(TeamAttribute.recharge_buy_gold); }
    }

    public long recharge_award_bit
    {
        get { return GetTeamLongAttribute(TeamAttribute.recharge_award_bit); }
    }

    public long recharge_bit
    {
        get { return GetTeamLongAttribute(TeamAttribute.recharge_bit); }
    }

    public int recharge_month_times
    {
        get { return GetTeamAttribute(TeamAttribute.recharge_month_times); }
    }

    public int recharge_buy_sales_typ
    {
        get { return GetTeamAttribute(TeamAttribute.recharge_buy_sales_type); }
    }

    public int recharge_buy_sales_bit
    {
        get { return GetTeamAttribute(TeamAttribute.recharge_buy_sales_bit); }
    }

    /// <summary>
    /// True while a monthly windfall gift is waiting to be claimed.
    /// </summary>
    public bool draw_month_times
    {
        get { return GetTeamAttribute(TeamAttribute.draw_month_times) > 0; }
    }

    /// <summary>
    /// True until the recommendation reward has been taken (google_recommend holds when).
    /// </summary>
    public bool isOpenGoogle_recommend
    {
        get { return GetTeamAttribute(TeamAttribute.google_recommend) == 0; }
    }
}
