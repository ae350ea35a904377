using UnityEngine;

/// <summary>
/// One liveness award box of ActivityWindow. Boxes 1 to 4 are daily and count today's liveness,
/// boxes 5 and 6 are weekly and count the week's liveness. The box shows the liveness it needs,
/// whether it is claimed, and glows while it can be claimed; a click claims it then.
/// </summary>
public class ActivityAwardUI : MonoBehaviour
{
    public UILabel mLabActivation;
    public Transform mTrGet;
    public GameObject mGoEffect;

    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;
    private int mIndex;

    public void Refresh(int _index, int _depth)
    {
        mIndex = _index;
        LivenessAwardData data = LoaderManager.Instance.GetConfigData<LivenessAwardData>(_index);
        if (data == null)
        {
            return;
        }
        mLabActivation.text = data.activation.ToString();

        bool hasGet = ActivityManager.Instance.GetItem(_index);
        int liveness = _index < 5 ? MyTeamInfo.Instance.livenessCount : MyTeamInfo.Instance.livenessWeekCount;
        Utils.SetActive(mTrGet, hasGet);

        if (!hasGet && liveness >= data.activation)
        {
            if (mGoEffect != null)
            {
                if (mUIEffect == null)
                {
                    // The glow is drawn just above the window's panels.
                    mUIEffect = GameUtils.GetUIEffect(mGoEffect, _depth + 1);
                }
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1033);
            }
        }
        else if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1033, mParticleEffect);
            mParticleEffect = null;
        }
    }

    public void OnClickAward()
    {
        LivenessAwardData data = LoaderManager.Instance.GetConfigData<LivenessAwardData>(mIndex);
        if (data == null || ActivityManager.Instance.GetItem(mIndex))
        {
            return;
        }
        int liveness = mIndex < 5 ? MyTeamInfo.Instance.livenessCount : MyTeamInfo.Instance.livenessWeekCount;
        if (liveness >= data.activation)
        {
            TaskAwardReq req = new TaskAwardReq();
            req.type = 1;
            req.id = mIndex;
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }
}
