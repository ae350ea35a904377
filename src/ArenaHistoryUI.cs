using UnityEngine;

/// <summary>
/// One arena report (ArenaHistoryInfo): the opponent's name, a mark when the player won, the rank after the fight and
/// when it was fought.
/// </summary>
public class ArenaHistoryUI : BetterScrollObject
{
    public UILabel mLabName;
    public UILabel mLabRank;
    public UILabel mLabTime;
    public Transform mTrWin;

    protected override void OnChange()
    {
        ArenaHistoryInfo info = Data as ArenaHistoryInfo;
        if (info != null)
        {
            mLabName.text = info.enemyName;
            mLabRank.text = info.rank.ToString();
            mLabTime.text = GameTime.GetCurDataTime(info.time).ToString("MM/dd HH:mm");
            Utils.SetActive(mTrWin, info.isWin);
        }
    }
}
