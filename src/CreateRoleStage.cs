/*
 * Drives the role screen in the Town0 scene. On scene init it takes marker transforms from the
 * "pos" object, then either takes the role-creation path (team id 0) or builds the team's existing
 * partner at the end marker. A selection from the window spawns or re-skins a partner at the start
 * marker. The create-user acknowledgement then runs a coroutine that walks it from the start to
 * the end marker over runTime seconds, and OnEnterGame plays an effect and enters the game once
 * that effect's duration has passed. PreLoading fills the pools before the scene loads, and a
 * reconnect runs a version check before offering a silent re-login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using fsm;

/// <summary>
/// Stage used to create and show the player role.
/// </summary>
public class CreateRoleStage : PlayerStage
{
    /// <summary>
    /// The displayed partner. It is null until OnSelectRole or OnStartGame creates it, and is then
    /// reused, so later selections only swap its model.
    /// </summary>
    private PartnerBehaviour mShowPartner = null;
	/// <summary>
	/// Parent for spawned partners: the "pos" object found in the scene.
	/// </summary>
	private Transform mTrShow = null;
	/// <summary>
	/// Start marker of the walk (child pos1), where a newly selected partner is placed.
	/// </summary>
	private Transform mTrStart = null;
	/// <summary>
	/// End marker of the walk (child pos2), and where an existing team's partner stands.
	/// </summary>
	private Transform mTrEnd = null;
	/// <summary>
	/// Camera pose (child pos3) applied when an existing team's partner is shown.
	/// </summary>
	private Transform mTrCameraPos = null;
    /// <summary>
    /// Animator on the main camera, kept disabled until the walk begins.
    /// </summary>
    private Animator mAnimator = null;
    public CreateRoleStage() { }

    /// <summary>
    /// Seconds the walk from the start marker to the end marker takes in StartRun.
    /// </summary>
    private static float runTime = 4.0f;
    protected override bool OnInitStage()
    {
        base.OnInitStage();
        sceneName = "Town0";
        return true;
    }

    protected override bool OnInitScene()
    {
        base.OnInitScene();

        ParticleCtrlPool.Instance.ShowEffect(1129, Vector3.zero);
        // Removed again in OnResetScene, so repeated scene inits do not stack handlers.
        MsgManager.Instance.actionCreateUser += OnCreateUserCallBack;

        GameObject pos = GameObject.Find("pos");
        // The markers are reparented under this stage object before their children are looked up.
        Utils.SetTransParent(pos, gameObject);
        mTrShow = pos.transform;
        mTrStart = pos.transform.Find("pos1");
        mTrEnd = pos.transform.Find("pos2");
        mTrCameraPos = pos.transform.Find("pos3");
        mAnimator = Camera.main.transform.GetComponent<Animator>();
        // Disabled so the camera holds still until StartRun enables it.
        mAnimator.enabled = false;
		
		// Team id 0 takes the role-creation path; any other id builds and shows the team's
		// existing partner.
		if (MyTeamInfo.Instance.id == 0) 
		    OnCreateRole();
		else
            OnStartGame();

        UIManager.Instance.OpenWindow<CreateRoleWindow>(false);

        MainGame.Instance.StartHeartConn(true);
        return true;
    }

    protected override bool OnResetScene()
    {
        base.OnResetScene();
        // Unsubscribes the handler added in OnInitScene.
        MsgManager.Instance.actionCreateUser -= OnCreateUserCallBack;

		// Returns the displayed partner, if any, to its pool.
		if(mShowPartner != null)
		{
			mShowPartner.Recycle();
		}
        
        return true;
    }

    protected override bool OnReconnect()
    {
        base.OnReconnect();

        // A reconnect first re-checks the version; only a result that is not an error, an update
        // or maintenance reaches showReconnect.
        checkVersionId();

        return true;
    }

    private void checkVersionId()
    {
        // On Error, either button calls this method again. On a binary or resource update, either
        // button quits the app. On maintenance, MaintainWindow opens.
        AssetLoader.Instance.CheckVersionId((VersionResult result) => {
            if (result == VersionResult.Error)
                GameNotice.ShowNotice(584, (object o) => { checkVersionId(); }, (object o) => { checkVersionId(); });
            else if (result == VersionResult.BinaryUpdate || result == VersionResult.ResUpdate)
                GameNotice.ShowNotice(572, (object o) => { Application.Quit(); }, (object o) => { Application.Quit(); });
            else if (result == VersionResult.ServerMaintain)
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            else
                showReconnect();
        });
    }

    private void showReconnect()
    {
        // Closes every window, destroys the UI manager's object, shows the loading window and
        // retries login silently. It runs only when a player confirms a notice.
        System.Action<object> actionReconnect = (object obj) =>
        {
            // Shared by every retry notice raised during one run of this action. Confirmations 1
            // and 2 retry via silentConnect.Reset; the third (count 3 >= 3) goes to LoginStage
            // instead.
            uint reconnectCount = 0;
            UIManager.Instance.CloseAllWnd();
            Object.DestroyImmediate(UIManager.Instance.gameObject);
            UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
            StartSilentConnect<LoginConnect>((SilentConnectType type)=> 
                {
                    if(type == SilentConnectType.LoginSucceed)
                    {
                        UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                        // On success the stage re-enters itself with its own stage type and level
                        // name, and a transition effect plays.
                        ChangeStage(stageType, levelName);
                        TransitionEffect.StartTransition();
                    }
                    else if (GameNotice.kickoutCode == 591)
                    {
                        // For kickout 591, confirm retries and cancel goes to login; the notice is
                        // shown at depth 2000. The code is then cleared to -1 so it is not handled
                        // again.
                        GameNotice.ShowNotice(GameNotice.kickoutCode, o => { silentConnect.Reset(); }, o => { MainGame.Instance.ChangeStage<LoginStage>(); }).depth = 2000;
                        GameNotice.kickoutCode = -1;
                    }
                    else if (GameNotice.kickoutCode == 999999991)
                    {
                        UIManager.Instance.OpenWindow<MaintainWindow>(false);
                    }
                    else
                    {
                        // Any other failure shows notice 998: confirming retries until the third
                        // confirmation, and cancelling closes loading and goes to login.
                        GameNotice.ShowNotice(998, o => 
                            {
	                            reconnectCount++;
	                            if(reconnectCount >= 3)
	                            {
	                                UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
	                                MainGame.Instance.ChangeStage<LoginStage>();
	                            }
	                            else
				                    silentConnect.Reset();
	                        }, 
	                        o =>
	                        {
	                            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
	                            MainGame.Instance.ChangeStage<LoginStage>();
	                        });
                    }
                });
        };
        // A pending kickout code (-1 means none) is handled instead of the generic prompt, and is
        // reset to -1 afterwards.
        if (GameNotice.kickoutCode > -1)
        {
            // Server parameters for the notice text. A null or empty kickoutParam gives an empty
            // argument array.
            object[] serverArgs = string.IsNullOrEmpty(GameNotice.kickoutParam) ? new object[0] : GameUtils.GetServerParamList(GameNotice.kickoutParam).ToArray();
            if (GameNotice.kickoutCode == 591)
            {
                // Only kickout 591 offers a reconnect. Code 999999991 opens MaintainWindow, and
                // for every other code both buttons go to LoginStage.
                GameNotice.ShowNotice(GameNotice.kickoutCode, o => { actionReconnect(null); }, o => { MainGame.Instance.ChangeStage<LoginStage>(); }, null, serverArgs).depth = 2000;
            }
            else if (GameNotice.kickoutCode == 999999991)
            {
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            }
            else
            {
                GameNotice.ShowNotice(GameNotice.kickoutCode, 
                                      o => { MainGame.Instance.ChangeStage<LoginStage>();}, 
                                      o => { MainGame.Instance.ChangeStage<LoginStage>();}, 
                                      null, serverArgs).depth = 2000;
            }
            GameNotice.kickoutCode = -1;
        }
        else
        {
            // With no kickout pending, confirming notice 998 runs actionReconnect, and cancelling
            // closes loading and goes to login.
            GameNotice.ShowNotice(998, actionReconnect, obj => 
            { 
                UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                MainGame.Instance.ChangeStage<LoginStage>();
            });
        }  
    }

    protected override void PreLoading(System.Action<float> _progress, System.Action _complete)
    {
        // Effect 497 is preloaded, together with the model and Create animation of each role entry
        // below.
        List<int> particleIDList = new List<int>()
        {
            497,
        };

        List<string> modelList = new List<string>();
        List<string> animationList = new List<string>();

        // Visits config ids i * createRoleNum + j + 1 for i and j in 0..1; with createRoleNum 3,
        // for example, the ids are 1, 2, 4 and 5. An entry lacking data, model ids or model config
        // is skipped. Only the first model id of each entry is used.
        for(int i = 0; i < 2; ++i)
        {
            for(int j = 0; j < 2; ++j)
            {
                PartnerCreateData pCreateData = LoaderManager.Instance.GetConfigData<PartnerCreateData>(i * GameUtils.createRoleNum + j + 1);
                if(pCreateData == null) continue;
                List<int> modelIDList = Utils.GetIntListByComma(pCreateData.modelids);
                if(modelIDList == null || modelIDList.Count <= 0) continue;
                ModelData mData = LoaderManager.Instance.GetConfigData<ModelData>(modelIDList[0]); 
                if(mData == null) continue;

                // A model already pooled or already queued is not queued again; animations are
                // de-duplicated only against the list.
                if (!GameObjectPool.Instance.HasPoolObject(mData.modelPath) && !modelList.Contains(mData.modelPath))
                {
                    modelList.Add(mData.modelPath);
                }

                string animationName = GameUtils.GetAnimationPath(mData.aniPath, ModleActionType.Create.ToString());
                if(!animationList.Contains(animationName))
                {
                    animationList.Add(animationName);
                }
            }
        }
        
        // Every load reports through one shared counter. Progress is curCount / totalCount, and
        // complete fires when the last load reports; for example, 2 models, 2 animations and 1
        // effect give steps of 0.2.
        int totalCount = modelList.Count + animationList.Count + particleIDList.Count;
        // With nothing to load no callback would ever run, so full progress and completion are
        // reported directly.
        if(totalCount == 0)
        {
            if(_progress != null)
                _progress(1.0f);
            if(_complete != null)
                _complete();
            return;
        }
        int curCount = 0;
        
        for(int i = 0; i < modelList.Count; ++i)
        {
            GameObjectPool.Instance.PreLoadObj(modelList[i], (string a) => 
            {
                ++curCount;
                _progress((float)curCount / (float)totalCount);
                if(curCount == totalCount)
                    _complete();
            });
        }
        
        for(int i = 0; i < animationList.Count; ++i)
        {
            // The animation path string is split on '_': part 0 is the path and part 1 the clip
            // name.
            string[] animationStr = animationList[i].Split('_');
            string path = animationStr[0];
            string name = animationStr[1];
            AnimationClipLoader.Instance.LoadAnimationClip(path, name, (string _path, AnimationClip clip) =>
            {
                ++curCount;
                _progress((float)curCount / (float)totalCount);
                if(curCount == totalCount)
                    _complete();
            });
        }
        
        for(int i = 0; i < particleIDList.Count; ++i)
        {
            ParticleCtrlPool.Instance.InitParticleCtrl(particleIDList[i], (int a) =>
            {
                ++curCount;
                _progress((float)curCount / (float)totalCount);
                if(curCount == totalCount)
                    _complete();
            });
        }
    }

    protected override void LoadSceneFinish()
    {
    }

    /// <summary>
    /// Sends PlayOpenDoorAnimation through ActiveGameObject when it exists (no receiver required),
    /// then starts the walk.
    /// </summary>
    private void OnCreateUserCallBack(CreateUserAck _msg)
    {
        if(ActiveGameObject.Instance != null)
            ActiveGameObject.Instance.BroadcastMessage("PlayOpenDoorAnimation", gameObject, SendMessageOptions.DontRequireReceiver);
        StartCoroutine(StartRun());
    }

    private IEnumerator StartRun()
    {
        // Faces the partner along the start-to-end direction, then waits half a second before
        // walking.
        mShowPartner.SetLookRotation((mTrEnd.position - mTrStart.position).normalized);
        yield return new WaitForSeconds(0.5f);
        mShowPartner.PlayAnimation(mShowPartner.partnerInfo.walkAniName, WrapMode.Loop, 1.0f);
        ParticleCtrl runpc = ParticleCtrlPool.Instance.ShowEffect(129, mShowPartner);
        // Effect 129 follows the partner, and the camera animator starts with the walk.
        mAnimator.enabled = true;
        float now = 0;
        // Position is lerped by now / runTime, which advances by GameTime.fixDeltaTime once per
        // frame rather than by real frame time; a step of 0.02 with runTime 4 takes about 200
        // frames.
        while(now <= runTime)
        {
			mShowPartner.trans.position = Vector3.Lerp(mTrStart.position, mTrEnd.position, now / runTime);
            now += GameTime.fixDeltaTime;
            yield return null;
        }
		// After the walk, the stand animation resumes, effect 129 goes back to its pool and the
		// game is entered.
		mShowPartner.PlayAnimation(mShowPartner.partnerInfo.standAniName, WrapMode.Loop, 1.0f);
        ParticleCtrlPool.Instance.RevertParticleCtrl(129, runpc);
        OnEnterGame();
    }

    private void OnStartGame()
    {
        // Builds the team's partner only once. Each nonzero clothing, weapon, headwear, shield or
        // strengthen value from MyTeamInfo overrides the default data before the behaviour is
        // created.
        if(mShowPartner == null)  
        {
            PartnerInfo mPartnerInfo = PartnerInfo.NewPartnerInfo(MyTeamInfo.Instance.partnerID, MyTeamInfo.Instance, MyTeamInfo.Instance.id * GameUtils.masterPartnerIDParam);
            if(MyTeamInfo.Instance.clotheID != 0)
                mPartnerInfo.ReSetModelData(MyTeamInfo.Instance.clotheID);
            if(MyTeamInfo.Instance.weaponID != 0)
                mPartnerInfo.ReSetWeaponData(MyTeamInfo.Instance.weaponID);	
            if(MyTeamInfo.Instance.headWearID != 0)
                mPartnerInfo.ReSetHeadWearData(MyTeamInfo.Instance.headWearID);			
            if(MyTeamInfo.Instance.shieldID != 0)
                mPartnerInfo.ReSetShieldidData(MyTeamInfo.Instance.shieldID);
            if (MyTeamInfo.Instance.weaponStrengthenLevel != 0)
                mPartnerInfo.ReSetWeaponStrengthenLevel(MyTeamInfo.Instance.weaponStrengthenLevel);
            mShowPartner = PartnerBehaviour.NewPartnerBehaviour(mPartnerInfo, mTrShow, false);
            mShowPartner.PlayAnimation(mShowPartner.partnerInfo.standAniName, WrapMode.Loop, 1.0f);
            // The camera jumps to the pos3 pose and the partner is placed at the end marker, so no
            // walk is shown.
            Camera.main.transform.position = mTrCameraPos.position;
            Camera.main.transform.rotation = mTrCameraPos.rotation;
            mShowPartner.transform.position = mTrEnd.position;
        }
    }

    private void OnCreateRole()
    {

    }

    public void OnRotate(Vector2 _diff)
    {
        // Only yaw changes: drag x is subtracted from the current y angle, so a drag of +10 turns
        // the partner by -10 degrees. The x and z angles are set to 0.
        mShowPartner.transform.localRotation = Quaternion.Euler(0, mShowPartner.transform.localEulerAngles.y - _diff.x, 0);
    }

    public void OnSelectRole(PartnerCreateData _data, int _modleid)
    {
        // The first selection creates the partner at the start marker; later ones only swap the
        // model. Either way the Create animation plays and holds its last frame (ClampForever).
        if(mShowPartner == null)   
        {
            PartnerInfo mPartnerInfo = PartnerInfo.NewPartnerInfo(_data.partnerid, MyTeamInfo.Instance, MyTeamInfo.Instance.id * GameUtils.masterPartnerIDParam);
            mPartnerInfo.ReSetModelData(_modleid);	
            mShowPartner = PartnerBehaviour.NewPartnerBehaviour(mPartnerInfo, mTrShow, true);
            mShowPartner.trans.position = mTrStart.position;
        }
        else
            mShowPartner.partnerInfo.ReSetModelData(_modleid);	
        mShowPartner.PlayAnimation(ModleActionType.Create.ToString(), WrapMode.ClampForever, 1.0f);
    }
	
    protected override void OnRunUpdate()
    {
    }
	
    protected override void Update()
    {
        base.Update();
    }

    public void OnEnterGame()
	{
        // Does nothing without a displayed partner. Effect 497 plays on the partner, which is
        // recycled at once, and a new timer calls EnterGame after the effect's duration.
        if (mShowPartner)
        {
            ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(497, mShowPartner);
            mShowPartner.Recycle();

            Timer mTimer = Timer.CreateTimer();
            mTimer.Start(pc.duration, delegate()
            {
                NetworkManager.EnterGame();
            });
        }
	}
}
