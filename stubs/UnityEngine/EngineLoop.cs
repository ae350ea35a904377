// The stand-in's frame loop (Unity has no such public entry): the host calls RunFrame once per frame.
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static bool inFrame, inEndOfFrame;

        /// <summary>Raised by Reset after the scene is gone, so other engine parts can drop their state.</summary>
        internal static event Action resetting;

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, end-of-frame waits, Destroy.</summary>
        public static void RunFrame()
        {
            if (inFrame) throw new InvalidOperationException("EngineLoop.RunFrame is already running");
            inFrame = true;
            try
            {
                Time.Advance();
                Lifecycle.RunStarts();
                Lifecycle.CallAll("FixedUpdate");
                Lifecycle.CallAll("Update");
                Scheduler.RunCoroutines(false);
                Scheduler.RunTimers();
                Lifecycle.CallAll("LateUpdate");
                inEndOfFrame = true;
                Scheduler.RunCoroutines(true);
                Lifecycle.ProcessDestroyQueue();
            }
            finally { inFrame = inEndOfFrame = false; }
        }

        /// <summary>Destroys every object and clears all engine state (time included).</summary>
        public static void Reset()
        {
            inFrame = inEndOfFrame = false;
            Lifecycle.Reset();
            Scheduler.Reset();
            Time.Reset();
            Input.Reset();
            var r = resetting;
            if (r != null) r();
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script, as the player does on pause and resume.</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus(focused) to every active script.</summary>
        public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        /// <summary>Sends OnApplicationQuit to every active script.</summary>
        public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); }

        static void Broadcast(string name, object arg)
        {
            foreach (var mb in Lifecycle.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.InAsset && Lifecycle.HasMethod(mb, name))
                {
                    if (arg == null) Lifecycle.Call(mb, name); else Lifecycle.Call(mb, name, arg);
                }
        }
    }
}
