/*
 * Pools GameObject instances built from model prefabs that LoaderManager supplies by path.
 * Asynchronous creation instantiates the prefab, waits for a ModelLoadRecord to generate its model
 * when one is present, and only then parents the instance under cacheRoot and hands it over.
 * Objects taken from the pool have their transform and Animation components reset in
 * OnResumeObject, and returned ones are reparented under cacheRoot. PreLoadObj builds an instance
 * the same way but places it straight into the pool so a later request can reuse it.
 */
using UnityEngine;

public class GameObjectPool : ObjectPool<GameObject> {
    public static new GameObjectPool Instance { get { return ResourcesManager.Instance.gameObjectPool; } }

    protected override void OnInit() {
        limitNum = 40;
        timerDestory = true;
    }

    protected override void OnCreateObject(string _path, PoolNode<GameObject> _poolNode , System.Action<GameObject> _onComplete) {
        LoaderManager.Instance.GetModelPrefab(_path ,obj =>{
            if(obj != null) {
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                // Parks the new instance far below the scene origin while its model may still be
                // generating.
                go.transform.position = new Vector3(0 , -10000f , 0);
                ModelLoadRecord model= go.GetComponent<ModelLoadRecord>();
                // Prefabs that carry ModelLoadRecord complete after the model is generated; others
                // complete at once. A missing prefab completes with null.
                if(model != null){
	                model.GenerateModel(()=>{
	                    Utils.SetTransParent(go , cacheRoot);
	                    if(_onComplete != null) {
	                        _onComplete(go);
	                    }
	                });
	            }else{
	                Utils.SetTransParent(go , cacheRoot);
	                if(_onComplete != null) {
	                    _onComplete(go);
	                }
	            }
            }else{
                Debuger.LogError("Can not find GameObject name = " + _path);
                if(_onComplete != null) {
                    _onComplete(null);
                }
            }
        });
    }

    protected override GameObject OnCreateObject(string _path) {
        // This synchronous path loads straight from Resources rather than through LoaderManager.
        return GameObject.Instantiate(Resources.Load(_path)) as GameObject;
    }

    protected override void OnResumeObject(GameObject _object) {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        // Vector2.zero converts implicitly to a Vector3 of (0, 0, 0).
        _object.transform.localPosition =Vector2.zero;

        // Passing true includes Animation components on inactive children, so every animation is
        // re-enabled whatever was switched off during the last use.
        Animation[] anis = _object.GetComponentsInChildren<Animation>(true);
        for(int i = anis.Length - 1 ; i >= 0; i--) {
            anis[i].enabled = true;
        }
    }

    protected override void OnRevertObject(GameObject _object) {
        _object.transform.parent = cacheRoot;
    }

    protected override void OnDestoryObject(GameObject _object) {
        Object.Destroy(_object);
    }

    public override void PreLoadObj(string _name, System.Action<string> _onComplete) {
        LoaderManager.Instance.GetModelPrefab(_name, obj => {
            if(obj != null) {
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                ModelLoadRecord model= go.GetComponent<ModelLoadRecord>();
                if(model != null){
	                model.GenerateModel(()=>{
	                    Utils.SetTransParent(go , cacheRoot);
	                    // Returns the fresh instance to the pool under _name instead of handing it
	                    // to a caller; unlike OnCreateObject, it is not moved below the origin
	                    // first.
	                    RevertObject(_name , go , false);
	                    if(_onComplete != null) {
	                        _onComplete(_name);
	                    }
	                });
	            }else{
	            	Utils.SetTransParent(go , cacheRoot);
	            	RevertObject(_name , go , false);
	            	 if(_onComplete != null) {
	                        _onComplete(_name);
	                    }
	            }
            }else{
                // A missing prefab still calls _onComplete with _name, the same as a success, so
                // the callback cannot tell the two apart.
                Debuger.LogError("Can not find GameObject name = " + _name);
                if(_onComplete != null) {
                    _onComplete(_name);
                }
            }
        });
    }
}
