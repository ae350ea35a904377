/*
 * Holds one PvP combat record; strInfo fills turn, name and points into language entry 1481 on
 * success or 1482 otherwise.
 */
using UnityEngine;

public class PvpActivityHistoryInfo  
{
    public int turncount;
    public string name;

    public bool success;

    public int point;

    /// <summary>
    /// 说明字符串
    /// </summary>
    public string strInfo
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(success ? 1481 :1482, turncount.ToString(), name, point.ToString());
        }
    }
}
