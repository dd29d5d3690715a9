// Stand-in for the Adjust attribution SDK (com.adjust.sdk: Adjust, AdjustConfig, AdjustEvent), which
// src/DalneRio/SWAdjustWrapper finds by name and calls by reflection. Only those members, with the argument
// types the wrapper passes (environment and log level as the raw ints it sends). Plain: it keeps the config it
// was started with, the device token and the events tracked. EngineLoop.Reset() clears it.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustConfig
	{
		public string AppToken { get; private set; }
		public int Environment { get; private set; }          // as sent: 0 sandbox, 1 production
		public bool AllowSuppressLogLevel { get; private set; }
		public int LogLevel { get; private set; }
		public bool SendInBackground { get; private set; }
		public bool EventBufferingEnabled { get; private set; }
		public bool LaunchDeferredDeeplink { get; private set; }

		public AdjustConfig(string appToken, int environment, bool allowSuppressLogLevel)
		{
			AppToken = appToken;
			Environment = environment;
			AllowSuppressLogLevel = allowSuppressLogLevel;
		}

		public void setLogLevel(int logLevel) { LogLevel = logLevel; }
		public void setSendInBackground(bool sendInBackground) { SendInBackground = sendInBackground; }
		public void setEventBufferingEnabled(bool eventBufferingEnabled) { EventBufferingEnabled = eventBufferingEnabled; }
		public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { LaunchDeferredDeeplink = launchDeferredDeeplink; }
	}

	public class AdjustEvent
	{
		public string EventToken { get; private set; }
		public double? Revenue { get; private set; }
		public string Currency { get; private set; }

		public AdjustEvent(string eventToken) { EventToken = eventToken; }

		public void setRevenue(double amount, string currency)
		{
			Revenue = amount;
			Currency = currency;
		}
	}

	public static class Adjust
	{
		// Stand-in only: what the game sent, for tests to read.
		public static AdjustConfig TestConfig { get; private set; }
		public static string TestDeviceToken { get; private set; }
		public static readonly List<AdjustEvent> TestEvents = new List<AdjustEvent>();

		static Adjust()
		{
			EngineLoop.OnReset += () => { TestConfig = null; TestDeviceToken = null; TestEvents.Clear(); };
		}

		public static void start(AdjustConfig adjustConfig)
		{
			TestConfig = adjustConfig;
			Debug.Log("Adjust start: " + (adjustConfig == null ? "null" : adjustConfig.AppToken));
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			TestEvents.Add(adjustEvent);
			Debug.Log("Adjust trackEvent: " + (adjustEvent == null ? "null" : adjustEvent.EventToken));
		}

		public static void setDeviceToken(string deviceToken)
		{
			TestDeviceToken = deviceToken;
		}
	}
}
