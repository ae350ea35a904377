using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// What the combat stage is entered with: the battle (id, turn, kind, chapter param), both sides'
/// teams, the battle-wide buffs, the own team's battle state, whether the intro is skipped (a
/// battle joined while running), a whole recorded battle to replay (auto pet battles) and where
/// the player stood on the map.
/// </summary>
public class CombatChangeArgs : EventArgs
{
    public CombatType combatType;
    public long combatid;
    public int combatturn;
    public WinBattleType battleType;
    /// <summary>
    /// Comma list; the first value is the chapter level id for chapter battles.
    /// </summary>
    public string param;
    public List<TeamInfo> myCombatTeamList = new List<TeamInfo>();
    public List<TeamInfo> otherCombatTeamList = new List<TeamInfo>();
    public List<WinPbBuff> buffList = new List<WinPbBuff>();
    public CombatSelfInfo combatInfo;
    public bool jumpAni;
    public AutoPetBattleAck allBattleMsg;
    public Vector3 masterPos;

    /// <summary>
    /// What to load before the stage shows: the models of every fighter of both sides, each once.
    /// Animation clips and effects are loaded when the fighters and skills first use them.
    /// </summary>
    public void GetPreLoadingObj(out List<string> _objs, out List<string> _clips, out List<int> _effects)
    {
        _objs = new List<string>();
        _clips = new List<string>();
        _effects = new List<int>();
        List<TeamInfo> teams = new List<TeamInfo>();
        if (myCombatTeamList != null)
        {
            teams.AddRange(myCombatTeamList);
        }
        if (otherCombatTeamList != null)
        {
            teams.AddRange(otherCombatTeamList);
        }
        foreach (TeamInfo team in teams)
        {
            AddModel(_objs, team.combatMaster);
            AddModel(_objs, team.combatPartner);
            if (team.assistPartners != null)
            {
                foreach (WinInfo wi in team.assistPartners)
                {
                    AddModel(_objs, wi);
                }
            }
        }
    }

    private static void AddModel(List<string> _objs, WinInfo _info)
    {
        if (_info == null || _info.modelData == null)
        {
            return;
        }
        string path = _info.modelPath;
        if (!string.IsNullOrEmpty(path) && !_objs.Contains(path))
        {
            _objs.Add(path);
        }
    }
}
