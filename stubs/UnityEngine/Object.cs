// Stand-in for UnityEngine (the engine): Object, GameObject, Component, Behaviour, MonoBehaviour.
// Only what src/ calls, plus what the other stand-ins build on. Lifecycle runs on EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		static int s_nextId = 1;
		internal int m_InstanceId = s_nextId++;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			var o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}
		public override int GetHashCode() { return m_InstanceId; }

		// ---- Instantiate -----------------------------------------------------------------
		public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)CloneObject(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)CloneObject(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneObject(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)CloneObject(original, parent, false, position, rotation); }
		public static Object Instantiate(Object original) { return CloneObject(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return CloneObject(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return CloneObject(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return CloneObject(original, parent, false, position, rotation); }

		static Object CloneObject(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp != null) srcGo = srcComp.gameObject;
			if (srcGo == null)
			{
				// Objects that are neither GameObjects nor components are copied shallowly here,
				// so every reference field of the copy points to the same instance as the
				// original's. Unity instead duplicates the object's serialized data.
				var copy = (Object)original.MemberwiseClone();
				copy.m_InstanceId = s_nextId++;
				copy.m_Destroyed = false; copy.m_DestroyPending = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneHierarchy(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var kv in map.ToList())
				if (kv.Key is Component && !(kv.Key is Transform)) CopyComponentFields((Component)kv.Key, (Component)kv.Value, map);
			var rt = root.transform;
			var st = srcGo.transform;
			if (parent == null || worldStays)
			{
				rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; rt.m_LocalScale = st.lossyScale;
			}
			if (parent != null) rt.SetParentInternal(parent, worldStays);
			if (pos.HasValue) rt.position = pos.Value;
			if (rot.HasValue) rt.rotation = rot.Value;
			GameObject.ActivateNew(root);
			return srcComp != null ? (Object)map[srcComp] : root;
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, true);
			go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			src.transform.CopyStateTo(go.transform);
			map[src.transform] = go.transform;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || IsNull(c)) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				if (copy is MonoBehaviour mb) EngineLoop.Register(mb);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children.ToArray())
			{
				var cgo = CloneHierarchy(child.gameObject, map);
				cgo.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cgo.transform);
			}
			return go;
		}

		static readonly HashSet<Type> s_engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		// Fields declared by the engine stand-ins (namespace UnityEngine...) are all copied; fields of
		// the game's own scripts follow the engine's rule: only serialized fields (public or
		// [SerializeField], of a serializable type) are copied, the rest keep their initial values.
		static void CopyComponentFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (var t = src.GetType(); t != null && !s_engineBases.Contains(t); t = t.BaseType)
			{
				bool all = (t.Namespace ?? "").StartsWith("UnityEngine");
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!all && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, 0);
		}
		static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (depth > 0 && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			string ns = t.Namespace ?? "";
			if (ns.StartsWith("UnityEngine")) return true;
			if (ns.StartsWith("System")) return false;
			return t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object uo) { object m; return map.TryGetValue(uo, out m) ? m : v; }
			if (v is Delegate d) return RemapDelegate(d, map);
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			object done;
			if (!t.IsValueType && map.TryGetValue(v, out done)) return done;
			if (v is Array arr)
			{
				var na = (Array)arr.Clone();
				map[v] = na;
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			bool deep = t.IsValueType ? !t.IsPrimitive : (t.IsSerializable || (t.Namespace ?? "").StartsWith("UnityEngine"));
			if (!deep || (t.Namespace ?? "").StartsWith("System")) return v;
			var copy = s_memberwise.Invoke(v, null);
			if (!t.IsValueType) map[v] = copy;
			for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				}
			return copy;
		}
		// A listener on an object inside the copied hierarchy is re-aimed at the copy.
		static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (var part in d.GetInvocationList())
			{
				object target;
				var p = part;
				if (part.Target != null && map.TryGetValue(part.Target, out target))
					try { p = Delegate.CreateDelegate(part.GetType(), target, part.Method); } catch { p = part; }
				result = Delegate.Combine(result, p);
			}
			return result;
		}
		static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal sealed class ReferenceEqualityComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
			public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		// ---- Destroy ---------------------------------------------------------------------
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (t > 0f) { EngineLoop.DestroyLater(obj, t); return; }
			if (obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			EngineLoop.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored, so any object is destroyed at once; Unity refuses to
		/// destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { m_Destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ------------------------------------------------------------------------
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Only GameObjects and their components are searched in this stub, so loaded
		/// ScriptableObjects and other objects outside the scene are never returned. Unity's
		/// FindObjectsOfType returns them as well.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (var go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (var c in go.m_Components) if (!IsNull(c) && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { ActivateNew(this); }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(string name, bool internalCtor)
		{
			this.name = name;
			// Every GameObject gets a RectTransform in this stub, while in Unity only UI objects
			// have one and the rest get a plain Transform. For the same reason, AddComponent of
			// RectTransform returns the existing component here instead of replacing the Transform
			// as Unity does.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub; Unity throws when a tag that is not
		/// defined in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			ChangeHierarchy(this, () => m_ActiveSelf = value);
		}

		// Runs change(), then raises Awake/OnEnable/OnDisable for objects whose activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			var all = new List<GameObject>();
			Collect(root, all);
			var before = all.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < all.Count; i++)
			{
				var g = all[i];
				if (g.m_Destroyed) continue;
				bool now = g.activeInHierarchy;
				if (now == before[i]) continue;
				if (now) g.RaiseActivated();
				else g.RaiseDeactivated();
			}
		}
		static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (var c in g.transform.m_Children) Collect(c.gameObject, list);
		}
		// For a freshly built hierarchy (new GameObject, Instantiate): Awake/OnEnable where active.
		internal static void ActivateNew(GameObject root)
		{
			var all = new List<GameObject>();
			Collect(root, all);
			foreach (var g in all) if (!g.m_Destroyed && g.activeInHierarchy) g.RaiseActivated();
		}
		void RaiseActivated()
		{
			foreach (var c in m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || IsNull(mb) || !activeInHierarchy) continue;
				mb.EnsureAwake();
				if (mb.m_Enabled && !IsNull(mb) && activeInHierarchy) mb.RaiseEnable();
			}
		}
		void RaiseDeactivated()
		{
			foreach (var c in m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || IsNull(mb)) continue;
				mb.RaiseDisable();
				EngineLoop.StopCoroutinesOf(mb);
			}
		}

		// ---- Components ------------------------------------------------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return m_Transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && req != type && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			var comp = (Component)Activator.CreateInstance(type, true);
			CreateSerializedEvents(comp);
			comp.m_GameObject = this;
			m_Components.Add(comp);
			var mb = comp as MonoBehaviour;
			if (mb != null)
			{
				EngineLoop.Register(mb);
				if (activeInHierarchy)
				{
					mb.EnsureAwake();
					if (mb.m_Enabled && !IsNull(mb) && activeInHierarchy) mb.RaiseEnable();
				}
			}
			return comp;
		}

		// The engine's serializer leaves no serialized UnityEvent field of a component null (public, or [SerializeField]).
		static void CreateSerializedEvents(Component comp)
		{
			for (var t = comp.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(comp) == null
						&& (f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(comp, Activator.CreateInstance(f.FieldType));
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in m_Components) if (!IsNull(c) && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_Components.Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			var c = GetComponent(type);
			if (c != null) return c;
			foreach (var ch in transform.m_Children)
			{
				c = ch.gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			CollectChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents(type));
			foreach (var ch in transform.m_Children) ch.gameObject.CollectChildren(type, includeInactive, list);
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.m_Parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		// ---- Messages --------------------------------------------------------------------
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;   // messages are not sent to inactive objects
			bool found = false;
			foreach (var c in m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || IsNull(mb)) continue;
				found |= EngineLoop.SendTo(mb, methodName, value);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// The options argument is ignored: each object is messaged with DontRequireReceiver, so no
		/// error is logged when nothing receives the message, unlike Unity when RequireReceiver is
		/// given.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			var all = new List<GameObject>();
			Collect(this, all);
			foreach (var g in all) if (g.activeInHierarchy) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		// ---- Find ------------------------------------------------------------------------
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			string rest = parts.Length > 1 ? string.Join("/", parts, 1, parts.Length - 1) : null;
			foreach (var go in EngineLoop.AllGameObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (rooted && go.transform.m_Parent != null) continue;
				if (rest == null) return go;
				var t = go.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that matches nothing gives an empty array in this stub, even when that tag is
			// not defined; Unity throws for a tag that is not defined in the project.
			return EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			var all = new List<GameObject>();
			Collect(this, all);
			if (activeInHierarchy)
				foreach (var g in all) if (g.activeInHierarchy) g.RaiseDeactivated();
			foreach (var g in all)
				foreach (var c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && !IsNull(mb)) mb.RaiseDestroy();
			if (transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
			transform.m_Parent = null;
			foreach (var g in all)
			{
				foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) EngineLoop.StopCoroutinesOf(mb); }
				g.m_Destroyed = true;
				EngineLoop.Unregister(g);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : ""; } set { if (m_GameObject != null) m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_GameObject.GetComponentsInChildren(includeInactive, results); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is MonoBehaviour mb)
			{
				mb.RaiseDisable();
				mb.RaiseDestroy();
				EngineLoop.StopCoroutinesOf(mb);
			}
			if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
			m_Destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				var mb = this as MonoBehaviour;
				if (mb == null || IsNull(this) || gameObject == null || !gameObject.activeInHierarchy || !mb.m_Awoken) return;
				if (value) mb.RaiseEnable(); else mb.RaiseDisable();
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !IsNull(this) && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_EnableRaised, m_DestroyRaised;

		internal void EnsureAwake()
		{
			if (m_Awoken) return;
			m_Awoken = true;
			EngineLoop.CallMessage(this, "Awake");
		}
		internal void RaiseEnable()
		{
			if (m_EnableRaised || !m_Awoken) return;
			m_EnableRaised = true;
			EngineLoop.CallMessage(this, "OnEnable");
		}
		internal void RaiseDisable()
		{
			if (!m_EnableRaised) return;
			m_EnableRaised = false;
			EngineLoop.CallMessage(this, "OnDisable");
		}
		internal void RaiseDestroy()
		{
			if (m_DestroyRaised || !m_Awoken) return;
			m_DestroyRaised = true;
			EngineLoop.CallMessage(this, "OnDestroy");
		}


		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
			return e == null ? null : EngineLoop.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(this, routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutine(this, methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutinesOf(this); }

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

	}
}
