// Stand-in for UnityEngine (the engine): Debug logging to the console, and Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object s_Lock = new object();

		internal static void Write(LogType type, string message, string stackTrace)
		{
			lock (s_Lock)
			{
				switch (type)
				{
					case LogType.Log: Console.Out.WriteLine(message); break;
					case LogType.Warning: Console.Error.WriteLine("Warning: " + message); break;
					default: Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + message); break;
				}
			}
			Application.RaiseLog(message, stackTrace ?? "", type);
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		/// <summary>
		/// The context object is dropped, whereas the Unity Editor uses it to highlight that object
		/// when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null" : exception.ToString(), exception?.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message), null); }
	}
}
