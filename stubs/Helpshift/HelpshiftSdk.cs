// Stand-in for the Helpshift support SDK for Unity (Helpshift.HelpshiftSdk), which src/DalneRio/SWHelpshiftWrapper
// finds by name and calls by reflection. Only those members. Plain: it keeps what it was given (install, metadata,
// language, device token) and records the screens opened. EngineLoop.Reset() drops the instance.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		static HelpshiftSdk s_Instance;

		public static HelpshiftSdk getInstance()
		{
			if (s_Instance == null)
			{
				s_Instance = new HelpshiftSdk();
				EngineLoop.OnReset += () => s_Instance = null;
			}
			return s_Instance;
		}

		// Stand-in only: what the game gave the SDK, for tests to read.
		public bool TestInstalled { get; private set; }
		public Dictionary<string, object> TestMetaData { get; private set; }
		public string TestLanguage { get; private set; }
		public string TestDeviceToken { get; private set; }
		public readonly List<string> TestScreensShown = new List<string>();

		public void install()
		{
			TestInstalled = true;
			Debug.Log("Helpshift install");
		}

		public void updateMetaData(Dictionary<string, object> metaData)
		{
			TestMetaData = metaData == null ? null : new Dictionary<string, object>(metaData);
		}

		public void showFAQs()
		{
			TestScreensShown.Add("FAQs");
			Debug.Log("Helpshift showFAQs");
		}

		public void showConversation()
		{
			TestScreensShown.Add("Conversation");
			Debug.Log("Helpshift showConversation");
		}

		public void setSDKLanguage(string locale)
		{
			TestLanguage = locale;
		}

		public void registerDeviceToken(string deviceToken)
		{
			TestDeviceToken = deviceToken;
		}
	}
}
