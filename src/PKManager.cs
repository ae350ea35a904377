using UnityEngine;
using System;
using DraviLix;

public class PKManager : IGameData
{
    public static PKManager Instance;

    /// <summary>
    /// Only the most recent challenge is kept; a new one replaces it.
    /// </summary>
    ChallengeAck mPkMsg;
    public Action<ChallengeAck> actionPKChallenge;
    public PKManager()
    {

    }
    public void Init()
    {
        Instance = this;
    }

    public ChallengeAck pkMsg
    {
        get { return mPkMsg; }
    }

    /// <summary>
    /// 玩家进行PK
    /// </summary>
    /// <param name="_msg"></param>
    public void OnPKChallenge(ChallengeAck _msg)
    {
        mPkMsg = _msg;

        if (actionPKChallenge != null)
        {
            actionPKChallenge(mPkMsg);
        }
    }

    public void OnPKRefresh()
    {
        if (mPkMsg == null)
        {
            return;
        }

        ChallengeAck shownMsg = mPkMsg;
        // Both the accept and the decline callbacks act on the shown challenge, and clear mPkMsg
        // only while it still holds that one.
        GameNotice.ShowNotice(55, (object a) => {
            MainGame.Instance.StartCombat(shownMsg.id);
            if (mPkMsg == shownMsg) mPkMsg = null;
        }, (object a) => {
            ChallengeCancelReq msg = new ChallengeCancelReq();
            msg.id = shownMsg.id;
            NetworkManager.Instance.SendMsgToServer<ChallengeCancelReq>(msg);
            if (mPkMsg == shownMsg) mPkMsg = null;
        }, null, shownMsg.name);
    }

    public void Clear()
    {
    }
}
