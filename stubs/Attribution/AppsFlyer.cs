// Stand-in for the AppsFlyer attribution SDK's AppsFlyer component, which src/DalneRio/SWAppsFlyerWrapper finds
// (a MonoBehaviour named AppsFlyer) and calls by reflection. Only those members. Plain: it keeps the settings it
// was started with and records the events. EngineLoop.Reset() clears it.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	public class TestEvent
	{
		public string name;
		public Dictionary<string, string> values;
	}

	// Stand-in only: what the game sent, for tests to read.
	public static bool TestIsDebug { get; private set; }
	public static string TestAppId { get; private set; }
	public static string TestDevKey { get; private set; }
	public static string TestGcmProjectNumber { get; private set; }
	public static readonly List<TestEvent> TestEvents = new List<TestEvent>();

	static AppsFlyer()
	{
		EngineLoop.OnReset += () =>
		{
			TestIsDebug = false; TestAppId = null; TestDevKey = null; TestGcmProjectNumber = null; TestEvents.Clear();
		};
	}

	public static void setIsDebug(bool shouldEnable) { TestIsDebug = shouldEnable; }

	public static void setAppID(string appID) { TestAppId = appID; }

	public static void init(string devKey)
	{
		TestDevKey = devKey;
		Debug.Log("AppsFlyer init");
	}

	public static void setGCMProjectNumber(string googleGCMNumber) { TestGcmProjectNumber = googleGCMNumber; }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		TestEvents.Add(new TestEvent { name = eventName, values = eventValues == null ? null : new Dictionary<string, string>(eventValues) });
		Debug.Log("AppsFlyer trackRichEvent: " + eventName);
	}
}
