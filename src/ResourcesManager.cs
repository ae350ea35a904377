/*
 * Holds the shared asset pools and a path-keyed cache of Resources.Load results, reached through
 * the static Instance that NewManager replaces. UnLoadResources empties every pool, the cache and
 * the loader's resources, then asks Unity to unload unused assets. UpdateResources calls
 * UpdatePool on four pools. OnUpdate ticks three of them only when
 * MainGame.Instance.GameFunCallFrame() returns true.
 */
using UnityEngine;

using System.Collections.Generic;
public class ResourcesManager{

	public static ResourcesManager Instance;
	
	
	public GameObjectPool gameObjectPool;
	
	public MaterialPool materialPool;

	public ParticleCtrlPool particleCtrlPool;

	public UIEffectPool uiEffectPool;

	public AnimationClipLoader animationClipPool;

	Dictionary<string,Object> mDicCache = new Dictionary<string, Object>();
	public ResourcesManager(){
		gameObjectPool = new GameObjectPool();
		particleCtrlPool = new ParticleCtrlPool();
		uiEffectPool = new UIEffectPool();
		materialPool = new MaterialPool();
		animationClipPool = new AnimationClipLoader();
	}

	public static ResourcesManager NewManager(){
		Instance = new ResourcesManager();
		return Instance;
	}

	public void UnLoadResources(){
		mDicCache.Clear();
		gameObjectPool.ClearPool();
		particleCtrlPool.ClearPool();
		uiEffectPool.ClearPool();
		materialPool.ClearPool();
		animationClipPool.Clear();
		if (LoaderManager.Instance != null) {
			LoaderManager.Instance.ClearResources();
		}
		
		// Runs last, after the pools and cache have dropped their references.
		Resources.UnloadUnusedAssets ();
	}

	public void UpdateResources(){
		gameObjectPool.UpdatePool();
		particleCtrlPool.UpdatePool();
		uiEffectPool.UpdatePool();
		materialPool.UpdatePool();
	}

	public GameObject GetResourcesObject(string _path)
	{
		GameObject go = null;
		Object res = Resources.Load (_path);
		if (res != null) {
			// Each call makes a new instance; the loaded prefab is not cached here.
			go = Object.Instantiate(res) as GameObject;
		} else {
			Debuger.LogError("can not find the ResourcesObject = " + _path);
		}
		return go;
	}

	public Object GetCacheResources(string _path)
	{
		Object obj;
		// A missing asset is cached as null too, so a bad path is loaded once and afterwards
		// returns null from the cache.
		if(!mDicCache.TryGetValue(_path,out obj)){
			obj = Resources.Load(_path);
			mDicCache.Add(_path,obj);
		}
		return obj;
	}

	public void OnUpdate()
	{
		if(MainGame.Instance.GameFunCallFrame())
		{
			uiEffectPool.OnUpdate();
			gameObjectPool.OnUpdate ();
			particleCtrlPool.OnUpdate ();
		}
	}
}
