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

        // Both the accept and the decline callbacks read mPkMsg before clearing it, so the clear
        // must stay last.
        GameNotice.ShowNotice(55, (object a) => {
            MainGame.Instance.StartCombat(mPkMsg.id);
            mPkMsg = null;
        }, (object a) => {
            ChallengeCancelReq msg = new ChallengeCancelReq();
            msg.id = mPkMsg.id;
            NetworkManager.Instance.SendMsgToServer<ChallengeCancelReq>(msg);
            mPkMsg = null;
        }, null, mPkMsg.name);
    }

    public void Clear()
    {
    }
}
