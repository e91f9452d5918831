/*
 * The game's handle on the ad service. Zone ids are the Const.Ads.zoneId_* names. ShowAd calls
 * onFinished only when the ad was watched to the end; a skipped or failed ad gives nothing.
 */
using System;
using UnityEngine.Advertisements;

public static class UnityAdsMgr
{
    public static bool IsReady(string zoneId)
    {
        return Advertisement.IsReady(zoneId);
    }

    public static void ShowAd(string zoneId, Action onFinished)
    {
        Advertisement.Show(zoneId, (ShowResult result) =>
        {
            if (result == ShowResult.Finished)
            {
                onFinished();
            }
        });
    }
}
