/*
 * Small coroutine builders to pass to StartCoroutine: run an action after a delay, just wait some
 * seconds, or run an action at once and then wait one frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace JS
{
    public static class CoroutineUtils
    {
        public static IEnumerator DoAfterSeconds(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static IEnumerator WaitForSeconds(float time)
        {
            yield return new WaitForSeconds(time);
        }

        public static IEnumerator Do(Action action)
        {
            action();
            yield return 0;
        }
    }
}
