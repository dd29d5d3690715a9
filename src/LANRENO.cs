/*
 * Root SDK component: one persistent MonoBehaviour that starts the enabled third-party
 * integrations and sends a heartbeat while the user is logged in. It also fans tracking events out
 * to the REST helper and the enabled wrappers. The static Log methods read the feature flags from
 * LANRENOData.Instance on every call and never touch the instance. Anything that needs a coroutine
 * borrows the singleton, and without one it does nothing or reports failure. Native Android calls
 * go through a lazily created SDKManager Java object and are posted to the UI thread. The IAP
 * members at the end only forward to SWIapManager.
 */
using UnityEngine;
using System.Collections;
using System;
using DalneRio;

public sealed class LANRENO : MonoBehaviour {
	#region Singleton_class
	/// <summary>
	/// Set by the first Awake; other code reaches the live component through Instance.
	/// </summary>
	private static LANRENO _instance;
	public static LANRENO Instance {
		get {
			return _instance;
		}
	}
    #endregion 

    /// <summary>
    /// Reported in the startup log line.
    /// </summary>
    [NonSerialized]
    public static string sdkVersion = "1.0.23.1_POA";

	private const string promoTextServerURL = "https://promotext.example/";

	/// <summary>
	/// The first instance survives scene loads. Any later one is destroyed immediately, so its
	/// Start and Update never run.
	/// </summary>
	private void Awake() {
		if(_instance == null) {
			_instance = this;
            DontDestroyOnLoad(gameObject);
        } else if(_instance != this) {
			Debug.LogError("ERROR: Multiple LANRENO Instance Found");
			DestroyImmediate(gameObject);
		}
	}

    #region Start
	
