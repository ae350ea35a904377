/*
 * Builds a race's id and display name from a PartnerRareData row; a null row gives id 0 and the
 * text of language entry 22.
 */
using UnityEngine;
/// <summary>
/// 种族信息
/// </summary>
public class RaceInfo
{
    public int raceID;
    public string raceName;
    public RaceInfo(PartnerRareData _rdata)
    {
        if(_rdata == null)
        {
            raceID = 0;
            raceName = LanguageManager.Instance.GetLanguage(22);
        }
        else
        {
            raceID = _rdata.id;
            // The quality used for coloring is the id minus one, so id 1 is colored as quality 0.
            raceName = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(_rdata.typeLid), _rdata.id - 1);
        }
    }
}
