using UnityEngine;

public static class NativeUtil
{
    public static void OpenMarketPage()
    {
        // Relies on the Android Unity player classes, so it works only in an Android build.
        AndroidJavaClass cls_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_Player.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject joIntent = new AndroidJavaObject("android.content.Intent");

        string packageName = obj_Activity.Call<string>("getPackageName");

        AndroidJavaClass cls_Uri = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject joUri = cls_Uri.CallStatic<AndroidJavaObject>("parse", "market://details?id="+packageName);
        joIntent.Call<AndroidJavaObject>("setData", joUri);

        obj_Activity.Call("startActivity", joIntent);
    }
}
