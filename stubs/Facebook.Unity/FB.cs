// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB, AccessToken, the result interfaces,
// HttpMethod and the delegates. Only what src/ calls. Sign-in answers "not logged in" (a cancelled login)
// unless a test has called FB.TestLogIn. Replies come on the next frame of the player loop, as from the device.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}

	public static class FB
	{
		class Result : ILoginResult, IGraphResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public string RawResult { get; set; }
			public IDictionary<string, object> ResultDictionary { get; set; }
			public AccessToken AccessToken { get; set; }
			public Texture2D Texture { get; set; }

			public Result(Dictionary<string, object> dict)
			{
				ResultDictionary = dict;
				RawResult = JsonMapper.ToJson(dict);
			}
		}

		class Account { public string userId, token, firstName, lastName; }

		static Account s_Account;   // the account the "Facebook app" signs in with; set only by TestLogIn

		static FB()
		{
			EngineLoop.OnReset += TestReset;
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		// Test-only switch (not in the real SDK): from now on a login succeeds as this user.
		public static void TestLogIn(string userId, string token, string firstName = "Test", string lastName = "User")
		{
			s_Account = new Account { userId = userId, token = token, firstName = firstName, lastName = lastName };
		}

		// Test-only: back to a fresh device (not initialised, not logged in, no account, nothing pending).
		// EngineLoop.Reset() calls it too.
		public static void TestReset()
		{
			s_Account = null;
			IsInitialized = false;
			IsLoggedIn = false;
			AccessToken.CurrentAccessToken = null;
			TestAppEvents.Clear();
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			EngineLoop.NextFrame(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}

		// App events (SWFacebookWrapper, by reflection), kept for tests to read as "name" or "purchase currency".
		public static readonly List<string> TestAppEvents = new List<string>();

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			TestAppEvents.Add(logEvent);
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			TestAppEvents.Add("purchase " + currency);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
		{
			var perms = permissions == null ? new List<string>() : new List<string>(permissions);
			EngineLoop.NextFrame(() =>
			{
				Result result;
				if (!IsInitialized)
				{
					result = Failure("FB.Init() has not been called");
				}
				else if (s_Account == null)
				{
					result = new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
				}
				else
				{
					var token = new AccessToken(s_Account.token, s_Account.userId);
					AccessToken.CurrentAccessToken = token;
					IsLoggedIn = true;
					result = new Result(new Dictionary<string, object>
					{
						{ "user_id", s_Account.userId }, { "access_token", s_Account.token }, { "granted_permissions", string.Join(",", perms) }
					}) { AccessToken = token };
				}
				if (callback != null) callback(result);
			});
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			AccessToken.CurrentAccessToken = null;
		}

		// Graph calls answer from the logged-in user: "/me" (fields id, name, first_name, last_name) and
		// "/me/picture" (a blank picture of the asked width and height). Anything else, or no login, is an error.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			EngineLoop.NextFrame(() =>
			{
				Result result = Graph(query ?? "");
				if (callback != null) callback(result);
			});
		}

		static Result Graph(string query)
		{
			if (!IsLoggedIn || s_Account == null) return Failure("An active access token must be used to query information about the current user.");
			string path = query.Split('?')[0].TrimEnd('/');
			var args = new Dictionary<string, string>();
			if (query.Contains("?"))
				foreach (string pair in query.Substring(query.IndexOf('?') + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0) args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}

			if (path == "/me/picture" || path == "me/picture")
			{
				int width = ArgInt(args, "width", 50), height = ArgInt(args, "height", width);
				return new Result(new Dictionary<string, object>()) { Texture = new Texture2D(width, height) };
			}
			if (path == "/me" || path == "me")
			{
				string fields;
				if (!args.TryGetValue("fields", out fields)) fields = "id,name";
				var dict = new Dictionary<string, object>();
				foreach (string f in fields.Split(','))
				{
					switch (f.Trim())
					{
						case "id": dict["id"] = s_Account.userId; break;
						case "name": dict["name"] = s_Account.firstName + " " + s_Account.lastName; break;
						case "first_name": dict["first_name"] = s_Account.firstName; break;
						case "last_name": dict["last_name"] = s_Account.lastName; break;
					}
				}
				if (!dict.ContainsKey("id")) dict["id"] = s_Account.userId;
				return new Result(dict);
			}
			return Failure("Unsupported graph path: " + path);
		}

		static int ArgInt(Dictionary<string, string> args, string key, int fallback)
		{
			string s; int v;
			return args.TryGetValue(key, out s) && int.TryParse(s, out v) && v > 0 ? v : fallback;
		}

		static Result Failure(string message)
		{
			var error = new Dictionary<string, object> { { "message", message } };
			return new Result(new Dictionary<string, object> { { "error", error } }) { Error = message };
		}
	}
}
