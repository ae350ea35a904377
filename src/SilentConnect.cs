using System;
using UnityEngine;

/// <summary>
/// Reconnects to the current server in the background after the connection was lost, and then
/// logs in again. Each attempt reports exactly one SilentConnectType to the callback: a
/// ConnectFail, LoginFail or EnterGameFail when a step fails (the connection drops or no answer
/// comes within timeout seconds), or the success of the last step of the subclass. Reset starts
/// the whole attempt again from the connect step; callbacks of an older attempt are ignored.
/// </summary>
public abstract class SilentConnect
{
    public enum Step
    {
        none,
        connect,
        login,
        enterGame,
    }

    /// <summary>
    /// Seconds a single step may take before the attempt counts as failed.
    /// </summary>
    public static float timeout = 15f;

    private Action<SilentConnectType> mCallback;
    private int mAttempt;
    private Step mStep = Step.none;
    private float mStepStartTime;

    public bool isRunning
    {
        get { return mStep != Step.none; }
    }

    public Step step
    {
        get { return mStep; }
    }

    public void Start(Action<SilentConnectType> _callback)
    {
        mCallback = _callback;
        Reset();
    }

    public void Reset()
    {
        Stop();
        int attempt = ++mAttempt;
        SetStep(Step.connect);
        // No heartbeat on the new connection before its serial starts again at 1: the server
        // would drop it and the heartbeat would wait for its answer for ever.
        MainGame.Instance.StartHeartConn(false);
        NetworkManager.Connect((NetworkType _type) =>
        {
            if (attempt != mAttempt || mStep != Step.connect)
                return;

            if (_type == NetworkType.ConnectSucceed)
            {
                // The protocol serial starts again at 1 on every new connection.
                NetworkManager.Instance.InitSerialNum();
                MainGame.Instance.StartHeartConn(true);
                // As when going back to the own server, the old session's data is dropped before
                // the server sends it all again.
                GameDataManager.Instance.Reinstall();
                SetStep(Step.login);
                MsgManager.Instance.loginSuccess += OnLoginSuccess;
                MsgManager.Instance.SendAccountReq(PlatformAPI.Instance.accountInfo);
            }
            else
            {
                Finish(SilentConnectType.ConnectFail);
            }
        });
    }

    public void Stop()
    {
        if (mStep == Step.none)
            return;
        mStep = Step.none;
        MsgManager.Instance.loginSuccess -= OnLoginSuccess;
        OnStop();
    }

    /// <summary>
    /// Called every frame by the stage that runs this connect.
    /// </summary>
    public void Update()
    {
        if (mStep == Step.none)
            return;

        if (mStep != Step.connect && !NetworkManager.Instance.Connected)
        {
            Finish(GetFailType(mStep));
            return;
        }

        if (Time.realtimeSinceStartup - mStepStartTime > timeout)
        {
            Step failStep = mStep;
            Stop();
            NetworkManager.Instance.DisconnectToServer();
            Report(GetFailType(failStep));
        }
    }

    protected void SetStep(Step _step)
    {
        mStep = _step;
        mStepStartTime = Time.realtimeSinceStartup;
    }

    protected void Finish(SilentConnectType _type)
    {
        Stop();
        Report(_type);
    }

    private void Report(SilentConnectType _type)
    {
        if (mCallback != null)
            mCallback(_type);
    }

    private static SilentConnectType GetFailType(Step _step)
    {
        switch (_step)
        {
            case Step.connect:
                return SilentConnectType.ConnectFail;
            case Step.enterGame:
                return SilentConnectType.EnterGameFail;
            default:
                return SilentConnectType.LoginFail;
        }
    }

    private void OnLoginSuccess()
    {
        if (mStep != Step.login)
            return;
        MsgManager.Instance.loginSuccess -= OnLoginSuccess;
        OnLogin();
    }

    /// <summary>
    /// The account answered the login; the subclass finishes or goes on to the next step.
    /// </summary>
    protected abstract void OnLogin();

    /// <summary>
    /// Drops whatever the subclass subscribed to.
    /// </summary>
    protected virtual void OnStop()
    {
    }
}
