using UnityEngine;

/// <summary>
/// The timer button under the task list while the player is in the climbing tower or a sealed
/// area: it shows how long the player has been there and, in the tower, lets the leader (or a solo
/// player) quit it.
/// </summary>
public class MasterTimeUI : MonoBehaviour
{
    public UILabel mLabTime;

    private float mStartTime;

    void OnEnable()
    {
        mStartTime = Time.time;
    }

    void Update()
    {
        if (mLabTime != null)
        {
            mLabTime.text = GameUtils.FormatSecondToTimeStr((int)(Time.time - mStartTime));
        }
    }

    public void OnClickQuit()
    {
        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            NetworkManager.Instance.SendMsgToServer(new QuitTowerReq());
        }
    }
}
