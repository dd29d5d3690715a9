// Stand-in for UnityEngine (the engine): Application, PlayerPrefs, Screen, Input, SystemInfo, Handheld,
// GUIUtility. Paths come from settings (environment variables); PlayerPrefs live in a file under
// persistentDataPath; the device answers plain defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string Setting(string env, string fallbackDir)
		{
			var v = Environment.GetEnvironmentVariable(env);
			if (string.IsNullOrEmpty(v)) v = Path.Combine(Path.GetTempPath(), "unity-standin", fallbackDir);
			v = v.Replace('\\', '/').TrimEnd('/');
			try { Directory.CreateDirectory(v); } catch { }
			return v;
		}
		public static string persistentDataPath { get { return Setting("UNITY_PERSISTENT_DATA_PATH", "persistent"); } }
		public static string streamingAssetsPath { get { return Setting("UNITY_STREAMING_ASSETS_PATH", "StreamingAssets"); } }
		public static string dataPath { get { return Setting("UNITY_DATA_PATH", "Data"); } }

		/// <summary>
		/// This is Android on whatever machine runs the code. Unity reports the platform the player
		/// really runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.dranonex.lovestory.gp";
		public static string productName { get; set; } = "Stories";
		// The device's network state; tests may set it.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// URLs handed to the device's browser, in order (kept so callers' effects can be read back).
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			// Nothing exits here. Quit logs and sets EngineLoop.QuitRequested, whereas Unity's
			// Quit closes the player (it is ignored in the editor).
			EngineLoop.QuitRequested = true;
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			var h = logMessageReceived;
			if (h != null) try { h(message, stackTrace, type); } catch { }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_LoadedFrom;
		const string FileName = "playerprefs.txt";

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, string> Values
		{
			get
			{
				var path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = new Dictionary<string, string>();
					s_LoadedFrom = path;
					if (File.Exists(path))
						foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
						{
							int tab = line.IndexOf('\t');
							if (tab <= 0) continue;
							s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return s_Values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		// Values are stored with a type prefix: i:, f:, s:.
		static void SetRaw(string key, string v) { Values[key] = v; Save(); }
		static string GetRaw(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetInt(string key, int value) { SetRaw(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { SetRaw(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { SetRaw(key, "s:" + (value ?? "")); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			var v = GetRaw(key);
			int r;
			if (v != null && v.StartsWith("i:") && int.TryParse(v.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out r)) return r;
			return defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			var v = GetRaw(key);
			float r;
			if (v != null && v.StartsWith("f:") && float.TryParse(v.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out r)) return r;
			return defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			var v = GetRaw(key);
			return v != null && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		internal static void DropCache() { s_Values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	public static class Input
	{
		// The device's touch screen: nothing pressed unless a test sets it.
		public static bool[] mouseButtonsDown = new bool[3];
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
		public static string deviceModel { get; set; } = "Google Pixel 3";
		public static string operatingSystem { get; set; } = "Android OS 9 / API-28";
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// This is a fixed address, not the device's own.
		/// </summary>
		public string ipAddress { get { return "10.0.2.15"; } }
	}
	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public static class Handheld
	{
	}

	public static class GUIUtility
	{
	}
}
