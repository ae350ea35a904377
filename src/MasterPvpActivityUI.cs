using UnityEngine;
using DraviLix;

/// <summary>
/// Side panel of the town screen on a cross-server fight map (in place of the task list): the
/// current king fight's name, round and time left, with buttons to the matching window and the
/// fight's ranking.
/// </summary>
public class MasterPvpActivityUI : MonoBehaviour, IMasterUI
{
    public UILabel mLabName;
    public UILabel mLabRound;
    public UILabel mLabTime;

    private KingFightInfo mKingFightInfo;

    public void OnOpen()
    {
        mKingFightInfo = PvpActivityManager.Instance.GetCurKingFightInfo();
        RefreshUI();
    }

    public void OnRegisterEvent()
    {
        PvpActivityManager.Instance.actionPvpServerActivityStateUpdate += OnPvpServerActivityStateUpdate;
    }

    public void OnUnRegister()
    {
        PvpActivityManager.Instance.actionPvpServerActivityStateUpdate -= OnPvpServerActivityStateUpdate;
    }

    private void OnPvpServerActivityStateUpdate(PvpServerActivity _type, CrossKingFightState _state)
    {
        mKingFightInfo = PvpActivityManager.Instance.GetCurKingFightInfo();
        RefreshUI();
    }

    private void RefreshUI()
    {
        if (mKingFightInfo == null)
        {
            mLabName.text = string.Empty;
            mLabRound.text = string.Empty;
            mLabTime.text = string.Empty;
            return;
        }
        mLabName.text = mKingFightInfo.name;
        mLabRound.text = mKingFightInfo.curRound + "/" + mKingFightInfo.round;
    }

    void Update()
    {
        if (mKingFightInfo != null && mKingFightInfo.fightState != CrossKingFightState.fight)
        {
            mLabTime.text = GameUtils.FormatSecondToTimeStr(mKingFightInfo.leftTime);
        }
    }

    public void OnClickMatch()
    {
        UIManager.Instance.OpenWindow<PvpMatchingWindow>(false);
    }

    public void OnClickRank()
    {
        if (mKingFightInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<RankWindow>(new System.Collections.Generic.List<object>() { mKingFightInfo.rankID });
        }
    }
}
