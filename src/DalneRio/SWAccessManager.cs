using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DalneRio
{
	public sealed class SWAccessManager : MonoBehaviour
	{
		private static SWAccessManager _instance = null;
		[LabelOverride("Server Url [?]")]
		[Tooltip("The authentication server url. Make sure it is not using the test server in release build.")]
		[SerializeField]
		private string serverURL = "account-api.cylefen.com/v1";
		[LabelOverride("Language Code [?]")]
		[Tooltip("The language used in authentication server.")]
		public LanguageCode languageCode;
		public enum LanguageCode { ZH_TW, EN_US, JA_JP };
		private string[] languageCodeToString = new string[3] {"zh-tw", "en-us", "ja-jp"};
		[LabelOverride("Use Chrome Custom Tabs [?]")]
		[Tooltip("If enabled, the application will try to use Chrome Custom Tabs instead of webview in android if it is available.")]
		[SerializeField]
		private bool useChromeCustomTabs = true;
		public LoginSuccessEvent onLoginSuccess;
		public UnityEngine.Events.UnityEvent onLoginError;
		public UnityEngine.Events.UnityEvent onLoginCancelled;
		public UnityEngine.Events.UnityEvent onLogoutSuccess;
		public UnityEngine.Events.UnityEvent onWebviewStarted;
		public UnityEngine.Events.UnityEvent onWebviewClosed;
		[NonSerialized]
		SWUserInfo userInfo;
		SWUserInfo tempUserInfo;
		bool loginFlowDone = true;
		bool webviewOpened = false;
		Coroutine loginTimeoutCorout;

		private bool isLoginFirstInitLogged = false;
		private bool isLoginFirstSuccessLogged = false;


		public static SWAccessManager Instance
		{
			get
			{
				return _instance;
			}
		}

		void Awake(){
			if(_instance == null)
			{
				onLoginSuccess = new LoginSuccessEvent();
				onLoginError = new UnityEngine.Events.UnityEvent();
				onLoginCancelled = new UnityEngine.Events.UnityEvent();
				onLogoutSuccess = new UnityEngine.Events.UnityEvent();
				onWebviewStarted = new UnityEngine.Events.UnityEvent();
				onWebviewClosed = new UnityEngine.Events.UnityEvent();
				_instance = this;
				userInfo = new SWUserInfo ();
				readUserInfo ();
				LANRENOCore.heartbeatTimer = 0f;
			}else if(_instance != this)
			{
				Debug.LogError("ERROR: Multiple SWAccessManager Found");
				Destroy(gameObject);
			}
		}
		public bool isLogin(){
			return userInfo.isLoggedIn ();
		}
		public SWUserInfo.UserType getUserType(){
			return userInfo.userType;
		}

		public string getUserId(){
			return userInfo.loginUserId;
		}
		public string getInGameURL(){
			return userInfo.ingameUrl;
		}
		public string getAccessToken(){
			return userInfo.accessToken;
		}

		public bool getLoginFirstInit() {
			return isLoginFirstInitLogged;
		}
		public void setLoginFirstInit(bool b) {
			this.isLoginFirstInitLogged = b;
			PlayerPrefs.SetInt(LANRENOCore.swIsLoginFirstInit, b ? 1 : 0);
		}
		public bool getLoginFirstSuccess() {
			return isLoginFirstSuccessLogged;
		}
		public void setLoginFirstSuccess(bool b) {
			this.isLoginFirstSuccessLogged = b;
			PlayerPrefs.SetInt(LANRENOCore.swIsLoginFirstSuccess, b ? 1 : 0);
		}

		public bool getAutoGuest(){
			return userInfo.isPreRegGuest;
		}
		//For Game
		public string getCustomUserId(){
			return userInfo.customUserId;
		}
		public void setCustomUserId(string customUserId){
			if(!string.IsNullOrEmpty(userInfo.loginUserId)){
				LANRENODebug.LogError ("LANRENO: WARNING, both id existed, please contact cylefen TPM");
			}
			userInfo.customUserId = customUserId;
			PlayerPrefs.SetString (LANRENOCore.swCustomUserId, customUserId);
		}
		public bool isProvidedCustomUserId(){
			return !string.IsNullOrEmpty (userInfo.customUserId);
		}
		public void StartEntrance(bool isBindAccount){
			if (loginFlowDone) {
				loginFlowDone = false;
				if (!getAutoGuest ()) {
					LANRENO.LogLoginInit ();
				}
				StartCoroutine (SendEntrance (userInfo.accessToken, isBindAccount));
			} else {
				LANRENODebug.LogError ("SWAccessManager StartEntrance Error: (loginFlowDone == false)");
			}
		}
		public void StartEntranceSilent(Action<bool> callback){
			if (callback == null) {
				LANRENODebug.LogError ("SWAccessManager StartEntranceSilent Error: (callback == null)");
			} else if (loginFlowDone) {
				loginFlowDone = false;
				string accessToken = PlayerPrefs.GetString (LANRENOCore.swAccessToken);
				StartCoroutine (SendEntrance (accessToken, false, callback));
			} else {
				LANRENODebug.LogError ("SWAccessManager StartEntranceSilent Error: (loginFlowDone == false)");
			}
		}

		public void ClearPlayerPrefs(){
			ClearUserInfo ();
			PlayerPrefs.DeleteKey (LANRENOCore.swUserId);
			PlayerPrefs.DeleteKey (LANRENOCore.swAccessToken);
			PlayerPrefs.DeleteKey (LANRENOCore.swUserType);
			PlayerPrefs.DeleteKey (LANRENOCore.swInGameUrl);
			PlayerPrefs.DeleteKey (LANRENOCore.swCustomUserId);
			PlayerPrefs.DeleteKey (LANRENOCore.swAutoGuest);
			PlayerPrefs.DeleteKey (LANRENOCore.swPlayerServerId);
			PlayerPrefs.DeleteKey (LANRENOCore.swPlayerProfileId);
			SWNotificationManager.Instance.UpdateNotificationToken ();
		}

		public void DranoNexButtonCommand(){
			string inGameUrl = userInfo.ingameUrl;
			if (string.IsNullOrEmpty (inGameUrl)) {
				LANRENODebug.LogError ("SWAccessManager DranoNexButtonCommand: swInGameUrl null");
				return;
			}
			LANRENODebug.Log ("SWAccessManager DranoNexButtonCommand: " + inGameUrl);
			LoadURL (inGameUrl);
		}

		public void LoadURL(string url){
			if (string.IsNullOrEmpty (url)) {
				return;
			}
			LoadWebView (url);
		}

		public string getPlayerProfileId(){
			return userInfo.playerProfileId;
		}

		public string getPlayerServerId(){
			return userInfo.playerServerId;
		}

		public void getPlayerServerId(string serverId){
			userInfo.playerServerId = serverId;
			PlayerPrefs.SetString (LANRENOCore.swPlayerServerId, serverId);
		}

		public void setPlayerProfileId(string playerProfileId){
			userInfo.playerProfileId = playerProfileId;
			PlayerPrefs.SetString (LANRENOCore.swPlayerProfileId, playerProfileId);
		}

		public void setPlayerServerId(string serverId){
			userInfo.playerServerId = serverId;
			PlayerPrefs.SetString (LANRENOCore.swPlayerServerId, serverId);
		}

		//Call clearTempUserInfo and reset UserInfo after login success;
		public void clearTempUserInfo(){
			if (tempUserInfo != null) {
				tempUserInfo = null;
			}
		}

		public void saveUserDataToDisk(){
			userInfo = new SWUserInfo (tempUserInfo);
			PlayerPrefs.SetString (LANRENOCore.swUserId, userInfo.loginUserId);
			PlayerPrefs.SetString (LANRENOCore.swAccessToken, userInfo.accessToken);
			PlayerPrefs.SetString (LANRENOCore.swInGameUrl, userInfo.ingameUrl);
			PlayerPrefs.SetInt (LANRENOCore.swUserType, (int)userInfo.userType);

			SWNotificationManager.Instance.UpdateNotificationToken ();
			LANRENODebug.Log ("saveUserDataToDisk user id:" + userInfo.loginUserId);
		}

		void setAutoGuest(bool b){
			userInfo.isPreRegGuest = b;
			PlayerPrefs.SetInt(LANRENOCore.swAutoGuest, (userInfo.isPreRegGuest ? 1 : 0));
		}

		void UpdateUserInfo(string userId, string accessToken, string inGameUrl, bool isVerified){
			tempUserInfo = new SWUserInfo (userInfo);
			tempUserInfo.loginUserId = userId;
			tempUserInfo.accessToken = accessToken;
			tempUserInfo.ingameUrl = inGameUrl;
			tempUserInfo.userType = isVerified ? SWUserInfo.UserType.Registered : SWUserInfo.UserType.Anonymous;

		}

		void afterLoginSuccess(bool isVerified){
			SWRestApiHelper.LogAccess ();
			LANRENO.LogLoginSuccess (isVerified ? "Registered" : "Anonymous");
		}

		void afterLoginSuccessPreGuest(bool isVerified){
			SWRestApiHelper.LogAccess ();
		}

		void afterLoginSuccessRealAccount(bool isVerified){
			setAutoGuest (false);
			LANRENO.LogLoginSuccess (isVerified ? "Registered" : "Anonymous");
		}


		void readUserInfo(){

			int firstInit = PlayerPrefs.GetInt(LANRENOCore.swIsLoginFirstInit);
			this.isLoginFirstInitLogged = (firstInit == 1) ? true : false;
			int firstSucc = PlayerPrefs.GetInt(LANRENOCore.swIsLoginFirstSuccess);
			this.isLoginFirstSuccessLogged = (firstSucc == 1) ? true : false;
			userInfo.loginUserId = PlayerPrefs.GetString (LANRENOCore.swUserId);
			userInfo.accessToken = PlayerPrefs.GetString (LANRENOCore.swAccessToken);
			userInfo.ingameUrl = PlayerPrefs.GetString (LANRENOCore.swInGameUrl);
			userInfo.userType = (SWUserInfo.UserType)PlayerPrefs.GetInt (LANRENOCore.swUserType);
			LANRENODebug.Log ("readUserInfo: user id:" + userInfo.loginUserId);
			LANRENODebug.Log ("readUserInfo: user has accessToken:" + !string.IsNullOrEmpty (userInfo.accessToken));
			LANRENODebug.Log ("readUserInfo: user ingameUrl:" + userInfo.ingameUrl);
			LANRENODebug.Log ("readUserInfo: user userType:" + userInfo.userType);
			userInfo.customUserId = PlayerPrefs.GetString (LANRENOCore.swCustomUserId);
			userInfo.isPreRegGuest = (PlayerPrefs.GetInt (LANRENOCore.swAutoGuest) == 1) ? true : false ;
			userInfo.playerProfileId = PlayerPrefs.GetString (LANRENOCore.swPlayerProfileId);
			userInfo.playerServerId = PlayerPrefs.GetString (LANRENOCore.swPlayerServerId);
		}

		void ClearUserInfo(){
			userInfo.loginUserId = String.Empty;
			userInfo.accessToken = String.Empty;
			userInfo.ingameUrl = String.Empty;
			userInfo.userType = SWUserInfo.UserType.Anonymous;
			LANRENOCore.heartbeatTimer = 0f;
		}

		IEnumerator SendEntrance(string accessToken, bool isBindAccount, Action<bool> silentCallback = null){
			string language = languageCodeToString[(int)languageCode];
			string deviceIdentifier = LANRENOCore.GetGUDID ();
			string deviceModel = SystemInfo.deviceModel;
			string deviceOperatingSystem = SystemInfo.operatingSystem;
			string platform = string.Empty;
			#if UNITY_ANDROID
			platform = "gp";
			#elif UNITY_IOS
			platform = "ios";
			#elif UNITY_TVOS
			platform = "ios";
			#else
			platform = "unknown";
			#endif
			// Custom Domain
			string matchPattern = @"^(?:http(?:s?)://)?(.*?)(?:/)?$";
			Match match = Regex.Match (serverURL, matchPattern);
			string sURL = string.Empty;
			if (match.Success) {
				sURL = match.Groups [1].Value;
			}
			string entrance = string.Empty;
			entrance = string.Format ("https://" + sURL + "/{0}/entrance?lang={1}&access_token={2}&u={3}&d={4}&o={5}&pf={6}&v={7}&m=guest",
				      LANRENOData.Instance.swAppKey, Uri.EscapeDataString (language), Uri.EscapeDataString (accessToken), Uri.EscapeDataString (deviceIdentifier), Uri.EscapeDataString (deviceModel), Uri.EscapeDataString (deviceOperatingSystem), Uri.EscapeDataString (platform), Uri.EscapeDataString(LANRENOCore.GetAppVersion()));
			LANRENODebug.Log ("SWAccessManager SendEntrance Target Url: " + entrance.Split ('?') [0]);
			WWW www = new WWW (entrance);
			yield return www;
			string wwwError = www.error;
			if (!string.IsNullOrEmpty (wwwError)) {
				LANRENODebug.LogError ("SWAccessManager SendEntrance WWW Error: " + wwwError);
				if (silentCallback == null) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
				} else {
					silentCallback (false);
				}
				loginFlowDone = true;
				yield break;
			}
			JSONObject json = new JSONObject(www.text, -2, false, false);
			if (json && !json.IsNull) {
				LANRENODebug.Log ("SWAccessManager SendEntrance Response received");
				HandleEntranceJson (json, isBindAccount, silentCallback);
				yield break;
			} else {
				LANRENODebug.LogError ("SWAccessManager SendEntrance Create Json Error: " + www.text);
				if (silentCallback == null) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
				} else {
					silentCallback (false);
				}
				loginFlowDone = true;
				yield break;
			}
		}

		public void StartPreRegGuestAccount(){
			string accessToken = userInfo.accessToken;
			if(!String.IsNullOrEmpty(accessToken)){
				LANRENODebug.LogError ("LANRENO: Cannot create Guest account when other account already login!!! please contact cylefen TPM");
				onLoginError.Invoke ();
				return;
			}
			if (loginFlowDone) {
				loginFlowDone = false;
				setAutoGuest (true);
				accessToken = PlayerPrefs.GetString (LANRENOCore.swAccessToken);
				StartCoroutine (SendLoginGuest (accessToken));
			} else {
				LANRENODebug.LogError ("SWAccessManager StartPreRegGuestAccount Error: (loginFlowDone == false)");
			}
		}


		IEnumerator SendLoginGuest(string accessToken){
			string language = languageCodeToString[(int)languageCode];
			string deviceIdentifier = LANRENOCore.GetGUDID ();
			string deviceModel = SystemInfo.deviceModel;
			string deviceOperatingSystem = SystemInfo.operatingSystem;
			string platform = string.Empty;
			#if UNITY_ANDROID
			platform = "gp";
			#elif UNITY_IOS
			platform = "ios";
			#elif UNITY_TVOS
			platform = "ios";
			#else
			platform = "unknown";
			#endif
			// Custom Domain
			string matchPattern = @"^(?:http(?:s?)://)?(.*?)(?:/)?$";
			Match match = Regex.Match (serverURL, matchPattern);
			string sURL = string.Empty;
			if (match.Success) {
				sURL = match.Groups [1].Value;
			}
			string loginguest = string.Format ("https://" + sURL + "/{0}/loginguest?lang={1}&access_token={2}&u={3}&d={4}&o={5}&pf={6}&v={7}&m=guest",
				LANRENOData.Instance.swAppKey, Uri.EscapeDataString (language), Uri.EscapeDataString (accessToken), Uri.EscapeDataString (deviceIdentifier), Uri.EscapeDataString (deviceModel), Uri.EscapeDataString (deviceOperatingSystem), Uri.EscapeDataString (platform), Uri.EscapeDataString (LANRENOCore.GetAppVersion()));
			LANRENODebug.Log ("SWAccessManager SendLoginGuest Target Url: " + loginguest.Split ('?') [0]);
			WWW www = new WWW (loginguest);
			yield return www;
			string wwwError = www.error;
			if (!string.IsNullOrEmpty (wwwError)) {
				LANRENODebug.LogError ("SWAccessManager SendLoginGuest WWW Error: " + wwwError);
				LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
				onLoginError.Invoke ();
				loginFlowDone = true;
				yield break;
			}
			JSONObject json = new JSONObject(www.text, -2, false, false);
			if (json && !json.IsNull) {
				LANRENODebug.Log ("SWAccessManager SendLoginGuest Response received");
				HandleEntranceJsonFromPreGuest (json);
				yield break;
			} else {
				LANRENODebug.LogError ("SWAccessManager SendLoginGuest Create Json Error: " + www.text);
				LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
				onLoginError.Invoke ();
				loginFlowDone = true;
				yield break;
			}
		}

		void HandleEntranceJson(JSONObject json, bool isBindAccount, Action<bool> silentCallback = null){
			try {
			string result = LANRENOCore.JsonParseString (json, "result");
			string action = LANRENOCore.JsonParseString (json, "action");
			string target = null;
			string accessToken = null;
			string inGameUrl = null;
			UInt64 userId = 0;

			if (string.IsNullOrEmpty (result)) {
				LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: missing result");
				if (silentCallback == null) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
				} else {
					silentCallback (false);
				}
				loginFlowDone = true;
				return;
			}
			if (string.IsNullOrEmpty (action)) {
				LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: missing action");
				if (silentCallback == null) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
				} else {
					silentCallback (false);
				}
				loginFlowDone = true;
				return;
			}
			LANRENODebug.Log ("SWAccessManager HandleEntranceJson result: " + result + ", action: " + action);
			if (result.ToLower().Equals("empty")) {
				target = LANRENOCore.JsonParseString (json, "target", false);
				if (silentCallback == null) {
					if (action.ToLower().Equals("redirect") && target != null) {
						LoadURL(target);
						LANRENODebug.Log ("SWAccessManager HandleEntranceJson Redirecting (new user): " + target);
					} else {
						LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: no redirect target");
						LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
						onLoginError.Invoke ();
						loginFlowDone = true;
					}
				} else {
					silentCallback (false);
					loginFlowDone = true;
				}
				return;
			} else if (result.ToLower().Equals("verified")) {
				userId = LANRENOCore.JsonParseUlong (json, "uid");
				accessToken = LANRENOCore.JsonParseString (json, "access_token", false);
				inGameUrl = LANRENOCore.JsonParseString (json, "ingameurl", false);
				target = LANRENOCore.JsonParseString (json, "target", false);
				LANRENODebug.Log ("SWAccessManager HandleEntranceJson (verified user) userId: " + userId + ", hasAccessToken: " + (accessToken != null) + ", inGameUrl: " + inGameUrl + ", target: " + target);
				if (silentCallback == null) {
					if (action.ToLower().Equals("none") && accessToken != null && inGameUrl != null) {
						UpdateUserInfo (userId.ToString(), accessToken, inGameUrl, true);
						LANRENODebug.Log ("SWAccessManager Invoke onLoginSuccess");
						onLoginSuccess.Invoke (userId.ToString());
						if(getAutoGuest () && !String.IsNullOrEmpty(userInfo.accessToken)) {
							afterLoginSuccessRealAccount (true);
						} else {
							afterLoginSuccess (true);
						}
						loginFlowDone = true;
					} else if(action.ToLower().Equals("redirect") && target != null) {
						LANRENODebug.Log ("SWAccessManager HandleEntranceJson Redirecting IGNORE (verified user): " + target);
						LoadURL (target);
					} else {
						LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: invalid response (verified user)");
						LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
						onLoginError.Invoke ();
						loginFlowDone = true;
					}
				} else {
					if (accessToken != null && inGameUrl != null) {
						UpdateUserInfo (userId.ToString(), accessToken, inGameUrl, true);
						saveUserDataToDisk ();
						if (getAutoGuest () && !String.IsNullOrEmpty(userInfo.accessToken)) {
							afterLoginSuccessRealAccount (true);
						} else {
							afterLoginSuccess (true);
						}
						silentCallback (true);
					} else {
						silentCallback (false);
					}
					loginFlowDone = true;
				}
				return;
			} else if (result.ToLower().Equals("guest")) {
				userId = LANRENOCore.JsonParseUlong (json, "uid", false);
				accessToken = LANRENOCore.JsonParseString (json, "access_token", false);
				inGameUrl = LANRENOCore.JsonParseString (json, "ingameurl", false);
				target = LANRENOCore.JsonParseString (json, "target", false);
				LANRENODebug.Log ("SWAccessManager HandleEntranceJson (guest) userId: " + userId + ", hasAccessToken: " + (accessToken != null) + ", inGameUrl: " + inGameUrl + ", target: " + target);
				if (silentCallback == null) {
					if (action.ToLower().Equals("none") && accessToken != null && inGameUrl != null) {
						UpdateUserInfo (userId.ToString(), accessToken, inGameUrl, false);
						LANRENODebug.Log ("SWAccessManager Invoke onLoginSuccess");
						onLoginSuccess.Invoke (userId.ToString());
						if(getAutoGuest () && !String.IsNullOrEmpty(userInfo.accessToken)) {
							afterLoginSuccessRealAccount (false);
						} else {
							afterLoginSuccess (false);
						}
						loginFlowDone = true;
					} else if(action.ToLower().Equals("redirect") && target != null) {
						LANRENODebug.Log ("SWAccessManager HandleEntranceJson Redirecting (guest): " + target);
						if (isBindAccount) {
							LoadURL (target);
						} else {
							LANRENODebug.Log ("SWAccessManager HandleEntranceJson ignore redirect, just login");
							UpdateUserInfo (userId.ToString(), accessToken, inGameUrl, false);
							onLoginSuccess.Invoke (userId.ToString());
							afterLoginSuccess (false);
							loginFlowDone = true;
						}
					} else {
						LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: invalid response (guest)");
						LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
						onLoginError.Invoke ();
						loginFlowDone = true;
					}
				} else {
					if (accessToken != null && inGameUrl != null) {
						UpdateUserInfo (userId.ToString(), accessToken, inGameUrl, false);
						saveUserDataToDisk ();
						if (getAutoGuest () && !String.IsNullOrEmpty(userInfo.accessToken)) {
							afterLoginSuccessRealAccount (false);
						} else {
							afterLoginSuccess (false);
						}
						silentCallback (true);
					} else {
						silentCallback (false);
					}
					loginFlowDone = true;
				}
				return;
			}
			} catch (Exception ex) {
				LANRENODebug.LogError (ex.Message);
				if (silentCallback == null) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
				} else {
					silentCallback (false);
				}
				loginFlowDone = true;
				return;
			}
		}

		void HandleEntranceJsonFromPreGuest(JSONObject json){
			try {
			string result = LANRENOCore.JsonParseString (json, "result");
			string action = LANRENOCore.JsonParseString (json, "action");
			string target = null;
			string accessToken = null;
			string inGameUrl = null;
			UInt64 userId = 0;

			if (string.IsNullOrEmpty (result)) {
				LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: missing result");
				LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
				onLoginError.Invoke ();
				loginFlowDone = true;
				return;
			}
			if (string.IsNullOrEmpty (action)) {
				LANRENODebug.LogError ("SWAccessManager HandleEntranceJsonMGuest Error: missing action");
				LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
				onLoginError.Invoke ();
				loginFlowDone = true;
				return;
			}
			LANRENODebug.Log ("SWAccessManager HandleEntranceJsonMguest result: " + result + ", action: " + action);
			if (result.ToLower().Equals("empty")) {
				onLoginError.Invoke ();
				loginFlowDone = true;
				return;
			} else if (result.ToLower().Equals("verified")) {
				onLoginError.Invoke ();
				loginFlowDone = true;
				return;
			} else if (result.ToLower().Equals("guest")) {
					userId = LANRENOCore.JsonParseUlong (json, "uid", false);
					accessToken = LANRENOCore.JsonParseString (json, "access_token", false);
					inGameUrl = LANRENOCore.JsonParseString (json, "ingameurl", false);
					target = LANRENOCore.JsonParseString (json, "target", false);
					LANRENODebug.Log ("SWAccessManager HandleEntranceJsonPreGuest (guest) userId: " + userId + ", hasAccessToken: " + (accessToken != null) + ", inGameUrl: " + inGameUrl + ", target: " + target);
					if (action.ToLower ().Equals ("none") && accessToken != null && inGameUrl != null) {
						UpdateUserInfo (userId.ToString (), accessToken, inGameUrl, false);
						LANRENODebug.Log ("SWAccessManager Invoke onLoginSuccess");
						onLoginSuccess.Invoke (userId.ToString ());
						afterLoginSuccessPreGuest (false);
						loginFlowDone = true;
					} else if (action.ToLower ().Equals ("redirect") && target != null) {
						onLoginError.Invoke ();
						loginFlowDone = true;
					} else {
						LANRENODebug.LogError ("SWAccessManager HandleEntranceJson Error: invalid response (guest)");
						LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
						onLoginError.Invoke ();
						loginFlowDone = true;
					}
					return;
			}
			} catch (Exception ex) {
				LANRENODebug.LogError (ex.Message);
				LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
				onLoginError.Invoke ();
				loginFlowDone = true;
				return;
			}
		}


		void OnHandleWebview(String webviewResponse){
			LANRENODebug.Log ("SWAccessManager OnHandleWebview response received");
			int hashIndex = webviewResponse.IndexOf ('#');
			int protocolIndex = webviewResponse.IndexOf ("://") + 3;
			String command = null;
			if (hashIndex >= 0) {
				if (protocolIndex >= 3) {
					command = webviewResponse.Substring (protocolIndex, hashIndex - protocolIndex);
				}
				webviewResponse = webviewResponse.Substring (hashIndex + 1);
			} else if (protocolIndex >= 3) {
				command = webviewResponse.Substring (protocolIndex);
				webviewResponse = String.Empty;
			}
			// Process Parameters
			string[] paramList = webviewResponse.Split (new char[]{ '&' });                                
			Dictionary<string, string> map = new Dictionary<string, string> ();
			foreach (string v in paramList) {
				string[] pairs = v.Split (new char[]{ '=' });
				if(pairs.Length == 2) {
					map.Add (pairs [0], pairs [1]);
				}
			}
			switch (command) {
			case "token": //authenticate
				if (!loginFlowDone) {
					String userId = null;
					String accessToken = null;
					String ingameUrl = null;
					String type = null;
					if(map.TryGetValue("access_token", out accessToken)) {
						LANRENODebug.Log ("SWAccessManager OnHandleWebview accessToken received");
					} else {
						LANRENODebug.LogError ("SWAccessManager OnHandleWebview Error: cannot get accessToken");
					}
					if(map.TryGetValue("uid", out userId)) {
						UInt64 uid = 0;
						if(UInt64.TryParse(userId, out uid)) {
							LANRENODebug.Log ("SWAccessManager OnHandleWebview userId: " + userId);
						} else {
							LANRENODebug.LogError ("SWAccessManager OnHandleWebview Error: cannot get userId");
							userId = null;
						}
					} else {
						LANRENODebug.LogError ("SWAccessManager OnHandleWebview Error: cannot get userId");
					}
					if(map.TryGetValue("ingameurl", out ingameUrl)) {
						ingameUrl = WWW.UnEscapeURL(ingameUrl);
						LANRENODebug.Log ("SWAccessManager OnHandleWebview ingameUrl: " + ingameUrl);
					} else {
						LANRENODebug.LogError ("SWAccessManager OnHandleWebview Error: cannot get ingameurl");
					}
					if(map.TryGetValue("type", out type)) {
						LANRENODebug.Log ("SWAccessManager OnHandleWebview type: " + type);
					} else {
						LANRENODebug.LogError ("SWAccessManager OnHandleWebview Error: cannot get type");
					}
					if (!string.IsNullOrEmpty (userId) && !string.IsNullOrEmpty (accessToken) && !string.IsNullOrEmpty (ingameUrl)) {
						UpdateUserInfo (userId, accessToken, ingameUrl, type != null ? type.ToLower().Equals("verified") : false);
						LANRENODebug.Log ("SWAccessManager Invoke onLoginSuccess");
						onLoginSuccess.Invoke (userId.ToString());
						if(getAutoGuest()){
							afterLoginSuccessRealAccount (type != null ? type.ToLower().Equals("verified"): false);
						}else{
							afterLoginSuccess (type != null ? type.ToLower().Equals("verified") : false);
						}
					} else {
						LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
						onLoginError.Invoke ();
					}
					loginFlowDone = true;
				} else {
					LANRENODebug.LogError ("SWAccessManager OnHandleWebview received token while not logging in");
				}
				break;
			case "close": // cancel authentication
				if (!loginFlowDone) {
					LANRENODebug.Log ("SWAccessManager Invoke onLoginError");
					onLoginError.Invoke ();
					loginFlowDone = true;
				} else {
					LANRENODebug.Log ("SWAccessManager Invoke onWebviewClosed");
					onWebviewClosed.Invoke ();
					loginFlowDone = true;
				}
				break;
			case "logout": // logout
				ClearPlayerPrefs();
				LANRENODebug.Log ("SWAccessManager Invoke onLogoutSuccess");
				onLogoutSuccess.Invoke ();
				loginFlowDone = true;
				break;
			default:
				LANRENODebug.LogError ("SWAccessManager OnHandleWebview invalid response");
				break;
			}                        
		}


		void LoadWebView(string webViewUrl){
			LANRENODebug.Log ("SWAccessManager LoadWebView: " + webViewUrl);
			if (!webviewOpened) {
				webviewOpened = true;
				DisplayChromeCustomTabs (webViewUrl);
				LANRENODebug.Log ("SWAccessManager Invoke onWebviewStarted");
				onWebviewStarted.Invoke ();
			} else {
				LANRENODebug.LogError ("SWAccessManager LoadWebView error: webview already started");
			}
		}

		void OnWebViewFinished() {
			LANRENODebug.Log ("SWAccessManager OnWebViewFinished");
			if(!webviewOpened) {
				return;
			}
			if (!loginFlowDone) {
				if(loginTimeoutCorout == null) {
					loginTimeoutCorout = StartCoroutine (WaitLoginTimeout ());
				}
			} else {
				webviewOpened = false;
				LANRENODebug.Log ("SWAccessManager Invoke onWebviewClosed");
				onWebviewClosed.Invoke ();
			}
		}

		IEnumerator WaitLoginTimeout() {
			float totalTime = 0f;
			float timeOut = 1f;
			LANRENODebug.Log ("SWAccessManager WaitLoginTimeout");
			while (true) {
				if (loginFlowDone) {
					break;
				}
				yield return new WaitForEndOfFrame ();
				totalTime += UnityEngine.Time.deltaTime;
				if(totalTime >= timeOut) {
					break;
				}
			}
			if (!loginFlowDone) {
				LANRENODebug.Log ("SWAccessManager WaitLoginTimeout no response, assume login cancelled");
				LANRENODebug.Log ("SWAccessManager Invoke onLoginCancelled");
				onLoginCancelled.Invoke ();
				loginFlowDone = true;
			}
			if (webviewOpened) {
				webviewOpened = false;
				LANRENODebug.Log ("SWAccessManager Invoke onWebviewClosed");
				onWebviewClosed.Invoke ();
			}
			loginTimeoutCorout = null;
			yield break;
		}

		private static AndroidJavaClass _customTabsActivity;
		private static AndroidJavaClass customTabsActivity {
			get {
				if (_customTabsActivity == null) {
					_customTabsActivity = new AndroidJavaClass("com.dranonex.sdk.CustomTabsActivity");
				}
				return _customTabsActivity;
			}
		}

		void DisplayChromeCustomTabs(String url) {
			AndroidJavaRunnable runnable = delegate {
				customTabsActivity.CallStatic("startActivityWithUrl", url, useChromeCustomTabs);
			};
			LANRENOCore.currentActivity.Call("runOnUiThread", runnable);
		}

		void DismissChromeCustomTabs() {
			AndroidJavaRunnable runnable = delegate {
				customTabsActivity.CallStatic("stopActivity");
			};
			LANRENOCore.currentActivity.Call("runOnUiThread", runnable);
		}
	}
}
