/*
 * Wraps Android platform calls through Unity's JNI bridge. Each method gets the current activity
 * from UnityPlayer and calls Java classes: Android framework APIs, or app-side helper classes for
 * local notifications and push tokens. Most methods catch and log exceptions, so a failing call
 * gives false, null or no effect instead of throwing. The package name is fetched once and cached
 * in a static field, and GetBundleId and GetPackageValue reuse it. Remote-notification setup first
 * checks for Google Play services, then either hands over an existing token or waits for one
 * through a Java listener.
 */
using UnityEngine;

public class AndroidHelp
{
	public static bool GooglePlayAvailability {
		get {
			try {
				AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				var activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass googleApi = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
				var instance = googleApi.CallStatic<AndroidJavaObject>("getInstance");
				// The activity is passed as the Context for the availability check.
				int code = instance.Call<int>("isGooglePlayServicesAvailable", activity);
				Debug.LogFormat("isGooglePlayServicesAvailable : {0}",code);
				// GoogleApiAvailability reports 0 for success; any other status code, or any
				// exception, yields false.
				return 0 == code;
			} catch (System.Exception e) {
				Debug.Log("Exception:" + e);
			}
			return false;	
		}
	}

	/***********************************************************************Notification*******************************************************************************************/
	public static void InitNotification()
	{
		try {
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			var resource = activity.Call<AndroidJavaObject>("getResources");
			// getIdentifier looks up the drawable named app_icon in this package and returns 0 if
			// there is no such resource.
			var icon_id = resource.Call<int>("getIdentifier", "app_icon", "drawable", GetBundleId());
			AndroidJavaClass helper = new AndroidJavaClass("com.dranonex.LocalNotificationHelper");
			helper.CallStatic ("InitNotification", activity , icon_id);
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError ("Exception:" + e);
		}
	}

	public static void SendLocalNotification(int secondsAfter, string title, string text, int id) {
		try
		{
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaClass helper = new AndroidJavaClass("com.dranonex.LocalNotificationHelper");
			// The arguments go to the Java helper in this order (secondsAfter, title, text, id),
			// so its signature must match.
			helper.CallStatic ("SendLocalNotification", activity, secondsAfter, title, text, id);

		}catch(System.Exception e)
		{
			Debug.Log("Exception:" + e.ToString());
		}
	}

	public static void CancelLocalNotification()
	{
		Debug.Log("AndroidHelper.CancelLocalNotification");

		try {
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaClass helper = new AndroidJavaClass("com.dranonex.LocalNotificationHelper");
			// The Java method called is CancelAllLocalNotification, and 128 is passed as its last
			// argument.
			helper.CallStatic ("CancelAllLocalNotification", activity, 128);

		} catch (System.Exception e) {
			Debug.Log("Exception:" + e.ToString());
		}
	}

	public static string GetBundleId()
	{
		return GetPackageValue ("id");
	}

	public static string GetPackageValue(string key)
	{
		string ret = null;
		try {
			AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			var activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			var package_manager = activity.Call<AndroidJavaObject> ("getPackageManager");
			// Flags 0 asks for the basic PackageInfo, which is enough for packageName and
			// versionName.
			var package_info = package_manager.Call<AndroidJavaObject> ("getPackageInfo", PackageName, 0);//获得一些基本数据
			if ("id" == key) {
				ret = package_info.Get<string> ("packageName");
			} else if ("version" == key) {
				ret = package_info.Get<string> ("versionName");
			} else if ("name" == key) {
				var app_info = package_info.Get<AndroidJavaObject> ("applicationInfo");
				ret = app_info.Call<string>("loadLabel", package_manager );
			}  else {
				// Any other key is read from the manifest meta-data, which is only loaded when
				// GET_META_DATA is passed. If the key is absent, getString returns null. If the
				// app has no meta-data at all, the call ends in the catch below.
				var package_manager_class = new AndroidJavaClass ("android.content.pm.PackageManager");
				var flag = package_manager_class.GetStatic<int> ("GET_META_DATA");
				var app_info = package_manager.Call<AndroidJavaObject>("getApplicationInfo", PackageName, flag);
				var meta_data = app_info.Get <AndroidJavaObject> ("metaData");
				ret = meta_data.Call<string> ("getString", key);

			}
		} catch (System.Exception e) {
			Debug.Log ("Exception:" + e);	
		}
		// Null if the key lookup found nothing or threw.
		return ret;
	}
	/// <summary>
	/// Set on the first PackageName read and never cleared; a null result is fetched again on the
	/// next read.
	/// </summary>
	private static string cachePackageName;
	public static string PackageName
	{
		get {
			return GetPackageName ();
		}
	}

	public static string GetPackageName()
	{
		if (cachePackageName == null) {
			cachePackageName = InternalGetPackageName ();
		}
		return cachePackageName;
	}

	private static string InternalGetPackageName()
	{
		// This method does not catch exceptions, so a bridge failure reaches the caller;
		// GetPackageValue calls it inside its own try.
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var activity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		var package_name = activity.Call<string> ("getPackageName");
		return package_name;
	}
	/**********************************************************************************Notification*****************************************************************************/
	public static void InitRemoteNotification(System.Action<string> onToken) {
		Debug.Log("InitRemoteNotification");
		// Without Play services no token is requested and onToken is never called.
		if (!GooglePlayAvailability) {
			return;
		}
	
		Debug.Log("com.dranonex.FcmHelper.GetToken");
		try {
			AndroidJavaClass fcmHelperClass = new AndroidJavaClass ("com.dranonex.FcmHelper");
			string token = fcmHelperClass.CallStatic<string> ("GetToken");
			// A token that already exists is delivered at once; the code waits for a refresh only
			// when GetToken returns null.
			if (null != token) {
				onToken (token);
				return;
			}
			// The callback does not receive the token; it reads it again and calls onToken only if
			// it is non-null by then.
			fcmHelperClass.CallStatic("SetTokenListener",new TokenRefreshListener(()=> {
				string _token = fcmHelperClass.CallStatic<string> ("GetToken");
				if (null != _token) {
					onToken (_token);
				}
			}));
		} catch (System.Exception e) {
			Debug.Log ("Exception:" + e);
		}
	}



	/// <summary>
	/// Implements the Java listener interface named in the base constructor. The Java side invokes
	/// Refresh by method name, so renaming it breaks the callback.
	/// </summary>
	private class TokenRefreshListener :AndroidJavaProxy
	{
		private System.Action onAction;

		public TokenRefreshListener(System.Action act) : base ("com.dranonex.TokenRefreshListener") {
			onAction = act;
		}

		public void Refresh()
		{
			if (null != onAction) {
				onAction ();
			}
		}
	}
}
