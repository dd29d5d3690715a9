/*
 * Static helpers report analytics events as HTTP GET requests. Each public method returns early
 * unless a custom user id was provided or the user is logged in. It then appends its event name
 * and parameters to the shared query string from BaseUrl, logs the URL and passes it with a label
 * to LANRENO.SendUrlRequest. BaseUrl reads identity, device and app data from SWAccessManager,
 * LANRENOData and LANRENOCore on every call, so each request carries a fresh timestamp.
 */
using UnityEngine;
using System;
using DalneRio;

namespace DalneRio
{
public sealed class SWRestApiHelper : MonoBehaviour
{
	private static string restApiUrl = "https://api-rest.tracking.example/trk/rest.php";
	private static string restApiVersion = "1";

	/// <summary>
	/// Builds the endpoint plus the query parameters common to all events. Text values go through
	/// Uri.EscapeDataString, so spaces and symbols are percent-encoded. The result already contains
	/// '?', so callers add their fields with '&amp;'.
	/// </summary>
	private static string BaseUrl()
	{
		string android_app_id = "000";
		string deviceModel = SystemInfo.deviceModel;
		string operatingSystem = SystemInfo.operatingSystem;
		// The user id prefers getUserId and falls back to getCustomUserId; with neither, only a
		// warning is logged and userId stays null.
		string userId = null;
		if (!string.IsNullOrEmpty(SWAccessManager.Instance.getUserId()))
		{
			userId = SWAccessManager.Instance.getUserId();
		}
		else if (!string.IsNullOrEmpty(SWAccessManager.Instance.getCustomUserId()))
		{
			userId = SWAccessManager.Instance.getCustomUserId();
		}
		else
		{
			LANRENODebug.Log("WARNING: SWRestApiHelper method called when user is not logged in");
		}

		string ret = null;
		// The "000" default is always overwritten here, so the app id always comes from LANRENOData.
		android_app_id = LANRENOData.Instance.swAndroidAppId;

		ret = string.Format("{0}?v={1}&appid={2}&t={3}&ts={4}&gudid={5}&udid={6}&vid={7}&app_version={8}&dm={9}&os={10}", restApiUrl, restApiVersion, Uri.EscapeDataString(android_app_id), Uri.EscapeDataString(LANRENOCore.GetDeviceType()), LANRENOCore.GetCurrentTimeStamp(), Uri.EscapeDataString(userId), Uri.EscapeDataString(LANRENOCore.GetUDID()), Uri.EscapeDataString(LANRENOCore.GetVID()), Uri.EscapeDataString(LANRENOCore.GetAppVersion()), Uri.EscapeDataString(deviceModel), Uri.EscapeDataString(operatingSystem));

		// gameuid and ser are added only when the profile or server id is non-empty; otherwise the
		// parameter is simply left out.
		if (!string.IsNullOrEmpty(SWAccessManager.Instance.getPlayerProfileId()))
		{
			ret = ret + "&gameuid=" + Uri.EscapeDataString(SWAccessManager.Instance.getPlayerProfileId());
		}

		if (!string.IsNullOrEmpty(SWAccessManager.Instance.getPlayerServerId()))
		{
			ret = ret + "&ser=" + Uri.EscapeDataString(SWAccessManager.Instance.getPlayerServerId());
		}

		return ret;
	}

	public static void LogAccess()
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogAccess called when user is not logged in, ignored.");
			return;
		}

