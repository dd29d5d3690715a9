// Stand-in for UnityEngine (the engine): the player loop (EngineLoop, stand-in only), Time, coroutines
// and their yield instructions, AsyncOperation. Lifecycle messages are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 0.02f;

		// Raised once a frame after Update/coroutines/LateUpdate (DOTween and Utage stand-ins advance here).
		public static event Action OnFrame;
		// Raised by Reset() after everything is destroyed, so other stand-ins can drop their state.
		public static event Action OnReset;
		public static bool QuitRequested { get; set; }

		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
		static bool s_QuitSent;
		static int s_PendingAsync;
		static readonly List<Action> s_NextFrame = new List<Action>();
		static readonly TimeSpan RealWaitLimit = TimeSpan.FromSeconds(5);
		static readonly AutoResetEvent s_AsyncSignal = new AutoResetEvent(false);

		class InvokeTimer { public MonoBehaviour owner; public string method; public float at; public float rate; public bool dead; }

		// ---- Registry ------------------------------------------------------------------------
		internal static void Register(GameObject go) { s_GameObjects.Add(go); }
		internal static void Unregister(GameObject go) { s_GameObjects.Remove(go); }
		internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }
		internal static GameObject[] AllGameObjects() { return s_GameObjects.ToArray(); }
		internal static void QueueDestroy(Object o) { s_DestroyQueue.Add(o); }
		internal static void DestroyLater(Object o, float t) { s_DelayedDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		// Real work running off the loop (WWW requests): while any is pending, a frame waits for it (up
		// to RealWaitLimit of real time), so that simulated time doesn't race ahead of the network and a
		// reply comes on the next frame however busy the machine is.
		internal static void BeginAsyncWork() { Interlocked.Increment(ref s_PendingAsync); }
		internal static void EndAsyncWork() { Interlocked.Decrement(ref s_PendingAsync); s_AsyncSignal.Set(); }

		// A reply that a device or service stand-in gives on the next frame; run before OnFrame, an
		// exception in one logged and the rest still run.
		internal static void NextFrame(Action reply) { s_NextFrame.Add(reply); }

		// ---- Running ---------------------------------------------------------------------------
		public static void Step()
		{
			DateTime until = DateTime.UtcNow + RealWaitLimit;
			while (Volatile.Read(ref s_PendingAsync) > 0 && DateTime.UtcNow < until)
				s_AsyncSignal.WaitOne(TimeSpan.FromMilliseconds(50));
			Time.Advance();
			RunStarts();
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Started && IsRunning(mb)) CallMessage(mb, "Update");
			SceneManagement.SceneManager.ProcessPending();
			RunCoroutines(false);
			RunInvokes();
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Started && IsRunning(mb)) CallMessage(mb, "LateUpdate");
			Action[] replies = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action reply in replies)
				try { reply(); } catch (Exception e) { Debug.LogException(e); }
			var onFrame = OnFrame;
			if (onFrame != null)
				foreach (Action a in onFrame.GetInvocationList())
					try { a(); } catch (Exception e) { Debug.LogException(e); }
			RunCoroutines(true);
			for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
			{
				var kv = s_DelayedDestroy[i];
				if (Time.time >= kv.Value) { s_DelayedDestroy.RemoveAt(i); Object.Destroy(kv.Key); }
			}
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (var mb in s_Behaviours.ToArray()) if (!Object.IsNull(mb)) CallMessage(mb, "OnApplicationQuit");
			}
			FlushDestroyed();
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (true)
			{
				bool ok;
				try { ok = done(); } catch (Exception e) { Debug.LogException(e); ok = false; }
				if (ok) return true;
				if (Time.unscaledTime >= end - 1e-4f) return false;
				Step();
			}
		}

		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1e-4f) Step();
		}

		public static void Reset()
		{
			foreach (var go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null)
					try { go.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
			foreach (var go in s_GameObjects.ToArray())
				try { go.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
			s_GameObjects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			s_DestroyQueue.Clear(); s_DelayedDestroy.Clear(); s_NextFrame.Clear();
			QuitRequested = false; s_QuitSent = false;
			Time.ResetClock();
			PlayerPrefs.DropCache();
			Resources.DropCache();
			AndroidJavaObject.CallLog.Clear();
			SceneManagement.SceneManager.ResetScenes();
			var r = OnReset;
			if (r != null)
				foreach (Action a in r.GetInvocationList())
					try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// Sends OnApplicationPause(bool) to every live behaviour, as the device would.
		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		static void Broadcast(string msg, object arg)
		{
			foreach (var mb in s_Behaviours.ToArray())
				if (!Object.IsNull(mb) && mb.gameObject.activeInHierarchy) SendTo(mb, msg, arg);
		}

		static bool IsRunning(MonoBehaviour mb) { return !Object.IsNull(mb) && mb.m_Enabled && mb.gameObject.activeInHierarchy; }

		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				var pending = s_Behaviours.Where(mb => !mb.m_Started && mb.m_Awoken && IsRunning(mb)).ToList();
				if (pending.Count == 0) return;
				foreach (var mb in pending)
				{
					if (mb.m_Started || !IsRunning(mb)) continue;
					mb.m_Started = true;
					CallMessage(mb, "Start");
				}
			}
		}

		static void FlushDestroyed()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (var o in batch)
				{
					o.m_DestroyPending = false;
					if (!o.m_Destroyed)
						try { o.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
				}
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- Messages --------------------------------------------------------------------------
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + paramCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// Lifecycle message with no arguments; an IEnumerator result (IEnumerator Start) runs as a coroutine.
		internal static void CallMessage(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			var r = Call(mb, m, null) as IEnumerator;
			if (r != null && !Object.IsNull(mb)) StartCoroutine(mb, r, null);
		}

		internal static bool SendTo(MonoBehaviour mb, string name, object value)
		{
			var m1 = FindMethod(mb.GetType(), name, 1);
			if (m1 != null && (value == null ? !m1.GetParameters()[0].ParameterType.IsValueType : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				var r = Call(mb, m1, new[] { value }) as IEnumerator;
				if (r != null) StartCoroutine(mb, r, null);
				return true;
			}
			var m0 = FindMethod(mb.GetType(), name, 0);
			if (m0 != null)
			{
				var r = Call(mb, m0, null) as IEnumerator;
				if (r != null) StartCoroutine(mb, r, null);
				return true;
			}
			return false;
		}

		// ---- Coroutines ------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
			if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, object routine)
		{
			foreach (var co in s_Coroutines)
				if (co.m_Owner == owner && !co.m_Done && (ReferenceEquals(co, routine) || ReferenceEquals(co.m_Root, routine) || (routine is string s && co.m_MethodName == s)))
					co.m_Done = true;
		}

		internal static void StopCoroutinesOf(MonoBehaviour owner)
		{
			foreach (var co in s_Coroutines) if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
		}

		static void Advance(Coroutine co)
		{
			co.m_WaitUntil = -1f; co.m_Realtime = false; co.m_WaitCond = null; co.m_EndOfFrame = false;
			co.m_WaitFrame = Time.frameCount + 1;
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y == null) return;
				if (y is WaitForSeconds ws) { co.m_WaitUntil = Time.time + ws.m_Seconds; return; }
				if (y is WaitForSecondsRealtime wr) { co.m_WaitUntil = Time.realtimeSinceStartup + wr.waitTime; co.m_Realtime = true; return; }
				if (y is WaitForEndOfFrame) { co.m_EndOfFrame = true; return; }
				if (y is Coroutine inner) { co.m_WaitCond = () => !inner.m_Done; return; }
				if (y is AsyncOperation op) { co.m_WaitCond = () => !op.isDone; return; }
				if (y is YieldInstruction yi) { co.m_WaitCond = () => yi.KeepWaiting; return; }
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_EndOfFrame != endOfFrame) continue;
				if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (!endOfFrame)
				{
					if (Time.frameCount < co.m_WaitFrame) continue;
					if (co.m_WaitUntil >= 0f && (co.m_Realtime ? Time.realtimeSinceStartup : Time.time) < co.m_WaitUntil - 1e-5f) continue;
					if (co.m_WaitCond != null)
					{
						bool wait;
						try { wait = co.m_WaitCond(); } catch (Exception e) { Debug.LogException(e); wait = false; }
						if (wait) continue;
					}
				}
				Advance(co);
			}
		}

		// ---- Invoke ------------------------------------------------------------------------------
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeTimer { owner = mb, method = method, at = Time.time + Math.Max(0f, time), rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			foreach (var t in s_Invokes) if (ReferenceEquals(t.owner, mb) && (method == null || t.method == method)) t.dead = true;
			s_Invokes.RemoveAll(t => t.dead);
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return s_Invokes.Any(t => !t.dead && ReferenceEquals(t.owner, mb) && (method == null || t.method == method));
		}
		static void RunInvokes()
		{
			foreach (var t in s_Invokes.ToArray())
			{
				if (t.dead) continue;
				if (Object.IsNull(t.owner)) { t.dead = true; continue; }
				if (Time.time < t.at - 1e-5f) continue;
				if (t.rate > 0f) t.at += t.rate; else t.dead = true;
				var m = FindMethod(t.owner.GetType(), t.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called."); t.dead = true; continue; }
				var r = Call(t.owner, m, null) as IEnumerator;
				if (r != null && !Object.IsNull(t.owner) && t.owner.gameObject.activeInHierarchy) StartCoroutine(t.owner, r, null);
			}
			s_Invokes.RemoveAll(t => t.dead);
		}
	}

	public static class Time
	{
		static float s_TimeScale = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Every frame lasts exactly FrameTime of simulated time, whereas Unity measures each
		/// frame's real duration.
		/// </summary>
		public static float deltaTime { get { return EngineLoop.FrameTime * s_TimeScale; } }
		/// <summary>
		/// Simulated like the rest rather than read from a wall clock as in Unity, so realtime
		/// waits pass with Step calls, not with real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		static float s_LevelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += EngineLoop.FrameTime;
		}
		internal static void MarkLevelLoad() { s_LevelLoadTime = time; }
		internal static void ResetClock() { time = 0f; unscaledTime = 0f; frameCount = 0; s_TimeScale = 1f; s_LevelLoadTime = 0f; }
	}

	public class YieldInstruction
	{
		// Stand-in only: a coroutine that yields this instruction waits while it answers true.
		public virtual bool KeepWaiting { get { return false; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done, m_Realtime, m_EndOfFrame;
		internal int m_WaitFrame;
		internal float m_WaitUntil = -1f;
		internal Func<bool> m_WaitCond;
		internal Coroutine() { }
		public override bool KeepWaiting { get { return !m_Done; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_End = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_End < 0f) m_End = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_End;
				if (!wait) m_End = -1f;
				return wait;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> m_IsDone;
		internal Func<float> m_Progress;
		internal bool m_Done;
		public bool isDone { get { if (!m_Done && m_IsDone != null && m_IsDone()) Complete(); return m_Done; } }
		public float progress { get { return isDone ? 1f : m_Progress != null ? m_Progress() : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		public override bool KeepWaiting { get { return !isDone; } }
		internal void Complete()
		{
			if (m_Done) return;
			m_Done = true;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
