/*
 * Hands out shared yield instructions so coroutines can reuse one object per wait length instead
 * of allocating each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JS
{
    internal static class YieldInstructionCache
    {
        private class FloatComparer : IEqualityComparer<float>
        {
            bool IEqualityComparer<float>.Equals(float x, float y)
            {
                return x.Equals(y);
            }

            int IEqualityComparer<float>.GetHashCode(float obj)
            {
                return obj.GetHashCode();
            }
        }

        public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

        /// <summary>
        /// Keys compare by exact float equality, so 0.5f and 0.25f + 0.25f share an entry while
        /// 0.5f and 0.5001f do not.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> mCache = new Dictionary<float, WaitForSeconds>(new FloatComparer());

        private static int total = 0;

        public static WaitForSeconds WaitForSeconds(float seconds)
        {
            WaitForSeconds wfs;
            // Each distinct delay is created once and then reused on every later request.
            if (!mCache.TryGetValue(seconds, out wfs))
            {
                mCache.Add(seconds, wfs = new WaitForSeconds(seconds));
            }
            return wfs;
        }
    }
}
