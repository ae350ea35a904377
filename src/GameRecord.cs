using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Battle choices remembered on this device (PlayerPrefs), per role: whether battles run in auto
/// mode, each fighter's default command for auto battle, and the last special skill or bomb item
/// each fighter used (to repeat it).
/// </summary>
public static class GameRecord
{
    /// <summary>
    /// A remembered command: its type and skill or item config id.
    /// </summary>
    public class NoteSkillRecord
    {
        public WinCommandType cmd;
        public int config;

        public NoteSkillRecord(WinCommandType _cmd, int _config)
        {
            cmd = _cmd;
            config = _config;
        }
    }

    private const string aotoFightKey = "CombatAotoFight_";
    private const string aotoDefineSkillKey = "CombatAotoDefineSkill_";
    private const string noteSkillKey = "CombatNoteSkill_";

    /// <summary>
    /// Whether battles start in auto mode (false until set).
    /// </summary>
    public static bool GetRecordAotoFightFlag()
    {
        return PlayerPrefs.GetInt(aotoFightKey + roleID, 0) > 0;
    }

    public static void SetRecordAotoFightFlag(bool _aoto)
    {
        PlayerPrefs.SetInt(aotoFightKey + roleID, _aoto ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The fighter's default command; without one, the base normal skill (skill, config 0).
    /// </summary>
    public static WinAotoCommandRecord GetRecordAotoDefineSkill(long _playerID)
    {
        string value = PlayerPrefs.GetString(aotoDefineSkillKey + roleID + "_" + _playerID, string.Empty);
        string[] strs = value.Split(WinUtils.defineSemicolonSplitChar);
        int cmd;
        int config;
        if (strs.Length < 3 || !int.TryParse(strs[0], out cmd) || !int.TryParse(strs[1], out config))
        {
            return new WinAotoCommandRecord(WinCommandType.skill, 0);
        }
        WinAotoCommandRecord record = new WinAotoCommandRecord((WinCommandType)cmd, config);
        record.targets = Utils.GetLongListByComma(strs[2]);
        if (record.targets.Count == 0)
        {
            record.targets = null;
        }
        return record;
    }

    /// <summary>
    /// Saves the fighter's default command; _targets is a comma list of target ids, empty for
    /// none.
    /// </summary>
    public static void SetRecordAotoDefineSkill(long _playerID, WinCommandType _cmdType, int _configID, string _targets)
    {
        PlayerPrefs.SetString(aotoDefineSkillKey + roleID + "_" + _playerID,
            (int)_cmdType + ";" + _configID + ";" + (_targets == null ? string.Empty : _targets));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Remembers the fighter's last special skill or bomb item.
    /// </summary>
    public static void SetRecordNoteSkill(long _playerID, WinCommandType _cmdType, int _configID)
    {
        PlayerPrefs.SetString(noteSkillKey + roleID + "_" + _playerID, (int)_cmdType + ";" + _configID);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The fighter's last special skill or bomb item, or null when none was remembered.
    /// </summary>
    public static NoteSkillRecord GetRecorNoteSkill(long _playerID)
    {
        string value = PlayerPrefs.GetString(noteSkillKey + roleID + "_" + _playerID, string.Empty);
        string[] strs = value.Split(WinUtils.defineSemicolonSplitChar);
        int cmd;
        int config;
        if (strs.Length < 2 || !int.TryParse(strs[0], out cmd) || !int.TryParse(strs[1], out config))
        {
            return null;
        }
        return new NoteSkillRecord((WinCommandType)cmd, config);
    }

    /// <summary>
    /// Records are kept apart for each role played on the device.
    /// </summary>
    private static long roleID
    {
        get { return MyTeamInfo.Instance != null ? MyTeamInfo.Instance.id : 0; }
    }
}
