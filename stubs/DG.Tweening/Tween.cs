// Stand-in for DOTween's tween objects (DG.Tweening): Tween, Tweener, Sequence and the enums and
// delegates the game uses. Tweens are driven by DOTween.cs on the engine's frame.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuint
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    // Only changes how a target would be oriented along a path, which no caller asks for.
    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal float delay;
        internal bool isIndependentUpdate;
        internal bool isRelative;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Sequence owner;        // set when a sequence drives this tween
        internal int createdFrame;
        internal bool started;          // start values read
        internal bool done;             // completed or killed
        private float mElapsed;

        // Length of the tween itself, without its delay.
        internal abstract float Duration { get; }

        internal abstract bool TargetDestroyed { get; }

        // Reads the start values.
        internal abstract void Begin();

        // Puts the target where it is at position (0..Duration) after the delay.
        internal abstract void Apply(float position);

        internal float FullDuration
        {
            get { return delay + Duration; }
        }

        // A free tween: moves on by dt; killed silently when its target is gone.
        internal void Advance(float dt)
        {
            if (TargetDestroyed)
            {
                done = true;
                return;
            }
            mElapsed += dt;
            AdvanceTo(mElapsed);
        }

        // Goes to time t since the tween was placed (its delay included); completes at the end.
        internal void AdvanceTo(float t)
        {
            if (done || t < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float position = Math.Min(t - delay, Duration);
            Apply(position);
            if (t - delay >= Duration)
            {
                done = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - p) * (1f - p);
                case Ease.OutQuint:
                    return 1f - (float)Math.Pow(1f - p, 5);
                default:
                    return p;
            }
        }
    }

    // A tween of one target's value: begin reads the start (and works out the end), set applies the
    // eased progress 0..1.
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object mTarget;
        private readonly bool mHasTarget;
        private readonly float mDuration;
        private readonly Action<Tweener> mBegin;
        private readonly Action<float> mSet;

        internal Tweener(UnityEngine.Object target, float duration, Action<Tweener> begin, Action<float> set)
        {
            mTarget = target;
            mHasTarget = !ReferenceEquals(target, null);
            mDuration = Math.Max(0f, duration);
            mBegin = begin;
            mSet = set;
            DOTween.Add(this);
        }

        internal override float Duration
        {
            get { return mDuration; }
        }

        internal override bool TargetDestroyed
        {
            get { return mHasTarget && mTarget == null; }
        }

        internal override void Begin()
        {
            mBegin(this);
        }

        internal override void Apply(float position)
        {
            float p = mDuration > 0f ? position / mDuration : 1f;
            mSet(Evaluate(ease, Math.Min(p, 1f)));
        }
    }

    // A timeline of tweens placed at times. Its own time runs linearly (its ease is not used); it is
    // killed when a target of a tween it still has to run is gone.
    public sealed class Sequence : Tween
    {
        private readonly List<float> mTimes = new List<float>();
        private readonly List<Tween> mTweens = new List<Tween>();
        private float mDuration;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal override float Duration
        {
            get { return mDuration; }
        }

        internal override bool TargetDestroyed
        {
            get { return mTweens.Exists(t => !t.done && t.TargetDestroyed); }
        }

        // Places t at time at (kept in time order) and takes it from the free tweens.
        internal void Place(float at, Tween t)
        {
            DOTween.Remove(t);
            t.owner = this;
            int i = mTimes.FindLastIndex(x => x <= at) + 1;
            mTimes.Insert(i, at);
            mTweens.Insert(i, t);
            mDuration = Math.Max(mDuration, at + t.FullDuration);
        }

        internal void AddInterval(float interval)
        {
            mDuration += interval;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float position)
        {
            bool end = position >= mDuration;
            for (int i = 0; i < mTweens.Count; i++)
            {
                if (end)
                {
                    mTweens[i].AdvanceTo(float.PositiveInfinity);
                }
                else if (position >= mTimes[i])
                {
                    mTweens[i].AdvanceTo(position - mTimes[i]);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
