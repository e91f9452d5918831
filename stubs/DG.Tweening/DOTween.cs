// Stand-in for DOTween's entry class (DG.Tweening.DOTween) and its update loop: free tweens start on
// the frame after they were made and move on each UnityEngine.Engine.Frame by Time.deltaTime (or
// Time.unscaledDeltaTime after SetUpdate(true)); all are dropped when the engine resets.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> sTweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Counts an int from the getter's value (read at start) to endValue, giving each step to setter.
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            int to = 0;
            return new Tweener(null, duration,
                t =>
                {
                    from = getter();
                    to = t.isRelative ? from + endValue : endValue;
                },
                p => setter((int)Math.Round(from + (to - from) * (double)p)));
        }

        internal static void Add(Tween t)
        {
            // Removing first keeps exactly one subscription, even if the engine dropped it.
            Engine.Frame -= Tick;
            Engine.Frame += Tick;
            Engine.Resetting -= Clear;
            Engine.Resetting += Clear;
            t.createdFrame = Time.frameCount;
            sTweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            sTweens.Remove(t);
        }

        private static void Tick()
        {
            int frame = Time.frameCount;
            foreach (Tween t in sTweens.ToArray())
            {
                if (t.done || t.owner != null || t.createdFrame >= frame)
                {
                    continue;
                }
                t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            sTweens.RemoveAll(t => t.done);
        }

        private static void Clear()
        {
            sTweens.Clear();
        }
    }
}
