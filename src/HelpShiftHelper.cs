/*
 * Bridges to the Helpshift Android SDK through Unity's Java interop, so it works only on Android.
 * InitHelpShift installs the SDK on the current activity's application with the given key, domain
 * and app id. ShowHelpShiftConversation opens a support conversation with contact-us always
 * enabled and optional metadata. SetHelpShiftLanguage sets the SDK language.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpShiftHelper
{
    public static void InitHelpShift(string apiKey , string domain , string appId)
    {
        // These two lookups sit outside the try, so a failure here reaches the caller instead of
        // being logged.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        try {
            AndroidJavaObject installConfig = new AndroidJavaObject("com.helpshift.InstallConfig$Builder");
            AndroidJavaObject config = installConfig.Call<AndroidJavaObject>("build");
            AndroidJavaClass ajoCore = new AndroidJavaClass("com.helpshift.Core");
            AndroidJavaClass ajoHsDelegate = new AndroidJavaClass("com.helpshift.All");
            // init with the delegate instance is called before install.
            ajoCore.CallStatic("init", ajoHsDelegate.CallStatic<AndroidJavaObject>("getInstance"));
            ajoCore.CallStatic("install", activity.Call<AndroidJavaObject>("getApplication"),apiKey, domain, appId,config);
        } catch (System.Exception e) {
            Debug.LogError("InitHelpShift : " + e);
        }
    }

    /// <summary>
    /// Wraps the text as a java.lang.String so HashMap.put receives Java strings rather than
    /// interop-converted values.
    /// </summary>
    private static AndroidJavaObject toJavaString(string str)
    {
        return new AndroidJavaObject("java.lang.String", str);
    }
    private static AndroidJavaObject DictionaryToJavaHashMap(Dictionary<string, string> value)
    {
        AndroidJavaObject javaHashMap = new AndroidJavaObject("java.util.HashMap");
        foreach (KeyValuePair<string, string> entry in value)
        {
            // put returns the previous value for the key; it is ignored here, and a repeated key
            // keeps the last value.
            javaHashMap.Call<AndroidJavaObject>("put", toJavaString(entry.Key), toJavaString(entry.Value));
        }
        return javaHashMap;
    }

    public static void ShowHelpShiftConversation(Dictionary<string, string> param)
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject apiConfig = new AndroidJavaObject("com.helpshift.support.ApiConfig$Builder");
            AndroidJavaClass ajoEnableContactUs = new AndroidJavaClass("com.helpshift.support.Support$EnableContactUs");
            apiConfig.Call<AndroidJavaObject>("setEnableContactUs", ajoEnableContactUs.GetStatic<AndroidJavaObject>("ALWAYS"));
            // With null, the conversation opens without custom metadata.
            if (param != null)
            {
                AndroidJavaObject metaData = new AndroidJavaObject("com.helpshift.support.Metadata", DictionaryToJavaHashMap(param));
                apiConfig.Call<AndroidJavaObject>("setCustomMetadata", metaData);
            }

            AndroidJavaObject config = apiConfig.Call<AndroidJavaObject>("build");
            AndroidJavaClass ajoSupport = new AndroidJavaClass("com.helpshift.support.Support");
            ajoSupport.CallStatic("showConversation", activity, config);
        }
        catch (System.Exception e)
        {
            Debug.LogError("ShowHelpShiftConversation : " + e);
        }
    }
    public static void SetHelpShiftLanguage(string language)
    {
        // There is no try/catch here, so a Java exception reaches the caller.
        AndroidJavaClass ajoCore = new AndroidJavaClass("com.helpshift.Core");
        ajoCore.CallStatic("setSDKLanguage", toJavaString(language));
    }

}
