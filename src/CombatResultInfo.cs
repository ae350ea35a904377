/*
 * Holds the plain data records used around combat: the end-of-battle result, each partner's state
 * entering and during a fight, damage events and damage rankings, animated emoji config, and
 * equipment attribute ranges. The result record reads the team's arena score when it is created,
 * so later code can compare the old score with the new one. CombatSelfInfo merges server player
 * snapshots into its partner list and creates entries from the team on demand. EmojiGifInfo loads
 * config rows through LoaderManager and exposes each field as a read-only property.
 */
using UnityEngine;
using DraviLix;
using System.Collections.Generic;


//战斗结算的信息保存类
public class CombatResultInfo
{
    public CombatResultInfo()
    {
        // The score is read at construction time, so create this object before the arena score
        // changes or the starting value is lost.
        startArenaScore = MyTeamInfo.Instance.arenaScore;
    }

    public ServerAwardData awardInfo; //战斗下发的结算信息
    public bool isWin; //是否胜利
    public int startArenaScore;
    


    public int copyFightId;
    public int starCount;

    public List<CombatSavePartnerInfo> partnerList = new List<CombatSavePartnerInfo>(); //战斗中玩家和伙伴的信息
}

public class CombatPartnerInfo
{
    public PartnerInfo partner;
    public bool hassummon;
    public int curhp;



    public CombatPartnerInfo(PartnerInfo _p,bool _summon)
    {
        partner = _p;
        hassummon = _summon;
    }
}

#region combat input

//战斗入场信息
public class CombatSelfInfo
{
    public List<CombatPartnerInfo> combatPartnerList = new List<CombatPartnerInfo>();
    public int useItemCount;
    public int maxItemUseCount;



    /// <summary>
    /// With a null snapshot the partner list stays empty and both item counts stay zero until
    /// UpdateInfo is called.
    /// </summary>
    public CombatSelfInfo(TeamInfo _team, WinPbSimplePlayer _sp)
    {
        if (_sp != null)
        {
            UpdateInfo(_team, _sp);
        }
    }


    /// <summary>
    /// Returns an existing entry when one matches the id. Otherwise it asks the team for the
    /// partner and appends a new entry with hassummon false and curhp 0, so later lookups return
    /// that same object. When the team has no such partner it returns null and adds nothing.
    /// </summary>
    public CombatPartnerInfo FindCombatPartnerInfo(TeamInfo _team, long _id)
    {
        foreach (CombatPartnerInfo _p in combatPartnerList)
        {
            if (_p.partner.id == _id)
            {
                return _p;
            }
        }


        PartnerInfo pi = _team.GetPartnerInfo(_id);
        if (pi != null)
        {
            CombatPartnerInfo _cp = new CombatPartnerInfo(pi, false);
            combatPartnerList.Add(_cp);
            return _cp;
        }


        return null;
    }

    /// <summary>
    /// _sp must not be null. Item counts are copied first. Then each snapshot partner overwrites
    /// the summon flag and hp of its entry, and partners the team does not know are skipped.
    /// </summary>
    public void UpdateInfo(TeamInfo _team,WinPbSimplePlayer _sp)
    {
        useItemCount = _sp.useItemCount;
        maxItemUseCount = _sp.maxItemUseCount;
        foreach (WinPbPartner pp in _sp.partners)
        {
            CombatPartnerInfo _cp = FindCombatPartnerInfo(_team,pp.playerid);
            if (_cp != null)
            {
                _cp.hassummon = pp.hassummon;
                _cp.curhp = pp.hp;
            }
        }
    }

    /// <summary>
    /// Unlike the overload that takes a team, this one never creates an entry and returns null when
    /// no id matches.
    /// </summary>
    public CombatPartnerInfo FindCombatPartnerInfo(long _id)
    {
        return combatPartnerList.Find(a => { return a.partner.id == _id; });
    }
}
#endregion
#region combat object
public class CombatSkillInfo
{
    public CombatSkillInfo(WinCtrl _winctrl, SkillInfo _info)
    {
        winctrl = _winctrl;
        skillInfo = _info;
    }

    public void ReSetSkill()
    {
        
    }

    public void OnUpdate()
    {
        
    }

    public WinCtrl winctrl;
    public SkillInfo skillInfo;
}


#endregion

#region DamageInfo
//战斗中受到伤害的描述类
public class DamageInfo
{
    public WinCtrl maker;
    public int value;
    public bool isBaoji;
    public bool isShanbi;
    public List<BuffInfo> bufflist = new List<BuffInfo>();

    /// <summary>
    /// Keeping this constructor private means every damage record is created through the
    /// constructor that takes a maker.
    /// </summary>
    private DamageInfo()
    {

    }

    public DamageInfo(WinCtrl _maker)
    {
        maker = _maker;
        value = 0;
    }
}
#endregion

#region DamageRankInfo
public class DamageRankInfo
{
    public DamageRankInfo()
    {
        
    }

    public int rank;
    public string name;
    public int damage;
}
#endregion


#region
public class EmojiGifInfo
{
    public EmojiGifInfo(EmojiGifData _data)
    {
        emojiGifData = _data;
    }

    /// <summary>
    /// Each config row gets its own wrapper, and an empty config yields an empty list rather than
    /// null.
    /// </summary>
    public static List<EmojiGifInfo> GetAllEmojiGifInfo()
    {
        List<EmojiGifData> datas = LoaderManager.Instance.GetAllConfigData<EmojiGifData>();
        List<EmojiGifInfo> infos = new List<EmojiGifInfo>();

        if (datas.Count > 0)
        {
            foreach (EmojiGifData data in datas)
            {
                infos.Add(new EmojiGifInfo(data));
            }
        }

        return infos;
    }

    /// <summary>
    /// Returns null when no config row has this id.
    /// </summary>
    public static EmojiGifInfo GetNewEmojiGifInfo(int id)
    {
        EmojiGifData data = LoaderManager.Instance.GetConfigData<EmojiGifData>(id);

        if(data != null)
            return new EmojiGifInfo(data);

        return null;
    }

    public int Id
    {
        get { return emojiGifData.id; }
    }

    public int Type
    {
        get { return emojiGifData.type; }
    }

    public string Name
    {
        get { return emojiGifData.name; }
    }

    public int Width
    {
        // Width is taken from the row's length field.
        get { return emojiGifData.length; }
    }

    public int Height
    {
        get { return emojiGifData.height; }
    }

    public int Num
    {
        get { return emojiGifData.num; }
    }

    public int HorCount
    {
        get { return emojiGifData.horCount; }
    }

    public int VerCount
    {
        get { return emojiGifData.verCount; }
    }

    public float FrameTime
    {
        // The string is parsed on every read with the invariant culture, so "0.1" reads the same
        // under any locale; a non-numeric value throws.
        get { return float.Parse(emojiGifData.frameTime, System.Globalization.CultureInfo.InvariantCulture); }
    }

    public int Languageid
    {
        get { return emojiGifData.languageid; }
    }

    public string Language
    {
        get
        {
            // A language id of zero or less means there is no text, so this returns null.
            if (emojiGifData.languageid > 0)
                return LanguageManager.Instance.GetLanguage(emojiGifData.languageid);

            return null;
        }
    }

    private EmojiGifData emojiGifData;
}
#endregion


#region 装备升级 改变属性时 刚进来的属性取值
public class EquipAttributeRangeInfo
{
    public EquipAttributeRangeInfo(WinAttributeType _type, int _min, int _max)
    {
        attribute = _type;
        minValue = _min;
        maxValue = _max;
    }

    public WinAttributeType attribute;
    public int minValue;
    public int maxValue;
}

#endregion
