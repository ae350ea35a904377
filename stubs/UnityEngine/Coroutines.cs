// Stand-in for Unity's coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, ...) and the Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Anything a coroutine can wait on until it is done (WWW, AsyncOperation, ...).</summary>
    internal interface IEngineWait { bool IsDone { get; } }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Advance has no case for this, so a coroutine yielding it resumes on the next frame like a
    /// plain yield, unlike Unity, which resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitUntil(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return !m_pred(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitWhile(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return m_pred(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // what it waits on
        internal int kind;              // Scheduler.NextFrame, Seconds, EndOfFrame, Engine, Other
        internal int readyFrame;
        internal double resumeAt;
        internal IEngineWait engineWait;
        internal Coroutine other;

        internal Coroutine() { }
    }

    // Runs coroutines and Invoke timers for the frame loop.
    internal static class Scheduler
    {
        internal const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Engine = 3, Other = 4;

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.coroutines.Remove(co);
            running.Remove(co);
        }

        // runs the coroutine until its next wait
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); Stop(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEngineWait) { Wait(co, Engine); co.engineWait = (IEngineWait)y; return; }
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) { Wait(co, Seconds); co.resumeAt = Time.s_time + ((WaitForSeconds)y).seconds; return; }
                if (y is WaitForEndOfFrame)
                {
                    Wait(co, EndOfFrame);
                    co.readyFrame = EngineLoop.inFrame && !EngineLoop.inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                    return;
                }
                if (y is Coroutine) { Wait(co, Other); co.other = (Coroutine)y; return; }
                Wait(co, NextFrame);
                return;
            }
        }

        static void Wait(Coroutine co, int kind)
        {
            co.kind = kind;
            co.readyFrame = Time.frameCount + 1;
            co.engineWait = null;
            co.other = null;
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.readyFrame) return false;
            switch (co.kind)
            {
                case Seconds: return Time.s_time + 1e-5 >= co.resumeAt;
                case Engine: return co.engineWait.IsDone;
                case Other: return co.other.done;
                default: return true;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
                if (!co.done && (co.kind == EndOfFrame) == endOfFrame && Ready(co)) Advance(co);
            // those waiting on a coroutine that just finished go on in the same frame
            if (!endOfFrame)
                foreach (var co in running.ToArray())
                    if (!co.done && co.kind == Other && Ready(co)) Advance(co);
        }

        // ---- Invoke / InvokeRepeating ----

        class Timer { public MonoBehaviour mb; public string name; public double due; public float rate; }
        static readonly List<Timer> timers = new List<Timer>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeatRate)
        {
            if (mb.destroyed) return;
            if (Lifecycle.Methods(mb.GetType(), name).Length == 0)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            timers.Add(new Timer { mb = mb, name = name, due = Time.s_time + Math.Max(0f, time), rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            timers.RemoveAll(t => t.mb == (object)mb && (name == null || t.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return timers.Exists(t => t.mb == (object)mb && (name == null || t.name == name));
        }

        internal static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                for (int n = 0; n < 1000 && timers.Contains(t) && Time.s_time + 1e-5 >= t.due; n++)
                {
                    if (t.mb.destroyed) { timers.Remove(t); break; }
                    if (t.rate < 0f) timers.Remove(t);
                    Lifecycle.Call(t.mb, t.name);
                    if (t.rate < 0f) break;
                    if (t.rate == 0f) { t.due = Time.s_time + 1e-4; break; }
                    t.due += t.rate;
                }
            }
        }

        internal static void Reset()
        {
            foreach (var co in running.ToArray()) Stop(co);
            running.Clear();
            timers.Clear();
        }
    }
}
