// Stand-in for DOTween's shortcuts (DG.Tweening ShortcutExtensions, DOTweenModuleUI,
// DOTweenModuleSprite): tweens of a Transform, Light, UI Image/Text, CanvasGroup and SpriteRenderer.
// Start values are read when the tween starts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTo(target, () => target.position.x, snapping, endValue, duration,
                v => { Vector3 p = target.position; target.position = new Vector3(v, p.y, p.z); });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTo(target, () => target.position.y, snapping, endValue, duration,
                v => { Vector3 p = target.position; target.position = new Vector3(p.x, v, p.z); });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTo(target, () => target.localPosition, snapping, endValue, duration,
                v => target.localPosition = v);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTo(target, () => target.localPosition.y, snapping, endValue, duration,
                v => { Vector3 p = target.localPosition; target.localPosition = new Vector3(p.x, v, p.z); });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTo(target, () => target.localScale, false, endValue, duration, v => target.localScale = v);
        }

        // Turns by the shortest way to the rotation of the Euler angles endValue (Unity's order: z, x, y);
        // relative: turns by endValue from the start.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // This stub never reads mode, so RotateMode.FastBeyond360 still turns the shortest
            // way; DOTween instead turns through the full angle given for that mode, even past 360
            // degrees.
            Quaternion from = Quaternion.identity;
            Quaternion to = Quaternion.identity;
            return new Tweener(target, duration,
                t =>
                {
                    from = target.rotation;
                    to = t.isRelative ? Multiply(from, Euler(endValue)) : Euler(endValue);
                },
                p => target.rotation = Slerp(from, to, p));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v,
                duration, strength, vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, () => target.localScale, v => target.localScale = v,
                duration, strength, vibrato, randomness, false, fadeOut);
        }

        // Moves through the points of path (a point equal to the one before is skipped), starting from the
        // position at start, at even speed.
        // CatmullRom: a smooth curve through the points, sampled resolution times per segment.
        // pathMode and gizmoColor only matter for orientation and drawing, which nothing asks for.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            List<Vector3> samples = new List<Vector3>();
            List<float> lengths = new List<float>();
            return new Tweener(target, duration,
                t =>
                {
                    Vector3 start = target.position;
                    List<Vector3> points = new List<Vector3> { start };
                    foreach (Vector3 p in path)
                    {
                        Vector3 q = t.isRelative ? start + p : p;
                        if (Distance(points[points.Count - 1], q) > 0f)
                        {
                            points.Add(q);
                        }
                    }
                    int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                    samples.Add(start);
                    lengths.Add(0f);
                    for (int i = 0; i + 1 < points.Count; i++)
                    {
                        for (int s = 1; s <= steps; s++)
                        {
                            Vector3 q = pathType == PathType.CatmullRom
                                ? CatmullRom(points, i, (float)s / steps)
                                : points[i + 1];
                            lengths.Add(lengths[lengths.Count - 1] + Distance(samples[samples.Count - 1], q));
                            samples.Add(q);
                        }
                    }
                },
                p =>
                {
                    float d = p * lengths[lengths.Count - 1];
                    int i = 1;
                    while (i < lengths.Count - 1 && lengths[i] < d)
                    {
                        i++;
                    }
                    if (i >= samples.Count)
                    {
                        target.position = samples[0];
                        return;
                    }
                    float seg = lengths[i] - lengths[i - 1];
                    float f = seg > 0f ? Math.Min(1f, (d - lengths[i - 1]) / seg) : 1f;
                    target.position = samples[i - 1] + (samples[i] - samples[i - 1]) * f;
                });
        }

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
        {
            return FloatTo(target, () => target.intensity, false, endValue, duration, v => target.intensity = v);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FloatTo(target, () => target.color.a, false, endValue, duration,
                v => target.color = WithAlpha(target.color, v));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return FloatTo(target, () => target.color.a, false, endValue, duration,
                v => target.color = WithAlpha(target.color, v));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTo(target, () => target.alpha, false, endValue, duration, v => target.alpha = v);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FloatTo(target, () => target.color.a, false, endValue, duration,
                v => target.color = WithAlpha(target.color, v));
        }

        // ------------------------------------------------------------

        private static Tweener FloatTo(UnityEngine.Object target, Func<float> get, bool snapping, float endValue,
            float duration, Action<float> set)
        {
            float from = 0f;
            float to = 0f;
            return new Tweener(target, duration,
                t =>
                {
                    from = get();
                    to = t.isRelative ? from + endValue : endValue;
                },
                p =>
                {
                    float v = from + (to - from) * p;
                    set(snapping ? (float)Math.Round(v) : v);
                });
        }

        private static Tweener VectorTo(UnityEngine.Object target, Func<Vector3> get, bool snapping, Vector3 endValue,
            float duration, Action<Vector3> set)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = Vector3.zero;
            return new Tweener(target, duration,
                t =>
                {
                    from = get();
                    to = t.isRelative ? from + endValue : endValue;
                },
                p =>
                {
                    Vector3 v = from + (to - from) * p;
                    set(snapping ? Snap(v) : v);
                });
        }

        // Moves randomly around the start in the x/y plane and comes back to it: about vibrato turns a
        // second, each up to strength away (shrinking to the end with fadeOut), each new direction
        // roughly opposite the last, off by up to randomness degrees. Runs linearly unless eased.
        private static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration,
            float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            Tweener tweener = new Tweener(target, duration,
                t =>
                {
                    start = get();
                    int n = Math.Max(2, (int)Math.Round(vibrato * duration));
                    offsets = new Vector3[n + 1];
                    float angle = UnityEngine.Random.Range(0f, 360f);
                    for (int i = 1; i < n; i++)
                    {
                        float amount = fadeOut ? strength * (n - i) / n : strength;
                        double rad = angle * Math.PI / 180.0;
                        offsets[i] = new Vector3((float)Math.Cos(rad) * amount, (float)Math.Sin(rad) * amount, 0f);
                        angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    }
                },
                p =>
                {
                    float at = p * (offsets.Length - 1);
                    int i = Math.Min((int)at, offsets.Length - 2);
                    float f = at - i;
                    Vector3 v = start + (offsets[i] * (1f - f) + offsets[i + 1] * f);
                    set(snapping ? Snap(v) : v);
                });
            tweener.ease = Ease.Linear;
            return tweener;
        }

        private static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }

        private static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = b - a;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        // Point at f (0..1) between points[i] and points[i + 1]; the end points stand in for their
        // missing neighbours.
        private static Vector3 CatmullRom(List<Vector3> points, int i, float f)
        {
            Vector3 p0 = points[Math.Max(0, i - 1)];
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p3 = points[Math.Min(points.Count - 1, i + 2)];
            float f2 = f * f;
            float f3 = f2 * f;
            return (p1 * 2f
                    + (p2 - p0) * f
                    + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * f2
                    + (p1 * 3f - p0 - p2 * 3f + p3) * f3) * 0.5f;
        }

        // Rotation of Euler angles in degrees, applied z, then x, then y.
        private static Quaternion Euler(Vector3 e)
        {
            Quaternion qx = Axis(e.x, 1f, 0f, 0f);
            Quaternion qy = Axis(e.y, 0f, 1f, 0f);
            Quaternion qz = Axis(e.z, 0f, 0f, 1f);
            return Multiply(Multiply(qy, qx), qz);
        }

        private static Quaternion Axis(float degrees, float x, float y, float z)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
        }

        private static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Shortest-way turn from a to b at f (0..1).
        private static Quaternion Slerp(Quaternion a, Quaternion b, float f)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa = 1 - f;
            double wb = f;
            if (dot < 0.9995)
            {
                double theta = Math.Acos(dot);
                wa = Math.Sin((1 - f) * theta) / Math.Sin(theta);
                wb = Math.Sin(f * theta) / Math.Sin(theta);
            }
            Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
                (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            double len = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion((float)(q.x / len), (float)(q.y / len), (float)(q.z / len), (float)(q.w / len));
        }
    }
}
