using System;
using System.Collections;
using System.Collections.Generic;
using fsm;
using UnityEngine;
using Event = fsm.Event;

public class Stage : FSMBase
{
    public enum EventType
    {
        Start = 1001,
        Run ,
        ChangeStage,
        USER_FIELD,
    }
      
    public class ChangeStageState : Event
    {
        public LevelInfo levelInfo;

        public string sceneName;
        public StageType stageType;
        public EventArgs stageArgs;
        public bool anew;

        public ChangeStageState(StageType _stageName, string _sceneName, EventArgs _stageArgs = null,bool _anew = false) :
            base((int)EventType.ChangeStage)
        {
            this.sceneName = _sceneName;
            this.stageType = _stageName;
            this.anew = _anew;
            this.stageArgs = _stageArgs;
        }

        public ChangeStageState(StageType _stageName, LevelInfo _scene, EventArgs _stageArgs = null,bool _anew = false) :
            base((int)EventType.ChangeStage)
        {
            this.levelInfo = _scene;
            this.stageType = _stageName;
            this.anew = _anew;
            this.stageArgs = _stageArgs;
        }
    }

    //最后一个非战斗场景信息
    public static LevelInfo lastNotCombatLevel = null;
    //城镇场景信息
    public static LevelInfo townLevel = null;
    public LevelInfo levelInfo = null;
    protected string sceneName = "";
	[HideInInspector]
    public StageType lastStage = StageType.None;
    [HideInInspector]
    public StageType nextStage = StageType.None;
    public static string lastLevelName = null;
    private StageType mSagetype;

    private bool mSceneInited = false;
    
    protected State mainloop;
    protected SceneLoadingHelper helper;
    protected EventArgs stageArgs;
    private bool mHasLoadSceneFromAsset = false;

    public static Dictionary<StageType, EventArgs> recordArgs = new Dictionary<StageType, EventArgs>();

    public string levelName
    {
        get
        {
            return levelInfo != null ? levelInfo.sceneName : sceneName;
        }
    }

    public StageType stageType
    {
        get { return mSagetype; }
    }

    public bool IsSceneInited
    {
        get{ return mSceneInited; }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
        mSagetype = (StageType)System.Enum.Parse(typeof(StageType), this.GetType().FullName);
    }

	void Start ()
	{
        if (OnInitStage())
        {
            if (stateMachine != null)
            {
                stateMachine.Start();
            }
        }
	}

    public void RunStage()
    {
        stateMachine.Send((int)EventType.Run);
    }

    protected override void InitStateMachine()
    {
        State startState = new State("start", stateMachine);
        startState.onEnter += EnterStartState;
        startState.onExit += ExitStartState;
        startState.onAction += UpdateStartState;

        mainloop = new State("mainloop", stateMachine);
        mainloop.onEnter += EnterRunState;
        mainloop.onExit += ExitRunState;
        mainloop.onAction += UpdateRunState;

        State changeStageState = new State("changeStage", stateMachine);
        changeStageState.onEnter += EnterChangeStageState;
        changeStageState.onExit += ExitChangeStageState;
        changeStageState.onAction += UpdateChangeStageState;
        
        startState.Add<EventTransition>(mainloop, (int)EventType.Run);
        startState.Add<EventTransition>(changeStageState, (int)EventType.ChangeStage);
        mainloop.Add<EventTransition>(changeStageState, (int)EventType.ChangeStage);
        changeStageState.Add<EventTransition>(mainloop, (int)EventType.Run);
    }
    
    protected virtual bool OnInitStage()
    {
        return true;
    }

    protected virtual bool OnDestroyStage()
    {
        return true;
    }

    protected virtual bool OnInitScene()
    {
        mSceneInited = true;
        return true;
    }

    protected virtual bool OnResetScene()
    {
        return true;
    }

    protected virtual void PreLoading(Action<float> _progress, Action _complete)
    {
        if (_progress != null)
            _progress(1f);
        if (_complete != null)
            _complete();
    }

