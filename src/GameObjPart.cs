/*
 * Produces a part from pooled GameObjects, one per command path, fetched from GameObjectPool
 * either asynchronously or at once depending on localAsset. Fetched objects go into cacheObjList
 * keyed by path. When production completes, every renderer under them has its shared materials
 * snapshotted into cacheMatList, which lets the part swap to per-renderer X-ray materials and
 * back. Recycling restores the materials, returns the objects to the pool and resets the base
 * flags. MulModelPart parents each cached object under a named bone, and the two structs hold the
 * per-object and per-renderer cache entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
   
    public class GameObjPart : Part
    {
        // obj的类型（true = 本地资源（可以合并的资源） false = 远端资源）
        protected bool localAsset = false;
        // 保存本地资源的列表
        protected List<PartCacheGameObj> cacheObjList = new List<PartCacheGameObj>();
        
        /// <summary>
        /// One entry per renderer found under the cached objects, filled in OnCompleteProduction
        /// and emptied on recycle.
        /// </summary>
        protected List<PartCacheMat> cacheMatList = new List<PartCacheMat>();
        
        // 骨骼名字列表 如果是大于一个的资源，这个列表对应每个obj要绑定的骨骼名字
        protected List<string> boneName = new List<string>();
        
        /// <summary>
        /// Shared X-ray template for every part, loaded lazily by xrayMat; it is only cloned, never
        /// assigned to a renderer directly.
        /// </summary>
        protected static Material mXrayMat;

        public GameObjPart (List<string> _productionCommondList, Action<Part, Action> _onAssemblePart, bool _localAsset = false) : base(_productionCommondList, _onAssemblePart)
        {
            localAsset = _localAsset;
        }

        public GameObjPart (List<string> _productionCommondList, List<string> _boneName, Action<Part, Action> _onAssemblePart, bool _localAsset = false) : base(_productionCommondList, _onAssemblePart)
        {
            localAsset = _localAsset;
            boneName = _boneName;
            // A count mismatch is only logged; the part is still built, and
            // MulModelPart.BindingBone later refuses to bind while the counts differ.
            if (_productionCommondList.Count != _boneName.Count) {
                Debuger.LogError ("production Count != boneName Count");
            }
        }

        public void ChangeProductionCommond(string _productionCommond, string _boneName)
        {
            ChangeProductionCommond (_productionCommond);
            // A new list is made instead of clearing the old one, so a list the caller passed in
            // earlier is left untouched.
            boneName = new List<string>();
            boneName.Add (_boneName);
        }

        public void ChangeProductionCommond (List<string> _productionCommonds, List<string> _bone)
        {
            // The bone list is stored before the base call, because that call may recycle and
            // rerun Production, which on the local path completes and can start assembly
            // synchronously.
            boneName = _bone;
            ChangeProductionCommond (_productionCommonds);
            if (_productionCommonds.Count != _bone.Count) {
                Debuger.LogError ("production Count != boneName Count");
            }
        }

        public override void Production ()
        {
            // Remote path: each object arrives in its own callback, and completion fires when the
            // per-call counter reaches the command count.
            if (!localAsset) {
                int loadCount = 0;
                for (int i = 0; i < productionCommondList.Count; i++) {
                    GameObjectPool.Instance.GetObject (productionCommondList [i], (go, path) => {
                        AddCacheObject (path, go); 
                        loadCount++;
                        if (loadCount == productionCommondList.Count) {
                            OnCompleteProduction ();
                        }
                    }
                    , (path)=>{
                        // Returns true only while the loaded path is still in the current command
                        // list and the part has not been recycled, so a load that finishes after a
                        // command change or recycle is reported as not wanted.
                        if(!productionCommondList.Contains(path))
                            return false;
                        return !recycle;
                    });
                }
            } else {
                // Local path: GetObject returns the object directly, so every command is cached
                // before completion is signalled once.
                for (int i = 0; i < productionCommondList.Count; i++) {
                    GameObject go = GameObjectPool.Instance.GetObject (productionCommondList [i]);
                    AddCacheObject (productionCommondList [i], go);
                }
                OnCompleteProduction ();
            }
        }

        protected override void OnRecycleProduction ()
        {
            // Materials are restored before the objects go back to the pool, so pooled objects
            // keep their original shared materials rather than X-ray clones.
            RestoreMat();
            cacheMatList.Clear();
            for (int i = 0; i < cacheObjList.Count; i++) {
                // Entries whose object never arrived or was destroyed are skipped; the list is
                // still cleared afterwards.
                if (cacheObjList[i].go != null) {
                    GameObjectPool.Instance.RevertObject (cacheObjList[i].pathName, cacheObjList[i].go, true);
                }
            }
            cacheObjList.Clear ();
            base.OnRecycleProduction ();
        }

        public void SetLayer(int _layer)
        {
            for (int i = 0; i < cacheObjList.Count; i++) {
                Utils.SetLayer(cacheObjList[i].go, _layer);
            }
        }

        public void SetRender(bool _render)
        {
            for (int i = 0; i < cacheObjList.Count; i++) {
                Utils.SetRender(cacheObjList[i].go, _render);
            }
        }

        public virtual void BindingBone (GameObject bindingObj)
        {
        }

        /// <summary>
        /// Snapshots run before base.OnCompleteProduction, which may start assembly, so the
        /// material cache is filled by the time assembly code could request an X-ray swap.
        /// </summary>
        protected override void OnCompleteProduction()
        {
            for (int i = 0; i < cacheObjList.Count; i++) {
                if (cacheObjList [i].go == null) {
                    continue;
                }
                // Passing true includes renderers on inactive children, so hidden pieces are
                // covered by X-ray swaps and restores too.
                Renderer[] rs = cacheObjList [i].go.GetComponentsInChildren<Renderer> (true);
                for (int j = 0; j < rs.Length; j++) {
                    PartCacheMat m = new PartCacheMat(rs[j]);
                    cacheMatList.Add(m);
                }
            }
            base.OnCompleteProduction();
        }

        public static Material xrayMat {
            get
            {
                if(mXrayMat == null)
                {
                    // Loaded from a Resources path on first access and kept in the static field;
                    // if the asset is missing the getter keeps returning null and retries on each
                    // call.
                    mXrayMat = Resources.Load<Material>("Material/CharacterXRay");
                }
                return mXrayMat;
            }
        }
        
        public void ChangeXRayMat(int _renderQueue = 0)
        {
            for (int i = 0; i < cacheMatList.Count; i++) {
                PartCacheMat cacheMat = cacheMatList[i];
                cacheMat.ChangeXRayMat(_renderQueue);
                // PartCacheMat is a struct, so the list indexer yields a copy; writing it back
                // keeps the updated isXray and xmats.
                cacheMatList[i] = cacheMat;
            }
        }
        
        public void RestoreMat()
        {
            for (int i = 0; i < cacheMatList.Count; i++) {
                PartCacheMat cacheMat = cacheMatList[i];
                cacheMat.RestoreMat();
                // Same copy-back as in ChangeXRayMat, so isXray is stored as false again.
                cacheMatList[i] = cacheMat;
            }
        }

        public GameObject GetCacheObject (string _path)
        {
            for (int i = 0; i < cacheObjList.Count; i++) {
                if (cacheObjList [i].pathName == _path) {
                    return cacheObjList [i].go;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps at most one entry per path: an existing entry gets its object replaced (written
        /// back because the struct is copied out), otherwise a new entry is appended.
        /// </summary>
        public void AddCacheObject (string _path, GameObject _go)
        {
            bool flag = false;
            for (int i = 0; i < cacheObjList.Count; i++) {
                if (cacheObjList [i].pathName == _path) {
                    flag = true;
                    PartCacheGameObj cacheObj = cacheObjList [i];
                    cacheObj.SetGo (_go);
                    cacheObjList [i] = cacheObj;
                    break;
                }
            }
            if (!flag) {
                cacheObjList.Add (new PartCacheGameObj (_path, _go));
            }
        }
    }

    /// <summary>
    /// Model part whose commands and bone names are matched by index, so command i is parented
    /// under the bone named boneName[i].
    /// </summary>
    public class MulModelPart : GameObjPart
    {

        #region implemented methods

        public MulModelPart (List<string> _productionCommondList, List<string> _boneName, Action<Part, Action> _onAssemblePart) : base(_productionCommondList, _boneName, _onAssemblePart)
        {

        }

        public MulModelPart (List<string> _productionCommondList, Action<Part, Action> _onAssemblePart) : base(_productionCommondList, _onAssemblePart)
        {

        }

        public override void BindingBone (GameObject bindingObj)
        {
            // Index pairing is only meaningful when both lists have the same length, so nothing is
            // bound at all otherwise.
            if (productionCommondList.Count != boneName.Count) {
                Debuger.LogError ("production Count != boneName Count");
                return;
            }
            for (int i = 0; i < productionCommondList.Count; i++) {
                // An empty bone name leaves that object where it is; objects not yet in the cache
                // or bones not found are skipped as well.
                if (!string.IsNullOrEmpty (boneName [i])) {
                    GameObject go = GetCacheObject (productionCommondList [i]);
                    if (go != null) {
                        Transform bone = Utils.FindTrans (bindingObj.transform, boneName [i]);
                        if (bone != null) {
                            Utils.SetTransParent(go, bone);
                        }
                    }
                }
            }
        }

        #endregion
    }

    // 缓存GameObj
    public struct PartCacheGameObj
    {
        /// <summary>
        /// Path the object was requested with, used by GetCacheObject and AddCacheObject as the
        /// lookup key and by recycling to return the object to the pool.
        /// </summary>
        public string pathName;
        public GameObject go;

        public PartCacheGameObj (string _name, GameObject _go)
        {
            pathName = _name;
            go = _go;
        }

        public void SetGo (GameObject _go)
        {
            go = _go;
        }
    }

    //材质球缓存
    public struct PartCacheMat
    {
        /// <summary>
        /// render is the renderer, mats its original shared materials, xmats the lazily built X-ray
        /// clones, and isXray tells which set is currently assigned.
        /// </summary>
        public Renderer render;
        public Material[] mats;
        
        public bool isXray;
        public Material[] xmats;
        
        public PartCacheMat(Renderer _render)
        {
            render = _render;
            // Snapshots the shared array as it is at construction; RestoreMat puts back exactly
            // this array.
            mats = _render.sharedMaterials;
            
            isXray = false;
            xmats = null;
        }

        public void ChangeXRayMat(int _renderQueue = 0)
        {
            // Already in X-ray mode: calling again changes nothing, including the render queue.
            if(isXray)
            {
                return;
            }
            // The clones are built once per entry and reused on later swaps, so a _renderQueue
            // passed after the first build has no effect.
            if (xmats == null)
            {
                xmats = new Material[mats.Length];
                for (int i = 0; i < mats.Length; i++)
                {
                    // Each slot gets its own instance of the template, so the copied texture,
                    // colour and rim values stay separate per material.
                    xmats[i] = new Material(GameObjPart.xrayMat);
                    // Zero means keep the template's render queue; any other value overrides it on
                    // the clone.
                    if(_renderQueue != 0)
                    {
                        xmats[i].renderQueue = _renderQueue; 
                    }
                    // A null source slot still gets an X-ray clone, just without the copied
                    // properties, so the array length matches the renderer's slot count.
                    if (mats[i] != null)
                    {
                        xmats[i].SetTexture("_MainTex", mats[i].GetTexture("_MainTex"));
                        xmats[i].SetTexture("_Ramp", mats[i].GetTexture("_Ramp"));
                        xmats[i].SetColor("_Color", mats[i].GetColor("_Color"));
                        xmats[i].SetFloat("_RimMin", mats[i].GetFloat("_RimMin"));
                        xmats[i].SetFloat("_RimMax", mats[i].GetFloat("_RimMax"));
                    }
                }
            }
            // A destroyed or missing renderer is skipped, but the entry is still marked as X-ray.
            if(render != null)
            {
                render.sharedMaterials = xmats;
            }
            isXray = true;
        }

        public void RestoreMat()
        {
            if(render != null)
            {
                render.sharedMaterials = mats;
            }
            // The flag is cleared even when there is no renderer, so a later ChangeXRayMat
            // reassigns the cached clones.
            isXray = false;
        }
    }
