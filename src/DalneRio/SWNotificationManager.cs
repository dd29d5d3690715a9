/*
 * Obtains a push notification token through an Android Java class and registers it with a
 * notification server and with the enabled integrations. RequestNotification asks the native side
 * for a token. OnReceiveNotificationToken raises onReceiveNotificationToken and then calls
 * RegisterNotificationToken. RegisterNotificationToken remembers in PlayerPrefs the token and user
 * id it last sent, and only sends again when either of them changes. A persisted request flag lets
 * UpdateNotificationToken repeat a request on later runs, but only once a request has been made.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace DalneRio {
	/// <summary>
	/// Per-scene singleton for push tokens. It is not kept across scene loads, unlike LANRENO.
	/// </summary>
	public sealed class SWNotificationManager : MonoBehaviour {
		/// <summary>
		/// A concrete, serializable subclass is what lets a UnityEvent&lt;string&gt; appear in the
		/// inspector and be wired up there.
		/// </summary>
		[System.Serializable]
		public class UnityStringEvent : UnityEvent<string> {}
		
		/// <summary>
		/// PlayerPrefs keys: a request flag, set to 1 once RequestNotification has run, plus the
		/// user id and the token last sent to the server.
		/// </summary>
		private const string swHasRequestedNotificationToken = "6wHasRequestedNotificationToken";
		private const string swNotificationRegisteredUserId = "6wNotificationRegisteredUserId";
		private const string swNotificationDeviceToken = "6wNotificationDeviceToken";
		
		/// <summary>
		/// Raised for every token passed to OnReceiveNotificationToken, before registration runs,
		/// even when the token is unchanged or empty.
		/// </summary>
		public UnityStringEvent onReceiveNotificationToken;
		
		/// <summary>
		/// Base address for the registration and badge requests. Because it is serialized, a value
		/// set in the scene replaces this default.
		/// </summary>
		[SerializeField]
		private string notificationServerURL = "https://notification.example";

		private static SWNotificationManager _instance = null;
		public static SWNotificationManager Instance {
			get {
				return _instance;
			}
		}
		/// <summary>
		/// Keeps the first manager as Instance and destroys the GameObject of any later one. A
		/// destroyed instance compares equal to null under Unity's ==, so the next manager's Awake
		/// can take over after a scene change.
		/// </summary>
		private void Awake() {
			if(_instance == null) {
				_instance = this;
			} else if(_instance != this) {
				Debug.LogError("ERROR: Multiple SWNotificationManager Found");
				Destroy(gameObject);
			}
		}

		#region AndroidJavaObject
		private const string notificationManagerClass = "com.dranonex.sdk.NotificationManager";
		private static AndroidJavaObject _notificationManager;
		/// <summary>
		/// Created on first use and cached in a static field, so every manager shares the same Java
		/// object.
		/// </summary>
		private static AndroidJavaObject notificationManager {
			get {
                if (_notificationManager == null) {
					_notificationManager = new AndroidJavaObject(notificationManagerClass);
				}
				return _notificationManager;
			}
		}
		#endregion

        /// <summary>
        /// Does nothing for auto-assigned guest accounts. Otherwise it sets the flag that
        /// OnTokenRefresh checks, then calls the Java RequestNotification on the Android UI thread
        /// through the current activity's runOnUiThread.
        /// </summary>
        public void RequestNotification() {
            if (SWAccessManager.Instance.getAutoGuest()) {
                LANRENODebug.LogError("LANRENO:WARNING! please do not use push notification when using auto assigned guest account!!!please contact cylefen TPM");
                return;
            }
			PlayerPrefs.SetInt(swHasRequestedNotificationToken, 1);
			object[] args = new object[] {"YOUR_GCM_SENDER_ID"};
			LANRENOCore.currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				notificationManager.CallStatic("RequestNotification", args);
			}));
		}
		
		/// <summary>
		/// Repeats RequestNotification only if a request was made before, on this run or an earlier
		/// one, because the flag is stored in PlayerPrefs.
		/// </summary>
		public void UpdateNotificationToken() {
			OnTokenRefresh(string.Empty);
		}
		
		/// <summary>
		/// The string argument is ignored. GetInt returns 0 when the key was never set, so a fresh
		/// install never requests anything here.
		/// </summary>
		private void OnTokenRefresh(string s) {
			int hasRequestedNotificationToken = PlayerPrefs.GetInt(swHasRequestedNotificationToken);
			if(hasRequestedNotificationToken == 1) {
				RequestNotification();
			}
		}

		/// <summary>
		/// Listeners are notified before the duplicate check in RegisterNotificationToken, so they
		/// see every token, including repeats.
		/// </summary>
		private void OnReceiveNotificationToken(string token) {
			LANRENODebug.Log("SWNotificationManager OnReceiveNotificationToken: "+token);
			onReceiveNotificationToken.Invoke(token);
			RegisterNotificationToken(token);
		}

		/// <summary>
		/// Takes the access manager's user id, falls back to the custom user id, and stops with an
		/// error if both are empty. It sends only when the token or the user id differs from the
		/// pair saved at the last send. For example, the same token with the same user does
		/// nothing, while the same token with a new user registers again.
		/// </summary>
		public void RegisterNotificationToken(string token) {
			string preDeviceToken = PlayerPrefs.GetString(swNotificationDeviceToken);
			// Null when no user id has ever been saved; since userid is non-empty by the time of
			// the comparison, an unsaved id never matches.
			string preRegisteredUserId = PlayerPrefs.HasKey(swNotificationRegisteredUserId) ? PlayerPrefs.GetString(swNotificationRegisteredUserId) : null;
			string userid = null;
			if (!string.IsNullOrEmpty(SWAccessManager.Instance.getUserId()))
				userid = SWAccessManager.Instance.getUserId();
			else if (!string.IsNullOrEmpty(SWAccessManager.Instance.getCustomUserId()))
				userid = SWAccessManager.Instance.getCustomUserId();
			if (string.IsNullOrEmpty(userid)) {
				LANRENODebug.LogError("LANRENO: Push: No userid provided!! please contact cylefen TPM");
				return;
			}

			if (!(string.Equals(preDeviceToken, token) && string.Equals(preRegisteredUserId, userid))) {
				// An empty token is logged and dropped without changing the saved pair.
				if (!string.IsNullOrEmpty(token)) {
					// Stored before the coroutine starts because
					// RegisterNotificationTokenCoroutine reads the user id back from PlayerPrefs
					// instead of taking it as a parameter. The pair is stored whatever the server
					// later answers.
					PlayerPrefs.SetString(swNotificationDeviceToken, token);
					PlayerPrefs.SetString(swNotificationRegisteredUserId, userid);
					LANRENODebug.Log("SWNotificationManager RegisterNotificationToken: "+token);
					StartCoroutine(RegisterNotificationTokenCoroutine(token));
					// Each enabled integration also receives the token, whatever the outcome of
					// the server request.
					if (LANRENOData.Instance.enableAdjust)
					{
						SWAdjustWrapper.SetDeviceToken(token);
					}

					if (LANRENOData.Instance.enableAppsFlyer)
					{
						SWAppsFlyerWrapper.RegisterDeviceToken(token);
					}

					if(LANRENOData.Instance.enableHelpshift)
					{
						SWHelpshiftWrapper.RegisterDeviceToken(token);
					}
				} else {
					LANRENODebug.LogError("SWNotificationManager RegisterNotificationToken: empty token (ignored)");
				}
			}
		}
		
		/// <summary>
		/// Sends a GET with every query value URL-escaped. If no user id was saved, it logs an
		/// error but still sends an empty gudid. The reply is only logged.
		/// </summary>
		private IEnumerator RegisterNotificationTokenCoroutine(string token) {
			string url = string.Empty;
			string myUserID = PlayerPrefs.GetString(swNotificationRegisteredUserId);
			if (string.IsNullOrEmpty(myUserID)) {
                LANRENODebug.LogError("LANRENO: Push: No userid record found!!");
			}
			string appId = LANRENOData.Instance.swAndroidAppId;
			url = string.Format("{0}/android_device_token.php?appid={1}&gudid={2}&udid={3}&vid={4}&token={5}", notificationServerURL, System.Uri.EscapeDataString(appId), System.Uri.EscapeDataString(myUserID), System.Uri.EscapeDataString(LANRENOCore.GetUDID()), System.Uri.EscapeDataString(LANRENOCore.GetVID()), System.Uri.EscapeDataString(token));
			
			LANRENODebug.Log("SWNotificationManager RegisterNotificationToken Target Url: "+url);
			
			WWW www = new WWW(url);
			// Yielding the WWW suspends the coroutine until the request finishes.
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				LANRENODebug.LogError("SWNotificationManager RegisterNotificationToken Error: "+www.error);
			} else {
				LANRENODebug.Log("SWNotificationManager RegisterNotificationToken Response: "+www.text);
			}
        }

        #region infrastructure for ClearNotificationBadge
        /// <summary>
        /// Starts a GET to the badge-reset endpoint with the saved user id and the device
        /// identifiers; the reply is only logged.
        /// </summary>
        private void ClearNotificationBadge()
        {
            LANRENODebug.Log("SWNotificationManager ClearNotificationBadge");

            StartCoroutine(ClearNotificationBadgeCoroutine());
        }

        private IEnumerator ClearNotificationBadgeCoroutine()
        {
            string url = string.Empty;
            string myUserID = PlayerPrefs.GetString(swNotificationRegisteredUserId);
            if (string.IsNullOrEmpty(myUserID))
            {
                myUserID = string.Empty;
                LANRENODebug.LogError("LANRENO: Push: No userid record found!!");
            }
            string appId = LANRENOData.Instance.swAndroidAppId;
            url = string.Format("{0}/reset_badge.php?appid={1}&gudid={2}&udid={3}&vid={4}", notificationServerURL, System.Uri.EscapeDataString(appId), System.Uri.EscapeDataString(myUserID), System.Uri.EscapeDataString(LANRENOCore.GetUDID()), System.Uri.EscapeDataString(LANRENOCore.GetVID()));

            LANRENODebug.Log("SWNotificationManager ClearNotificationBadge Target Url: " + url);

            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                LANRENODebug.LogError("SWNotificationManager ClearNotificationBadge Error: " + www.error);
            }
            else
            {
                LANRENODebug.Log("SWNotificationManager ClearNotificationBadge Response: " + www.text);
            }
        }
        #endregion
    }
}
