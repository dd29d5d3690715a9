// Stand-in for UnityEngine.SceneManagement (the engine). Scenes are engine content: loading one
// records the active scene name and, for a single (non-additive) load, destroys the previous scene's
// root objects except those kept with DontDestroyOnLoad, as the engine does. Nothing is built.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_Name;
		internal int m_Handle;
		public string name { get { return m_Name; } }
		public string path { get { return "Assets/Scenes/" + m_Name + ".unity"; } }
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		// The first scene's name; the start may set it before creating objects.
		public static string FirstSceneName = "Main";
		static int s_NextHandle = 1;
		static Scene s_Active;
		static readonly List<Scene> s_Loaded = new List<Scene>();
		static readonly List<SceneLoad> s_Pending = new List<SceneLoad>();

		sealed class SceneLoad
		{
			public string name; public LoadSceneMode mode; public AsyncOperation op; public int frame;
		}

		static void EnsureFirst()
		{
			if (s_Active.m_Handle != 0) return;
			s_Active = new Scene { m_Name = FirstSceneName, m_Handle = s_NextHandle++ };
			s_Loaded.Add(s_Active);
		}

		public static Scene GetActiveScene() { EnsureFirst(); return s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex) { Queue(sceneBuildIndex.ToString(), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(sceneBuildIndex.ToString(), LoadSceneMode.Single); }

		static AsyncOperation Queue(string name, LoadSceneMode mode)
		{
			EnsureFirst();
			if (string.IsNullOrEmpty(name))
			{
				Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1");
				return null;
			}
			var load = new SceneLoad { name = name, mode = mode, frame = Time.frameCount };
			load.op = new SceneLoadOperation(load);
			s_Pending.Add(load);
			return load.op;
		}

		sealed class SceneLoadOperation : AsyncOperation
		{
			readonly SceneLoad m_Load;
			// Loading takes a frame; then it waits at 0.9 until activation is allowed.
			public SceneLoadOperation(SceneLoad l) { m_Load = l; m_Progress = () => Time.frameCount > m_Load.frame ? 0.9f : 0f; }
		}

		// Called by EngineLoop once a frame: finishes loads that have had a frame and may activate.
		internal static void ProcessPending()
		{
			foreach (var l in s_Pending.ToArray())
			{
				if (Time.frameCount <= l.frame || !l.op.allowSceneActivation) continue;
				s_Pending.Remove(l);
				Activate(l);
				l.op.Complete();
			}
		}

		static void Activate(SceneLoad l)
		{
			var scene = new Scene { m_Name = l.name, m_Handle = s_NextHandle++ };
			if (l.mode == LoadSceneMode.Single)
			{
				foreach (var go in EngineLoop.AllGameObjects())
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
				s_Loaded.Clear();
				s_Loaded.Add(scene);
				s_Active = scene;
				Time.MarkLevelLoad();
			}
			else s_Loaded.Add(scene);
			Debug.Log("SceneManager: loaded scene '" + l.name + "' (" + l.mode + ")");
		}

		internal static void ResetScenes()
		{
			s_Pending.Clear(); s_Loaded.Clear(); s_Active = default(Scene);
		}
	}
}
