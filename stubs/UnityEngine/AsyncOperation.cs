// Stands in for UnityEngine.AsyncOperation, AssetBundleRequest and ResourceRequest: background loads that finish on the next frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction, IEngineWait
    {
        readonly int readyFrame;

        internal AsyncOperation() { readyFrame = Time.frameCount + 1; }

        public bool isDone { get { return Time.frameCount >= readyFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }

        bool IEngineWait.IsDone { get { return isDone; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object mAsset;
        internal AssetBundleRequest(Object asset) { mAsset = asset; }
        /// <summary>
        /// Null until done, unlike Unity, where reading asset early stalls until the load ends.
        /// </summary>
        public Object asset { get { return isDone ? mAsset : null; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object mAsset;
        internal ResourceRequest(Object asset) { mAsset = asset; }
        public Object asset { get { return isDone ? mAsset : null; } }
    }
}
