/*
 * Pools ParticleCtrl effect instances, keyed by the prefab path of an EffectData entry looked up
 * by effect id. Callers get an instance through GetParticleCtrl or one of the ShowEffect
 * overloads, which also place and enable it and can wire it to a WinCtrl or PartnerBehaviour. With
 * automatic return, an actionDestroy handler sends the instance back through RevertObject when it
 * fires, or decrements nowNum when the ctrl's destroy flag is set. InitParticleCtrl warms the pool
 * asynchronously, and effects carrying a ParticleEffectLink stay marked as not initialised until
 * their generation callback runs.
 */
using UnityEngine;

public class ParticleCtrlPool : ObjectPool<ParticleCtrl> {

    public static ParticleCtrlPool Instance { get { return ResourcesManager.Instance.particleCtrlPool; } }

    protected override void OnInit() {
        nodeLimitNum = 3;
        limitNum = 40;
    }

    public void InitParticleCtrl(int _effectid , System.Action<int> _callback) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        // An unknown effect id only logs; the callback is not invoked.
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return;
        }

        // If an instance for this path is already pooled, the callback fires at once and nothing
        // is loaded.
        if(HasPoolObject(data.path )) {
            if(_callback != null) {
                _callback(_effectid);
            }
            return;
        }

        LoaderManager.Instance.GetEffectPrefabAsync(data.path, (Object a) => {
            GameObject go = GameObject.Instantiate(a) as GameObject;
            ParticleCtrl ctrl = go.GetComponent<ParticleCtrl>();
            // Without a ParticleCtrl on the prefab root the load stops here and _callback is never
            // called.
            if(ctrl == null) {
                Debug.LogError("can not find ParticleCtrl : " + go.name);
                return;
            }
            AddRevertAction(data.path, ctrl);

			ParticleEffectLink effectLink = go.GetComponent<ParticleEffectLink>();
			if(effectLink != null){
				// Marked incomplete until GenerateEffect reports back; the instance enters the
				// pool only after that.
				ctrl.SetInitComplete(false);
				effectLink.GenerateEffect(()=>{
					// Unity's overloaded null check treats a destroyed object as null, so an
					// effect destroyed before generation finished is neither reverted nor
					// reported.
					if(ctrl != null && ctrl.gameObject != null){
                		ctrl.SetInitComplete(true);
		                RevertObject(data.path, ctrl, true);
		                if(_callback != null) {
		                    _callback(_effectid);
		                }
					}
				});
			}else{
				RevertObject(data.path, ctrl, true);
            	if(_callback != null) {
                	_callback(_effectid);
            	}
			}

        });

    }

    /// <summary>
    /// Loads the effect prefab synchronously, instantiates it and returns its ParticleCtrl, or null
    /// if either the prefab or the component is missing.
    /// </summary>
    protected override ParticleCtrl OnCreateObject(string _name ) {
        Object effectObj = LoaderManager.Instance.GetEffectPrefab(_name);
        if(effectObj == null) {
            Debuger.LogError("can not find the effect = " + _name);
            return null;
        }

        GameObject go = GameObject.Instantiate(effectObj) as GameObject;
        ParticleCtrl temp = go.GetComponent<ParticleCtrl>();
        if(temp == null) {
            Debug.LogError("can not find ParticleCtrl : " + _name);
            return null;
        }

        ParticleEffectLink effectLink = go.GetComponent<ParticleEffectLink>();
        if(effectLink != null){
        	temp.SetInitComplete(false);
        	// The instance is returned without waiting for GenerateEffect, so SetInitComplete may
        	// still be false when a caller gets it.
        	effectLink.GenerateEffect(()=>{
        		if(temp != null && temp.gameObject != null){
        			temp.SetInitComplete(true);
	        	}
	        });
        }

        if(temp != null) {
            // Same handler as AddRevertAction; because actionDestroy is then non-null,
            // GetParticleCtrl does not attach a second one.
            temp.actionDestroy += (ParticleCtrl a) => {
                if(temp.destroy) {
                    nowNum--;
                }else {
                    RevertObject(_name, temp, true);
                }
            };
        }

        return temp;
    }

    protected override void OnResumeObject(ParticleCtrl _object) {
        _object.cacheTrans.localPosition = Vector3.zero;
        _object.cacheTrans.localRotation = Quaternion.identity;
        _object.cacheTrans.localScale = Vector3.one;
        _object.ResumeParticle();
        // Per-use callbacks wired by ShowEffect are cleared so a reused instance does not report
        // to its previous owner; actionDestroy is left in place so its return handler survives
        // reuse.
        _object.actionTimeScale = null;
        _object.actionBlackScreen = null;
        _object.actionTimeScale = null;
        _object.actionShakeCamera = null;
    }

    protected override void OnRevertObject(ParticleCtrl _object) {
        // Returned instances sit switched off under cacheRoot until taken again.
        _object.cacheTrans.parent = cacheRoot;
        _object.TurnOn = false;
        Utils.SetActive(_object.cacheTrans, false);
    }

    protected override void OnDestoryObject(ParticleCtrl _object) {
        if(_object != null && _object.gameObject != null) {
            GameObject.Destroy(_object.gameObject);
        }
    }

    public ParticleCtrl GetParticleCtrl(int _effectid, bool _aotoRevert = true) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return null;
        }


        return GetParticleCtrl(data, _aotoRevert);
    }

    public ParticleCtrl GetParticleCtrl(EffectData _data, bool _aotoRevert = true) {
        ParticleCtrl ret = GetObject (_data.path);
        // Without automatic return any handler is removed, and getting the instance back into the
        // pool is left to the caller, for example through RevertParticleCtrl.
        if(!_aotoRevert) {
            ret.actionDestroy = null;
        }else if(ret != null && ret.actionDestroy == null) {
            AddRevertAction(_data.path, ret);
        }
        return ret;
    }

    private void AddRevertAction(string _name, ParticleCtrl _ctrl) {
        // When the ctrl's destroy flag is set it is not reverted; the pool's nowNum count is
        // decremented instead.
        _ctrl.actionDestroy += (ParticleCtrl a) => {
            if(_ctrl.destroy) {
                nowNum--;
            }else {
                RevertObject(_name, _ctrl, true);
            }
        };
    }

    public void RevertParticleCtrl(int _effectid, ParticleCtrl _particlectrl) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        // An unknown id logs and leaves the instance where it is.
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return;
        }

        RevertParticleCtrl(data, _particlectrl);
    }

    public void RevertParticleCtrl(EffectData _data, ParticleCtrl _particlectrl) {
        RevertObject(_data.path, _particlectrl, true);
    }

    // 显示特效基类
    void ShowEffect(ParticleCtrl _pa, Transform _tr, EffectData data, float _height = 2) {
        Transform temp = null;
        // A child named posName under _tr takes priority: when found, the effect is parented to it
        // and effectType and effectPlace are ignored.
        if(!string.IsNullOrEmpty(data.posName)) {
            temp = Utils.FindTrans(_tr, data.posName);
        }
        if( temp == null) {
            // attached parents the effect to _tr; independent makes it a sibling of _tr with
            // identity local rotation; other types leave the parent unchanged.
            switch(data.effectType) {
                case EffectType.attached: {
                        Utils.SetTransParent(_pa.cacheTrans, _tr);
                        break;
                    }
                case EffectType.independent: {
                        if(_tr != null) {
                            _pa.cacheTrans.parent = _tr.parent;
                        }
                        _pa.cacheTrans.localRotation = Quaternion.identity;
                        break;
                    }
            }
            if(_tr!= null) {
                // Positions are in world space from _tr's pivot; with _height 2, mid is 1 unit
                // above it and top 2 units above.
                switch(data.effectPlace) {
                    case EffectPlace.bottom: {
                            _pa.cacheTrans.position = _tr.position;
                            break;
                        }
                    case EffectPlace.mid: {
                            _pa.cacheTrans.position = _tr.position + new Vector3(0, _height / 2, 0);
                            break;
                        }
                    case EffectPlace.top: {
                            _pa.cacheTrans.position = _tr.position + new Vector3(0, _height, 0);
                            break;
                        }
                }
            }
        }else {
            Utils.SetTransParent(_pa.cacheTrans, temp);
        }
        // Every placement ends with the effect switched on and its GameObject activated.
        _pa.TurnOn = true;
        _pa.gameObject.SetActive(true);

    }

    /// <summary>
    /// Uses a fixed height of 2 for mid and top placement; WinCtrl callbacks are wired only when
    /// one is given.
    /// </summary>
    public ParticleCtrl ShowEffect(int _effectid, Transform _trans, WinCtrl _ctrl = null) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return null;
        }
        ParticleCtrl ret = GetParticleCtrl(data);
        if(_ctrl != null) {
            ret.actionBlackScreen = _ctrl.OnBlackScreen;
            ret.actionShakeCamera = _ctrl.OnShakeCamera;
            ret.actionTimeScale = _ctrl.OnTimeScale;
        }
        ShowEffect(ret , _trans, data , 2);
        return ret;
    }

    public ParticleCtrl ShowEffect(int _effectid , WinCtrl _ctrl) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return null;
        }
        ParticleCtrl ret = GetParticleCtrl(data);
        if(ret != null) {
            ret.actionBlackScreen = _ctrl.OnBlackScreen;
            ret.actionShakeCamera = _ctrl.OnShakeCamera;
            ret.actionTimeScale = _ctrl.OnTimeScale;
            // Placement uses _ctrl.trans and _ctrl.modelHeight, so mid and top follow that height.
            ShowEffect(ret , _ctrl.trans, data , _ctrl.modelHeight);
        }else {
            Debug.LogError("can not find the ParticleCtrl name = " + data.path);
        }
        return ret;
    }

    public ParticleCtrl ShowEffect(int _effectid , PartnerBehaviour _behav) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return null;
        }
        ParticleCtrl ret = GetParticleCtrl(data);
        if(ret != null) {
            // No black-screen callback is wired for a PartnerBehaviour.
            ret.actionShakeCamera = _behav.OnShakeCamera;
            ret.actionTimeScale = _behav.OnTimeScale;
            ShowEffect(ret , _behav.trans, data , _behav.modelHeight);
        }else {
            Debug.LogError("can not find the ParticleCtrl name = " + data.path);
        }
        return ret;
    }

    public ParticleCtrl ShowEffect(int _effectid , Vector3 _pos ) {
        EffectData data = LoaderManager.Instance.GetConfigData<EffectData>(_effectid);
        if(data == null) {
            Debuger.LogError("can not find the effectid = " + _effectid);
            return null;
        }
        ParticleCtrl ret = GetParticleCtrl(data);
        if(ret != null) {
            // Detached to the scene root and placed at a world position; posName, effectType and
            // effectPlace are not consulted.
            ret.cacheTrans.parent = null;
            ret.cacheTrans.position = _pos;
            ret.TurnOn = true;
            ret.gameObject.SetActive(true);
        }
        return ret;
    }
}
