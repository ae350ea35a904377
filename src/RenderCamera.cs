/*
 * Builds an offscreen preview rig for a character model and renders it into a temporary
 * RenderTexture for UI display. Each CreateTexture overload drops any old team subscription and
 * calls CreateRenderTexture. That method tears down the previous rig and builds a camera object
 * from a PreviewConfigData entry through GetPreviewObject. It then limits the camera and lights to
 * one layer, allocates the texture and passes control to the base InitInfo. The overrides below
 * give the base class its animation names, mount data, layer and model root. The stored TeamInfo
 * decides whether a mount shows and which stand animation plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class RenderCamera : WinBehaviour 
{

	/// <summary>
	/// Camera object built by GetPreviewObject and parented under this object; its child named root
	/// holds the model, and Releaseexture destroys it.
	/// </summary>
	GameObject mGoPreview;

	Camera mCamera;
	RenderTextureType mRenderTextureType;
	int mLayer;
	Animation mAni;
	/// <summary>
	/// Extra animation names appended last to the list GetInitAniList returns; may be null.
	/// </summary>
	public List<string> modleActions;
	/// <summary>
	/// Temporary texture from RenderTexture.GetTemporary; being non-null also marks that a rig
	/// exists, which is what Releaseexture checks before tearing down.
	/// </summary>
	RenderTexture mRt;
    /// <summary>
    /// Set only by the TeamInfo overload of CreateTexture; while non-null, mount and riding state
    /// come from it and its attribute event is subscribed.
    /// </summary>
    TeamInfo mTeamInfo;
    string mStartPlayAni;
    WrapMode mWrapMode;
    /// <summary>
    /// Timer that switches from the start animation to the stand loop; TryUpdateAni disposes it
    /// before starting a new one.
    /// </summary>
    Timer mTimer;
	void Awake()
	{
	}

	/// <summary>
	/// Frees the texture and rig, then removes this camera from the manager list so the remaining
	/// cameras are re-spaced.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Releaseexture();
		RenderCameraManager.DelteRenderCamera(this);
	}

	/// <summary>
	/// Overload for a bare WinInfo: unsubscribes any earlier team and clears mTeamInfo, so no mount
	/// is shown and the stand animation is the UI normal one.
	/// </summary>
	public RenderTexture CreateTexture(int _width,int _height,int _layer,WinInfo _info,RenderTextureType _type = RenderTextureType.partner,string _startani = "",WrapMode _wrapMode = WrapMode.Loop,Vector3 rota = default(Vector3)){
        if (mTeamInfo != null)
        {
            mTeamInfo.actionTeamAttributeChange -= OnTeamAttributeChange;
        }
        mTeamInfo = null;
		return CreateRenderTexture(_width,_height,_layer,_info,_type,_startani,_wrapMode,rota);
	}
    /// <summary>
    /// Unsubscribes the previous team before replacing it, because the OnUnRegisterrEvent call
    /// inside CreateRenderTexture only sees the new mTeamInfo; the preview is built from the team's
    /// masterPartner.
    /// </summary>
    public RenderTexture CreateTexture(int _width, int _height, int _layer, TeamInfo _teamInfo, RenderTextureType _type = RenderTextureType.partner, string _startani = "", WrapMode _wrapMode = WrapMode.Loop,Vector3 rota = default(Vector3))
	{
        if (mTeamInfo != null)
        {
            mTeamInfo.actionTeamAttributeChange -= OnTeamAttributeChange;
        }
        mTeamInfo = _teamInfo;
        return CreateRenderTexture(_width, _height, _layer, _teamInfo.masterPartner, _type, _startani, _wrapMode,rota);
    }
    /// <summary>
    /// Builds a camera GameObject from the PreviewConfigData with id _id, with a child named root
    /// for the model and an optional light child; logs an error and returns null when no config
    /// exists. Float fields are stored as strings and parsed with the invariant culture, so a
    /// decimal point reads the same on every locale.
    /// </summary>
    public GameObject GetPreviewObject(string _id,Vector3 rota = default(Vector3))
	{
		GameObject go = null;
		PreviewConfigData data = LoaderManager.Instance.GetStringConfigData<PreviewConfigData>(_id);
		if (data != null) {	
			go = new GameObject ();
			go.name = _id;
			Camera cam = go.AddComponent<Camera> ();
			cam.backgroundColor = Color.clear;
			cam.clearFlags = (CameraClearFlags)data.transformCameraFlags;
			cam.cullingMask = data.transformCamermMask;
			cam.fieldOfView = float.Parse (data.transformCamerFieldOfView, CultureInfo.InvariantCulture);
			cam.nearClipPlane = float.Parse (data.transformCameraNear, CultureInfo.InvariantCulture);
			cam.farClipPlane = float.Parse (data.transformCameraFar, CultureInfo.InvariantCulture);
			go.transform.localPosition = data.transformPosition;
			go.transform.localScale = data.transformScale;

			if (data.transformHaveLight == 1) {
				Light l = go.AddComponent<Light> ();
				// Expects at least four comma-separated components, read in order as red, green,
				// blue and alpha.
				List<string> colorString = Utils.GetStringListByComma (data.transformLightColor);
				l.color = new Color (float.Parse (colorString [0], CultureInfo.InvariantCulture), float.Parse (colorString [1], CultureInfo.InvariantCulture), float.Parse (colorString [2], CultureInfo.InvariantCulture), float.Parse (colorString [3], CultureInfo.InvariantCulture));
				l.intensity = float.Parse (data.transformLinghtIntensity, CultureInfo.InvariantCulture);
			}

			// GetModelTransRoot finds the model root by this exact name later.
			GameObject root = new GameObject ("root");
			Utils.SetTransParent (root, go);
			root.transform.localPosition = data.rootLocalPosition;
			root.transform.localRotation = data.rootLocalRotate;
			// A non-zero rota replaces the configured local rotation with a world rotation; the
			// default zero vector keeps the config value.
			if(rota!=Vector3.zero){
				Quaternion q = Quaternion.identity;
				q.eulerAngles=rota;
				root.transform.rotation = q;
			}
			root.transform.localScale = data.rootLocalScale;
			if (data.haveLight == 1) {
				GameObject l = new GameObject ();
				Utils.SetTransParent (l, go);
				l.transform.localPosition = data.lightLocalPosition;
				l.transform.localRotation = data.lightLocalRotate;
				l.transform.localScale = data.lightLocalScale;
				Light lgt = l.AddComponent<Light> ();
				lgt.type = (LightType)data.lightType;
				lgt.spotAngle = data.lightAngle;
				List<string> colorString = Utils.GetStringListByComma (data.lightColor);
				lgt.color = new Color (float.Parse (colorString [0], CultureInfo.InvariantCulture), float.Parse (colorString [1], CultureInfo.InvariantCulture), float.Parse (colorString [2], CultureInfo.InvariantCulture), float.Parse (colorString [3], CultureInfo.InvariantCulture));
				lgt.range = data.lightRange;
				lgt.intensity = float.Parse (data.linghtIntensity, CultureInfo.InvariantCulture);
			}
		} else {
			Debuger.LogError ("can not find the PreviewConfigID = " + _id);
		}
		return go;
	}

	/// <summary>
	/// Unregisters events and releases the previous texture and rig before storing the new
	/// settings, so one RenderCamera can be reused for another model. The config path is chosen by
	/// _type: partner, talk and npc each have their own path, and any other type uses
	/// teampreviewPath. Returns null when the config is missing, with the old texture already
	/// released.
	/// </summary>
	protected RenderTexture CreateRenderTexture(int _width,int _height,int _layer,WinInfo _info,RenderTextureType _type = RenderTextureType.partner,string _startani = "",WrapMode _wrapMode = WrapMode.Loop,Vector3 rota = default(Vector3))
	{
		UnRegisterVisibleEvent ();
		OnUnRegisterrEvent ();
		Releaseexture ();
		mWinInfo = _info;
		mLayer = _layer;
		mRenderTextureType = _type;
		mStartPlayAni = _startani;
		mWrapMode = _wrapMode;
		mGoPreview = null;
		if (_type == RenderTextureType.partner) {
			mGoPreview = GetPreviewObject (_info.previewPath,rota);
		} else if (_type == RenderTextureType.talk) {
			mGoPreview = GetPreviewObject (_info.talkPreviewPath,rota);
		} else if (_type == RenderTextureType.npc) {
			mGoPreview = GetPreviewObject (_info.npcPreviewPath,rota);
		} else {
			mGoPreview = GetPreviewObject (_info.teampreviewPath,rota);
		}

		if (mGoPreview == null) {
			return null;
		}

		// Lights in the rig, inactive ones included, affect only the preview layer; for layer 8
		// the mask is 1 << 8 = 256.
		Light[] lights = mGoPreview.GetComponentsInChildren<Light> (true);
		foreach (Light _l in lights) {
			_l.cullingMask = 1 << mLayer;
		}
		Utils.SetTransParent(mGoPreview, gameObject);
		mCamera = mGoPreview.GetComponent<Camera> ();
		mCamera.cullingMask = 1 << mLayer;
		// Depth buffer of 16 bits; ARGB32 keeps an alpha channel for the transparent background
		// colour set in GetPreviewObject.
		mRt = RenderTexture.GetTemporary (_width, _height, 16, RenderTextureFormat.ARGB32);
		mCamera.targetTexture = mRt;
		InitInfo(_info,transform.localPosition,Quaternion.identity);
		return mRt;
	}
		

	/// <summary>
	/// Shows the mount for the team's mountID, or removes any mount when there is no team.
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit ();
        if (mTeamInfo != null)
        {
            UpdateMount(mTeamInfo.mountID);
        }
        else
        {
            RemoveMount();
        }
        
	}

   

   


    /// <summary>
    /// Subscribes to team attribute changes only when a team was given; OnUnRegisterrEvent below
    /// undoes it.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        base.OnRegisterEvent();
        if (mTeamInfo != null)
        {
            mTeamInfo.actionTeamAttributeChange += OnTeamAttributeChange;
        }
    }

    protected override void OnUnRegisterrEvent()
    {
        base.OnUnRegisterrEvent();
        if (mTeamInfo != null)
        {
            mTeamInfo.actionTeamAttributeChange -= OnTeamAttributeChange;
        }
    }

    /// <summary>
    /// Only the horseuse attribute is handled: its new value is the mount id passed to UpdateMount,
    /// where 0 removes the mount.
    /// </summary>
    protected void OnTeamAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case (DraviLix.TeamAttribute.horseuse):
                UpdateMount(_new);
                break;
        }
    }

    /// <summary>
    /// Mount id 0 removes the mount; a non-zero id with no MountData config is ignored and leaves
    /// the current mount as it was.
    /// </summary>
    public void UpdateMount(int _mount)
    {
        if (_mount == 0)
        {
            RemoveMount();
        }
        else
        {
            MountData data = LoaderManager.Instance.GetConfigData<MountData>(_mount);
            if (data != null)
            {
                SetMount(GameUtils.GetMountPath(_mount));
            }
        }
    }

    protected override List<string> GetMountAnimPaths()
    {
        if (mTeamInfo != null)
        {
            return GameUtils.GetMountAniPathList(mTeamInfo.mountID);
        }
        return base.GetMountAnimPaths();
    }

    /// <summary>
    /// Builds the animation list in order. Riding puts the mount stand animation first; otherwise
    /// the UI normal animation goes first, but only if the model has it. The start animation
    /// follows, then modleActions. Example: not riding, with a start animation and two
    /// modleActions, gives four names.
    /// </summary>
    protected override List<string> GetInitAniList()
    {
        List<string> nameList = new List<string>();
        if(mTeamInfo != null && mTeamInfo.isRideMount){
            nameList.Add(mWinInfo.mountStandAniName);
        }else if(mWinInfo.HasAnimation(mWinInfo.uiNormalAniName)){
            nameList.Add(mWinInfo.uiNormalAniName);
        }
        if(!string.IsNullOrEmpty(mStartPlayAni)){
            nameList.Add(mStartPlayAni);
        }
        if(modleActions != null){
            nameList.AddRange(modleActions);
        }
        return nameList;
    }

    /// <summary>
    /// Riding teams stand with the mount stand animation; every other case uses the UI normal
    /// animation.
    /// </summary>
    protected override string GetStandAnim()
    {
    	if (mTeamInfo != null)
    	{
    		return mTeamInfo.isRideMount ? mWinInfo.mountStandAniName : mWinInfo.uiNormalAniName;
    	}
    	return mWinInfo.uiNormalAniName;
    }

    /// <summary>
    /// The mount stands with the first entry of GameUtils.modleActionTypeStr, the same name
    /// TryUpdateAni plays on the mount.
    /// </summary>
    protected override string GetMountStandAnim()
    {
        return GameUtils.modleActionTypeStr[0];
    }

    /// <summary>
    /// Without a team there is never a mount.
    /// </summary>
    protected override bool HasMount()
    {
        if (mTeamInfo != null)
        {
            return mTeamInfo.isRideMount;
        }

        return false;
    }

    protected override string GetMountPos()
    {
        if (mTeamInfo != null)
        {
            return GameUtils.GetMountPathPos(mTeamInfo.mountID);
        }
        return base.GetMountPos();
    }
    
    protected override int GetLayer()
    {
        return mLayer;
    }
    
    // 模型根节点name = root
    protected override Transform GetModelTransRoot()
    {
        // Depends on the root child made in GetPreviewObject, so mGoPreview must exist from a
        // successful CreateRenderTexture.
        var tr = mGoPreview.transform.Find("root");    
        return tr;
    }
    

    /// <summary>
    /// Calls the base with a null completion so that _complete runs only after the Animation is
    /// cached here and the model has an AnimationEventCtrl.
    /// </summary>
    protected override void OnAssemblePlayerModel(Part _part,System.Action _complete)
    {
        base.OnAssemblePlayerModel(_part,null);
        PlayerModelPart pmp = _part as PlayerModelPart;
        mAni = pmp.GetAnimation();
        UnityEngine.GameObject go = pmp.GetProduct();
        Utils.GetOrAddComponent <AnimationEventCtrl> (go);
        if(_complete != null){
        	_complete();
        }
    }

    /// <summary>
    /// After the base assembles the mount, its product is set to a fixed world yaw of 145 degrees,
    /// replacing any rotation it had.
    /// </summary>
    protected override void OnAssembleMount(Part _part, System.Action _complete)
    {
        base.OnAssembleMount(_part, _complete);
        PlayerModelPart pmp = _part as PlayerModelPart;
        UnityEngine.GameObject go = pmp.GetProduct();
        if (go != null)
        {
            go.transform.rotation = Quaternion.Euler(0, 145, 0);
        }
    }
    

	/// <summary>
	/// Recycles all assembled parts, destroys the rig and returns the texture to Unity's temporary
	/// pool. Because mRt is nulled, a second call, or a call before any CreateTexture, does
	/// nothing.
	/// </summary>
	public void Releaseexture(){
		if (mRt != null) {
			production.RecycleAll ();
			GameObject.Destroy (mGoPreview);
			RenderTexture.ReleaseTemporary (mRt);
			mRt = null;
		}
	}

	/// <summary>
	/// Plays effect _effectid on the visible model, which is the mount when riding, and moves the
	/// effect onto LayerManager.previewLayer. _callback runs after the effect's duration through a
	/// timer, or at once when no effect came back or its duration is not above zero. Nothing runs
	/// at all if there is no model.
	/// </summary>
	public void OnEffect(int _effectid,System.Action _callback)
	{
		GameObject model = GetModelGameObject();
    	if(model != null){             
			ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(_effectid, model.transform);
			if(pc != null)
			{
				Utils.SetLayer(pc.gameObject, LayerManager.previewLayer);
			}
			if(_callback != null){
				if(pc != null && pc.duration > float.Epsilon){
					Timer timer = Timer.CreateTimer();
					timer.Start(pc.duration, _callback);
				}else{
					_callback();
				}
			}
    	}
	}

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// With a start animation set, plays it, then after its returned length switches to the stand
    /// loop; otherwise goes straight to the stand loop. When riding, the rider's mount stand and
    /// the mount's first action play together. The pending timer is disposed first so an older
    /// start animation cannot switch the stand in after a newer one.
    /// </summary>
    protected override void TryUpdateAni()
    {
        System.Action callback = () =>
        {
            if(mTeamInfo != null && mTeamInfo.isRideMount)
            {
                PlayAnimation(mWinInfo.mountStandAniName, mWrapMode,1);
                PlayMountAnimation(GameUtils.modleActionTypeStr[0], WrapMode.Loop, 1);
            }else
            {
                PlayAnimation(mWinInfo.uiNormalAniName,mWrapMode,1);
            }
        };
        float time = 0;
        if (!string.IsNullOrEmpty(mStartPlayAni))
        {
            time = PlayAnimation(mStartPlayAni,mWrapMode,1);
            if (mTimer != null)
            {
                mTimer.Dispose();
            }
            mTimer = Timer.CreateTimer();
            mTimer.Start(time, () =>
            {
                // Unity's null check skips the callback when this component was destroyed before
                // the timer fired.
                if (this != null)
                {
                    callback();
                }
            });
        } else
        {
            callback();
        }
        
    }

	/// <summary>
	/// mCamera is assigned only in CreateRenderTexture, so this needs a successful CreateTexture
	/// first.
	/// </summary>
	public void Enable(bool _enable){
		mCamera.enabled = _enable;
	}

	/// <summary>
	/// Returns the mount product when the team rides, otherwise the player product; null when that
	/// part is not assembled.
	/// </summary>
	protected GameObject GetModelGameObject()
	{
		GameObject go = null;
        if (mTeamInfo != null && mTeamInfo.isRideMount)
        {
            PlayerModelPart mount = production.GetPart<PlayerModelPart>(mountPartName);
            if (mount != null)
            {
                go = mount.GetProduct();
            }
        }else
        {
            PlayerModelPart pmp = production.GetPart<PlayerModelPart>(playerPartName);
            if (pmp != null)
            {
                go = pmp.GetProduct();
            }
        }
      
		return go;
	}

	/// <summary>
	/// Turns the model about the vertical axis only, subtracting delta.x from its yaw: a drag of 10
	/// at yaw 30 gives yaw 20. Pitch and roll are reset to zero.
	/// </summary>
	public void Rotate(Vector2 _delta)
	{
		GameObject model = GetModelGameObject();
        if (model != null)
        {
            model.transform.rotation = Quaternion.Euler(0, (model.transform.eulerAngles.y - _delta.x), 0);
        }     
	}
}
