/*
 * Builds and drives a character's visual model from named parts held in a Production: the model,
 * its animation clips, and optional weapon, weapon effect, headwear, shadow, mount and mount
 * animation. Parts declare dependencies, so each OnAssemble callback runs once its prerequisites
 * exist. The animation waits on the model; weapon, effect, headwear, shadow and mount wait on the
 * animation. InitInfo binds a WinInfo, creates the parts and subscribes to its change events,
 * which rebuild the matching parts. Update runs the subclass hook, lets the Production recycle
 * parts on frames the game allows, and counts down a window for animation refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class WinBehaviour : MonoBehaviour
{
	protected const string playerPartName = "PlayerPart";
	protected const string animationPartName = "AnimationPart";
	protected const string weaponPartName = "WeaponPart";
	protected const string weaponEffectPartName = "WeaponEffectPart";
	protected const string headwearPartName = "HeadwearPart";
	protected const string shadowPartName = "ShadowPart";
	protected const string mountPartName = "MountPart";
	protected const string mountAnimPartName = "MountAnimPart";

	protected Transform mTrans;
	protected WinInfo mWinInfo = null;
	protected Production production = new Production();
	protected string plalyeCurclipName = string.Empty;
	protected WrapMode playerWrapMode = WrapMode.Loop;
	protected string mountCurclipName = string.Empty;
	protected WrapMode mountWrapMode = WrapMode.Loop;

	/// <summary>
	/// Holds the six hidden probe points created in Awake; CheckView projects them to the screen.
	/// </summary>
	private Transform[] renderRange = new Transform[6];
	private bool disappear = false;
	private bool mHasRegisterVisibleEvent = false;

	public Transform trans { get{ return mTrans; } }
	public Vector3 position
	{
		get
		{
			// Before InitInfo has run there is no cached transform, so a far-off point (1000,
			// 1000, 1000) is returned.
			if(mTrans == null)
				return Vector3.one * 1000f;
			return mTrans.position;
		}
	}

	/// <summary>
	/// Reads mWinInfo, so this needs InitInfo to have run first.
	/// </summary>
	public float modelHeight { get { return mWinInfo.bodyHeight; } }
	public float modelWidth { get { return mWinInfo.bodyWidth; } }
	/// <summary>
	/// Reports the inverse of the Production's recycle flag, not isVisible; the two are set by different paths.
	/// </summary>
	public bool visible { get { return !production.recycle; } }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The probes are the origin, a point 1.5 above it, and four points 0.75 up, offset by 0.5
		// along ±x and ±z.
		Vector3[] vPos = new Vector3[] {
			Vector3.zero, 				new Vector3(0, 1.5f, 0), 
			new Vector3(0.5f, 0.75f, 0), new Vector3(-0.5f, 0.75f, 0), 
			new Vector3(0, 0.75f, 0.5f), new Vector3(0, 0.75f, -0.5f)
		};

		for (int i = 0; i < vPos.Length; ++i)
		{
			// Each probe is hidden from the hierarchy and parented to this object, so it moves and
			// is destroyed with it.
			GameObject hide_obj = new GameObject();
			hide_obj.hideFlags = HideFlags.HideInHierarchy;
			renderRange[i] = hide_obj.transform;
			renderRange[i].parent = this.transform;
			renderRange[i].localPosition = vPos[i];
		}

	}

	#region 对象初始方法
	protected virtual void InitInfo(WinInfo _info, Vector3 _pos, Quaternion _qua)
	{
		Utils.SetLayer(this.gameObject, GetLayer());
		mTrans = this.transform;
		mWinInfo = _info;
		mTrans.localPosition = _pos;
		mTrans.localRotation = _qua;
		// Existing parts are cleared before new ones are added. SetInitState receives true when
		// the object is set to disappear.
		production.RecycleAll();
		production.visible = OnVisible;
		production.notVisible = OnNotVisible;
		production.SetInitState(!VisibleCondition());
		InitPlayerModel();
		OnInit();
		Utils.SetLayer(this.gameObject, GetLayer());
	}

	protected virtual void InitPlayerModel()
	{
		// The model part is added first, and the animation part depends on it, so
		// OnAssembleAnimation can fetch the model.
		PlayerModelPart playerModelPart  = new PlayerModelPart(mWinInfo.modelData.modelPath, OnAssemblePlayerModel);
		production.AddPart(playerPartName, playerModelPart);
		AnimClipPart animationPart = new AnimClipPart(GetAnimPaths(mWinInfo.modelData.aniPath), OnAssembleAnimation);
		animationPart.AddDependPart(playerModelPart);
		production.AddPart(animationPartName, animationPart);

		// The optional parts are added after the animation part exists, because their dependencies
		// point at it.
		if(HasShadow()) SetShadow(GameSetting.qulityLevel);
		if(mWinInfo.hasWeapon) SetWeapon(mWinInfo.weaponNames, mWinInfo.weaponPos);
		if(mWinInfo.hasEffectID) SetWeaponEffect();
		if(mWinInfo.hasHeadWear) SetHeadwear(mWinInfo.headWearNames, mWinInfo.headWearBones);
	}

	protected virtual void OnInit()
	{
		// The base only subscribes to events; an override that skips base.OnInit gets no change
		// notifications.
		OnRegisterEvent();
	}

	protected virtual void OnDestroy()
	{
		OnUnRegisterrEvent();
		UnRegisterVisibleEvent();
	}

	#endregion

	#region 注册事件
	protected virtual void OnRegisterEvent()
	{
		if(mWinInfo != null)
		{
			// Mirrored in OnUnRegisterrEvent, which can run twice (from Recycle and then
			// OnDestroy); removing an absent delegate with -= has no effect.
			mWinInfo.actionClothChange += OnClothChange;
			mWinInfo.actionWeaponChange += OnWeaponChange;
			mWinInfo.actionHeadWearChange += OnHeadWearChange;
			mWinInfo.actionWeaponEffectChange += OnWeaponEffectChange;
		}
		// This is a static event, so the handler keeps this instance reachable until it is
		// removed.
		GameSetting.qualityLevelChange += QualityLevelChange;
	}

	protected virtual void OnUnRegisterrEvent()
	{
		if(mWinInfo != null)
		{
			mWinInfo.actionClothChange -= OnClothChange;
			mWinInfo.actionWeaponChange -= OnWeaponChange;
			mWinInfo.actionHeadWearChange -= OnHeadWearChange;
			mWinInfo.actionWeaponEffectChange -= OnWeaponEffectChange;
		}
		GameSetting.qualityLevelChange -= QualityLevelChange;
	}

	private void RegisterVisibleEvent()
	{
		// The flag means OnRegisterVisibleEvent runs once per visible period, however often
		// OnVisible fires.
		if(!mHasRegisterVisibleEvent)
		{
			mHasRegisterVisibleEvent = true;
			OnRegisterVisibleEvent();
		}
	}

	protected void UnRegisterVisibleEvent()
	{
		if(mHasRegisterVisibleEvent)
		{
			OnUnRegisterVisibleEvent();
			mHasRegisterVisibleEvent = false;
		}
	}

	protected virtual void OnRegisterVisibleEvent(){}
	protected virtual void OnUnRegisterVisibleEvent(){}

	#endregion

	#region 改变部件通知
	public virtual void OnClothChange(int _oldid, int _newid)
	{
		PlayerModelPart playerModelPart = production.GetPart<PlayerModelPart>(playerPartName);
		if(playerModelPart != null)
			playerModelPart.ChangeProductionCommond(mWinInfo.modelPath);
		AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
		if(animationPart != null)
			animationPart.ChangeProductionCommond(GetAnimPaths(mWinInfo.modelData.aniPath));
	}

	public virtual void OnWeaponChange(DraviLix.EquipType _type, int _oldid, int _newid)
	{
		List<string> names = mWinInfo.weaponNames;
		// Only a null list removes the weapon; an empty list still goes through SetWeapon.
		if(names == null)
		{
			RemoveWeapon();
		}else
		{
			SetWeapon(names, mWinInfo.weaponPos);
		}
	}

	protected virtual void OnHeadWearChange(int _oldid, int _newid)
	{
		List<string> names = mWinInfo.headWearNames;
		if(names == null)
		{
			RemoveHeawear();
		}else
		{
			SetHeadwear(names, mWinInfo.headWearBones);
		}
	}

	protected void OnWeaponEffectChange(int _oldid, int _newid)
	{
		// An effect id of 0 means the effect is removed.
		if(_newid == 0)
		{
			RemoveWeaponEffect();
		}
		else
		{
			SetWeaponEffect();
		}

	}

	#endregion

	#region 内部工作方法
	/// <summary>
	/// Set only by the Production's visible and notVisible callbacks wired in InitInfo.
	/// </summary>
	protected bool isVisible { get; set;}
	protected virtual void OnVisible()
	{
		isVisible = true;
		RegisterVisibleEvent();
	}

	protected virtual void OnNotVisible()
	{
		isVisible = false;
		UnRegisterVisibleEvent();
	}

	protected virtual void OnAssemblePlayerModel(Part _part, Action _complete)
	{
		PlayerModelPart playerModle = _part as PlayerModelPart;
		if(playerModle != null)
		{
			playerModle.SetTransParent(GetModelTransRoot());
			playerModle.SetLayer(GetLayer());
			playerModle.SetScale(Vector3.one * mWinInfo.scale);
			// The model stays hidden until the animation part assembles and shows it one frame
			// later.
			playerModle.SetRender(false);
        }

        if (_complete != null) _complete();
	}

	protected virtual void OnAssembleAnimation(Part _part, Action _complete)
	{
		AnimClipPart animationPart = _part as AnimClipPart;
		if(animationPart != null)
		{
			PlayerModelPart playerModle = production.GetPart<PlayerModelPart>(playerPartName);
			playerModle.SetAnimClips(animationPart.GetProduct());

			// If a clip was requested before the clips loaded, it is replayed with its stored wrap
			// mode; otherwise the stand clip loops.
			bool isNoCurClipName = string.IsNullOrEmpty(plalyeCurclipName);
			string clipname = isNoCurClipName ? GetStandAnim() : plalyeCurclipName;
			WrapMode wrapmode = isNoCurClipName ? WrapMode.Loop : playerWrapMode;

			PlayAnimation(clipname, wrapmode, 1f);

			//延迟一帧显示模型,保证模型显示完整
			FrameCount.CreateFrameCount().Start(1, () => {
				// Unity reports a destroyed component as null, and the object may be destroyed
				// during the one-frame wait.
				if(this == null)return;
				// With a mount, the model stays hidden here, and OnShowMount reveals it instead.
				if(!HasMount())playerModle.SetRender(true);
                TryUpdateAni();
                if (_complete != null) _complete();
			});
		}
	}


	protected virtual void OnAssembleMount(Part _part, Action _complete)
	{
		PlayerModelPart playerModle = production.GetPart<PlayerModelPart>(playerPartName);

		PlayerModelPart mountModle = _part as PlayerModelPart;
		if(mountModle != null)
		{
			mountModle.SetTransParent(GetModelTransRoot());
			mountModle.SetLayer(GetLayer());
			mountModle.SetScale(Vector3.one * mWinInfo.scale);
			mountModle.SetRender(false);
		}

		if(playerModle != null)
		{
			//拿到鞍上位置
			GameObject mountObj = mountModle.GetProduct();
			// The player model is reparented onto the mount child whose name GetMountPos returns.
			playerModle.SetTransParent(Utils.FindTrans(mountObj.transform, GetMountPos ()));
		}

        if (_complete != null) _complete();
	}

	protected virtual void OnAssembleMountAnimation(Part _part, Action _complete)
	{
		AnimClipPart animationPart = _part as AnimClipPart;
		if(animationPart != null)
		{
			PlayerModelPart mountModle = production.GetPart<PlayerModelPart>(mountPartName);
			mountModle.SetAnimClips(animationPart.GetProduct());

			bool isNoCurClipName = string.IsNullOrEmpty(mountCurclipName);
			string clipname = isNoCurClipName ? GetMountStandAnim() : mountCurclipName;
			WrapMode wrapmode = isNoCurClipName ? WrapMode.Loop : mountWrapMode;

			PlayMountAnimation(clipname, wrapmode, 1f);

			//延迟一帧显示模型,保证模型显示完整
			FrameCount.CreateFrameCount().Start(1, () => {
				if(this == null)return;
				mountModle.SetRender(true);
				OnShowMount();
                if (_complete != null) _complete();
			});
		}
	}

	protected virtual void OnShowMount()
	{
		// Setting this flag lets weapon, effect, headwear and shadow parts assembled later render
		// at once instead of staying hidden.
		mHasRideMount = true;
		PlayerModelPart playerPart = production.GetPart<PlayerModelPart>(playerPartName);
		if(playerPart != null) playerPart.SetRender(true);
		MulModelPart weaponPart = production.GetPart<MulModelPart>(weaponPartName);
		if(weaponPart != null) weaponPart.SetRender(true);
		ParticlePart weaponEffectPart = production.GetPart<ParticlePart>(weaponEffectPartName);
		if(weaponEffectPart != null) weaponEffectPart.SetRender(true);
		MulModelPart headwearPart = production.GetPart<MulModelPart>(headwearPartName);
		if(headwearPart != null) headwearPart.SetRender(true);
		ModelPart shadowPart = production.GetPart<ModelPart>(shadowPartName);
		if(shadowPart != null) shadowPart.SetRender(true);
        TryUpdateAni();
	}

	protected virtual void OnAssembleWeaponModel(Part _part, Action _complete)
	{
		PlayerModelPart playerPart = production.GetPart<PlayerModelPart>(playerPartName);

		MulModelPart weaponPart = _part as MulModelPart;
		if(weaponPart != null)
		{
			weaponPart.BindingBone(playerPart.GetProduct());
			weaponPart.SetLayer(GetLayer());

			// While a mount exists but is not yet shown, the weapon stays hidden; OnShowMount
			// turns it on.
			if(HasMount() && !mHasRideMount)
			{
				weaponPart.SetRender(false);
			}else
			{
				weaponPart.SetRender(true);
			}
		}

        if (_complete != null) _complete();
	}

	protected virtual void OnAssembleWeaponEffect(Part _part, Action _complete)
	{
		PlayerModelPart playerPart = production.GetPart<PlayerModelPart>(playerPartName);

		ParticlePart weaponEffectPart = _part as ParticlePart;
		if(weaponEffectPart != null)
		{
			weaponEffectPart.BindingBone(playerPart.GetProduct());
			weaponEffectPart.SetLayer(GetLayer());

			if(HasMount() && !mHasRideMount)
			{
				weaponEffectPart.SetRender(false);
			}else
			{
				weaponEffectPart.SetRender(true);
			}
		}

        if (_complete != null) _complete();
	}

	protected virtual void OnAssembleShadow(Part _part, Action _complete)
	{
		//_part自动回收过程中无法再确认模型，所以需要特殊处理
		if(this == null)return;


		ModelPart shadowPart = _part as ModelPart;
		if(shadowPart != null)
		{
			shadowPart.SetTransParent(GetModelTransRoot());
			shadowPart.SetLayer(GetLayer());

			if(HasMount() && !mHasRideMount)
			{
				shadowPart.SetRender(false);
			}else
			{
				shadowPart.SetRender(true);
			}


			GameObject shadowGameObject = shadowPart.GetProduct();
			if(shadowGameObject != null)
			{
				// The shadow is scaled uniformly by shadowSize.
				shadowGameObject.transform.localScale = Vector3.one * mWinInfo.shadowSize;
			}
		}

        if (_complete != null) _complete();
	}

	protected virtual void OnAssembleHeadwear(Part _part, Action _complete)
	{
		PlayerModelPart playerPart = production.GetPart<PlayerModelPart>(playerPartName);

		MulModelPart headwearPart = _part as MulModelPart;
		if(headwearPart != null)
		{
			headwearPart.BindingBone(playerPart.GetProduct());
			headwearPart.SetLayer(GetLayer());

			if(HasMount() && !mHasRideMount)
			{
				headwearPart.SetRender(false);
			}else
			{
				headwearPart.SetRender(true);
			}
		}

        if(_complete != null) _complete();
	}

	protected virtual List<string> GetInitAniList()
	{
		// Walk is listed first, then stand; GetAnimPaths keeps this order when it maps names to
		// paths.
		return new List<string>(){mWinInfo.walkAniName, mWinInfo.standAniName};
	}

	protected virtual void OnUpdate(){}

	protected virtual bool VisibleCondition()
	{
		// This is false after SetDisappear(true); Update passes its inverse to RecycleProduction.
		return !disappear;
	}

	protected virtual int GetLayer()
	{
		return LayerManager.playerLayer;
	}

	protected virtual Transform GetModelTransRoot()
	{
		return trans;
	}

	protected bool CheckView()
	{
		if(FollowCamera.Instance == null || FollowCamera.Instance.followCamera == null)
			return false;
		
		// Returns true as soon as any probe projects inside the screen rectangle; Rect.Contains on
		// a Vector3 checks only x and y.
		for(int i=0; i<renderRange.Length; ++i){
			Vector3 v3 = FollowCamera.Instance.followCamera.WorldToScreenPoint(renderRange[i].position);
			Rect rect = new Rect(0, 0, Screen.width, Screen.height);
			bool bReturn = rect.Contains(v3);
			if(bReturn) return true;
		}
		
		return false;
	}

	protected List<string> GetAnimPaths(string _modelName)
	{
		List<string> aniList = new List<string>();
		foreach(string ani in GetInitAniList())
		{
			aniList.Add(GameUtils.GetAnimationPath(_modelName, ani));
		}
		return aniList;
	}

	protected virtual List<string> GetMountAnimPaths()
	{
		List<string> aniList = new List<string>();
		return aniList;
	}

	private void SetRenderRange(Bounds _bounds)
	{
	}
	#endregion

	#region 外部调用对外接口
	public virtual float PlayAnimation(string _clipname, WrapMode _wrapmode = WrapMode.Loop, float _speed = 1f)
	{
		PlayerModelPart playerModelPart = production.GetPart<PlayerModelPart>(playerPartName);
		if(playerModelPart == null)
			return 0.0f;

		// The clip is stored before it runs, so a later animation reload can replay it. Nothing is
		// stored when the model part is absent.
		plalyeCurclipName = _clipname;
		playerWrapMode = _wrapmode;

		return RunAnimation (playerModelPart, _clipname, _wrapmode, _speed);
	}
	public virtual float PlayMountAnimation(string _clipname, WrapMode _wrapmode = WrapMode.Loop, float _speed = 1f)
	{
		PlayerModelPart mountPart = production.GetPart<PlayerModelPart>(mountPartName);
		if(mountPart == null)
			return 0.0f;
		
		mountCurclipName = _clipname;
		mountWrapMode = _wrapmode;

		return RunAnimation (mountPart, _clipname, _wrapmode, _speed);
	}

	private float RunAnimation(PlayerModelPart modelPart, string _clipname, WrapMode _wrapmode = WrapMode.Loop, float _speed = 1f)
	{
		if(modelPart == null) {
			return 0.0f;
		}

		Animation ani = modelPart.GetAnimation();
		if(ani == null) {
			return 0.0f;
		}

		AnimationState state = ani[_clipname];
		if(state != null)
		{
			state.wrapMode = _wrapmode;
			state.speed = _speed;

			// A looping clip that is already playing keeps running; any other case cross-fades
			// over 0.1 seconds and stops other clips, so one-shot clips restart on each call.
			if (!ani.IsPlaying (_clipname)
             ||  _wrapmode != WrapMode.Loop) {
				ani.CrossFade(_clipname, 0.1f
                            , PlayMode.StopAll);
			}

			// The returned duration is scaled by the speed: a 2-second clip at speed 2 returns 1.
			return state.length / _speed;
		}

		return 0.0f;
	}

	public void SetDisappear(bool _disappear)
	{
		disappear = _disappear;
	}

	public void SetWeapon(List<string> path, List<string> _bones)
	{
		AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
		if(animationPart != null)
		{
			// Clearing the clip name makes the reloaded clips start from the stand loop.
			plalyeCurclipName = string.Empty;
			animationPart.ChangeProductionCommond(GetAnimPaths(mWinInfo.modelData.aniPath));
		}
			
		MulModelPart weaponPart = production.GetPart<MulModelPart>(weaponPartName);
		if(weaponPart != null)
		{
			weaponPart.ChangeProductionCommond(path, _bones);
		}else
		{
			MulModelPart newWeaponPart = new MulModelPart(path, _bones, OnAssembleWeaponModel);
			// The weapon assembles after the animation part, so it binds to a model that already
			// has its clips.
			newWeaponPart.AddDependPart(animationPart);
			production.AddPart(weaponPartName, newWeaponPart);
		}
	}

	public void RemoveWeapon()
	{
		AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
		if(animationPart != null)
		{
			plalyeCurclipName = string.Empty;
			animationPart.ChangeProductionCommond(GetAnimPaths(mWinInfo.modelData.aniPath));
		}

		production.RemovePart(weaponPartName);
	}

	protected void SetWeaponEffect()
	{
		ParticlePart weaponEffectPart = production.GetPart<ParticlePart>(weaponEffectPartName);
		if(weaponEffectPart != null)
		{
			// An existing effect part is retargeted instead of recreated, so it keeps its place in
			// the Production.
			weaponEffectPart.ChangeProductionEffectID(mWinInfo.weaponEffectID, mWinInfo.weaponEffectPos);
		}else
		{
			weaponEffectPart = new ParticlePart(mWinInfo.weaponEffectID, mWinInfo.weaponEffectPos, OnAssembleWeaponEffect);

			AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
			if(animationPart != null)
			{
				weaponEffectPart.AddDependPart(animationPart);
			}
			production.AddPart(weaponEffectPartName, weaponEffectPart);
		}
	}
	
	
	protected void RemoveWeaponEffect()
	{
		production.RemovePart(weaponEffectPartName);
	}

	public void SetHeadwear(List<string> path, List<string> _bones)
	{
		MulModelPart headwearPart = production.GetPart<MulModelPart>(headwearPartName);
		if(headwearPart != null)
		{
			headwearPart.ChangeProductionCommond(path, _bones);
		}else
		{
			headwearPart = new MulModelPart(path, _bones, OnAssembleHeadwear);
			// Headwear depends on the animation part, which guarantees the model exists when
			// OnAssembleHeadwear binds bones.
			headwearPart.AddDependPart(production.GetPart(animationPartName));
			production.AddPart(headwearPartName, headwearPart);
		}
	}

	public void RemoveHeawear()
	{
		production.RemovePart(headwearPartName);
	}

	public void SetMount(string path)
	{
		AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
		if(animationPart != null)
		{
			plalyeCurclipName = string.Empty;
			animationPart.ChangeProductionCommond(GetAnimPaths(mWinInfo.modelData.aniPath));
		}

		PlayerModelPart mountPart = production.GetPart<PlayerModelPart>(mountPartName);
		if(mountPart != null)
		{
			mountPart.ChangeProductionCommond(path);
		}else
		{
			mountPart = new PlayerModelPart(path, OnAssembleMount);
			// The mount waits for the player animation part; the mount animation then waits for
			// the mount model. The base GetMountAnimPaths returns an empty list.
			mountPart.AddDependPart(production.GetPart(animationPartName));
			production.AddPart(mountPartName, mountPart);
		}

		AnimClipPart mountAnimationPart = production.GetPart<AnimClipPart>(mountAnimPartName);
		if(mountAnimationPart != null)
		{
			mountAnimationPart.ChangeProductionCommond(GetMountAnimPaths());
		}else
		{
			mountAnimationPart = new AnimClipPart(GetMountAnimPaths(), OnAssembleMountAnimation);
			mountAnimationPart.AddDependPart(mountPart);
			production.AddPart(mountAnimPartName, mountAnimationPart);
		}
	}

	public void RemoveMount()
	{
		// Clearing the flag makes parts assembled later hide again while a mount is expected. The
		// model goes back to the root at its normal scale before the mount parts are removed.
		mHasRideMount = false;
		PlayerModelPart playerModelPart = production.GetPart<PlayerModelPart>(playerPartName);
		playerModelPart.SetTransParent(GetModelTransRoot());
		playerModelPart.SetScale(Vector3.one * mWinInfo.scale);
		production.RemovePart(mountPartName);
		production.RemovePart(mountAnimPartName);

		AnimClipPart animationPart = production.GetPart<AnimClipPart>(animationPartName);
		if(animationPart != null)
		{
			plalyeCurclipName = string.Empty;
			animationPart.ChangeProductionCommond(GetAnimPaths(mWinInfo.modelData.aniPath));
		}

		// The weapon is set again, so it rebinds to the model after the reparenting.
		if(mWinInfo.hasWeapon) SetWeapon(mWinInfo.weaponNames, mWinInfo.weaponPos);
	}

	protected virtual string GetStandAnim()
	{
		return mWinInfo.standAniName;
	}

	protected virtual string GetMountStandAnim()
	{
		return string.Empty;
	}

	protected virtual string GetMountPos()
	{
		return string.Empty;
	}

	protected void QualityLevelChange(int _level)
	{
		if(HasShadow()) SetShadow(_level);
	}

	public virtual void SetShadow(int _qualityLevel)
	{
		// Only quality level 0 creates a shadow; any other level removes it. The existing shadow
		// is always removed first, so there is never more than one.
		if(_qualityLevel == 0)
		{
			production.RemovePart(shadowPartName);
			ModelPart shadowPart = new ModelPart("Prefabs/Shadow", OnAssembleShadow, true);
			shadowPart.AddDependPart(production.GetPart(animationPartName));
			production.AddPart(shadowPartName, shadowPart);
		}else
		{
			production.RemovePart(shadowPartName);
		}
	}

	public void Recycle()
	{
		// Unsubscribing comes first, so no change event reaches the object while its parts are
		// recycled and the GameObject is destroyed.
		OnUnRegisterrEvent();
		UnRegisterVisibleEvent();
		OnRecycle();
		if(this != null) UnityEngine.Object.Destroy(gameObject);
	}
	#endregion

	#region 子类
	protected virtual void OnRecycle()
	{
		production.RecycleAll();
	}

	protected virtual bool HasShadow()
	{
		return true;
	}

	protected virtual bool HasMount()
	{
		return false;
	}

	#endregion

    protected bool mHasRideMount = false;

    protected virtual void UpdateAni() { }

    int mUpdateAniFrame = 0;

    protected virtual void TryUpdateAni()
    {
        // Opens a 90-frame window. Update counts it down and calls UpdateAni on the odd counts
        // from 89 to 1, which is 45 calls.
        mUpdateAniFrame = 90;
    }

    void Update()
	{
        OnUpdate();
		// Recycling runs only on frames GameFunCallFrame allows, and it is told to recycle when
		// VisibleCondition is false.
		if(MainGame.Instance.GameFunCallFrame())
		production.RecycleProduction(!VisibleCondition());

        if (mUpdateAniFrame > 0)
        {
            --mUpdateAniFrame;

            if ((mUpdateAniFrame & 0x1) > 0)
            {
                UpdateAni();
            }
        }
	}


}