    protected void DependenciesLoading(string _sceneName, Action<float> _progress, Action<SceneMainfest> _complete)
    {
        SceneMainfest mainfest = LoaderManager.Instance.GetSceneMainfest(_sceneName);
        int assetcount = 0;
        if (  mainfest.dependencies.Count > 0)
        {
            for (int i = 0; i < mainfest.dependencies.Count; i++)
            {                
                DependenciesAsset(mainfest.dependencies[i], (eq) =>
                {
                    // A failed download counts too; the completion logs each bundle it lacks.
                    assetcount++;
                    if (_progress != null)
                        _progress((float)assetcount / (float)mainfest.dependencies.Count);

                    if (assetcount == mainfest.dependencies.Count)
                    {
                        if (_complete != null)
                            _complete(mainfest);
                    }
                });
            }
        }
        else
        {
            if (_progress != null)
                _progress(1f);
            if (_complete != null)
                _complete(mainfest);
        }
    }

    protected void DependenciesAsset(string _path, Action<AssetLoader.EResult> _complete)
    {
        AssetLoader.Instance.DownLoad(_path, (www, eq) =>
         {
             if (_complete != null)
                 _complete(eq);
         }, null, WWWExistType.AlwaysExist);
    }

    protected void AddRecord(EventArgs _args)
    {
        recordArgs[this.stageType] = _args;
    }

    protected T PopRecord<T>() where T : EventArgs
    {
        if (recordArgs.ContainsKey(this.stageType))
        {
            T arg = recordArgs[stageType] as T;
            recordArgs.Remove(this.stageType);
            return arg;
        }
        return null;
    }

    protected virtual void Update()
    {
        if (stateMachine != null)
        {
            stateMachine.Update();
        }
    }

    public void ChangeStage(StageType stageType, LevelInfo scene,EventArgs _stageArgs = null,bool _anew = false)
    {
        OnResetScene(); 
        stateMachine.Send(new ChangeStageState(stageType, scene,_stageArgs,_anew));
    }

    public void ChangeStage(StageType stageType, string _sceneName, EventArgs _stageArgs = null, bool _anew = false)
    {
        OnResetScene();
        stateMachine.Send(new ChangeStageState(stageType, _sceneName, _stageArgs, _anew));
    }

    #region StateCallback

    protected virtual void EnterStartState(State _from, State _to, Event _event)
    {
        RunStage();
    }

    protected virtual void ExitStartState(State _from, State _to, Event _event)
    {

    }

    protected virtual void UpdateStartState(State _curState)
    {

    }

