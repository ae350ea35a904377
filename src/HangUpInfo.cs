/*
 * Turns one HangStateAck into a list of display rows for the hang-up panel, each holding its
 * state, a localized line and, for SEEK and COMBAT, a countdown deadline. SEEK always gives one
 * row. COMBAT gives one row only when its chapter map and level config are found. RESULT gives one
 * row per reward found. Any other state gives an empty list.
 */
using System.Collections.Generic;
using DraviLix;

public class HangUpInfo
{
    public HangState state;
    public string infoStr;
    /// <summary>
    /// Left at 0 for RESULT rows; timeStr ignores it there.
    /// </summary>
    protected long endTime;

    public HangUpInfo(HangState _hs)
    {
        state = _hs;
    }

    public string timeStr
    {
        get
        {
            // Only SEEK and COMBAT show a countdown, and an expired one shows nothing; for
            // example, endTime 130 and now 100 gives "30S".
            if (state != HangState.SEEK && state != HangState.COMBAT) return string.Empty;
            int sencondTime = (int)(endTime - GameTime.CurrentTime);
            if (sencondTime <= 0) return string.Empty;
            return sencondTime.ToString() + "S";
        }
    }
    public static List<HangUpInfo> NewHangUpInfoList(HangStateAck _msg)
    {
        HangState state = (HangState)_msg.state;
        List<HangUpInfo> list = new List<HangUpInfo>();
        switch (state)
        {
            case HangState.SEEK:
                {
                    HangUpInfo info = new HangUpInfo(state);
                    info.infoStr = LanguageManager.Instance.GetLanguage(283);
                    info.endTime = GameTime.CurrentTime + GameParamData.Instance.hangseektime;
                    list.Add(info);
                }
                break;
            case HangState.COMBAT:
                {
                    // The chapter map id is chapterLevelid / 100 by integer division; for example,
                    // 1205 gives map 12. A missing map logs an error, while a missing level gives
                    // an empty list without a log.
                    ChapterMapInfo chapterMapInfo = LevelManager.Instance.GetChapterMapInfo(_msg.chapterLevelid / 100);
                    if(chapterMapInfo != null)
                    {
                        ChapterLevelInfo chapterLevelInfo = chapterMapInfo.FindChapterLevelInfo(_msg.chapterLevelid);
                        if (chapterLevelInfo != null)
                        {
                            HangUpInfo info = new HangUpInfo(state);
                            info.infoStr = LanguageManager.Instance.GetLanguage(284 ,new object[] { chapterLevelInfo.showMob});
                            info.endTime = GameTime.CurrentTime + GameParamData.Instance.hangcombattime;
                            list.Add(info);
                        }
                    }
                    else
                        Debuger.LogError ("can not find ChapterMapInfo id = " + (_msg.chapterLevelid / 100));
                }
                break;
            case HangState.RESULT:
                {
                    // 显示获金币 
					ServerAwardData awardData = new ServerAwardData(_msg.info);
					// Rows are added in order: gold, experience, partner experience, then each
					// item. An award with no gold, no experience and no items gives an empty list.
					if (awardData.gold > 0)
					{
						HangUpInfo info = new HangUpInfo(state);
						info.infoStr = LanguageManager.Instance.GetLanguage(289, new object[] { awardData.gold.ToString()});
						list.Add(info);
					}
                    // 显示获经验 
					if (awardData.exp > 0)
					{
						HangUpInfo info = new HangUpInfo(state);
						info.infoStr = LanguageManager.Instance.GetLanguage(286, new object[] { awardData.exp.ToString() });
						list.Add(info);
						//宠物经验
						if (MyTeamInfo.Instance.haveHangPartner)
						{
							// The partner row repeats the same experience figure as the team row.
							PartnerInfo petInfo = MyTeamInfo.Instance.GetHangPet;
							HangUpInfo petinfo = new HangUpInfo (state);
							petinfo.infoStr = LanguageManager.Instance.GetLanguage (287, new object[]{ petInfo.name,awardData.exp.ToString ()});
							list.Add (petinfo);
						}
					}
                    // 显示获道具
					foreach (ItemInfo item in awardData.itemList)
					{
						HangUpInfo info = new HangUpInfo(state);
						info.infoStr = LanguageManager.Instance.GetLanguage(288, new object[] { item.name, item.count.ToString() });
						list.Add(info);
					}
                }
                break;
        }
        return list;

    }
}
