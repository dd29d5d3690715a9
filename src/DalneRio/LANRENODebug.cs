/*
 * Debug helpers gated by LANRENOData.Instance.debugOn. TestSDK reports missing manager singletons,
 * prints each device identifier, sends sample events, and starts a cross-sell request and a
 * notification request. The Log and LogError overloads forward to Unity's console only while debug
 * mode is on.
 */
using UnityEngine.Events;

namespace DalneRio
{
	public sealed class LANRENODebug
	{
		public static void TestSDK()
		{
			if(LANRENOData.Instance.debugOn)
			{
				// These checks only log; the rest of TestSDK runs either way.
				if(LANRENO.Instance == null)
				{
					UnityEngine.Debug.LogError("LANRENO Instance NULL");
				}

				if(SWAccessManager.Instance == null)
				{
					UnityEngine.Debug.LogError("SWAccessManager Instance NULL");
				}

				if(SWXSellManager.Instance == null)
				{
					UnityEngine.Debug.LogError("SWXSellManager Instance NULL");
				}
				
				if(SWNotificationManager.Instance == null)
				{
					UnityEngine.Debug.LogError("SWNotificationManager Instance NULL");
				}

				string deviceType = LANRENOCore.GetDeviceType();
				UnityEngine.Debug.Log("LANRENOCore.GetDeviceType(): " + deviceType);

				// GetGUDID runs first, so the GetADID and GetUDID calls after it may return values
				// it has already cached.
				string gudid = LANRENOCore.GetGUDID();
				UnityEngine.Debug.Log("LANRENOCore.GetGUDID(): " + gudid);

				string adid = LANRENOCore.GetADID();
				UnityEngine.Debug.Log("LANRENOCore.GetADID(): " + adid);

				string udid = LANRENOCore.GetUDID();
				UnityEngine.Debug.Log("LANRENOCore.GetUDID(): " + udid);

				string vid = LANRENOCore.GetVID();
				UnityEngine.Debug.Log("LANRENOCore.GetVID(): " + vid);

				// Events carry fixed sample values such as -1, a zero price and DEBUG_ strings.
				LANRENO.LogFtue(-1);
				LANRENO.LogTutorialComplete();
				LANRENO.LogLevel(-1, "DEBUG_TYPE");
				LANRENO.LogIapPurchase("DEBUG_SKU", 0, "USD", "DEBUG_RECEIPT");
				LANRENO.LogViPurchase("DEBUG_SKU", 0, "USD", 1, "DEBUG_TAG");
				LANRENO.LogFacebookId("DEBUG_FBID");

				SWXSellManager.Instance.XSellRequest();
				SWNotificationManager.Instance.RequestNotification();
				// DebugOnReceiveNotificationToken removes itself after the first token, so each
				// listener added here logs once.
				SWNotificationManager.Instance.onReceiveNotificationToken.AddListener(DebugOnReceiveNotificationToken);
			}
			else
			{
				UnityEngine.Debug.LogError("LANRENODebug TestSDK Error: debug mode is off");
			}
		}

		private static void DebugOnReceiveNotificationToken(string token)
		{
			UnityEngine.Debug.Log("LANRENODebug OnReceiveNotificationToken: " + token);
			SWNotificationManager.Instance.onReceiveNotificationToken.RemoveListener(DebugOnReceiveNotificationToken);
		}

		/// <summary>
		/// Each overload reads Instance, so the first log call can trigger the settings load.
		/// </summary>
		public static void Log(object message)
		{
			if(LANRENOData.Instance.debugOn)
			{
				UnityEngine.Debug.Log(message);
			}
		}

		public static void Log(object message, UnityEngine.Object context)
		{
			if(LANRENOData.Instance.debugOn)
			{
				UnityEngine.Debug.Log(message, context);
			}
		}

		public static void LogError(object message)
		{
			if(LANRENOData.Instance.debugOn)
			{
				UnityEngine.Debug.LogError(message);
			}
		}
		
		public static void LogError(object message, UnityEngine.Object context)
		{
			if(LANRENOData.Instance.debugOn)
			{
				UnityEngine.Debug.LogError(message, context);
			}
		}
	}
}
