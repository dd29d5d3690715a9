// Stand-in for UnityEngine.Events (the engine): UnityAction and UnityEvent. Only what src/ calls.
// Invoke runs every runtime listener; an exception in one is logged and the rest still run.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Runtime listeners are kept outside the event object, so that an Instantiate copy of a
		// component starts without them, as in Unity.
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
		List<Delegate> listeners { get { return s_Listeners.GetValue(this, _ => new List<Delegate>()); } }

		protected void Add(Delegate call)
		{
			if (call != null)
				listeners.Add(call);
		}

		protected void Remove(Delegate call)
		{
			int i = listeners.IndexOf(call);
			if (i >= 0)
				listeners.RemoveAt(i);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		// Runs a snapshot, so listeners added or removed while invoking don't disturb this round.
		protected void Raise(Action<Delegate> call)
		{
			foreach (Delegate d in listeners.ToArray())
			{
				try
				{
					call(d);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { Raise(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { Raise(d => ((UnityAction<T0>)d)(arg0)); }
	}
}
