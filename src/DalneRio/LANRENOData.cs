/*
 * Holds the kit's settings as a ScriptableObject singleton. On first access of Instance, it is
 * loaded from a Resources asset by name, or created with field defaults when no asset exists. For
 * a loaded asset, the bundle version fields are cleared and the Android version name and code are
 * then fetched from Java on the UI thread. So those fields can still be null and -1 when Instance
 * first returns, and they stay that way for a created instance.
 */
using UnityEngine;

namespace DalneRio
{
	/// <summary>
	/// Kit settings loaded from the "LANRENO" Resources asset, or defaults when the asset is
	/// absent.
	/// </summary>
	public sealed class LANRENOData : ScriptableObject
	{
		private const string SDKAssetPath = "Assets/LANRENO/Resources";
		private const string SDKAssetName = "LANRENO";
		private const string SDKAssetExtension = ".asset";
		private static LANRENOData _instance;
		
		public string swAppKey;
		public string swIOSAppId;
		public string swAndroidAppId;
		public string urlScheme;
		public bool debugOn;

		public bool enableExternalStorage = true;

		public string iosAppId;
		public string iOSBundleVersion;
		public string iOSBundleShortVersionString;
		public string androidVersionName;
		/// <summary>
		/// -1 marks the code as unknown; LANRENOCore.GetAppVersion then falls back to
		/// Application.version.
		/// </summary>
		public int androidVersionCode = -1;

		public bool enableReadPhoneState;

		public bool enableAdjust;
		public string adjustAppToken;
		public bool adjustSandboxMode = true;

		public bool enableAppsFlyer;
		public string appsFlyerDevKey;

		public bool enableFacebook;

		public bool enableFox;
		public string foxIOSAppId;
		public string foxIOSAppKey;
		public string foxIOSAppSalt;
		public string foxAndroidAppId;
		public string foxAndroidAppKey;
		public string foxAndroidAppSalt;

		public bool enablePartyTrack;
		public string partytrackIOSAppId;
		public string partytrackIOSAppKey;
		public string partytrackAndroidAppId;
		public string partytrackAndroidAppKey;

		public bool enableManifestMod = true;
		public bool enableGCMMod = true;
		public bool enableDelegateSwizzling = true;
		public bool enableHelpshift;

		public static LANRENOData Instance
		{
			get 
			{
				if(_instance == null)
				{
					LoadSDKData();
				}
				return _instance;
			}
		}

		private static void LoadSDKData()
		{
			_instance = Resources.Load(SDKAssetName) as LANRENOData;
			if (_instance == null) 
			{
				_instance = ScriptableObject.CreateInstance<LANRENOData>();
			}
			else 
			{
				_instance.iOSBundleVersion = null;
				_instance.iOSBundleShortVersionString = null;

				_instance.androidVersionName = null;
				_instance.androidVersionCode = -1;

				// The lambda runs later, on the Android UI thread. If getVersionCode throws after
				// getVersionName succeeded, the name is set while the code stays -1, and
				// GetAppVersion still ignores both.
				LANRENOCore.currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>
				{
					try
					{
						_instance.androidVersionName = LANRENO.sdkManager.CallStatic<string>("getVersionName");
						_instance.androidVersionCode = LANRENO.sdkManager.CallStatic<int>("getVersionCode");
					}
					catch
					{
					}
				}));
			}
		}
	}
}
