/*
 * Reads the Android secure setting android_id through the Java bridge, reaching the content
 * resolver from the Unity player's current activity; it depends on AndroidJavaClass, so it is
 * meant for Android builds.
 */
using UnityEngine;

public class DeviceID
{
    public static string Get()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        return secure.CallStatic<string>("getString", contentResolver, "android_id");
    }

}
