/*
 * Sends warning text to the Unity console through Debug.LogWarning.
 */
using UnityEngine;

namespace JS
{
    public static class Logger
    {
        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