    protected virtual void EnterRunState(State _from, State _to, Event _event)
    {
        if (helper != null)
        {
            helper.OnFinish();
            helper = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        OnInitScene();
    }

    protected virtual void ExitRunState(State _from, State _to, Event _event)
    {

    }

    protected virtual void UpdateRunState(State _curState)
    {

    }

    protected virtual void EnterChangeStageState(State _from, State _to, Event _event)
    {
         ChangeStageState e = _event as ChangeStageState;
        if (e != null)
        {
            nextStage = e.stageType;
            if (OnDestroyStage())
            {
                StageType curstagetype = MainGame.Instance.curstage.stageType;
                DestroyImmediate(this.gameObject);
                Stage stage = MainGame.Instance.CreateStage(e.stageType.ToString());
                stage.levelInfo = e.levelInfo;
                stage.sceneName = e.sceneName;
                stage.lastStage = curstagetype;
                stage.stageArgs = e.stageArgs;
            }
        }
    }

    protected virtual void ExitChangeStageState(State _from, State _to, Event _event)
    {

    }

    protected virtual void UpdateChangeStageState(State _curState)
    {

    }

    #endregion

    public void LoadScene(string _name, Action _callback = null)
    {
        StartCoroutine(LoadSceneCoroutine(_name, _callback));
    }

    IEnumerator LoadSceneCoroutine(string _name, Action _callback)
    {
#if !UNITY_IOS && !UNITY_ANDROID                               //电脑浏览器不用load,电脑浏览器不认AssetBundle

        if (levelInfo == null && Application.CanStreamedLevelBeLoaded(_name))                       // 铺地砖场景依然使用自带场景保证包体约定小
        {
            AsyncOperation async = Application.LoadLevelAsync(_name);
            while (!async.isDone)
        {
            yield return null;
        }
            lastLevelName = null;
            if (_callback != null)
            {
                _callback();
            }
        }
        else
        {
#endif
            helper = new SceneLoadingHelper(this.stageType,this.gameObject);

        yield return null;
        yield return null;

        UIManager.Instance.DestoryWnds(); //先销毁界面，这样不会造成界面资源无法卸载的问题
        ResourcesManager.Instance.UpdateResources(); //资源更新

        float dependenciesProcess = 0.0f;
        float preLoadingProcess = 0.0f;
        float loadSceneProcess = 0.0f;

        int hasdownload = 0;
        int totoldownload = 7;

        mHasLoadSceneFromAsset = true;

        StartCoroutine(Dependencies_CO(_name, 0.25f, (p) =>
        {
            dependenciesProcess = p;
            var process = dependenciesProcess + preLoadingProcess + loadSceneProcess;
            if (helper != null)
            {
                helper.OnLoading(process);
            }
        }, () =>
        {
            hasdownload |= 1 << 0;
        }));

        StartCoroutine(PreLoading_CO(_name, 0.25f, (p) =>
        {
            preLoadingProcess = p;
            var process = dependenciesProcess + preLoadingProcess + loadSceneProcess;
            if (helper != null)
            {
                helper.OnLoading(process);
            }
        }, () =>
        {
            hasdownload |= 1 << 1;
        }));



        StartCoroutine(LoadScene_CO(_name, 0.25f, (p) =>
        {
            loadSceneProcess = p;
            var process = dependenciesProcess + preLoadingProcess + loadSceneProcess;
            if (helper != null)
            {
                helper.OnLoading(process);
            }
        }, () =>
        {
            hasdownload |= 1 << 2;
        }));

        if (levelInfo != null && levelInfo.effectSceneID != 0)
        {
            totoldownload |= 1 << 3;
            ParticleCtrlPool.Instance.InitParticleCtrl(levelInfo.effectSceneID, (a) =>
            {
                hasdownload |= 1 << 3;
            });
        }

        while (hasdownload != totoldownload)
        {
            yield return null;
        }

        LoadSceneFinish();

        AsyncOperation async = Application.LoadLevelAsync(_name);
        while (!async.isDone)
        {
            if (helper != null)
            {
                helper.OnLoading(0.75f + async.progress * 0.25f);
            }
            yield return null;
        }

        if (levelInfo != null && levelInfo.effectSceneID != 0)
        {
            ParticleCtrlPool.Instance.ShowEffect(levelInfo.effectSceneID, Vector3.zero);
        }

        if (helper != null)
        {
            helper.OnLoading(1.0f);
        }
        lastLevelName = levelName;

        ClearScene();


        if (levelInfo != null && levelInfo.serviceMap == DraviLix.ServiceMapType.cr)
        {
            float taptap = Time.realtimeSinceStartup;
            while (NetworkManager.Instance.Connected && PvpActivityManager.hasCrTeamReady && Time.realtimeSinceStartup - taptap <= 20)
            {
                yield return null;
            }

            PvpActivityManager.hasCrTeamReady = false;
        }
        yield return null;
        if (_callback != null)
        {
            _callback();
        }
#if !UNITY_IOS && !UNITY_ANDROID
       } 
#endif
    }

    void OnDestroy()
    {
        this.StopAllCoroutines();

        ClearScene();

        if (helper != null)
        {
            helper.OnFinish();
            helper = null;
        }
    }

    void ClearScene()
    {
        if (mHasLoadSceneFromAsset && !string.IsNullOrEmpty(levelName))
        {
            mHasLoadSceneFromAsset = false;

            SceneMainfest mainfest = LoaderManager.Instance.GetSceneMainfest(levelName);
            AssetLoader.Instance.UnloadCache("Scene/" + levelName + ".unity3d");
            if (mainfest != null)
            {
                for (int i = 0; i < mainfest.dependencies.Count; i++)
                {
                    AssetLoader.Instance.UnloadCache(mainfest.dependencies[i]);
                }
            }
        }
    }

    IEnumerator Dependencies_CO(string _name, float _maxProgress, Action<float> _progress, Action _complete)
    {
        bool hasdownload = false;
        
        DependenciesLoading(_name, (p)=>{
            if (_progress != null)
            _progress(_maxProgress * p);
        },(mainfest)=>{
            hasdownload = true;

            for (int i = 0; i < mainfest.dependencies.Count; i++)
            {
                AssetBundle bundle = AssetLoader.Instance.GetAssetBundle(mainfest.dependencies[i]);
                if (bundle != null)
                {
                    UnityEngine.Object obj = bundle.mainAsset;
                }
                else
                {
                    Debuger.Log(mainfest.dependencies[i], UnityEngine.Color.red);
                }
            }
        });
        

        while (!hasdownload)
        {
            yield return null;
        }
        if (_progress != null)
            _progress(_maxProgress);

        if (_complete != null)
            _complete();
    }


    IEnumerator LoadScene_CO(string _name, float _maxProgress, Action<float> _progress, Action _complete)
    {
        bool hasdownload = false;
        AssetLoader.Instance.DownLoad("Scene/" + _name + ".unity3d", (_www, _result) =>
        {
            AssetBundle ab = _www.assetBundle;
            hasdownload = true;
        }, (p) =>
        {
            if (_progress != null)
                _progress(_maxProgress * p);
        }, WWWExistType.AlwaysExist);
        

        while (!hasdownload)
        {
            yield return null;
        }

        if (_progress != null)
            _progress(_maxProgress);

        if (_complete != null)
            _complete();
    }

    IEnumerator PreLoading_CO(string _name, float _maxProgress, Action<float> _progress, Action _complete)
    {
        bool hasdownload = false;
        PreLoading((p) =>
        {
            if (_progress != null)
                _progress(_maxProgress * p);
        }, () =>
        {
            hasdownload = true;
        });
        while (!hasdownload)
        {
            yield return null;
        }

        if (_progress != null)
            _progress(_maxProgress);

        if (_complete != null)
            _complete();

        yield return null;
    }

    protected virtual void LoadSceneFinish()
    {
    }

    public void PreLoad(Action _callback = null)
    {
        StartCoroutine(PreLoadSceneCoroutine(_callback));
    }

    IEnumerator PreLoadSceneCoroutine(Action _callback)
    {
        UIManager.Instance.DestoryWnds();
        helper = new SceneLoadingHelper(this.stageType,this.gameObject);
        bool hasdownload = false;
        float time = 0;
        PreLoading((f) =>
        {
            helper.OnLoading(f);
        }, () =>
        {
            hasdownload = true;
        });
        while (!hasdownload)
        {
            time += Time.deltaTime;
            yield return null;
        }

        float deltaTime = 0.8f - time;
        if (deltaTime > 0.0f)
        {
            yield return new WaitForSeconds(deltaTime);
        }

        while (!helper.isOk)
        {
            yield return null;
        }

        if (levelInfo != null && levelInfo.serviceMap == DraviLix.ServiceMapType.cr)
        {
            float taptap = Time.realtimeSinceStartup;
            while (NetworkManager.Instance.Connected && PvpActivityManager.hasCrTeamReady && Time.realtimeSinceStartup - taptap <= 20)
            {
                yield return null;
            }

            PvpActivityManager.hasCrTeamReady = false;
        }

        if (_callback != null)
        {
            _callback();
        }
    }
}
