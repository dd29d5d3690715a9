/*
 * Calls the Adjust SDK through reflection, finding its classes by type name at run time. Each
 * method first checks adjustType, which this class never assigns, so each method does nothing
 * while it is null. Init builds an AdjustConfig from LANRENOData settings, applies four setters
 * and then calls start. The event, revenue and token methods pass their values to the matching
 * static methods.
 */
using System;

namespace DalneRio
{
	public sealed class SWAdjustWrapper
	{
		public static Type adjustType = null;

		public static Type editorType;

		/// <summary>
		/// Keeps the first loaded type whose simple name is AdjustEditor; editorType is left
		/// unchanged when none matches.
		/// </summary>
		public static void SetEditorType()
		{
			foreach (Type t in LANRENOCore.GetAllSubTypes(null))
			{
				if (t.Name == "AdjustEditor")
				{
					editorType = t;
					break;
				}
			}
		}
		
		public static void DisableAdjustEditor()
		{
		}
		
		public static void ResetAdjustEditor()
		{
		}

		public static void Init()
		{
			if(adjustType != null)
			{
				// Type.GetType with a name that is not assembly-qualified searches only the
				// calling assembly and mscorlib. If it returns null, CreateInstance throws, config
				// stays null and setup is skipped.
				Type configType = Type.GetType("com.adjust.sdk.AdjustConfig");
				object config = null;
				try
				{
					// Arguments are the app token, 0 when adjustSandboxMode is true or 1 when
					// false, and false.
					config = Activator.CreateInstance(configType, LANRENOData.Instance.adjustAppToken, LANRENOData.Instance.adjustSandboxMode? 0: 1, false);
				}
				catch(Exception)
				{
				}
				if(config != null)
				{
					int LOG_LEVEL = (LANRENOData.Instance.debugOn ? 3 : 4);
					object[] param = new object[1] {LOG_LEVEL};
					var method = configType.GetMethod("setLogLevel");
					method.Invoke(config, param);

					param = new object[1] {false};
					method = configType.GetMethod("setSendInBackground");
					method.Invoke(config, param);
					
					param = new object[1] {false};
					method = configType.GetMethod("setEventBufferingEnabled");
					method.Invoke(config, param);

					param = new object[1] {true};
					method = configType.GetMethod("setLaunchDeferredDeeplink");
					method.Invoke(config, param);

					// start runs only after all four setters, so it receives the finished config.
					object[] startParam = new object[1] {config};
					var startMethod = adjustType.GetMethod("start");
					startMethod.Invoke(null, startParam);
				}
			}
		}

		public static void LogEvent(string token)
		{
			if(adjustType != null)
			{
				LANRENODebug.Log("SWAdjustWrapper LogEvent: " + token);

				// If the event type or its construction fails, the exception is swallowed and
				// nothing is tracked.
				Type eventType = Type.GetType("com.adjust.sdk.AdjustEvent");
				object adjustEvent = null;
				try
				{
					adjustEvent = Activator.CreateInstance(eventType, token);
				}
				catch(Exception)
				{
				}
				if(adjustEvent != null)
				{
					object[] param = new object[] {adjustEvent};
					var method = adjustType.GetMethod("trackEvent");
					method.Invoke(null, param);
				}
			}
		}

		public static void LogRevenue(string token, float val, string currency)
		{
			if(adjustType != null)
			{
				LANRENODebug.Log("SWAdjustWrapper LogRevenue: " + token + ", " + val + ", " + currency);

				Type eventType = Type.GetType("com.adjust.sdk.AdjustEvent");
				object adjustEvent = null;
				try
				{
					adjustEvent = Activator.CreateInstance(eventType, token);
				}
				catch(Exception)
				{
				}
				if(adjustEvent != null)
				{
					// The float is widened to double, e.g. 0.99f becomes 0.9900000095367432.
					// Revenue is set on the event before trackEvent sends it.
					object[] param = new object[] {(double)val, currency};

					var method = eventType.GetMethod("setRevenue");
					method.Invoke(adjustEvent, param);

					param = new object[] {adjustEvent};
					var trackEventMethod = adjustType.GetMethod("trackEvent");
					trackEventMethod.Invoke(null, param);
				}
			}
		}

		public static void SetDeviceToken(string token)
		{
			if(adjustType != null)
			{
				object[] param = new object[] {token};
				var method = adjustType.GetMethod("setDeviceToken");
				method.Invoke(null, param);
			}
		}
	}
}
