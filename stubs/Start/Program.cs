// Stand-in for the engine loading the game's first scene (scenes are engine content): settings for this machine, the objects
// that startup finds (by name, with their components and serialized fields), and the player loop until Application.Quit or a time limit.
// Run from the repository: mono Start.exe [--seconds N] [--data DIR]. Starts the server stand-in in-process unless STUB_SERVER_URL is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using DalneRio;
using Manager;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;

public static class StartProgram
{
	static readonly Dictionary<string, GameObject> scene = new Dictionary<string, GameObject>();
	static readonly List<GameObject> roots = new List<GameObject>();

	static int Main(string[] args)
	{
		var utf8 = new System.Text.UTF8Encoding(false);
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), utf8) { AutoFlush = true });
		Console.SetError(new StreamWriter(Console.OpenStandardError(), utf8) { AutoFlush = true });
		float seconds = 40f;
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--data") data = args[++i];
		}
		string repo = FindRepo();
		if (repo == null) { Console.Error.WriteLine("Run it from the repository (the folder with Assembly-CSharp.csproj)."); return 2; }

		// 1. Settings: this machine's folders, and the server stand-in that every http(s) request goes to.
		data = Path.GetFullPath(data ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
			?? Path.Combine(Path.GetTempPath(), "stories-start-" + System.Diagnostics.Process.GetCurrentProcess().Id));
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(repo, "StreamingAssets"));
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(repo, "Resources"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", repo);
		StubServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STUB_SERVER_URL")))
		{
			server = StubServer.Start(0, Path.Combine(repo, "StreamingAssets"));
			server.Log = line => Console.WriteLine("[server " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s] " + line);
			Environment.SetEnvironmentVariable("STUB_SERVER_URL", server.Url);
		}
		Console.WriteLine("[start] data " + data + ", server " + Environment.GetEnvironmentVariable("STUB_SERVER_URL") + ", " + seconds + " s");
		LoadFirstScene();

		// 3. The player loop, until Application.Quit or the time limit.
		EngineLoop.RunUntil(() => EngineLoop.QuitRequested, seconds);
		Console.WriteLine("[start] stopped at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s"
			+ (EngineLoop.QuitRequested ? " (Application.Quit)" : " (time limit)") + "; tables read: stories " + N(() => StoryContentManager.Instance.storyContentList.Count)
			+ ", texts " + N(() => LanguageManager.Instance.localLanguageDict.Count)
			+ ", chapter costs " + N(() => ProgressDataManager.Instance.TempClassList.Count)
			+ ", shop " + N(() => ShopDataManager.Instance.shopItemList.Count) + "+" + N(() => ShopDataManager.Instance.activityItemList.Count)
			+ ", pushes " + N(() => NotificationMessage.Instance.PushList.Count)
			+ ", cards " + N(() => CollectionDataManager.Instance.CardDataList.Count)
			+ ", month card " + N(() => ActivityManager.Instance.ActivityDataList.Count)
			+ ", invites " + N(() => InviteDataManager.Instance.InviteDataList.Count)
			+ ", prices " + N(() => PriceLvManager.Instance.PriceLevelList.Count));
		if (server != null)
			server.Stop();
		return 0;
	}

	// 2. The first scene, as the engine would load it (tests load it the same way).
	public static void LoadFirstScene()
	{
		scene.Clear();
		roots.Clear();
		// 2. The first scene: the loader and database reader (job 1), the managers that their Instance getters find...
		// (under Root1, which the game keeps through the tutorial's and the chapters' scene loads, as the tables are read once)
		Go("Root1/LoadAsset", typeof(LoadAsset), typeof(SqliteHelper), typeof(Text), typeof(RemoteNotification), typeof(SqliteDataManager))
			.GetComponent<LoadAsset>().rootPath = "http://assets.example/Stories/client/versions/";
		Go("Root1/Managers", typeof(StoryContentManager), typeof(LanguageManager), typeof(NotificationMessage));
		Go("Root1/Managers", typeof(Notification));   // the reminders scheduled when the game pauses
		Go("Root1/LandStManager/Text", typeof(Text), typeof(ShopDataManager), typeof(CollectionDataManager), typeof(InviteDataManager),
			typeof(ActivityManager), typeof(ProgressDataManager), typeof(PriceLvManager));
		Go("LANRENO", typeof(LANRENO), typeof(SWAccessManager), typeof(SWNotificationManager), typeof(SWXSellManager), typeof(HeartBeatManager));
		// ...the parents that dialogs and the waiting panel are put under (their prefabs are engine content)...
		foreach (string parent in new[] { "InfoPanelParent", "InfoContainer", "ClosePanel", "LoadWaitPanelParent" })
			Go("Root1/" + parent);

		// ...and the intro (teaching) and main canvases that the start check's reply opens (StoriesWindowCtr, job 2).
		var windows = Add<StoriesWindowCtr>("Root1/TeachingCanvas");
		Add<CanvasGroup>("Root1/TeachingCanvas");
		Add<CanvasGroup>("Root1/TeachingCanvas/TeachingScreen/BGIcon/Image");
		Add<CanvasGroup>("Root1/MainCanvas");
		const string screen = "Root1/MainCanvas/MainScreen/", menu = screen + "Mask/FunctionBtn/";
		Add<Button>(menu + "Button/menu_BG");
		Add<Animator>(menu + "Button/menu_Animation001");
		Add<CanvasGroup>(menu + "FalseMenu");
		foreach (string b in new[] { "setting", "facebook", "profile", "invite", "collect" })
			Add<Button>(menu + "FalseMenu/" + b);
		var invites = Add<InviteInfoManager>(menu + "HasNewGetInfo");
		Set(invites, "cg", Add<CanvasGroup>(menu + "HasNewGetInfo/NewReward"));
		Set(invites, "cgInvite", Add<CanvasGroup>(menu + "HasNewGetInfo/NewRewardInMenu"));
		Add<CanvasGroup>(screen + "MaskBg/Image");
		Go(screen + "Mask/FalseMenu");
		Go(screen + "ScrollPanel/ScrollRect/ViewPoint/Content");
		// A returning player's login panel (GameStartData), hidden until the intro shows it, and what its reply fills:
		// the coffee countdown (FreeCoffeeManager) and the home story carousel (MainScripts).
		Add<FreeCoffeeManager>(screen + "Coffe");
		Add<Text>(screen + "Coffe/TimeCounter/TimeContent");
		const string carousel = screen + "StoryScrollRect";
		var home = Add<MainScripts>(carousel);
		Add<ScrollRect>(carousel);
		foreach (string field in new[] { "storyContentParent", "raycastPanel", "bottomBg", "anchorPos", "anchorPosTemp" })
			Set(home, field, Go(carousel + "/" + field));
		Set(home, "rootCanvas", Go("Root1").transform);
		Set(home, "maskCanvas", Go(screen + "Mask").transform);
		Set(home, "extraImg", Add<Image>(carousel + "/ExtraImage"));
		var login = Add<CanvasGroup>("Root1/MainCanvas/LoginPanel");
		Set(Add<GameStartData>("Root1/MainCanvas/LoginPanel"), "title", Add<Text>("Root1/MainCanvas/LoginPanel/Title"));
		login.gameObject.SetActive(false);
		Set(windows, "loginP", login);
		// A first run's background and language choice (LanguageSelectPanel), hidden until the intro shows them.
		windows.MBG = Add<CanvasGroup>("Root1/MBG");
		windows.selectPanel = Add<CanvasGroup>("Root1/LanguageSelectPanel");
		Add<PopWindowAnimator>("Root1/LanguageSelectPanel").popWindow = windows.selectPanel.gameObject;
		Add<LanguageSelectPanel>("Root1/LanguageSelectPanel").MBg = windows.MBG.gameObject;
		Add<Button>("Root1/LanguageSelectPanel/Buttons/BtnCN");
		Add<Button>("Root1/LanguageSelectPanel/Buttons/BtnTW");
		// The load screen (ChapterLoad) that the language choice shows while the tutorial scene loads.
		var load = Add<ChapterLoad>("Root1/LoadScreen");
		load.titleText = Add<Text>("Root1/LoadScreen/TitleText");
		load.textMain = Add<Text>("Root1/LoadScreen/TextMain");
		load.textCount = Add<Text>("Root1/LoadScreen/TextCount");
		load.prossesBar = Add<Slider>("Root1/LoadScreen/ProgressBar");
		foreach (string hidden in new[] { "Root1/MBG", "Root1/LanguageSelectPanel", "Root1/LoadScreen" })
			Go(hidden).SetActive(false);

		// Loading the scene: Awake and OnEnable everywhere, then Start and Update on the loop.
		foreach (var root in roots)
			root.SetActive(true);
	}

	// The object at a path like "Root1/MainCanvas", made on first use; scene roots stay inactive until the scene is loaded.
	public static GameObject Go(string path, params Type[] components)
	{
		GameObject go;
		if (!scene.TryGetValue(path, out go))
		{
			int slash = path.LastIndexOf('/');
			go = new GameObject(path.Substring(slash + 1));
			if (slash < 0) { go.SetActive(false); roots.Add(go); }
			else go.transform.SetParent(Go(path.Substring(0, slash)).transform, false);
			scene[path] = go;
		}
		foreach (var t in components)
			go.AddComponent(t);
		return go;
	}

	static string N(Func<int> count) { try { return count().ToString(); } catch (Exception) { return "?"; } }

	static T Add<T>(string path) where T : Component { return Go(path).AddComponent<T>(); }

	// A serialized field as the scene sets it.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static string FindRepo()
	{
		for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
				return dir.FullName;
		return null;
	}
}
