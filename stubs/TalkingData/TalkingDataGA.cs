// Stand-in for the TalkingData game analytics SDK (TalkingDataGA). Only what src/ calls. Plain: it keeps the
// app and channel it was started with and records each event (with a copy of its parameters) and logs it.
// EngineLoop.Reset() clears it.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
	public class TestEvent
	{
		public string name;
		public Dictionary<string, object> parameters;
	}

	// Stand-in only: what the game sent, for tests to read.
	public static string TestAppId { get; private set; }
	public static string TestChannelId { get; private set; }
	public static readonly List<TestEvent> TestEvents = new List<TestEvent>();

	static TalkingDataGA()
	{
		EngineLoop.OnReset += () => { TestAppId = null; TestChannelId = null; TestEvents.Clear(); };
	}

	public static void OnStart(string appId, string channelId)
	{
		TestAppId = appId;
		TestChannelId = channelId;
		Debug.Log("TalkingDataGA.OnStart: " + appId + ", " + channelId);
	}

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		TestEvents.Add(new TestEvent { name = actionId, parameters = parameters == null ? null : new Dictionary<string, object>(parameters) });
		Debug.Log("TalkingDataGA.OnEvent: " + actionId);
	}
}