	// Use this for initialization
	private void Start () {
        // Each enabled integration is looked up by reflection and initialized only when its type
        // is found. Type.GetType returns null for a missing type, so an absent SDK produces an
        // error log rather than an exception.
        LANRENODebug.Log("LANRENO Init Version: "+sdkVersion);
        if (LANRENOData.Instance.enableHelpshift) {
			// A name with no assembly part only matches types in the calling assembly or mscorlib.
			SWHelpshiftWrapper.helpshiftType = Type.GetType("Helpshift.HelpshiftSdk");
			if (SWHelpshiftWrapper.helpshiftType != null)
			{
				SWHelpshiftWrapper.Init();
			}
			else
			{
				LANRENODebug.LogError("Helpshift is enabled but no sdk can be found.");
			}
        }
        if (LANRENOData.Instance.enableAdjust) {
			SWAdjustWrapper.adjustType = Type.GetType("com.adjust.sdk.Adjust");
			if (SWAdjustWrapper.adjustType != null)
			{
				SWAdjustWrapper.Init();
			}
			else
			{
				LANRENODebug.LogError("Adjust is enabled but no sdk can be found.");
			}
        }
        if (LANRENOData.Instance.enableAppsFlyer) {
            // AppsFlyer is found by scanning MonoBehaviour subtypes for the simple name AppsFlyer.
            // The first match wins, whatever its namespace.
            foreach(Type t in LANRENOCore.GetAllSubTypes(typeof(MonoBehaviour))) {
                if(t.Name == "AppsFlyer") {
                    SWAppsFlyerWrapper.appsFlyerType = t;
                    break;
                }
            }
            if (SWAppsFlyerWrapper.appsFlyerType != null) {
               SWAppsFlyerWrapper.Init();
            } else {
                LANRENODebug.LogError("AppsFlyer is enabled but no sdk can be found.");
            }
        }
        if (LANRENOData.Instance.enableFacebook) {
            // Assembly-qualified, so the type is resolved from the Facebook.Unity assembly.
            SWFacebookWrapper.fbType = Type.GetType("Facebook.Unity.FB,Facebook.Unity");
            if (SWFacebookWrapper.fbType != null) {
                SWFacebookWrapper.Init();
            } else {
                 LANRENODebug.LogError("Facebook is enabled but no sdk can be found.");
            }
        }
        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.foxType = Type.GetType("Cyz.Fox");
            if (SWFoxWrapper.foxType != null) {
                SWFoxWrapper.Init();
            } else {
                LANRENODebug.LogError("FOX is enabled but no sdk can be found.");
            }
        }
        #region PartyTrack
        if (LANRENOData.Instance.enablePartyTrack) {
            // If the plain name does not resolve, the code scans what GetAllSubTypes(null) returns
            // for a type named Partytrack.
            SWPartyTrackWrapper.partytrackType = Type.GetType("Partytrack");
            if (SWPartyTrackWrapper.partytrackType==null) {
                foreach(Type tt in LANRENOCore.GetAllSubTypes(null)) {
                    if (tt.Name=="Partytrack") {SWPartyTrackWrapper.partytrackType = tt;break;}
                }
            }
            if (SWPartyTrackWrapper.partytrackType!=null) {
                SWPartyTrackWrapper.Init();
            }else{
                LANRENODebug.LogError("PartyTrack is enabled but no sdk can be found.");
            }
        }
        #endregion
    }
	
	#endregion

    #region Update
	// Update is called once per frame
	private void Update () {
		// The timer only advances while the user is logged in. Once it reaches heartbeatInterval
		// it resets to zero, sends a heartbeat and reports level durations. For example, with an
		// interval of 30 and 0.7 s frames it fires on the 43rd frame at 30.1, and the extra 0.1 is
		// discarded.
		if (SWAccessManager.Instance.isLogin()) {
			LANRENOCore.heartbeatTimer += Time.deltaTime;
			if (LANRENOCore.heartbeatTimer >= LANRENOCore.heartbeatInterval) {
				LANRENOCore.heartbeatTimer = 0.0f;
				SWRestApiHelper.Heartbeat();
				LANRENOCore.LevelDurationsHeartbeat();
			}
		}
	}
	#endregion

    #region AndroidJavaObject
	private const string sdkManagerClass = "com.dranonex.sdk.SDKManager";
	private static AndroidJavaObject _sdkManager;
	/// <summary>
	/// Created on first access and cached in a static field for all later calls.
	/// </summary>
	public static AndroidJavaObject sdkManager {
		get {
            if (_sdkManager == null) {
				_sdkManager = new AndroidJavaObject(sdkManagerClass);
			}
			return _sdkManager;
		}
	}
    #endregion

    #region pause/resume
    /// <summary>
    /// Only resuming does any work. It records a session with the cross-sell manager, and with FOX
    /// when FOX is enabled and its type was found at Start. It then logs an access through the REST
    /// helper.
    /// </summary>
    private void OnApplicationPause(bool paused) {
		if (paused) {
			LANRENODebug.Log("Entered background");
		} else {
			LANRENODebug.Log("Resumed from background");
			SWXSellManager.Instance.TrackSession();
            if (LANRENOData.Instance.enableFox)
            {
                if (SWFoxWrapper.foxType != null) {
					SWFoxWrapper.TrackSession();
				}
            }
			SWRestApiHelper.LogAccess();
        }
    }
    #endregion

    /// <summary>
    /// Fire-and-forget GET. It is skipped without any log when no LANRENO instance exists, because
    /// the coroutine needs a live MonoBehaviour.
    /// </summary>
    public static void SendUrlRequest(string url, string tag = "") {
        if(_instance) {
            _instance.StartCoroutine(DoSendRequest(url, tag));
        }
    }

    static IEnumerator DoSendRequest(string url, string tag) {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            // The tag and a space prefix the message only when the tag is non-empty: tag "Push"
            // gives "Push Error: ...", while an empty tag gives "Error: ...".
            LANRENODebug.LogError(tag + (string.IsNullOrEmpty(tag) ? string.Empty : " ")  + "Error: "+www.error);
        } else {
            LANRENODebug.Log(tag + (string.IsNullOrEmpty(tag) ? string.Empty : " ")  + "Response: "+www.text);
        }
    }

    #region Tracking

	/// <summary>
	/// The first-init events fire only once, guarded by a flag that SWAccessManager keeps, and they
	/// are sent before the regular init events.
	/// </summary>
	public static void LogLoginInit() {
		LANRENODebug.Log("LANRENO Log Login Init");

		if (!SWAccessManager.Instance.getLoginFirstInit()) {
			LogLoginFirstInit();
			SWAccessManager.Instance.setLoginFirstInit(true);
		}

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogLoginInit();
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogLoginInit();
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogLoginInit();
        }
	}
	/// <summary>
	/// Sends only the first-init events to the enabled wrappers; it is LogLoginInit that sets the
	/// flag keeping them to a single time.
	/// </summary>
	public static void LogLoginFirstInit() {
		LANRENODebug.Log("LANRENO Log Login First Init");
		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogLoginFirstInit();
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogLoginFirstInit();
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogLoginFirstInit();
        }
	}
	
	/// <summary>
	/// Follows the same once-only pattern as LogLoginInit and passes the login type through to
	/// every wrapper.
	/// </summary>
	public static void LogLoginSuccess(string type) {
		LANRENODebug.Log("LANRENO Log Login Success");

		if (!SWAccessManager.Instance.getLoginFirstSuccess()) {
			LogLoginFirstSuccess(type);
			SWAccessManager.Instance.setLoginFirstSuccess(true);
		}

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogLoginSuccess(type);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogLoginSuccess(type);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogLoginSuccess(type);
        }
	}
	public static void LogLoginFirstSuccess(string type) {
		LANRENODebug.Log("LANRENO Log Login First Success");
		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogLoginFirstSuccess(type);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogLoginFirstSuccess(type);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogLoginFirstSuccess(type);
        }
	}
	
	/// <summary>
	/// Sends the app version from LANRENOCore.GetAppVersion to the enabled wrappers. Unlike the
	/// FTUE and level events, nothing goes to the REST helper.
	/// </summary>
	public static void LogPatchComplete() {
		LANRENODebug.Log("LANRENO Log Patch Complete");
        string version = LANRENOCore.GetAppVersion();

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogPatchComplete(version);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogPatchComplete(version);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogPatchComplete(version);
        }
	}
	
	/// <summary>
	/// Goes to the REST helper in every case and to each enabled wrapper.
	/// </summary>
	public static void LogFtue(int step) {
		LANRENODebug.Log("LANRENO Log Ftue: "+step);
		SWRestApiHelper.LogFtue(step);

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogFtue(step);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogFtue(step);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogFtue(step);
        }
	}
	
	public static void LogTutorialComplete() {
		LANRENODebug.Log("LANRENO Log Tutorial Complete");
		SWRestApiHelper.LogTutorialComplete();

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogTutorialComplete();
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogTutorialComplete();
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogTutorialComplete();
        }
	}
	
	/// <summary>
	/// The reported duration is the stored duration plus the whole seconds of the current heartbeat
	/// timer, so a stored 40 and a timer of 12.7 give 52. A negative stored value is reported as 0
	/// with no timer added. The stored duration is reset before sending, and wrappers receive only
	/// the level and its type.
	/// </summary>
	public static void LogLevel(int level, string levelType) {
		int levelDuration = LANRENOCore.GetLevelDuration(levelType);
		if (levelDuration < 0) {
			levelDuration = 0;
		}else{
			levelDuration += (int)LANRENOCore.heartbeatTimer;
		}
		LANRENODebug.Log("LANRENO Log Level: "+level+", "+levelType+", "+levelDuration);
		LANRENOCore.ResetLevelDuration(levelType);
		SWRestApiHelper.LogLevel(level, levelType, levelDuration);

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogLevel(level, levelType);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogLevel(level, levelType);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogLevel(level, levelType);
        }
	}
	
	/// <summary>
	/// The receipt goes only to the REST helper, while wrappers get product, price and currency.
	/// PartyTrack is notified here and for no other event in this class.
	/// </summary>
	public static void LogIapPurchase(string productId, float val, string currency, string receipt) {
		LANRENODebug.Log("LANRENO Log Iap Purchase: "+productId+", "+val+", "+currency+", "+receipt);
		SWRestApiHelper.LogIapPurchase(productId, val, currency, receipt);

		if (LANRENOData.Instance.enableAppsFlyer) {
			SWAppsFlyerWrapper.LogIapPurchase(productId, val, currency);
		}
		
		if (LANRENOData.Instance.enableFacebook) {
			SWFacebookWrapper.LogIapPurchase(productId, val, currency);
		}

        if (LANRENOData.Instance.enableFox) {
            SWFoxWrapper.LogIapPurchase(productId, val, currency);
        }

    #region partytrack
        if (LANRENOData.Instance.enablePartyTrack) {
            SWPartyTrackWrapper.LogIapPurchase(productId, val, currency);
        }
    #endregion
	}
	
	/// <summary>
	/// Sent only to the REST helper; no wrapper is notified.
	/// </summary>
	public static void LogViPurchase(string productId, float val, string currency, int qty, string tag) {
		LANRENODebug.Log("LANRENO Log Vi Purchase: "+productId+", "+val+", "+currency+", "+qty+", "+tag);
		SWRestApiHelper.LogViPurchase(productId, val, currency, qty, tag);
	}
	
	/// <summary>
	/// Sent only to the REST helper.
	/// </summary>
	public static void LogFacebookId(string fbId) {
		LANRENODebug.Log("LANRENO Log Facebook Id: "+fbId);
		SWRestApiHelper.LogFacebookId(fbId);
	}
    #endregion

    #region PromoText

    /// <summary>
    /// With no LANRENO instance the callback fails at once.
    /// </summary>
    public static void TwitterShare(System.Action<bool> callback) {
        LANRENODebug.Log("LANRENO TwitterShare");
        if (_instance) {
            _instance.StartCoroutine(StartPromoTextShare("twitter", callback));
        } else {
            callback(false);
        }
    }

    /// <summary>
    /// Same as TwitterShare, but with the platform type "line".
    /// </summary>
    public static void LineShare(System.Action<bool> callback) {
        LANRENODebug.Log("LANRENO LineShare");
        if (_instance) {
            _instance.StartCoroutine(StartPromoTextShare("line", callback));
        } else {
            callback(false);
        }
    }

    /// <summary>
    /// Asks the promo server for the app key and platform, then passes the response body as a URL
    /// to NativeOpenUrl. A request error or an empty body calls back false and stops.
    /// </summary>
    private static IEnumerator StartPromoTextShare(string platform, System.Action<bool> callback) {
        string url = string.Format("{0}?appkey={1}&type={2}", promoTextServerURL, System.Uri.EscapeDataString(LANRENOData.Instance.swAppKey), System.Uri.EscapeDataString(platform));
        WWW www = new WWW(url);
        yield return www;
        if(!string.IsNullOrEmpty(www.error)) {
            LANRENODebug.LogError("LANRENO StartPromoTextShare WWW Error: "+www.error);
            callback(false);
            yield break;
        }
        if(string.IsNullOrEmpty(www.text)) {
            LANRENODebug.LogError("LANRENO StartPromoTextShare Error: Empty Response");
            callback(false);
            yield break;
        }
        NativeOpenUrl(www.text, callback);
        yield break;
    }

    /// <summary>
    /// Runs on the Android UI thread, so the callback is invoked there rather than on Unity's main
    /// thread. It receives the boolean that the Java openUrl returns.
    /// </summary>
    private static void NativeOpenUrl(string url, System.Action<bool> callback) {
        LANRENOCore.currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            bool ret = sdkManager.CallStatic<bool>("openUrl", url);
            if(!ret) {
                LANRENODebug.LogError("LANRENO NativeOpenUrl Error: "+url);
            }
            callback(ret);
        }));
    }

    #endregion

    #region Refactored to SWIapManager

    /// <summary>
    /// Forwards unchanged to SWIapManager.
    /// </summary>
    [Obsolete("Refactored to SWIapManager")]
    public static string GetTransactionReceipt(string unityProductReceipt) {
        return SWIapManager.GetTransactionReceipt(unityProductReceipt);
    }

    [Obsolete("Refactored to SWIapManager")]
    public static string GetTransactionSignature(string unityProductReceipt) {
        return SWIapManager.GetTransactionSignature(unityProductReceipt);
    }

    /// <summary>
    /// Runs the SWIapManager coroutine on the singleton and waits for it to finish; without an
    /// instance the callback gets false at once.
    /// </summary>
    [Obsolete("Refactored to SWIapManager")]
    public static IEnumerator VerifyPurchase(string productId, string receipt, string signature, System.Action<bool> callback)
    {
        if (_instance)
        {
            yield return _instance.StartCoroutine(SWIapManager.VerifyPurchase(productId, receipt, signature, callback));
        }
        else
        {
            callback(false);
        }
    }

    /// <summary>
    /// Empty subclass, so code that names LANRENO.VerifyResult still compiles against the
    /// SWIapManager type.
    /// </summary>
    [Obsolete("Refactored to SWIapManager")]
    public class VerifyResult : SWIapManager.VerifyResult {}

    /// <summary>
    /// Without an instance nothing runs and ret keeps its current value, which is false for a new
    /// VerifyResult.
    /// </summary>
    [Obsolete("Refactored to SWIapManager")]
    public static IEnumerator VerifyPurchase(string productId, string receipt, string signature, SWIapManager.VerifyResult ret) {
        if (_instance)
        {
            yield return _instance.StartCoroutine(SWIapManager.VerifyPurchase(productId, receipt, signature, ret));
        }
    }

    #endregion
}
