/*
 * Runs the cross-sell prompt. A scene singleton keeps the last prompt time in PlayerPrefs, and
 * TrackSession starts a request only after more than xsellCooldown seconds. The request coroutine
 * GETs the server URL with the platform and Android app id and parses the JSON reply. When status
 * is 1, it decodes name, message, url and deeplink and asks a Java class to show a dialog on the
 * UI thread.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DalneRio
{
	public sealed class SWXSellManager : MonoBehaviour
	{
		private static SWXSellManager _instance = null;

		public static SWXSellManager Instance
		{
			get
			{
				return _instance;
			}
		}

		[SerializeField]
		private string xSellServerURL = "https://mobile-xsell.example/prompt.php";

		private const string swXSellTimeStamp = "6wXSellTimestamp";

		/// <summary>
		/// The first instance to wake becomes Instance; any later one logs an error and destroys
		/// its GameObject. Instance stays null until then.
		/// </summary>
		void Awake()
		{
			if (_instance == null) 
			{
				_instance = this;
			}
			else if (_instance != this) 
			{
				Debug.LogError ("ERROR: Multiple SWXSellManager Found");
				Destroy (gameObject);
			}
		}

		/// <summary>
		/// The first session only stores the time, so no prompt is sent then; an unreadable stored
		/// value is likewise overwritten without a request. With a stored time 10801 s earlier
		/// (&gt; 10800), the time is written before XSellRequest, so a request that then fails
		/// still waits a full cooldown.
		/// </summary>
		public void TrackSession()
		{
			string lastXSellTimeString = PlayerPrefs.GetString(swXSellTimeStamp);
			long currentTimeStamp = LANRENOCore.GetCurrentTimeStamp();
			if(lastXSellTimeString == string.Empty)
			{
				PlayerPrefs.SetString(swXSellTimeStamp,  currentTimeStamp + string.Empty);
			}
			else
			{
				long lastXSellTime;
				if(Int64.TryParse(lastXSellTimeString, out lastXSellTime))
				{
					LANRENODebug.Log("SWXSellManager TrackSession currentTimeStamp: " + currentTimeStamp + ", lastXSellTime: " + lastXSellTime);
					if(currentTimeStamp - lastXSellTime > LANRENOCore.xsellCooldown)
					{
						PlayerPrefs.SetString(swXSellTimeStamp,  currentTimeStamp + string.Empty);
						XSellRequest();
					}
				}
				else
				{
					PlayerPrefs.SetString(swXSellTimeStamp,  currentTimeStamp + string.Empty);
				}
			}
		}

		private const string xsellManagerClass = "com.dranonex.sdk.XSellManager";
		private static AndroidJavaObject _xsellManager = null;
		/// <summary>
		/// Created on first use and kept; ShowXSell uses it only for CallStatic.
		/// </summary>
		private static AndroidJavaObject xsellManager
		{
			get
			{
				if(_xsellManager == null)
				{
					_xsellManager = new AndroidJavaObject(xsellManagerClass);
				}
				return _xsellManager;
			}
		}

		public void XSellRequest()
		{
			// The coroutine is started by name, so renaming SendXSellRequest without changing this
			// string stops the request from starting.
			StartCoroutine("SendXSellRequest");
		}

		private IEnumerator SendXSellRequest()
		{
			string appId = "000";

			appId = LANRENOData.Instance.swAndroidAppId;
			
			string xSellUrl = string.Format("{0}?client={1}&appid={2}", xSellServerURL, LANRENOCore.GetDeviceType(), appId);

			LANRENODebug.Log("SWXSellManager SendXSellRequest Target Url: " + xSellUrl);

			WWW www = new WWW(xSellUrl);

			// Suspends the coroutine until the download finishes.
			yield return www;

			string error = www.error;
			if (!string.IsNullOrEmpty(error))
			{
				LANRENODebug.LogError("SWXSellManager SendXSellRequest Error: " + www.error);
				yield break;
			}
			
			LANRENODebug.Log("SWXSellManager SendXSellRequest Response: " + www.text);

			JSONObject json = new JSONObject(www.text);
			if(json)
			{
				HandleXSellJson(json);
			}
		}

		/// <summary>
		/// Every field is required: a missing or non-string name, message, url or deeplink throws,
		/// and the prompt is dropped with only a debug error. A status other than 1 is ignored
		/// silently.
		/// </summary>
		private void HandleXSellJson(JSONObject json)
		{
			try
			{
				int status = LANRENOCore.JsonParseInt(json, "status");
				if(status == 1)
				{
					string name = LANRENOCore.JsonParseString(json, "name");
					name = ConvertUnicodeToString(name);
					string message = LANRENOCore.JsonParseString(json, "message");
					message = ConvertUnicodeToString(message);
					string url = LANRENOCore.JsonParseString(json, "url");
					url = System.Text.RegularExpressions.Regex.Unescape(url);
					string deeplink = LANRENOCore.JsonParseString(json, "deeplink");
					deeplink = System.Text.RegularExpressions.Regex.Unescape(deeplink);
					ShowXSell(name, message, url, deeplink);
				}
			}
			catch(Exception e)
			{
				LANRENODebug.LogError(e.Message);
			}
		}

		public void ShowXSell(string title, string message, string url, string deeplink)
		{
			LANRENODebug.Log("SWXSellManager ShowXSell: " + title + ", " + message + ", " + url + ", " + deeplink);
			
			object[] args = new object[4] {title, message, url, deeplink};
			// Android UI work has to run on the UI thread, so the Java call is posted through
			// runOnUiThread with args captured by the lambda.
			LANRENOCore.currentActivity.Call("runOnUiThread",  new AndroidJavaRunnable(() =>
			{
				xsellManager.CallStatic("showXSellDialogPopup", args);
			}));
		}

		private string ConvertUnicodeToString(string s)
		{
			return Regex.Replace(s,
			                     @"\\[Uu]([0-9A-Fa-f]{4})",
			                     m => char.ToString(
				(char)ushort.Parse(m.Groups[1].Value,
				                   NumberStyles.AllowHexSpecifier)
				)
			                     );
		}
	}
}
