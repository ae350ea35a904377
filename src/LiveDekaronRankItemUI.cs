/*
 * One row of the cross-server ranking list, filled from the ServerCrossQueryRankData that the
 * scroll view assigns as Data. OnChange redraws the row. The row's position in the list (CurIndex)
 * gives the shown rank, and the first three rows get larger rank text in their own colors. The row
 * whose name equals the player's team name gets a separate background color.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class LiveDekaronRankItemUI : BetterScrollObject {
    public UISprite mSprBk;
    public UILabel mLabRank;
    public UILabel mLabName;
    public UILabel mLabKill;
    public UILabel mLabDead;
    public UILabel mLabContinuekill;
    public UILabel mLabExp;
    public UILabel mLabExpTimes;
    public UIGrid mGrExp;
    public UILabel mLabHounor;
    public UILabel mLabHounorTimes;
    public UIGrid mGrHounor;
    public UILabel mLabServer;
    public UISprite mSprCountry;

    //低于第三名的字体
    int normalfontsize = 12;
    //1-3名的排名字体
    int rankfontsize = 25;
    //第一名
    Color firstcolor = new Color(255f / 255f, 237f / 255f, 0f / 255f, 255f / 255f);
    //第二名
    Color secondcolor = new Color(225f / 255f, 225f / 255f, 194f / 255f, 255f / 255f);
    //第三名
    Color thirdcolor = new Color(126f / 255f, 117f / 255f, 0f / 255f, 255f / 255f);
    //普通排名颜色
    Color normalcolor = new Color(147f / 255f, 85f / 255f, 24f / 255f, 255f / 255f);
    //默认背景颜色
    Color normalBkColor = new Color(255f / 255f, 243f / 255f, 208f / 255f, 255f / 255f);
    //自己的背景颜色
    Color mycolor = new Color(182f / 255f, 255f / 255f, 122f / 255f, 255f / 255f);


    protected override void OnInit() {
    }

    /// <summary>
    /// Returns null when no data is assigned, so RefreshUI then leaves the row unchanged. If Data
    /// holds another type, the cast throws.
    /// </summary>
    public ServerCrossQueryRankData nowInfo {
        get {
            if (Data != null) {
                return (ServerCrossQueryRankData)Data;
            }
            return null;
        }
    }

    protected override void OnChange() {
        RefreshUI();
    }

    public void RefreshUI() {
        ServerCrossQueryRankData data = nowInfo;
        if (data != null) {
            // CurIndex is zero-based. Indices 0, 1 and 2 take the first, second and third colors
            // with font size 25. Every later row uses the normal color and size 12.
            switch (CurIndex) {
                case 0:
                    mLabRank.color = firstcolor;
                    mLabRank.fontSize = rankfontsize;
                    break;
                case 1:
                    mLabRank.color = secondcolor;
                    mLabRank.fontSize = rankfontsize;
                    break;
                case 2:
                    mLabRank.color = thirdcolor;
                    mLabRank.fontSize = rankfontsize;
                    break;
                default:
                    mLabRank.color = normalcolor;
                    mLabRank.fontSize = normalfontsize;
                    break;
            }

            // The shown rank comes from the list position, not from the data: index 4 shows "5".
            mLabRank.text = (CurIndex + 1).ToString();
            mLabName.text = data.name;
            mLabKill.text = data.kill + "";
            mLabDead.text = data.dead + "";
            mLabContinuekill.text = data.continuekill + "";

            // The award setting is split on semicolons, dropping empty pieces. Each piece is read
            // as a comma list whose first two numbers become key and value. A piece with fewer
            // than two numbers throws, and Dictionary.Add throws on a repeated key.
            string[] awards = SurvivalChallengeData.Instance.rankAward.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);

            Dictionary<int, int> awardsdic = new Dictionary<int, int>();

            for (int i = 0; i < awards.Length; i++) {
                List<int> awarditem = Utils.GetIntListByComma(awards[i]);
                awardsdic.Add(awarditem[0], awarditem[1]);
            }

            mLabExp.text = data.exp + "";
            mLabHounor.text = data.honor + "";

            // The grids are re-laid out after the exp and honor texts change, so their children
            // follow the new label sizes.
            mGrHounor.Reposition();
            mGrExp.Reposition();

            mLabServer.text = data.server + "";
            mSprCountry.spriteName = GameUtils.GetCountryIconById(data.country);

            // The match is by name only, so any row carrying the player's name gets the highlight.
            if (data.name == MyTeamInfo.Instance.name) {
                mSprBk.color = mycolor;
            } else {
                mSprBk.color = normalBkColor;
            }
        }
    }
}