		// The access event adds nothing beyond event=access to the shared fields.
		string url = string.Format("{0}&event=access", BaseUrl());
		LANRENODebug.Log("SWRestApiHelper LogAccess: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogAccess");
	}

	public static void LogFtue(int step)
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogFtue called when user is not logged in, ignored.");
			return;
		}

		// step is an int and is written unescaped, e.g. step 3 gives "&event=ftue&step=3".
		string url = string.Format("{0}&event=ftue&step={1}", BaseUrl(), step);
		LANRENODebug.Log("SWRestApiHelper LogFtue: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogFtue");
	}

	public static void LogTutorialComplete()
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogTutorialComplete called when user is not logged in, ignored.");
			return;
		}

		// Tutorial completion is sent as event=tutorial with the fixed flag tc=c.
		string url = string.Format("{0}&event=tutorial&tc=c", BaseUrl());
		LANRENODebug.Log("SWRestApiHelper LogTutorialComplete: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogTutorialComplete");
	}

	public static void LogLevel(int level, string levelType, int duration)
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogLevel called when user is not logged in, ignored.");
			return;
		}

		// levelType is escaped but level and duration are integers written as they are; level 5 of
		// type "main" lasting 120 gives typ=main&val=5&dur=120.
		string url = string.Format("{0}&event=lvl&typ={1}&val={2}&dur={3}", BaseUrl(), Uri.EscapeDataString(levelType), level, duration);
		LANRENODebug.Log("SWRestApiHelper LogLevel: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogLevel");
	}

	public static void LogIapPurchase(string productId, float val, string currency, string receipt)
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogIapPurchase called when user is not logged in, ignored.");
			return;
		}

		// val is formatted with the invariant culture, so a culture using a decimal comma still sends
		// "4.99".
		string url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}&event=purchase&item={1}&val={2}&currency={3}&receipt={4}", BaseUrl(), Uri.EscapeDataString(productId), val, Uri.EscapeDataString(currency), Uri.EscapeDataString(receipt));
		LANRENODebug.Log("SWRestApiHelper LogIapPurchase: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogIapPurchase");
	}

	public static void LogViPurchase(string productId, float val, string currency, int qty, string tag)
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogViPurchase called when user is not logged in, ignored.");
			return;
		}

		// Formatted with the invariant culture like the purchase event. qty is an integer and tag
		// is escaped, so an empty tag still yields "&tag=".
		string url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}&event=vi&item={1}&val={2}&currency={3}&qty={4}&tag={5}", BaseUrl(), Uri.EscapeDataString(productId), val, Uri.EscapeDataString(currency), qty, Uri.EscapeDataString(tag));
		LANRENODebug.Log("SWRestApiHelper LogViPurchase: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogViPurchase");
	}

	public static void LogFacebookId(string fbId)
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			LANRENODebug.Log("SWRestApiHelper LogFacebookId called when user is not logged in, ignored.");
			return;
		}

		// The Facebook id is escaped before it goes into the fbid field.
		string url = string.Format("{0}&event=fbconnect&fbid={1}", BaseUrl(), Uri.EscapeDataString (fbId));
		LANRENODebug.Log("SWRestApiHelper LogFacebookId: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper LogFacebookId");
	}

	/// <summary>
	/// Unlike the other events, a skipped heartbeat logs nothing. The interval sent is heartbeatInterval,
	/// and the time fields are UTC hour, minute and second, e.g. 13:05:09 gives
	/// hh=13&amp;mm=5&amp;ss=9 without zero padding.
	/// </summary>
	public static void Heartbeat()
	{
		if (!SWAccessManager.Instance.isProvidedCustomUserId() && !SWAccessManager.Instance.isLogin())
		{
			return;
		}
		// The int cast truncates the interval to whole units, e.g. 29.9 becomes 29.
		int interval = (int)LANRENOCore.heartbeatInterval;
		System.DateTime dt = System.DateTime.UtcNow;
		int hour = dt.Hour;
		int minute = dt.Minute;
		int second = dt.Second;
		string url = string.Format("{0}&event=heartbeat&int={1}&hh={2}&mm={3}&ss={4}", BaseUrl(), interval, hour, minute, second);
		LANRENODebug.Log("LANRENO Heartbeat: " + url);
		LANRENO.SendUrlRequest(url, "SWRestApiHelper Heartbeat");
	}
}

}
