// Stand-in for UnityEngine's Android bridge (the device): AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy, AndroidJavaRunnable. Plain device answers: object results are further device
// objects, numbers and strings come from Answers (seeded with sensible device values), else 0 / "".
// "runOnUiThread" runs its runnable at once. Every call is kept in CallLog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidCall
	{
		public string className, method;
		public object[] args;
		public override string ToString() { return className + "." + method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()).ToArray()) + ")"; }
	}

	public class AndroidJavaObject : IDisposable
	{
		// Device answers by "method/first string argument" or "method" (fields too); tests may change them.
		public static readonly Dictionary<string, Func<object>> Answers = new Dictionary<string, Func<object>>
		{
			{ "getPackageName", () => Application.identifier }, { "packageName", () => Application.identifier },
			{ "versionName", () => Application.version }, { "getVersionName", () => Application.version },
			{ "getVersionCode", () => 1 }, { "versionCode", () => 1 },
			{ "loadLabel", () => Application.productName },
			{ "getIntExtra/level", () => 80 }, { "getIntExtra/scale", () => 100 },
			{ "getBSSID", () => "02:00:00:00:00:00" }, { "getRssi", () => -55 }, { "calculateSignalLevel", () => 4 },
			{ "isGooglePlayServicesAvailable", () => 0 },
			{ "getString/android_id", () => SystemInfo.deviceUniqueIdentifier }, { "getDeviceId", () => SystemInfo.deviceUniqueIdentifier },
			{ "getId", () => "00000000-0000-0000-0000-000000000000" },
			{ "GetToken", () => "standin-fcm-token-0001" },
			{ "TELEPHONY_SERVICE", () => "phone" },
		};
		public static readonly List<AndroidCall> CallLog = new List<AndroidCall>();

		readonly string m_ClassName;
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			Log("<init>", args);
			if (className == "android.content.Context") throw new Exception("java.lang.InstantiationException: " + className);   // abstract on the device
		}
		internal AndroidJavaObject(string className, bool quiet) { m_ClassName = className; }

		void Log(string method, object[] args) { CallLog.Add(new AndroidCall { className = m_ClassName, method = method, args = args ?? new object[0] }); }

		T Answer<T>(string member, object[] args)
		{
			Func<object> f;
			string first = args == null ? null : args.OfType<string>().FirstOrDefault();
			if ((first != null && Answers.TryGetValue(member + "/" + first, out f)) || Answers.TryGetValue(member, out f))
			{
				var v = f();
				if (v == null) return default(T);   // a Java method answering null
				if (v is T t) return t;
				if (v != null && typeof(IConvertible).IsAssignableFrom(typeof(T))) return (T)Convert.ChangeType(v, typeof(T));
			}
			// An object-typed result without an answer is a new object named after the member, so
			// it is never null. On the device, a Java method that returns null gives null. A
			// string without an answer is the member's own name when that is all upper case, as
			// for a constant field; otherwise it is empty.
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(member, true);
			if (typeof(T) == typeof(string)) return (T)(object)(member.ToUpperInvariant() == member ? member : "");
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Log(methodName, args);
			if (methodName == "runOnUiThread" && args != null && args.Length > 0 && args[0] is AndroidJavaRunnable r)
				try { r(); } catch (Exception e) { Debug.LogException(e); }
		}
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName, args); }
		public T Get<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public void Set<T>(string fieldName, T val) { Log("set " + fieldName, new object[] { val }); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public void Dispose() { }
		public override string ToString() { return m_ClassName; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// Any class name is accepted here and nothing is logged for it. In Unity, a class the
		/// device cannot find throws.
		/// </summary>
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
		// The Java side calling the interface method (tests play the device with it).
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			args = args ?? new object[0];
			var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("No such proxy method: " + javaInterface + "." + methodName);
			var r = m.Invoke(this, args);
			return r as AndroidJavaObject;
		}
	}
}
