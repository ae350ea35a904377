using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// One partner as the server sends it. TeamInfo.AddPartner and PartnerInfo.UpdatePartnerInfo copy
/// it into a PartnerInfo; ViewServerPet parses it for another player's partner.
/// </summary>
public class ServerPet
{
    public long id;
    public int configid;
    public string name;
    public int level;
    public long exp;
    public int hp;
    public int mp;
    public int career;
    public int combat_state;
    public int assistcombatpos;
    public int skillPos;
    public int free_point;
    public int tili_point;
    public int liliang_point;
    public int lingqiao_point;
    public int sudu_point;
    public int jinsheng_point;
    public long star_point_grow;
    public long tmpstargrow;
    public int basegrowth;
    public int tmpbasegrowth;
    public int crystalnum;
    public int crystalPoint;
    public int intimacy;
    public int petsoulskillcount;
    public int exchange_unlock_time;
    public int tamecount;
    public int tametime;
    /// <summary>
    /// Greater than 0 while the partner is hung up.
    /// </summary>
    public int huangstate;
    public List<ServerSkill> skills = new List<ServerSkill>();
    public List<ServerSkill> assistantSkills = new List<ServerSkill>();
    public List<ServerSkill> soulSkills = new List<ServerSkill>();

    /// <summary>
    /// Parses "id,configid,name,level,exp,hp,mp,career,combat_state,assistcombatpos,skillPos,
    /// free_point,tili_point,liliang_point,lingqiao_point,sudu_point,jinsheng_point,
    /// star_point_grow,tmpstargrow,basegrowth,tmpbasegrowth,crystalnum,crystalPoint,intimacy,
    /// petsoulskillcount,exchange_unlock_time,tamecount,tametime,huangstate,skills,
    /// assistantSkills,soulSkills". Each skill field is "0" for none, or ServerSkill strings
    /// ("id*configid*level*partnerid*place") joined by '|'; they become attack, assist and soul
    /// skills. A short or non-numeric string throws.
    /// </summary>
    public ServerPet(string _info)
    {
        string[] pi = _info.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.None);
        id = long.Parse(pi[0]);
        configid = int.Parse(pi[1]);
        name = pi[2];
        level = int.Parse(pi[3]);
        exp = long.Parse(pi[4]);
        hp = int.Parse(pi[5]);
        mp = int.Parse(pi[6]);
        career = int.Parse(pi[7]);
        combat_state = int.Parse(pi[8]);
        assistcombatpos = int.Parse(pi[9]);
        skillPos = int.Parse(pi[10]);
        free_point = int.Parse(pi[11]);
        tili_point = int.Parse(pi[12]);
        liliang_point = int.Parse(pi[13]);
        lingqiao_point = int.Parse(pi[14]);
        sudu_point = int.Parse(pi[15]);
        jinsheng_point = int.Parse(pi[16]);
        star_point_grow = long.Parse(pi[17]);
        tmpstargrow = long.Parse(pi[18]);
        basegrowth = int.Parse(pi[19]);
        tmpbasegrowth = int.Parse(pi[20]);
        crystalnum = int.Parse(pi[21]);
        crystalPoint = int.Parse(pi[22]);
        intimacy = int.Parse(pi[23]);
        petsoulskillcount = int.Parse(pi[24]);
        exchange_unlock_time = int.Parse(pi[25]);
        tamecount = int.Parse(pi[26]);
        tametime = int.Parse(pi[27]);
        huangstate = int.Parse(pi[28]);
        AddSkills(skills, pi[29], PetSkillType.attack);
        AddSkills(assistantSkills, pi[30], PetSkillType.assist);
        AddSkills(soulSkills, pi[31], PetSkillType.soul);
    }

    private static void AddSkills(List<ServerSkill> _list, string _info, PetSkillType _type)
    {
        // "0" (or nothing) means the partner has no skill of this kind.
        if (string.IsNullOrEmpty(_info) || _info == "0")
            return;
        string[] sublist = _info.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sublist)
        {
            _list.Add(new ServerSkill(str, _type));
        }
    }
}
