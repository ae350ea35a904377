/*
 * Unity component that starts the client, drives per-frame services and switches between game
 * stages. Awake sets the frame rate, the static Instance and the core managers. Start schedules
 * the heartbeat and the coroutines that read gameconfig.property from streaming assets and then
 * create LaunchStage. InitData later fills WinFormula's attribute tables from config data. Update
 * advances gameFrame and ticks resources, network, timers and ping on each frame. Stage changes go
 * through curstage. mHelpLevelInfo and mTownCurPosition record the target level and the last town
 * position so that OnDestroy can send a final move. mbIgnoreReconnect stays set while switching
 * servers and is cleared by a FrameCount after each connect callback.
 */
using fsm;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class MainGame : MonoBehaviour
{
    public bool loadUIPackageFromAssetDataset = true;

    /// <summary>
    /// The serialized default of -1 has every bit set. Only SetDebugMask copies this field into
    /// Debuger.debugerMask.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private int debugerMask = -1;

    [HideInInspector]
    public int maxVisiblePlayer = 15;

    /// <summary>
    /// Backing field for curVisiblePlayer, whose setter never stores a negative value.
    /// </summary>
    private int curVisiblePlayer_;

    /// <summary>
    /// Holds the same value that Awake assigns to Application.targetFrameRate.
    /// </summary>
    public const int FrameRate = 35;

    private DynamicShowCtrl mDynamicShowCtrl = new DynamicShowCtrl();

    public static MainGame Instance;

    public bool performance;

    public bool logSendMsg;

    public bool totalReadConfig;

    /// <summary>
    /// Only SetOpenWrite forwards this flag to Debuger.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private bool openWriteLog;

    /// <summary>
    /// The active Stage. CreateStage replaces it, and every ChangeStage call and level query goes
    /// through it. While it is null, isInCombat reports true.
    /// </summary>
    public Stage curstage;

    public Action<ServiceMapType> actionStartConnectPkServer;

    public Action<NetworkType> actionConnectPkServerResult;

    public Action<bool> actionNetBusy;

    public Action<LoadProgressType, float> actionProgresUpdate;

    public Action<LoadProgressType, float, float, string> actionLoadProgresUpdate;

    /// <summary>
    /// Created in Awake and destroyed by DestorySplash_CO, which waits two seconds after Start.
    /// </summary>
    private GameObject splashGo;

    /// <summary>
    /// Changed through the netBusy setter so that actionNetBusy fires only on real changes.
    /// </summary>
    private bool mbNetBusy;

    /// <summary>
    /// Gate for HeartConn. It is off until StartHeartConn(true) is called.
    /// </summary>
    private bool mbStartHeartConn;

    /// <summary>
    /// Recomputed on each Update; it is true on one frame out of four.
    /// </summary>
    private bool isGameFunCallFrame;

    public long gameFrame;

    /// <summary>
    /// The level passed to the latest ChangeStage call. OnDestroy uses it to decide whether to send
    /// the town position.
    /// </summary>
    private LevelInfo mHelpLevelInfo;

    /// <summary>
    /// Last player position outside combat, updated in LateUpdate. GameUtils.noneDefinePos means no
    /// position has been recorded yet.
    /// </summary>
    private Vector3 mTownCurPosition = GameUtils.noneDefinePos;

    /// <summary>
    /// Lets TryToTownStage leave combat. ToCombatStage clears it, and ResetCombatStageReadyToChange
    /// or OnBackLastUonCombatLevel sets it.
    /// </summary>
    private bool mbIsCombatStageReadyToChange;

    /// <summary>
    /// Set while a server switch is in progress and exposed read-only as ignoreReconnect.
    /// </summary>
    protected bool mbIgnoreReconnect;

    public int curVisiblePlayer
    {
        get
        {
            return this.curVisiblePlayer_;
        }
        set
        {
            // Negative values clamp to 0; for example, assigning -3 stores 0.
            this.curVisiblePlayer_ = Mathf.Max(0, value);
        }
    }

    public DynamicShowCtrl dynamicShowCtrl
    {
        get
        {
            return this.mDynamicShowCtrl;
        }
    }

    public MainGame()
    {
    }

    /// <summary>
    /// Sets the static Instance before any manager is created, and the log path before managers
    /// start. DontDestroyOnLoad keeps this object across scene loads. The splash prefab is loaded
    /// from Resources and stays on screen until DestorySplash_CO removes it.
    /// </summary>
    protected void Awake()
    {
        Application.targetFrameRate = 35;
        MainGame.Instance = this;
        GameRandom.ReSetRandom();
        GameUtils.Init();
        Debuger.InitLogText(this.GetLogTextPath());
        ResourcesManager.NewManager();
        GameDataManager.NewManager();
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        this.splashGo = UnityEngine.Object.Instantiate(Resources.Load("UIPrefab/Splash")) as GameObject;
    }

    /// <summary>
    /// Fills the static WinFormula parameter tables from string config data, then calls
    /// WinFormula.Init so that Init sees complete tables. The tables are filled with
    /// Dictionary.Add, so a second call, or two rows naming the same attribute, throws
    /// ArgumentException.
    /// </summary>
    public void InitData()
    {
        MsgManager.Instance.InitMsg();
        GameDataManager.Instance.InitGameData();
        GameUtils.InitGameData();
        GameSetting.SetInitQulity();
        PlatformAPI.Instance.Init();
        List<AttributeParamData> allStringConfigData = LoaderManager.Instance.GetAllStringConfigData<AttributeParamData>();
        foreach (AttributeParamData attributeParamDatum in allStringConfigData)
        {
            // Rows whose combatParam is zero or less are skipped. The attribute name is parsed
            // case-insensitively into WinAttributeType, and a name with no matching member makes
            // Enum.Parse throw.
            if (attributeParamDatum.combatParam <= 0)
            {
                continue;
            }
            WinFormula.combatParamSet.SetAttributeValue((WinAttributeType)Enum.Parse(typeof(WinAttributeType), attributeParamDatum.attribute, true), attributeParamDatum.combatParam);
        }
        List<MasterAttributeGrowData> masterAttributeGrowDatas = LoaderManager.Instance.GetAllStringConfigData<MasterAttributeGrowData>();
        // Each row becomes a map that holds only the point types with a positive value. A row with
        // tilipoint 3 and liliangpoint 0 yields a map containing just tilipoint 3. A row with no
        // positive points still adds an empty map.
        foreach (MasterAttributeGrowData masterAttributeGrowDatum in masterAttributeGrowDatas)
        {
            WinAttributeType winAttributeType = GameUtils.GetWinAttributeType(masterAttributeGrowDatum.attribute);
            Dictionary<WinAttributeType, int> winAttributeTypes = new Dictionary<WinAttributeType, int>();
            if (masterAttributeGrowDatum.tilipoint > 0)
            {
                winAttributeTypes.Add(WinAttributeType.tilipoint, masterAttributeGrowDatum.tilipoint);
            }
            if (masterAttributeGrowDatum.liliangpoint > 0)
            {
                winAttributeTypes.Add(WinAttributeType.liliangpoint, masterAttributeGrowDatum.liliangpoint);
            }
            if (masterAttributeGrowDatum.lingqiaopoint > 0)
            {
                winAttributeTypes.Add(WinAttributeType.lingqiaopoint, masterAttributeGrowDatum.lingqiaopoint);
            }
            if (masterAttributeGrowDatum.sudupoint > 0)
            {
                winAttributeTypes.Add(WinAttributeType.sudupoint, masterAttributeGrowDatum.sudupoint);
            }
            if (masterAttributeGrowDatum.jinshengpoint > 0)
            {
                winAttributeTypes.Add(WinAttributeType.jinshengpoint, masterAttributeGrowDatum.jinshengpoint);
            }
            WinFormula.masterAttributeParam.Add(winAttributeType, winAttributeTypes);
        }
        List<PartnerAttributeGrowData> partnerAttributeGrowDatas = LoaderManager.Instance.GetAllStringConfigData<PartnerAttributeGrowData>();
        // Uses the same per-row mapping as the master table, stored in partnerAttributeParam.
        foreach (PartnerAttributeGrowData partnerAttributeGrowDatum in partnerAttributeGrowDatas)
        {
            WinAttributeType winAttributeType1 = GameUtils.GetWinAttributeType(partnerAttributeGrowDatum.attribute);
            Dictionary<WinAttributeType, int> winAttributeTypes1 = new Dictionary<WinAttributeType, int>();
            if (partnerAttributeGrowDatum.tilipoint > 0)
            {
                winAttributeTypes1.Add(WinAttributeType.tilipoint, partnerAttributeGrowDatum.tilipoint);
            }
            if (partnerAttributeGrowDatum.liliangpoint > 0)
            {
                winAttributeTypes1.Add(WinAttributeType.liliangpoint, partnerAttributeGrowDatum.liliangpoint);
            }
            if (partnerAttributeGrowDatum.lingqiaopoint > 0)
            {
                winAttributeTypes1.Add(WinAttributeType.lingqiaopoint, partnerAttributeGrowDatum.lingqiaopoint);
            }
            if (partnerAttributeGrowDatum.sudupoint > 0)
            {
                winAttributeTypes1.Add(WinAttributeType.sudupoint, partnerAttributeGrowDatum.sudupoint);
            }
            if (partnerAttributeGrowDatum.jinshengpoint > 0)
            {
                winAttributeTypes1.Add(WinAttributeType.jinshengpoint, partnerAttributeGrowDatum.jinshengpoint);
            }
            WinFormula.partnerAttributeParam.Add(winAttributeType1, winAttributeTypes1);
        }
        List<PartnerStarAttributeGrowData> partnerStarAttributeGrowDatas = LoaderManager.Instance.GetAllStringConfigData<PartnerStarAttributeGrowData>();
        // Uses the same per-row mapping again, for partner star growth, stored in
        // partnerStarAttributeParam.
        foreach (PartnerStarAttributeGrowData partnerStarAttributeGrowDatum in partnerStarAttributeGrowDatas)
        {
            WinAttributeType winAttributeType2 = GameUtils.GetWinAttributeType(partnerStarAttributeGrowDatum.attribute);
            Dictionary<WinAttributeType, int> winAttributeTypes2 = new Dictionary<WinAttributeType, int>();
            if (partnerStarAttributeGrowDatum.tilipoint > 0)
            {
                winAttributeTypes2.Add(WinAttributeType.tilipoint, partnerStarAttributeGrowDatum.tilipoint);
            }
            if (partnerStarAttributeGrowDatum.liliangpoint > 0)
            {
                winAttributeTypes2.Add(WinAttributeType.liliangpoint, partnerStarAttributeGrowDatum.liliangpoint);
            }
            if (partnerStarAttributeGrowDatum.lingqiaopoint > 0)
            {
                winAttributeTypes2.Add(WinAttributeType.lingqiaopoint, partnerStarAttributeGrowDatum.lingqiaopoint);
            }
            if (partnerStarAttributeGrowDatum.sudupoint > 0)
            {
                winAttributeTypes2.Add(WinAttributeType.sudupoint, partnerStarAttributeGrowDatum.sudupoint);
            }
            if (partnerStarAttributeGrowDatum.jinshengpoint > 0)
            {
                winAttributeTypes2.Add(WinAttributeType.jinshengpoint, partnerStarAttributeGrowDatum.jinshengpoint);
            }
            WinFormula.partnerStarAttributeParam.Add(winAttributeType2, winAttributeTypes2);
        }
        WinFormula.Init();
    }

    /// <summary>
    /// HeartConn first runs 10 seconds after Start and then every 5 seconds, but it sends nothing
    /// until StartHeartConn(true). The two coroutines run side by side.
    /// </summary>
    private void Start()
    {
        this.SetScreenRotation();
        base.InvokeRepeating("HeartConn", 10f, 5f);
        base.StartCoroutine(this.InitGameConfig_CO());
        base.StartCoroutine(this.DestorySplash_CO());
    }

    /// <summary>
    /// If the config file fails to load, only a log line is written. AssetLoader initialisation,
    /// the voice IP, the step trace and LaunchStage creation follow whether or not the load
    /// succeeded.
    /// </summary>
    private IEnumerator InitGameConfig_CO()
    {
        string gameconfigPath = string.Empty;
        gameconfigPath = string.Concat(Application.streamingAssetsPath, "/gameconfig.property");
        WWW www = new WWW(gameconfigPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(string.Concat(gameconfigPath, " ", www.error));
        }
        else
        {
            GameConfigManager.SetConfig(www.text);
        }
        AssetLoader.Instance.Init();
        AssetLoader.Instance.SetVoiceIP(GameConfigManager.getVoiceIP());
        PlatformAPI.Instance.TraceGameStep(1);
        this.CreateStage<LaunchStage>();
    }

    /// <summary>
    /// Removes the splash on a fixed two-second timer, independent of whether config loading has
    /// finished.
    /// </summary>
    private IEnumerator DestorySplash_CO()
    {
        yield return new WaitForSeconds(2f);
        UnityEngine.Object.Destroy(this.splashGo);
        this.splashGo = null;
    }

    private IEnumerator FuckUpdate()
    {
        while (true)
        {
            int num = GameRandom.Range(5, 7);
            yield return new WaitForSeconds((float)num);
            NetworkManager.Instance.Update();
        }
    }

    /// <summary>
    /// Sends a heartbeat only while connected and once the previous heartbeat has been
    /// acknowledged. The current sendHeartIndex becomes the request idx and the counter then
    /// increments. With send 4 and ack 4, the request carries idx 4 and send becomes 5, so later
    /// ticks send nothing until ack reaches 5.
    /// </summary>
    private void HeartConn()
    {
        HeartReq heartReq;
        if (!this.mbStartHeartConn)
        {
            return;
        }
        if (NetworkManager.Instance.Connected && NetworkManager.Instance.ackHeartIndex >= NetworkManager.Instance.sendHeartIndex)
        {
            HeartReq heartReq1 = new HeartReq();
            HeartReq heartReq2 = heartReq1;
            NetworkManager instance = NetworkManager.Instance;
            ulong index = instance.sendHeartIndex;
            instance.sendHeartIndex = index + 1ul;
            heartReq2.idx = index;
            heartReq = heartReq1;
            NetworkManager.Instance.SendMsgToServer<HeartReq>(heartReq);
            GamePing.StartPingSampling(PingSampling.HeartConn);
        }
    }

    /// <summary>
    /// Auto-rotation is allowed between the two landscape orientations only.
    /// </summary>
    private void SetScreenRotation()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    /// <summary>
    /// Clears ping samples on both start and stop, so samples from before the change are not mixed
    /// with later ones.
    /// </summary>
    public void StartHeartConn(bool _start)
    {
        this.mbStartHeartConn = _start;
        GamePing.ClearPingSampling();
    }

    /// <summary>
    /// Reports the flag computed in Update, letting other code do periodic work only on every
    /// fourth frame.
    /// </summary>
    public bool GameFunCallFrame()
    {
        return this.isGameFunCallFrame;
    }

    private void Update()
    {
        this.gameFrame = this.gameFrame + 1L;
        // gameFrame & 3 equals 3 on frames 3, 7, 11 and so on, which is one frame in four.
        this.isGameFunCallFrame = (this.gameFrame & 3L) == 3L;
        ResourcesManager.Instance.OnUpdate();
        NetworkManager.Instance.Update();
        TimerManager.Tick();
        GamePing.OnUpdate();
        NetPingManager.Update();
        // Debug keys. F1 saves a screenshot named with a random number from 1 to 1048575, F5 sends
        // a chat command, F6 requests scene 1, F7 disconnects and F8 sends a pause request.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            Application.CaptureScreenshot(string.Concat(UnityEngine.Random.Range(1, 1048576), ".png"));
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            MsgManager.Instance.SendChatRep(ChatChannel.map, 0L, 0, 0, "/testcombat,0,100 1", 0L, 0L, 0, 0);
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            EnterMapReq enterMapReq = new EnterMapReq();
            enterMapReq.sceneid = 1;
            NetworkManager.Instance.SendMsgToServer<EnterMapReq>(enterMapReq);
        }
        if (Input.GetKeyDown(KeyCode.F7))
        {
            NetworkManager.Instance.DisconnectToServer();
        }
        if (Input.GetKeyDown(KeyCode.F8))
        {
            ClientPauseReq clientPauseReq = new ClientPauseReq();
            clientPauseReq.pause = 1;
            NetworkManager.Instance.SendMsgToServer<ClientPauseReq>(clientPauseReq);
        }
    }

    /// <summary>
    /// Informs the server of pause and resume, sending 1 when paused and 0 when resumed. Ping
    /// samples are dropped on pause only.
    /// </summary>
    private void OnApplicationPause(bool _isPause)
    {
        ClientPauseReq clientPauseReq = new ClientPauseReq();
        clientPauseReq.pause = (_isPause ? 1 : 0);
        NetworkManager.Instance.SendMsgToServer<ClientPauseReq>(clientPauseReq);
        if (_isPause)
        {
            GamePing.ClearPingSampling();
        }
    }

    /// <summary>
    /// Records the position only outside combat, so the last town position survives entering
    /// combat. With no stage, isInCombat is true and nothing is recorded.
    /// </summary>
    private void LateUpdate()
    {
        if (!this.isInCombat && MasterBehaviour.Instance != null)
        {
            this.mTownCurPosition = MasterBehaviour.Instance.position;
        }
    }

    /// <summary>
    /// If the last stage change targeted a non-combat level and a position was recorded, that
    /// position is sent immediately, before the disconnect. Coordinates are multiplied by 10 and
    /// truncated, so x 12.37 becomes 123.
    /// </summary>
    private void OnDestroy()
    {
        if (this.mHelpLevelInfo != null && !this.mHelpLevelInfo.isCombat && this.mTownCurPosition != GameUtils.noneDefinePos)
        {
            MoveReq moveReq = new MoveReq();
            moveReq.levelid = this.mHelpLevelInfo.levelID;
            moveReq.x = (int)(this.mTownCurPosition.x * 10f);
            moveReq.y = (int)(this.mTownCurPosition.y * 10f);
            moveReq.z = (int)(this.mTownCurPosition.z * 10f);
            NetworkManager.Instance.SendMsgImmediately<MoveReq>(moveReq);
        }
        NetworkManager.Instance.DisconnectToServer();
        Debuger.DisposeLog();
    }

    public void SetDebugMask(int _debugMask)
    {
        this.debugerMask = _debugMask;
        Debuger.debugerMask = this.debugerMask;
    }

    public void SetOpenWrite(bool _open)
    {
        this.openWriteLog = _open;
        Debuger.OpenWrite(this.openWriteLog);
    }

    /// <summary>
    /// Log files go under Unity's persistentDataPath.
    /// </summary>
    public string GetLogTextPath()
    {
        string persistentDataPath = Application.persistentDataPath;
        return persistentDataPath;
    }

    /// <summary>
    /// Matches when the name of curstage.stageType equals the full type name of T. A T inside a
    /// namespace, or one with no StageType member of the same name, therefore yields null.
    /// </summary>
    public T GetCurStage<T>() where T : Stage
    {
        if (this.curstage != null)
        {
            string stageName = typeof(T).ToString();
            if (this.curstage.stageType.ToString() == stageName)
            {
                return this.curstage as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Instantiates the prefab at Prefabs/Stage/ plus the name and takes the component with that
    /// name, adding one if the prefab lacks it. curstage then points at the new stage.
    /// </summary>
    public Stage CreateStage(string _stageName)
    {
        UnityEngine.Object stagePrefab = Resources.Load(string.Concat("Prefabs/Stage/", _stageName));
        GameObject stageGo = UnityEngine.Object.Instantiate(stagePrefab) as GameObject;
        this.curstage = stageGo.GetComponent(_stageName) as Stage;
        if (this.curstage == null)
        {
            this.curstage = stageGo.AddComponent(_stageName) as Stage;
        }
        return this.curstage;
    }

    /// <summary>
    /// The name comes from typeof(T).ToString(), so the prefab path and component name must match
    /// that full type name.
    /// </summary>
    public T CreateStage<T>() where T : Stage
    {
        string stageName = typeof(T).ToString();
        Stage stage = this.CreateStage(stageName);
        if (stage != null)
        {
            return stage as T;
        }
        return null;
    }

    /// <summary>
    /// Records the level, then asks the current stage to switch to the StageType whose name equals
    /// T's type name; Enum.Parse throws if there is no such member. A null level passes isCombat
    /// false. When curstage is null nothing changes and null is returned.
    /// </summary>
    public T ChangeStage<T>(LevelInfo _levelInfo = null, EventArgs _stageArgs = null) where T : Stage
    {
        this.mHelpLevelInfo = _levelInfo;
        string stageName = typeof(T).ToString();
        if (this.curstage != null)
        {
            StageType stageType = (StageType)Enum.Parse(typeof(StageType), stageName);
            this.curstage.ChangeStage(stageType, _levelInfo, _stageArgs, (_levelInfo == null ? false : _levelInfo.isCombat));
        }
        return this.curstage as T;
    }

    public Stage ChangeStage(StageType _stageType, LevelInfo _sceneInfo = null, EventArgs _stageArgs = null)
    {
        this.mHelpLevelInfo = _sceneInfo;
        if (this.curstage != null)
        {
            this.curstage.ChangeStage(_stageType, _sceneInfo, _stageArgs, (_sceneInfo == null ? false : _sceneInfo.isCombat));
        }
        return this.curstage;
    }

    /// <summary>
    /// Remembers the level as the last non-combat one, and also as the town level when its type is
    /// town, before switching to TownStage.
    /// </summary>
    public void ToTownStage(LevelInfo _levelInfo)
    {
        Stage.lastNotCombatLevel = _levelInfo;
        if (_levelInfo.levelType == DraviLix.LevelType.town)
        {
            Stage.townLevel = _levelInfo;
        }
        MainGame.Instance.ChangeStage<TownStage>(_levelInfo, null);
    }

    public void ResetCombatStageReadyToChange()
    {
        this.mbIsCombatStageReadyToChange = true;
    }

    /// <summary>
    /// Does the same bookkeeping as ToTownStage, but switches only when outside combat or when the
    /// combat stage has been marked ready. Otherwise it only writes a log line.
    /// </summary>
    public void TryToTownStage(LevelInfo _levelInfo)
    {
        Stage.lastNotCombatLevel = _levelInfo;
        if (_levelInfo.levelType == DraviLix.LevelType.town)
        {
            Stage.townLevel = _levelInfo;
        }
        if (!MainGame.Instance.isInCombat || this.mbIsCombatStageReadyToChange)
        {
            MainGame.Instance.ChangeStage<TownStage>(_levelInfo, null);
        }
        else
        {
            Debug.Log(string.Concat("TryToTownStage:Failed", _levelInfo.name));
        }
    }

    /// <summary>
    /// Clears the ready flag, so TryToTownStage is refused during this combat until the flag is set
    /// again.
    /// </summary>
    public void ToCombatStage(LevelInfo _levelInfo, CombatChangeArgs _combatArgs)
    {
        this.mbIsCombatStageReadyToChange = false;
        NpcManager.Instance.ClearQueryNpc();
        MainGame.Instance.ChangeStage<CombatStage>(_levelInfo, _combatArgs);
    }

    /// <summary>
    /// Clears players, NPCs and pet mall data from the previous map before changing stage. A
    /// negative _line keeps the level's existing mapLine.
    /// </summary>
    public void EnterToMap(LevelInfo _levelInfo, int _line)
    {
        NetPlayerManager.Instance.Clear();
        NpcManager.Instance.Clear();
        NpcManager.Instance.CreateClientNpc(_levelInfo);
        MallManager.Instance.ClearPetMall();
        if (_line >= 0)
        {
            _levelInfo.mapLine = _line;
        }
        this.TryToTownStage(_levelInfo);
    }

    /// <summary>
    /// Does nothing when there is no current level.
    /// </summary>
    public void StartCombat(long _targetid = 0)
    {
        LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo();
        if (curLevelInfo != null)
        {
            MsgManager.Instance.SendBattleStartReq(curLevelInfo.pkLevelId, _targetid);
        }
    }

    /// <summary>
    /// When the team is hung up or gathering, a notice is shown. The activity is stopped and the
    /// level change happens only inside that notice's callback. Otherwise the change runs at once.
    /// </summary>
    public void ChangeLevel(LevelInfo _levelInfo, bool notice = true)
    {
        if (MyTeamInfo.Instance.isHangUp)
        {
            GameNotice.ShowNotice(503, new Action<object>((object obj) => {
                UIManager.Instance.CloseWindow<HangUpWindow>(false);
                MsgManager.Instance.SendHangBeginReq(0, false);
                this.ChangeLevelOp(_levelInfo, notice);
            }), null, null, new object[0]);
        }
        else if (MyTeamInfo.Instance.isCaiJi)
        {
            GameNotice.ShowNotice(160, new Action<object>((object obj) => {
                MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
                UIManager.Instance.CloseWindow<LiveSkillWindow>(false);
                this.ChangeLevelOp(_levelInfo, notice);
            }), null, null, new object[0]);
        }
        else
        {
            this.ChangeLevelOp(_levelInfo, notice);
        }
    }

    /// <summary>
    /// A null target sends SendEnterMapReq with -1 from a combat level, or with -2 otherwise.
    /// Leaving combat for a non-combat level other than the last one sends that level's id. Outside
    /// combat, on a non-combat level, a request is sent only when the target id differs from the
    /// current one. Every other case switches to TownStage locally without a request.
    /// </summary>
    private void ChangeLevelOp(LevelInfo _levelInfo, bool notice = true)
    {
        LevelInfo curLevelInfo = this.GetCurLevelInfo();
        if (_levelInfo == null)
        {
            if (curLevelInfo != null && curLevelInfo.isCombat)
            {
                MsgManager.Instance.SendEnterMapReq(-1, true);
            }
            else
            {
                MsgManager.Instance.SendEnterMapReq(-2, true);
            }
        }
        else if (this.isInCombat && !_levelInfo.isCombat && _levelInfo != Stage.lastNotCombatLevel)
        {
            MsgManager.Instance.SendEnterMapReq(_levelInfo.levelID, false);
        }
        else if (!this.isInCombat && (curLevelInfo == null || !curLevelInfo.isCombat))
        {
            if (curLevelInfo == null || curLevelInfo.levelID != _levelInfo.levelID)
            {
                MsgManager.Instance.SendEnterMapReq(_levelInfo.levelID, true);
            }
        }
        else
        {
            this.ToTownStage(_levelInfo);
        }
    }

    /// <summary>
    /// Cancels any path finding, then changes to the remembered town level with notice set to
    /// false.
    /// </summary>
    public void OnBackTown()
    {
        LevelManager.Instance.CancelFinder();
        this.ChangeLevel(Stage.townLevel, false);
    }

    /// <summary>
    /// Marks combat as ready so the switch to town is allowed. It prefers the task's auto-trigger
    /// level when the team moves by itself, and falls back to the last non-combat level.
    /// </summary>
    public void OnBackLastUonCombatLevel()
    {
        this.mbIsCombatStageReadyToChange = true;
        LevelInfo levelInfo = (MyTeamInfo.Instance.isMoveBySelf ? TaskManager.Instance.GetCurAotoTriggleLevelInfo() : null);
        if (levelInfo != null)
        {
            this.ChangeLevel(levelInfo, true);
        }
        else
        {
            this.ChangeLevel(Stage.lastNotCombatLevel, true);
        }
    }

    /// <summary>
    /// With no guild level data, an error is logged only if the team has a non-zero guild id;
    /// otherwise nothing happens.
    /// </summary>
    public void OnBackGuild()
    {
        LevelManager.Instance.CancelFinder();
        GuildLevelData myGuildLevelData = GuildManager.Instance.GetMyGuildLevelData();
        if (myGuildLevelData != null)
        {
            MainGame.Instance.ChangeLevel(LevelManager.Instance.GetLevelInfo(myGuildLevelData.levelid), false);
        }
        else if (MyTeamInfo.Instance.guildId != 0L)
        {
            Debug.LogError("can not find guild level");
        }
    }

    public bool ignoreReconnect
    {
        get
        {
            return this.mbIgnoreReconnect;
        }
    }

    /// <summary>
    /// Only sends the enlist request with the map type as an int; it does not connect anywhere.
    /// </summary>
    public void StartChangeServer(ServiceMapType _type)
    {
        PVPEnlistReq pvpEnlistReq = new PVPEnlistReq();
        pvpEnlistReq.npvpType = (int)_type;
        NetworkManager.Instance.SendMsgToServer<PVPEnlistReq>(pvpEnlistReq);
    }

    public void OnStartChangeServer(ServiceMapType _type)
    {
        if (this.actionStartConnectPkServer != null)
        {
            this.actionStartConnectPkServer(_type);
        }
    }

    /// <summary>
    /// Blocks reconnect handling, then connects to the ip and port in the message. The callback
    /// notifies listeners and, unless type is 4, records the town UI node. On success it tears down
    /// windows (again unless type is 4), reinstalls game data and sends the PK login with the
    /// message's account fields. Whether or not the connection succeeded, a FrameCount started with
    /// 2 clears mbIgnoreReconnect.
    /// </summary>
    public void ChangeServer(ConnectPKAck _msg)
    {
        this.mbIgnoreReconnect = true;
        NetworkManager.ConnectPkServer(_msg.ip, _msg.port, new Action<NetworkType>((NetworkType result) => {
            if (this.actionConnectPkServerResult != null)
            {
                this.actionConnectPkServerResult(result);
            }
            if (_msg.type != 4)
            {
                UIManager.Instance.RecordCurrentNode("_TownUI");
            }
            if (result == NetworkType.ConnectSucceed)
            {
                if (_msg.type != 4)
                {
                    UIManager.Instance.DestoryWnds();
                }
                GameDataManager.Instance.Reinstall();
                MsgManager.Instance.SendPkLoginReq(_msg.account, _msg.idActor, _msg.idKey, _msg.name, _msg.type);
            }
            FrameCount frameCount = FrameCount.CreateFrameCount();
            frameCount.Start(2, new Action(() => {
                this.mbIgnoreReconnect = false;
            }));
        }));
    }

    /// <summary>
    /// Follows the same pattern for the home server. The ready flag is reset and the town UI node
    /// recorded on every result. On success, windows are destroyed, data is reinstalled and the
    /// platform account is sent. mbIgnoreReconnect is cleared the same way.
    /// </summary>
    public void GoBackOwnServer()
    {
        this.mbIgnoreReconnect = true;
        NetworkManager.Connect(new Action<NetworkType>((NetworkType result) => {
            this.ResetCombatStageReadyToChange();
            UIManager.Instance.RecordCurrentNode("_TownUI");
            if (result == NetworkType.ConnectSucceed)
            {
                UIManager.Instance.DestoryWnds();
                GameDataManager.Instance.Reinstall();
                MsgManager.Instance.SendAccountReq(PlatformAPI.Instance.accountInfo);
            }
            FrameCount frameCount = FrameCount.CreateFrameCount();
            frameCount.Start(2, new Action(() => {
                this.mbIgnoreReconnect = false;
            }));
        }));
    }

    public LevelInfo GetCurLevelInfo()
    {
        if (this.curstage != null)
        {
            return this.curstage.levelInfo;
        }
        return null;
    }

    /// <summary>
    /// With no stage this reports true, so before any stage exists LateUpdate records no position
    /// and TryToTownStage requires the ready flag.
    /// </summary>
    public bool isInCombat
    {
        get
        {
            if (this.curstage != null)
            {
                return this.curstage.stageType == StageType.CombatStage;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// True only when a stage exists, it has a level, and that level's type is guild.
    /// </summary>
    public bool isInGuild
    {
        get
        {
            if (!(this.curstage != null) || this.curstage.levelInfo == null || this.curstage.levelInfo.levelType != DraviLix.LevelType.guild)
            {
                return false;
            }
            return true;
        }
    }

    public bool isInTown
    {
        get
        {
            if (!(this.curstage != null) || this.curstage.levelInfo == null || this.curstage.levelInfo.levelType != DraviLix.LevelType.town)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The setter fires actionNetBusy only when the value changes, so setting true twice notifies
    /// once.
    /// </summary>
    public bool netBusy
    {
        get
        {
            return this.mbNetBusy;
        }
        set
        {
            if (this.mbNetBusy != value)
            {
                this.mbNetBusy = value;
                if (this.actionNetBusy != null)
                {
                    this.actionNetBusy(value);
                }
            }
        }
    }

    /// <summary>
    /// FSM event carrying a stage name, built with id 1002, which is EventType.ChangeStage.
    /// </summary>
    public class ChangeStageState : fsm.Event
    {
        public string stageName;

        public ChangeStageState(string _sceneName) : base(1002)
        {
            this.stageName = _sceneName;
        }
    }

    /// <summary>
    /// FSM event for showing a stage, built with id 1003, which is EventType.ShowStage, plus a flag
    /// marking a newly created stage.
    /// </summary>
    public class ShowStageState : fsm.Event
    {
        public string stageName;

        public bool isNewStage;

        public ShowStageState(string _sceneName, bool _isNewStage) : base(1003)
        {
            this.stageName = _sceneName;
            this.isNewStage = _isNewStage;
        }
    }

    /// <summary>
    /// Ids for the fsm events; the two nested event classes pass ChangeStage and ShowStage to their
    /// base constructor.
    /// </summary>
    public enum EventType
    {
        LaunchState = 1001,
        ChangeStage = 1002,
        ShowStage = 1003
    }
}
