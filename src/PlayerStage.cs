using System;
using UnityEngine;
using fsm;
using Event = fsm.Event;

/// <summary>
/// Base of the stages played while logged in to a game server (role creation, town, combat).
/// It loads the stage's scene before the main loop starts, keeps the heartbeat running, calls
/// OnRunUpdate every frame of the main loop and notices when the connection to the server is
/// lost: OnReconnect is then called once, and the stage may start a silent reconnect with
/// StartSilentConnect.
/// </summary>
public class PlayerStage : Stage
{
    protected SilentConnect silentConnect;

    private bool mbWasConnected;
    private bool mbLostConnect;

    protected override void Awake()
    {
        base.Awake();
        mbWasConnected = NetworkManager.Instance.Connected;
    }

    protected override void EnterStartState(State _from, State _to, Event _event)
    {
        // levelName is known only now: the stage's levelInfo is set after it was created, and
        // OnInitStage may set sceneName.
        LoadScene(levelName, () => { RunStage(); });
    }

    protected override bool OnInitScene()
    {
        base.OnInitScene();
        MainGame.Instance.StartHeartConn(true);
        return true;
    }

    protected override bool OnDestroyStage()
    {
        StopSilentConnect();
        return base.OnDestroyStage();
    }

    protected override void UpdateRunState(State _curState)
    {
        base.UpdateRunState(_curState);
        if (IsSceneInited)
        {
            OnRunUpdate();
        }
    }

    /// <summary>
    /// Called every frame of the main loop once the scene is set up.
    /// </summary>
    protected virtual void OnRunUpdate()
    {
    }

    /// <summary>
    /// Called once when the connection to the server was lost (not while a silent reconnect
    /// runs). Stages ask the player here whether to reconnect.
    /// </summary>
    protected virtual bool OnReconnect()
    {
        return true;
    }

    protected override void Update()
    {
        base.Update();
        // The state machine may have destroyed this stage while changing stage.
        if (this == null)
            return;

        if (silentConnect != null)
        {
            silentConnect.Update();
        }
        CheckConnection();
    }

    /// <summary>
    /// Starts a silent reconnect of type T; an earlier one is stopped. silentConnect.Reset()
    /// retries it from the connect step.
    /// </summary>
    public void StartSilentConnect<T>(Action<SilentConnectType> _callback) where T : SilentConnect, new()
    {
        StopSilentConnect();
        silentConnect = new T();
        silentConnect.Start(_callback);
    }

    protected void StopSilentConnect()
    {
        if (silentConnect != null)
        {
            silentConnect.Stop();
        }
    }

    private void CheckConnection()
    {
        bool connected = NetworkManager.Instance.Connected;
        if (connected)
        {
            mbWasConnected = true;
            mbLostConnect = false;
        }
        else if (mbWasConnected)
        {
            mbWasConnected = false;
            // A drop during a silent reconnect is reported by the reconnect itself.
            if (silentConnect == null || !silentConnect.isRunning)
            {
                mbLostConnect = true;
            }
        }

        // A loss while the scene is still loading is handled once the scene is set up.
        if (mbLostConnect && IsSceneInited)
        {
            mbLostConnect = false;
            OnReconnect();
        }
    }
}
