/*
 * Throttles asynchronous asset and scene loads and reports their progress and completion through
 * callbacks. LoadAsync and LoadLevelAsync wrap an operation in an AssetBundleInfo and add it to
 * the active list while fewer than maxLoadCount entries are active. Otherwise the entry goes to a
 * FIFO waiting queue. BundleLoadUpdata must be called repeatedly to poll active entries, fire
 * their callbacks and drop finished ones, then move at most one waiting entry into the active
 * list. All state is static and shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 递归加载AB包
/// </summary>
public static class AssetBundleLoad
{

    /// <summary>
    /// Pairs one operation with its callbacks. isAsset records which constructor built it, so
    /// completion knows whether the operation can be cast to AssetBundleRequest to fetch the loaded
    /// object.
    /// </summary>
    private class AssetBundleInfo
    {
        public Action<UnityEngine.Object> onComplete;
        public Action<float> onProgressUpdate;

        public AsyncOperation asyncOperation;
        public bool isAsset;

        public AssetBundleInfo(AssetBundleRequest _abRequest, Action<UnityEngine.Object> _onComplete = null, Action<float> _onProgressUpdate = null)
        {
            this.asyncOperation = _abRequest;

            this.onComplete = _onComplete;
            this.onProgressUpdate = _onProgressUpdate;
            this.isAsset = true;
        }

        public AssetBundleInfo(AsyncOperation _abRequest, Action<UnityEngine.Object> _onComplete = null, Action<float> _onProgressUpdate = null)
        {
            this.asyncOperation = _abRequest;
            this.onComplete = _onComplete;
            this.onProgressUpdate = _onProgressUpdate;
            this.isAsset = false;
        }
    }


    private static List<AssetBundleInfo> processingBundleLoads = new List<AssetBundleInfo>();

    private static Queue<AssetBundleInfo> pendingBundleLoads = new Queue<AssetBundleInfo>();

    /// <summary>
    /// 最大并行加载数量
    /// </summary>
    public static int maxLoadCount = 10;


    public static void LoadAsync(AssetBundle _assetBundle, string _name, Type _type, Action<UnityEngine.Object> _onComplete = null, Action<float> _onProgressUpdate = null)
    {
        // The request is created before the capacity check, so an entry put in the waiting queue
        // already holds its operation. The queue only delays when that entry is polled and
        // reported.
        AssetBundleRequest abRequest = _assetBundle.LoadAsync(_name, _type);
        AssetBundleInfo tInfo = new AssetBundleInfo(abRequest, _onComplete, _onProgressUpdate);

        if (processingBundleLoads.Count < maxLoadCount)
        {
            processingBundleLoads.Add(tInfo);
        }
        else
        {
            pendingBundleLoads.Enqueue(tInfo);
        }
    }

    /// <summary>
    /// Non-asset operations pass through the same throttle, and their completion callback always
    /// receives null.
    /// </summary>
    public static void LoadLevelAsync(AsyncOperation _abRequest, Action<UnityEngine.Object> _onComplete = null, Action<float> _onProgressUpdate = null)
    {
        AssetBundleInfo tInfo = new AssetBundleInfo(_abRequest, _onComplete, _onProgressUpdate);
        if (processingBundleLoads.Count < maxLoadCount)
        {

            processingBundleLoads.Add(tInfo);
        }
        else
        {
            pendingBundleLoads.Enqueue(tInfo);
        }
    }

    public static void BundleLoadUpdata()
    {
        int i = 0;

        // i advances only when an entry stays. After RemoveAt the next entry slides into index i,
        // so no entry is skipped.
        while (i < processingBundleLoads.Count)
        {
            // Progress is reported before the isDone check, so a finished entry gets one last
            // progress report just before its completion callback.
            AssetBundleInfo bundle = processingBundleLoads[i];
            // 更新 

            if (bundle.onProgressUpdate != null)
                bundle.onProgressUpdate(bundle.asyncOperation.progress);

            // 有可能进度完成
            if (bundle.asyncOperation.isDone)
            {
                // 完成
                if (bundle.onComplete != null)
                {

                    if (bundle.isAsset)
                    {
                        UnityEngine.Object tObj = (bundle.asyncOperation as AssetBundleRequest).asset;
                        bundle.onComplete(tObj);
                    }
                    else
                    {
                        bundle.onComplete(null);
                    }
                }

                // 移除
                processingBundleLoads.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        // 加载队列，按过程等待队列实际状态为处理下一个..
        if (pendingBundleLoads.Count > 0 && processingBundleLoads.Count < maxLoadCount)
        {
            // Only one waiting entry is promoted per call. With maxLoadCount 10, ten active and
            // three waiting, two entries finishing in one call free two slots but only one entry
            // moves now; the second moves on the next call.
            AssetBundleInfo bundle = pendingBundleLoads.Dequeue();

            processingBundleLoads.Add(bundle);
        }
    }
}
