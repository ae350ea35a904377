// Stands in for Unity's animation types (Animation, AnimationState, AnimationClip, Animator): they track which clip plays and for how long, in game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal float startTime;
        internal bool playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get { return playing; } set { playing = value; } }
        public float weight { get; set; } = 1f;
        public float time { get { return playing ? (Time.time - startTime) * speed : 0f; } set { startTime = Time.time - (speed != 0f ? value / speed : 0f); } }
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } }

        /// <summary>A clip that doesn't loop stops playing once its length has run (at its speed).</summary>
        internal bool IsPlaying
        {
            get
            {
                if (!playing) return false;
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
                return speed != 0f && time < length;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
        }

        public bool isPlaying { get { foreach (AnimationState s in states) if (s.IsPlaying) return true; return false; } }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null) return;
            RemoveClip(newName);
            var s = new AnimationState(clip, newName);
            if (s.wrapMode == WrapMode.Default) s.wrapMode = wrapMode;
            states.Add(s);
        }

        void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>
        /// The mode is ignored and every other state stops, as with PlayMode.StopAll in Unity,
        /// where StopSameLayer stops only the states on the clip's own layer.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states) o.playing = false;
            s.playing = true;
            s.startTime = Time.time;
            return true;
        }

        /// <summary>
        /// All three overloads switch clips at once through Play and ignore fadeLength, unlike
        /// Unity, which blends the weights over fadeLength (0.3 seconds by default).
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Stop() { foreach (AnimationState s in states) s.playing = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.playing = false; }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        internal string playingState;

        /// <summary>
        /// Only the state name is recorded; no controller runs, so no transition or parameter logic
        /// happens, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { playingState = stateName; }
    }
}
