// Stand-in for the ad service (Unity Ads; the service is not available here): every placement is
// ready, and an ad shown finishes at once (nothing is shown; a line is printed).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return true; }

        // onResult gets how the ad ended, once it has ended.
        public static void Show(string placementId, Action<ShowResult> onResult)
        {
            Engine.Log.WriteLine("Ad shown: " + placementId);
            onResult(ShowResult.Finished);
        }
    }
}
