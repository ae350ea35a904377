/*
 * Renders one battle history row: OnChange maps the record type to a language format string, fills
 * in the date, and formats the enemy name and rank into that string. OnClickPlay requests a replay
 * of that record from the server.
 */
using System;
using UnityEngine;
using DraviLix;

public class HistoryInfoUI : BetterScrollObject
{

    private HistoryInfo historyInfo;
    public UILabel time;
    public UILabel info;
    public Transform play;
    protected override void OnInit()
    {

    }

    protected override void OnChange()
    {
        historyInfo = Data as HistoryInfo;
        string result = string.Empty;
        if (historyInfo != null)
        {
            // Types not listed leave result empty, so the info text comes out empty.
            switch ((PABattleHistoryType)historyInfo.type)
            {
                case PABattleHistoryType.fail_atk:
                    result = LanguageManager.Instance.GetLanguage(6143);
                    break;
                case PABattleHistoryType.fail_def:
                    result = LanguageManager.Instance.GetLanguage(6141);
                    break;
                case PABattleHistoryType.win_changed_atk:
                    {
                        result = LanguageManager.Instance.GetLanguage(6142);
                        break;
                    }
                case PABattleHistoryType.win_not_changed_atk:
                    {
                        result = LanguageManager.Instance.GetLanguage(6144);
                        break;
                    }
                case PABattleHistoryType.win_changed_def:
                    {
                        result = LanguageManager.Instance.GetLanguage(6140);
                        break;
                    }
                case PABattleHistoryType.win_not_changed_def:
                    {
                        result = LanguageManager.Instance.GetLanguage(6143);
                        break;
                    }
                default:
                    break;
            }


            DateTime dt = GameTime.GetCurDataTime(historyInfo.time);

            // Shows only the month and day, in the form [month/day] with no zero padding.
            time.text = "[" + dt.Month + "/" + dt.Day + "]";
            string name = historyInfo.enemy_name;
            // Enemy ids up to 10000 get a fixed language name instead of enemy_name.
            if (historyInfo.enemy_id <= 10000)
            {
                name = LanguageManager.Instance.GetLanguage(4472);
            }
            // Argument {0} of the format string takes the name and {1} takes the rank.
            info.text = string.Format(result, name, historyInfo.rank_pos.ToString());
        }
    }

    /// <summary>
    /// Refuses a replay during combat or while in a team (teamid above 0), showing a notice in each
    /// case; otherwise it sends PAPlayReq with the record id and sets the colosseum replay flag.
    /// </summary>
    public void OnClickPlay()
    {
        if (MainGame.Instance != null && MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(707);
            return;
        }
        if (MyTeamInfo.Instance.teamid > 0)
        {
            GameNotice.ShowNotice(697);
            return;
        }
        if (historyInfo != null)
        {
            PAPlayReq req = new PAPlayReq();
            req.battle_record_id = historyInfo.battle_record_id;
            NetworkManager.Instance.SendMsgToServer<PAPlayReq>(req);
            ColosseumManager.Instance.replay = true;
        }
    }
}
