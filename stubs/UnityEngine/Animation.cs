// Stand-in for UnityEngine's animation (the engine is not available here), the plainest that the
// battle code runs on: nothing moves; an animator controller names, per trigger or bool parameter
// (and for its default state), the clip it plays, and a clip holds only its length and its
// animation events. As the (scaled) frame time passes, the animator reaches the events of the clip
// it plays and calls their function on the scripts of its own object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }

        // In time order.
        public AnimationEvent[] events { get { return mEvents.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            mEvents.Add(evt);
            mEvents.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly Dictionary<string, AnimationClip> mClips = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController()
        {
        }

        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }

        // The clip a trigger plays once, or a bool plays while it is true (looping); for a null
        // parameter, the default state's clip (looping).
        public void AddClip(string parameter, AnimationClip clip)
        {
            mClips[parameter ?? string.Empty] = clip;
        }

        internal AnimationClip GetClip(string parameter)
        {
            AnimationClip clip;
            mClips.TryGetValue(parameter ?? string.Empty, out clip);
            return clip;
        }
    }

    // Parameters as set by the scripts; a trigger without a clip stays set until reset. One clip
    // plays at a time: the last one a parameter started. Parameters are not copied by Instantiate;
    // deactivating the object resets them.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        RuntimeAnimatorController mController;
        [NonSerialized] AnimationClip mClip;
        [NonSerialized] string mClipParameter;
        [NonSerialized] bool mClipLoops;
        [NonSerialized] float mClipTime;
        [NonSerialized] int mPlays;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return mController; }
            set
            {
                mController = value;
                PlayDefault();
            }
        }

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            AnimationClip clip = mController != null ? mController.GetClip(name) : null;
            if (clip == null) return;
            if (value && mClipParameter != name) Play(name, clip, true);
            else if (!value && mClipParameter == name) PlayDefault();
        }

        public void SetTrigger(string name)
        {
            AnimationClip clip = mController != null ? mController.GetClip(name) : null;
            if (clip != null) Play(name, clip, false);
            else triggers.Add(name);
        }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        void OnEnable()
        {
            PlayDefault();
        }

        void OnDisable()
        {
            bools.Clear();
            triggers.Clear();
            mPlays++;
            mClip = null;
            mClipParameter = null;
        }

        void Play(string parameter, AnimationClip clip, bool loops)
        {
            mPlays++;
            mClip = clip;
            mClipParameter = parameter;
            mClipLoops = loops;
            mClipTime = 0f;
        }

        void PlayDefault()
        {
            AnimationClip clip = mController != null ? mController.GetClip(null) : null;
            if (clip != null) Play(null, clip, true);
            else
            {
                mPlays++;
                mClip = null;
                mClipParameter = null;
            }
        }

        // Moves every playing animator on by the frame's scaled time (Engine.Step).
        internal static void UpdateAll(float dt)
        {
            foreach (Component c in Engine.Components.ToArray())
            {
                var animator = c as Animator;
                if (animator != null && animator.m_enableNotified && !animator.m_destroyed && Engine.IsLive(animator.m_gameObject))
                {
                    animator.Advance(dt * animator.speed);
                }
            }
        }

        // Fires the events from the clip time up to dt later; at the clip's end a looping clip
        // starts over and a triggered one gives way to the default state. An event that starts
        // another clip ends this one.
        void Advance(float dt)
        {
            if (mClip == null || dt <= 0f) return;
            int play = mPlays;
            float to = mClipTime + dt;
            while (true)
            {
                bool finished = to >= mClip.length;
                float end = Math.Min(to, mClip.length);
                foreach (AnimationEvent evt in mClip.events)
                {
                    if (evt.time >= mClipTime && (evt.time < end || finished && evt.time <= end))
                    {
                        Fire(evt);
                        if (play != mPlays) return;
                    }
                }
                if (!finished)
                {
                    mClipTime = to;
                    return;
                }
                if (!mClipLoops || mClip.length <= 0f)
                {
                    if (mClipLoops) mClipTime = to;
                    else PlayDefault();
                    return;
                }
                to -= mClip.length;
                mClipTime = 0f;
                if (to <= 0f) return;
            }
        }

        void Fire(AnimationEvent evt)
        {
            foreach (Component c in m_gameObject.m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed) Engine.Send(c, evt.functionName, evt.intParameter);
            }
        }
    }
}
