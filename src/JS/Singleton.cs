/*
 * Gives lazy access to the scene's instance of T: the first read of Inst searches the scene and
 * caches the result, and if none is found it logs a warning and returns null.
 */
using UnityEngine;

namespace JS
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sInst = null;

        public static T Inst
        {
            get
            {
                if (sInst == null)
                {
                    sInst = FindObjectOfType(typeof(T)) as T;
                    if (sInst == null)
                    {
                        Logger.Warning("No instance of "+typeof(T)+", a temporary one is created.");
                    }
                }
                return sInst;
            }
        }
    }
}
