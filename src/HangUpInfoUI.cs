/*
 * Shows one hang-up log entry as a row in a scrolling list. OnChange copies the bound HangUpInfo's
 * time and info text into the two labels, and Update keeps them current every frame. The time
 * label is visible only on the last row while the team is hanging up. For the last entry in seek
 * or combat state, the info text gets one to three trailing dots that cycle.
 */
using UnityEngine;
using DraviLix;

public class HangUpInfoUI : BetterScrollObject
{
    public UILabel mLabTime;
    public UILabel mLabInfo;
    /// <summary>
    /// Suffixes indexed by mIndex. mIndex wraps to 0 at 3, so the text cycles through one, two and
    /// three dots.
    /// </summary>
    static string[] addStr = new string[] { ".", "..", "..." };
    int mIndex = 0;
    float mTempTime = 0.0f;

    protected override void OnInit()
    {

    }

    public HangUpInfo nowHangUpInfo
    {
        get
        {
            if (Data != null)
            {
                return (HangUpInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        HangUpInfo hangInfo = nowHangUpInfo;
        if (hangInfo != null)
        {
            mLabTime.text = hangInfo.timeStr;
            mLabInfo.text = hangInfo.infoStr;
        }
    }

    public void Update()
    {
        if (Data != null)
        {
            // CurIndex equal to Count - 1 means this row shows the last element of hangUplist.
            if (HangUpManager.Instance.hangUplist.Count - 1 == CurIndex && MyTeamInfo.Instance.isHangUp)
            {
                Utils.SetActive(mLabTime, true);
            }
            else
            {
                Utils.SetActive(mLabTime, false);
            }
            // Fixed-step time accumulates until it reaches 0.25 seconds, then resets and advances
            // the dot index. At four ticks per second, one full three-dot cycle takes 0.75
            // seconds.
            mTempTime += GameTime.fixDeltaTime;
            HangUpInfo hangInfo = nowHangUpInfo;
            if (mTempTime >= 0.25f)
            {
                mTempTime = 0;
                ++mIndex;
                if (mIndex >= 3)
                {
                    mIndex = 0;
                }
                if (HangUpManager.Instance.isLastInfo(hangInfo))
                {
                    if (hangInfo.state == HangState.SEEK || hangInfo.state == HangState.COMBAT)
                    {
                        mLabInfo.text = hangInfo.infoStr + addStr[mIndex];
                    }
                }
            }
            // For seek and combat entries the time text is refreshed every frame, separately from
            // the quarter-second dot tick.
            if (hangInfo.state == HangState.SEEK || hangInfo.state == HangState.COMBAT)
            {
                mLabTime.text = hangInfo.timeStr;
            }

        }
    }
}
