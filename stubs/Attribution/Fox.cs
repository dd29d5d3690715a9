// Stand-in for the CyberZ F.O.X attribution SDK (namespace Cyz: Fox, FoxConfig, FoxEvent), which
// src/DalneRio/SWFoxWrapper finds by name and calls by reflection. Only those members. Plain: it keeps the config
// it was activated with and records install, sessions and events. EngineLoop.Reset() clears it.
using System.Collections.Generic;
using UnityEngine;

namespace Cyz
{
	public class FoxConfig
	{
		public int iOSAppId;
		public string iOSAppKey;
		public string iOSAppSalt;
		public int androidAppId;
		public string androidAppKey;
		public string androidAppSalt;
		public bool isDebug;
	}

	public class FoxEvent
	{
		public string eventName;
		public Dictionary<string, string> eventParams;
		public double price;
		public string sku;
		public string currency;
		public int quantity;

		public FoxEvent(string eventName) { this.eventName = eventName; }
	}

	public static class Fox
	{
		// Stand-in only: what the game sent, for tests to read.
		public static FoxConfig TestConfig { get; private set; }
		public static int TestInstallsTracked { get; private set; }
		public static int TestSessionsTracked { get; private set; }
		public static readonly List<FoxEvent> TestEvents = new List<FoxEvent>();

		static Fox()
		{
			EngineLoop.OnReset += () => { TestConfig = null; TestInstallsTracked = 0; TestSessionsTracked = 0; TestEvents.Clear(); };
		}

		public static void activate(FoxConfig config)
		{
			TestConfig = config;
			Debug.Log("Fox activate");
		}

		public static void trackInstall() { TestInstallsTracked++; }

		public static void trackSession() { TestSessionsTracked++; }

		public static void trackEvent(FoxEvent e)
		{
			TestEvents.Add(e);
			Debug.Log("Fox trackEvent: " + (e == null ? "null" : e.eventName));
		}
	}
}
