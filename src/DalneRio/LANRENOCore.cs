/*
 * Static helpers for an Android Unity build: lazily cached handles to the Unity player class and
 * current activity, device identifiers with fallbacks, a Unix timestamp, per-level duration
 * counters stored as JSON in PlayerPrefs, purchase-verification reply parsing, and typed JSON
 * field readers. Each identifier getter keeps its first non-empty result in a static field.
 * GetGUDID tries GetADID, then GetUDID, then the telephony device ID, and finally
 * GetLocalDeviceId. The JSON readers throw the private ParseException on bad input.
 * GetLevelDuration and VerifyPurchaseParseResult catch it and return a default.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

namespace DalneRio
{
	public sealed class LANRENOCore
	{
		public static float heartbeatTimer = 0;

		public const string androidGCMProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

		/// <summary>
		/// Seconds added to every stored level duration on each LevelDurationsHeartbeat call, so
		/// stored values grow in steps of 120.
		/// </summary>
		public const float heartbeatInterval = 120;
		/// <summary>
		/// Minimum gap in seconds between cross-sell requests in SWXSellManager.TrackSession; 10800
		/// s is three hours.
		/// </summary>
		public const float xsellCooldown = 10800;

		/// <summary>
		/// PlayerPrefs key names; of these, only swLocalDeviceId and swLevelDurations are read or
		/// written in this class.
		/// </summary>
		public const string swUserId = "6wUserId";
		public const string swAccessToken = "6wAccessToken";
		public const string swInGameUrl = "6wInGameUrl";
		public const string swUserType = "6wUserType";
		public const string swLocalDeviceId = "6wLocalDeviceId";
		public const string swLevelDurations = "6wLevelDurations";
		public const string swIsLoginFirstInit = "6wIsLoginFirstInit";
		public const string swIsLoginFirstSuccess = "6wIsLoginFirstSuccess";
		public const string swCustomUserId = "6wCustomUserId";
		public const string swPlayerProfileId = "6wPlayerProfileId";
		public const string swPlayerServerId = "6wPlayerServerId";
		public const string swAutoGuest = "6wAutoGuest";

		private const string androidPlayerClass = "com.unity3d.player.UnityPlayer";
		/// <summary>
		/// Both Java handles are created on first access and then reused; if the activity lookup
		/// yields null, it is tried again on the next access.
		/// </summary>
		private static AndroidJavaClass _unityClass = null;
		private static AndroidJavaObject _currentActivity = null;

		public static AndroidJavaClass unityClass
		{
			get
			{
				if(_unityClass == null)
				{
					_unityClass = new AndroidJavaClass(androidPlayerClass);
				}
				return _unityClass;
			}
		}

		public static AndroidJavaObject currentActivity
		{
			get
			{
				if(_currentActivity == null)
				{
					_currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
				}
				return _currentActivity;
			}
		}

		/// <summary>
		/// Fixed platform tag; SWXSellManager sends it as the client query parameter.
		/// </summary>
		public static string GetDeviceType()
		{
			return "android";
		}

		/// <summary>
		/// Builds "name(code)" from the version values LANRENOData fetches from Java, e.g. name
		/// 1.2.0 and code 15 give 1.2.0(15). While the name is null or empty, or the code is still
		/// -1, it falls back to Application.version. Code 0 counts as set.
		/// </summary>
		public static string GetAppVersion()
		{
			string appVersion = string.Empty;

			if(!string.IsNullOrEmpty(LANRENOData.Instance.androidVersionName)
			   && LANRENOData.Instance.androidVersionCode >= 0)
			{
				appVersion = LANRENOData.Instance.androidVersionName + "(" + LANRENOData.Instance.androidVersionCode + ")";
			}

			if(string.IsNullOrEmpty(appVersion))
			{
				appVersion = Application.version;
			}

			return appVersion;
		}

		/// <summary>
		/// Whole seconds since the Unix epoch in UTC; Convert.ToInt64 rounds the fractional
		/// TotalSeconds to the nearest integer rather than truncating it.
		/// </summary>
		public static long GetCurrentTimeStamp()
		{
			return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
		}

		private static string _gudid = string.Empty;

		/// <summary>
		/// Once a value is cached, later calls return it and skip every lookup, including the Java
		/// calls.
		/// </summary>
		public static string GetGUDID()
		{
			if(!string.IsNullOrEmpty(_gudid))
			{
				return _gudid;
			}

			_gudid = GetADID();
			// An ID made only of zeros and hyphens has no character in [1-9A-Za-z]. So the
			// placeholder that GetADID returns on failure falls through to the next source.
			if(string.IsNullOrEmpty(_gudid) || Regex.Matches(_gudid, "[1-9A-Za-z]").Count == 0)
			{
				_gudid = GetUDID();
				// One specific android_id value is rejected the same way as an empty one.
				if(string.IsNullOrEmpty(_gudid) || _gudid == "9774d56d682e549c")
				{
					// Stays true when the activity is missing or any Java call throws, which sends
					// control to the local fallback below.
					bool gudidError = true;
					try
					{
						if(currentActivity != null)
						{
							AndroidJavaClass context = new AndroidJavaClass("android.content.Context");
							string TELEPHONY_SERVICE = context.GetStatic<string>("TELEPHONY_SERVICE");
							AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);
							_gudid = telephonyManager.Call<string>("getDeviceId");
							gudidError = false;
						}
					}
					catch(Exception)
					{
					}
					
					if(gudidError || string.IsNullOrEmpty(_gudid))
					{
						_gudid = GetLocalDeviceId();
					}
				}
			}

			return _gudid;
		}

		private static string _adid = string.Empty;

		/// <summary>
		/// Asks AdvertisingIdClient for the advertising ID. The placeholder is stored before the
		/// attempt. If the activity is missing or a call throws, the placeholder is returned and,
		/// being non-empty, cached, so later calls do not try again.
		/// </summary>
		public static string GetADID()
		{
			if(!string.IsNullOrEmpty(_adid))
			{
				return _adid;
			}

			_adid = "00000000-0000-0000-0000-000000000000";
			try
			{
				if(currentActivity != null)
				{
					AndroidJavaClass googleAdIDManager = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
					AndroidJavaObject googleADID = googleAdIDManager.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
					_adid = googleADID.Call<string>("getId").ToString();
				}
			}
			catch(Exception)
			{
			}

			return _adid;
		}

		private static string _udid = string.Empty;

		/// <summary>
		/// Reads Settings.Secure android_id through the activity's content resolver. On failure it
		/// stays empty, and since empty is not cached, the next call tries again.
		/// </summary>
		public static string GetUDID()
		{
			if(!string.IsNullOrEmpty(_udid))
			{
				return _udid;
			}

			try
			{
				if(currentActivity != null)
				{
					AndroidJavaObject resolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
					
					AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
					
					if(secure != null)
					{
						_udid = secure.CallStatic<string>("getString", resolver, "android_id");
					}
				}
			}
			catch(Exception)
			{
			}

			return _udid;
		}

		private static string _vid = string.Empty;

		/// <summary>
		/// Holds the same value as GetADID, in its own cache.
		/// </summary>
		public static string GetVID()
		{
			if(!string.IsNullOrEmpty(_vid))
			{
				return _vid;
			}

			_vid = GetADID();

			return _vid;
		}

		public static string GetLocalDeviceId()
		{
			string deviceId = PlayerPrefs.GetString(swLocalDeviceId);

			if(string.IsNullOrEmpty(deviceId))
			{
				string t = DateTime.Now.ToString("yyyyMMddHHmmssffff");
				string ip = Network.player.ipAddress;
				ip = ip.Replace(".", string.Empty);
				deviceId = "ip" + ip + "t" + t;
				PlayerPrefs.SetString(swLocalDeviceId, deviceId);
			}
			return deviceId;
		}

		/// <summary>
		/// Adds heartbeatInterval to every value in the stored JSON, e.g. {"A":30,"B":0} becomes
		/// {"A":150,"B":120}. Values are replaced by index in json.list, leaving key names
		/// untouched. If the text parses to no list, nothing is written back.
		/// </summary>
		public static void LevelDurationsHeartbeat()
		{
			string levelJson = PlayerPrefs.GetString(LANRENOCore.swLevelDurations);
			JSONObject json = new JSONObject(levelJson);
			if(json.list != null)
			{
				for(int i=0; i<json.list.Count; i++)
				{
					int duration = (int)json.list[i].i;
					duration += (int)heartbeatInterval;
					json.list[i] = new JSONObject(duration);
				}
				levelJson = json.Print(false);
				PlayerPrefs.SetString(LANRENOCore.swLevelDurations, levelJson);
			}
		}

		/// <summary>
		/// Returns -1 when the key is missing or holds a non-numeric value, because JsonParseInt
		/// throws and the exception is swallowed. A key holding numeric text such as "45" reads as
		/// 45.
		/// </summary>
		public static int GetLevelDuration(string levelType)
		{
			string levelJson = PlayerPrefs.GetString(LANRENOCore.swLevelDurations);
			JSONObject json = new JSONObject(levelJson);
			int internalDuration = -1;
			try
			{
				internalDuration = LANRENOCore.JsonParseInt(json, levelType);
			}
			catch(System.Exception)
			{
			}
			return internalDuration;
		}

		/// <summary>
		/// Only levels with an entry gain time, since LevelDurationsHeartbeat walks existing
		/// entries; this call writes 0 for levelType through SetField.
		/// </summary>
		public static void ResetLevelDuration(string levelType)
		{
			string levelJson = PlayerPrefs.GetString(LANRENOCore.swLevelDurations);
			JSONObject json = new JSONObject(levelJson);
			json.SetField(levelType , 0);
			levelJson = json.Print(false);
			PlayerPrefs.SetString(LANRENOCore.swLevelDurations, levelJson);
		}

		/// <summary>
		/// Returns true only when there is no transport error and the reply's status reads as 1
		/// (number or numeric text). The error field is optional, but if present it must be a
		/// string. A non-string error makes the parse throw, giving false even when status is 1.
		/// </summary>
		public static bool VerifyPurchaseParseResult(string productId, WWW www)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				LANRENODebug.Log("LANRENO Verify Purchase Result Error: " + www.error);
				return false;
			}

			try
			{
				string returnString = www.text;
				LANRENODebug.Log("LANRENO Verify Purchase Result: " + returnString);

				JSONObject json = new JSONObject(returnString);

				int returnStatus = LANRENOCore.JsonParseInt(json, "status");

				string returnError = LANRENOCore.JsonParseString(json, "error", false);

				if(returnStatus == 1)
				{
					LANRENODebug.Log("LANRENO Verify Purchase Success");

					return true;
				}

				LANRENODebug.Log("LANRENO Verify Purchase Failed, Error: " + returnError);
				return false;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Thrown by the JsonParse helpers; being private, it can be caught outside this class only
		/// as Exception.
		/// </summary>
		private class ParseException : System.Exception
		{
			public ParseException()
			{ }
			
			public ParseException(string message)
				: base(message)
			{ }
		}
		
		/// <summary>
		/// Reads an int from json itself (empty key) or from json[key]. A number comes from json.i,
		/// and a string goes through int.Parse, so "42" and 42 both give 42. A present key of any
		/// other type throws. A missing key throws when required and otherwise returns 0, which
		/// looks the same as a stored 0.
		/// </summary>
		public static int JsonParseInt(JSONObject json, string key = "", bool required = true)
		{
			if(json == null || json.IsNull)
			{
				throw new ParseException("Error Parsing Int (" + key + "): json null");
			}

			// An empty key parses json itself, so a bare value such as an array element can be
			// read.
			if(key == string.Empty)
			{
				if(json.type == JSONObject.Type.STRING)
				{
					try
					{
						int parsedStatus = int.Parse(json.str);
						return parsedStatus;
					}
					catch(Exception)
					{
						throw new ParseException("Error Parsing Int (self)");
					}
				
				}
				else if(json.type == JSONObject.Type.NUMBER)
				{
					return (int)(json.i);
				}
				else
				{
					throw new ParseException("Error Parsing Int (self)");
				}
			}

			if(json.keys.Contains(key) && json[key].type == JSONObject.Type.STRING)
			{
				try
				{
					int parsedStatus = int.Parse(json[key].str);
					return parsedStatus;
				}
				catch(Exception)
				{
					throw new ParseException("Error Parsing Int (" + key + ")");
				}

			}
			else if(json.keys.Contains(key) && json[key].type == JSONObject.Type.NUMBER)
			{
				return (int)(json[key].i);
			}
			else if(json.keys.Contains(key))
			{
				throw new ParseException("Error Parsing Int (" + key + "): (type mismatch)");
			}
			else if(required)
			{
				throw new ParseException("Error Parsing Int (" + key + "): (missing key)");
			}
			
			return 0;
		}

		/// <summary>
		/// Same shape as JsonParseInt, but text goes through ulong.Parse, so text such as "-1" ends
		/// in a ParseException.
		/// </summary>
		public static ulong JsonParseUlong(JSONObject json, string key = "", bool required = true)
		{
			if(json == null || json.IsNull)
			{
				throw new ParseException("Error Parsing Ulong (" + key + "): json null");
			}

			if(key == string.Empty)
			{
				if(json.type == JSONObject.Type.STRING)
				{
					try
					{
						ulong parsedStatus = ulong.Parse(json.str);
						return parsedStatus;
					}
					catch(Exception)
					{
						throw new ParseException("Error Parsing Ulong (self)");
					}
				}
				else if(json.type == JSONObject.Type.NUMBER)
				{
					return (ulong)(json.i);
				}
				else
				{
					throw new ParseException("Error Parsing Ulong (self)");
				}
			}

			if(json.keys.Contains(key) && json[key].type == JSONObject.Type.STRING)
			{
				try
				{
					ulong parsedStatus = ulong.Parse(json[key].str);
					return parsedStatus;
				}
				catch(Exception)
				{
					throw new ParseException("Error Parsing Ulong (" + key + ")");
				}
				
			}
			else if(json.keys.Contains(key) && json[key].type == JSONObject.Type.NUMBER)
			{
				return (ulong)(json[key].i);
			}
			else if(json.keys.Contains(key))
			{
				throw new ParseException("Error Parsing Ulong (" + key + "): (type mismatch)");
			}
			else if(required)
			{
				throw new ParseException("Error Parsing Ulong: (missing key)");
			}
			
			return 0;
		}

		/// <summary>
		/// Only STRING values pass, so a number counts as a type mismatch rather than being
		/// converted. A missing optional key returns null, where the number readers return 0.
		/// </summary>
		public static string JsonParseString(JSONObject json, string key = "", bool required = true)
		{
			if(json == null || json.IsNull)
			{
				throw new ParseException("Error Parsing String (" + key + "): json null");
			}

			if(key == string.Empty)
			{
				if(json.type == JSONObject.Type.STRING)
				{
					return json.str;
				}
				else
				{
					throw new ParseException("Error Parsing String (self)");
				}
			}
			
			if(json.keys.Contains(key) && json[key].type == JSONObject.Type.STRING)
			{
				return json[key].str;
			}
			else if(json.keys.Contains(key))
			{
				throw new ParseException("Error Parsing String (" + key + "): (type mismatch)");
			}
			else if(required)
			{
				throw new ParseException("Error Parsing String: (missing key)");
			}
			
			return null;
		}

		/// <summary>
		/// An ARRAY value returns json's own list, not a copy, so changing it changes json. An
		/// explicit JSON null gives a new empty list. For a keyed lookup, a missing key or a value
		/// of another type throws when required and otherwise returns null.
		/// </summary>
		public static System.Collections.Generic.List<JSONObject> JsonParseArray(JSONObject json, string key = "", bool required = true)
		{
			if(json == null || json.IsNull)
			{
				throw new ParseException("Error Parsing Array (" + key + "): json null");
			}

			if(key == string.Empty)
			{
				if(json.type == JSONObject.Type.ARRAY)
				{
					return json.list;
				}
				else if(json.keys.Contains(key) && json[key].type == JSONObject.Type.NULL)
				{
					return new System.Collections.Generic.List<JSONObject>();
				}
				else
				{
					throw new ParseException("Error Parsing Array: (self)");
				}
			}
			
			if(json.keys.Contains(key) && json[key].type == JSONObject.Type.ARRAY)
			{
				return json[key].list;
			}
			else if(json.keys.Contains(key) && json[key].type == JSONObject.Type.NULL)
			{
				return new System.Collections.Generic.List<JSONObject>();
			}
			else if(required)
			{
				throw new ParseException("Error Parsing Array (" + key + "): (type mismatch)");
			}
			
			return null;
		}

		/// <summary>
		/// With an empty key, json is returned as is, whatever its type. A keyed OBJECT value is
		/// returned, and an explicit null becomes a fresh JSONObject. Anything else throws when
		/// required or returns null.
		/// </summary>
		public static JSONObject JsonParseObject(JSONObject json, string key = "", bool required = true)
		{
			if(json == null || json.IsNull)
			{
				throw new ParseException("Error Parsing Object: json null");
			}

			if(key == string.Empty)
			{
				return json;
			}
			
			if(json.keys.Contains(key) && json[key].type == JSONObject.Type.OBJECT)
			{
				return json[key];
			}
			else if(json.keys.Contains(key) && json[key].type == JSONObject.Type.NULL)
			{
				return new JSONObject();
			}
			else if(required)
			{
				throw new ParseException("Error Parsing Object (" + key + ")");
			}
			
			return null;
		}

		/// <summary>
		/// Scans every type in every loaded assembly. A null aBaseClass keeps them all, which
		/// SWAdjustWrapper.SetEditorType uses to search by name. IsSubclassOf leaves out aBaseClass
		/// itself.
		/// </summary>
		public static Type[] GetAllSubTypes(Type aBaseClass)
		{
			var result = new System.Collections.Generic.List<Type>();
			System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (System.Reflection.Assembly assembly in assemblies) 
			{
				Type[] types = assembly.GetTypes();
				foreach (Type t in types)
				{
					if (aBaseClass == null || t.IsSubclassOf(aBaseClass))
						result.Add(t);
				}
			}
			return result.ToArray();
		}
	}
}
