using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using StandIn.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

/// <summary>Jobs 2 to 7: intro, login and player data, Facebook, reset, profile panel, balances.</summary>
public class LoginTests : GameFixture
{
    GetProperty property;
    StatusBarManager statusBar;
    Text coffeeBar, diamondBar;

    // The running game: the first scene with the status bar and the prefabs that login loads, started up
    // against the server stand-in until the intro (StoriesWindowCtr.TweenShow) has taken its path.
    void StartGame(Action<StubServer> before = null)
    {
        // Statics outlive a test, so each start clears them. hasEnter must begin false or the wait
        // on it below passes at once. storyInfo must begin empty or the wait on its count ends
        // before any login.
        SqliteDataManager.hasEnter = false;
        LevelInfo.storyInfo.Clear();
        ProgressManager.selectionId.Clear();
        ProgressManager.parameArray.Clear();
        RefreshCostUI.refreshAllCostUI = null;
        RefreshCostUI.refreshMainUI = null;
        RefreshCostUI.isAccessLogin = false;
        WindowMgr.Instance = null;
        FacebookLogin.needToBind = false;
        ChapterEventNew.CurStoryName = null;
        // The server is up before the callback, so the callback can seed players and files. It
        // runs before the first scene loads, so the intro sees that state.
        StartServer();
        if (before != null)
            before(Server);
        // These prefabs are registered by name before the scene loads, because login instantiates
        // them from Resources.Prefabs as soon as it shows a wait or a notice.
        GameObject prefabs = Prefabs();
        LoadWaitingPanel wait = Make<LoadWaitingPanel>("LoadWaitingPanel", prefabs);
        Set(wait, "iconImage", Make<Image>("Icon", wait.gameObject));
        Resources.Prefabs["LoadWaitingPanel"] = wait.gameObject;
        InfoPanel info = Make<InfoPanel>("InfoPanel", prefabs);
        info.gameObject.AddComponent<CanvasGroup>();
        info.gameObject.AddComponent<PopWindowAnimator>().popWindow = info.gameObject;
        Set(info, "infoContent", Make<Text>("Content", info.gameObject));
        foreach (string field in new[] { "confirmOne", "confirmTwo", "backBtn" })
            Set(info, field, Make<Button>(field, info.gameObject));
        Set(info, "confirmOneContent", Make<Text>("Label", info.transform.Find("confirmOne").gameObject));
        Set(info, "confirmTwoContent", Make<Text>("Label", info.transform.Find("confirmTwo").gameObject));
        Set(info, "btnTypeOne", Make<Transform>("BtnTypeOne", info.gameObject).gameObject);
        Set(info, "btnTypeTwo", Make<Transform>("BtnTypeTwo", info.gameObject).gameObject);
        Resources.Prefabs["InfoPanel"] = info.gameObject;

        StartProgram.LoadFirstScene();
        // The home screen's status bar and balances (job 7), as the first scene holds them.
        statusBar = StartProgram.Go("Root1/MainCanvas/StatusBar", typeof(StatusBarManager)).GetComponent<StatusBarManager>();
        coffeeBar = StartProgram.Go("Root1/MainCanvas/StatusBar/Coffe/Add/Text", typeof(Text)).GetComponent<Text>();
        diamondBar = StartProgram.Go("Root1/MainCanvas/StatusBar/Diamond/Add/Text", typeof(Text)).GetComponent<Text>();
        property = StartProgram.Go("Root1/GetProperty", typeof(GetProperty)).GetComponent<GetProperty>();
        // The status bar is wired in by hand so that balance updates reach coffeeBar and
        // diamondBar.
        property.status = statusBar;
        StartProgram.Go("Root1/CofAndDia", typeof(CofAndDia));
        StartProgram.Go("Root1/MainCanvas", typeof(MainCanvasCtr));
        // hasEnter marks the data layer as ready. The 2.5 seconds after it let the intro run its
        // tween and choose a path.
        Assert.True(EngineLoop.RunUntil(() => SqliteDataManager.hasEnter, 10));
        EngineLoop.Run(2.5f);
        // A returning player's automatic login, when it reaches its end (a first run or a refused one does not).
        EngineLoop.RunUntil(() => LevelInfo.storyInfo.Count > 0, 3);
    }

    // A guest the server already knows, saved on this device as the game's login saved it (IDInfo, "id", and the
    // prefs that make the next start log in by itself).
    string SavedGuest()
    {
        // The login goes straight to the gateway, not through the game, so the player exists
        // before the game starts.
        string reply = Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "uid", "1" } });
        // The raw reply is saved as IDInfo, the same JSON the game later reads "uid", "tok" and
        // "ttp" from.
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), reply);
        PlayerPrefs.SetString("id", Field(reply, "uid"));
        PlayerPrefs.SetInt("IsFirstLoad", 1);
        PlayerPrefs.SetInt("DefaultLogin", 1);
        return Field(reply, "uid");
    }

    // A first run to the tutorial's end: the language tap loads the tutorial's scene, whose scenario shows its login panel
    // at its end (the "LoginPanel" command to TestRecieveMessage). That scene's objects are engine content, built here.
    static void PlayTheTutorialToItsLoginPanel()
    {
        Click("Root1/LanguageSelectPanel/Buttons/BtnCN");
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
        GameStartData panel = Make<GameStartData>("LoginPanel", new GameObject("TutorialCanvas"));
        panel.gameObject.AddComponent<CanvasGroup>();
        Set(panel, "title", Make<Text>("Title", panel.gameObject));
        foreach (string button in new[] { "login", "reset", "FacebookLoginBtn" })
            Set(panel, button, Make<Button>(char.ToUpper(button[0]) + button.Substring(1), panel.gameObject));
        AdvEngine engine = Make<AdvEngine>("AdvEngine");
        TestRecieveMessage receiver = Make<TestRecieveMessage>("ResieveMessage");
        receiver.engine = engine;
        receiver.LoginPanel = panel.gameObject;
        engine.ScenarioPlayer.SendMessageTarget = receiver.gameObject;
        // One frame lets the new components start before the command is sent.
        EngineLoop.Step();
        engine.SendMessageCommand("LoginPanel");
        // An alpha of 1 is how the panel shows; the tests read 0 as hidden.
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
    }

    // The profile window (its prefab "PlayerInfo", as the scene's assets hold it), opened from the home menu.
    static void OpenProfile()
    {
        GameObject holder = Prefabs();
        PlayerInfoPanel panel = Make<PlayerInfoPanel>("PlayerInfo", holder);
        panel.gameObject.AddComponent<CanvasGroup>();
        panel.gameObject.AddComponent<PopWindowAnimator>().popWindow = panel.gameObject;
        foreach (string image in new[] { "PlayerHead", "LogoutImage" })
            Set(panel, image, Make<Image>(image, panel.gameObject));
        foreach (string text in new[] { "NickName", "LogoutInfo", "playerId" })
            Set(panel, text, Make<Text>(text, panel.gameObject));
        foreach (string button in new[] { "ContractService", "LogoutBtn", "FBLogin", "WechatLogin" })
            Set(panel, button, Make<Button>(button, panel.gameObject));
        // The prefab must be registered before the menu click, which instantiates it by this name.
        Resources.Prefabs["PlayerInfo"] = panel.gameObject;
        // The menu is opened first so the profile entry can be clicked; the half second after
        // covers the pop animation.
        Click("MainScreen/Mask/FunctionBtn/Button/menu_BG");
        Click("MainScreen/Mask/FunctionBtn/FalseMenu/profile");
        EngineLoop.Run(0.5f);
    }

    static string TextOf(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    static string Field(string json, string key) { return new JSONObject(json).ToDictionary()[key]; }

    /// <summary>
    /// The match is on the request's last space-separated token. " login" therefore does not match
    /// "attribute/…" requests, and "giveToken/Google" or "event=access" can be matched whole.
    /// </summary>
    bool Sent(string cmd) { return Server.Requests().Any(r => r.EndsWith(" " + cmd)); }

    static void Click(string path) { GameObject.Find(path).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void IntroOnAFirstRunOpensTheLanguageChoiceAndLogsNobodyIn()
    {
        StartGame();

        Assert.True(GameObject.Find("Root1/LanguageSelectPanel").activeSelf);
        Assert.Equal(1f, GameObject.Find("Root1/MBG").GetComponent<CanvasGroup>().alpha);
        Assert.Null(GameObject.Find("Root1/TeachingCanvas"));
        // On a first run nothing is sent until the language is chosen and the tutorial is played.
        Assert.False(Sent("getInfos") || Sent("login"));
    }

    [Fact]
    public void IntroLogsAReturningPlayerInFromTheSavedIdInfo()
    {
        string uid = null;
        StartGame(s =>
        {
            uid = SavedGuest();
            Player p = s.GetPlayer(uid);
            p.Energy = 2;
            p.Cash = 45;
            StoryState story = p.Story("101");
            // The server's Unlock flag reads back in the game as IsLock true.
            story.Id = 3; story.Unlock = true; story.MaxUnlocked = 3;
            story.Vars["love"] = "5";
            story.PaidChoices.Add("101_ch2_dia_3");
            // Ten days from the server's date come back as leftDays 10.
            p.MonthCardEnd = s.Now.Date.AddDays(10);
            p.InvitedCount = 12;
            // The seeded 12 invites show up in InviteNumList, whose entries stop rising at 12.
            p.ClaimedTiers.Add(5);
            p.InvitedBy = "10099";
        });
        EngineLoop.Run(1);

        Assert.True(Sent("getInfos"));
        Assert.Equal("2", property.coffeNum);
        Assert.Equal("45", diamondBar.text);
        Assert.Equal(3, LevelInfo.storyInfo["101"].Id);
        Assert.True(LevelInfo.storyInfo["101"].IsLock);
        // Story 102 is not seeded, so it starts at Id 1.
        Assert.Equal(1, LevelInfo.storyInfo["102"].Id);
        Assert.Equal("5", ProgressManager.parameArray["101"]["love"]);
        Assert.Contains("101_ch2_dia_3", ProgressManager.selectionId["101"]);
        Assert.True(AvatorController.boughtList[2]);
        Assert.True(RewardData.hasBought);
        Assert.Equal(10, RewardData.leftDays);
        Assert.True(RewardData.todayGet);
        Assert.Equal(5, AdsDataManager.leftTimes);
        Assert.True(InviteCodeDataManager.hasEnterCode);
        Assert.Equal(new List<int> { 5, 10, 12, 12, 12 }, InviteCodeDataManager.InviteNumList);
        Assert.Equal(1f, GameObject.Find("MainScreen/Mask/FunctionBtn/HasNewGetInfo/NewReward").GetComponent<CanvasGroup>().alpha);
        Assert.Null(GameObject.Find("Root1/TeachingCanvas"));
        Assert.Equal(0f, GameObject.Find("Root1/MainCanvas/LoginPanel").GetComponent<CanvasGroup>().alpha);
        Assert.False(GameObject.Find("LoadWaitPanelParent").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void GuestLoginSavesIdInfoLoadsTheNewPlayerAndSendsThePushToken()
    {
        StartGame();
        PlayTheTutorialToItsLoginPanel();
        Click("TutorialCanvas/LoginPanel/Login");
        // All three must hold together: the push token and the access event are sent after the
        // player data loads.
        Assert.True(EngineLoop.RunUntil(() => Sent("giveToken/Google") && Sent("event=access") && LevelInfo.storyInfo.Count == 3, 5));

        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        Player p = Server.GetPlayer(uid);
        Assert.Equal(p.Tok, GameStartData.LoadJsonFromFile("IDInfo", "tok"));
        Assert.Equal("guest", GameStartData.LoadJsonFromFile("IDInfo", "ttp"));
        Assert.Equal(uid, PlayerPrefs.GetString("id"));
        Assert.Equal("standin-fcm-token-0001", p.PushTokens["Google"]);
        // These are the balances a new guest starts with: 3 coffee and 20 diamonds.
        Assert.Equal("3", coffeeBar.text);
        Assert.Equal("20", diamondBar.text);
        Assert.All(LevelInfo.storyInfo.Values, l => Assert.Equal(1, l.Id));
        Assert.Equal(1, PlayerPrefs.GetInt("101ShowTypeOne"));
        Assert.False(RewardData.hasBought);
        Assert.Equal(1, PlayerPrefs.GetInt("DefaultLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsFirstLoad"));
    }

    [Fact]
    public void FacebookBindFromTheProfileBindsTheGuestAndShowsTheFacebookAccount()
    {
        string uid = null;
        StartGame(s =>
        {
            uid = SavedGuest();
        });
        OpenProfile();
        // The sign-in is set before the click so the SDK reports a signed-in user straight away.
        FB.TestLogIn("fb-2001", "fb-token", "Mei", "Lin");
        Click("MainCanvas/PlayerInfo/FBLogin");
        Assert.True(EngineLoop.RunUntil(() => Sent("attribute/bind") && PlayerPrefs.GetInt("FacebookLogin") == 1, 5));
        EngineLoop.Run(1);

        Assert.Equal("fb-2001", Server.GetPlayer(uid).FacebookId);
        Assert.Equal("70", diamondBar.text);
        Assert.Equal("綁定成功", TextOf("InfoPanelParent/InfoPanel(Clone)/Content"));
        // Binding clears DefaultLogin.
        Assert.Equal(0, PlayerPrefs.GetInt("DefaultLogin"));
        // First and last names are joined with no space: "Mei" + "Lin" gives "MeiLin".
        Assert.Equal("MeiLin", TextOf("MainCanvas/PlayerInfo/NickName"));
        Assert.Equal("ID : " + uid, TextOf("MainCanvas/PlayerInfo/playerId"));
        Assert.True(GameObject.Find("MainCanvas/PlayerInfo/LogoutBtn").activeSelf);
        // GameObject.Find skips inactive objects, so null means the button is hidden or gone.
        Assert.Null(GameObject.Find("MainCanvas/PlayerInfo/FBLogin"));
        // The avatar is cached under the hash of its URL.
        Assert.True(File.Exists(FacebookLogin.FaceBookCachePath + FacebookLogin.headUrl.GetHashCode()));
    }

    [Fact]
    public void FacebookAccountOfAnotherPlayerSwitchesToThatPlayerOnConfirm()
    {
        string other = null;
        StartGame(s =>
        {
            // The Facebook player is created on the server first, so the search after the sign-in
            // finds it.
            other = Field(s.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "pid", "fb-3001" } }), "uid");
            SavedGuest();
        });
        OpenProfile();
        FB.TestLogIn("fb-3001", "fb-token");
        Click("MainCanvas/PlayerInfo/FBLogin");
        Assert.True(EngineLoop.RunUntil(() => Sent("attribute/search"), 5));
        EngineLoop.Run(1);
        Assert.Equal("這個Facebook帳號已有遊戲紀錄，要切換過去嗎？", TextOf("InfoPanelParent/InfoPanel(Clone)/Content"));
        // Nothing is bound until the switch is confirmed.
        Assert.False(Sent("attribute/bind"));

        Click("InfoPanelParent/InfoPanel(Clone)/confirmTwo");
        // Two getInfos: one from the start, one from the login as the other player.
        Assert.True(EngineLoop.RunUntil(() => GameStartData.LoadJsonFromFile("IDInfo", "uid") == other && Server.Requests().Count(r => r.EndsWith(" getInfos")) == 2, 5));
        Assert.Equal("facebook", GameStartData.LoadJsonFromFile("IDInfo", "ttp"));
        Assert.Equal(1, PlayerPrefs.GetInt("FacebookLogin"));
        Assert.Equal(other, PlayerPrefs.GetString("id"));
    }

    [Fact]
    public void FacebookLoginFromTheLoginPanelWaitsForTheSignInThenLogsInAsTheFacebookPlayer()
    {
        StartGame();
        PlayTheTutorialToItsLoginPanel();
        Click("TutorialCanvas/LoginPanel/FacebookLoginBtn");
        EngineLoop.Run(1);
        // Without a signed-in Facebook user, the click sends no login.
        Assert.False(Sent("login"));
        Assert.Equal(0, PlayerPrefs.GetInt("FacebookLogin"));

        FB.TestLogIn("fb-6001", "fb-token", "Ann", "Wu");
        Click("TutorialCanvas/LoginPanel/FacebookLoginBtn");
        Assert.True(EngineLoop.RunUntil(() => LevelInfo.storyInfo.Count == 3, 5));
        EngineLoop.Run(0.5f);

        Player p = Server.GetPlayer(GameStartData.LoadJsonFromFile("IDInfo", "uid"));
        Assert.Equal("fb-6001", p.FacebookId);
        Assert.Equal("facebook", p.Ttp);
        Assert.Equal(1, PlayerPrefs.GetInt("FacebookLogin"));
        Assert.Equal("AnnWu", PlayerPrefs.GetString("FacebookNickName"));
        Assert.Equal(0f, GameObject.Find("TutorialCanvas/LoginPanel").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void LogOutFromTheProfileResetsTheGameAndLogsInAsANewGuest()
    {
        string uid = null;
        StartGame(s =>
        {
            uid = Field(s.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "pid", "fb-4001" } }), "uid");
            // IDInfo is written from a second login for the same pid, so it holds the newer of the
            // two replies.
            File.WriteAllText(Path.Combine(DataDir, "IDInfo"), s.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "pid", "fb-4001" } }));
            s.GetPlayer(uid).Story("101").Id = 2;
            Directory.CreateDirectory(StorySaveProgress.SaveDir("101"));
            File.WriteAllText(StorySaveProgress.SaveDir("101") + "/" + StorySaveProgress.AutoSaveFile, "save");
            PlayerPrefs.SetInt("IsFirstLoad", 1);
            PlayerPrefs.SetInt("FacebookLogin", 1);
            PlayerPrefs.SetString("FacebookUserId", "fb-4001");
            // bgm is set to 0 so the reset can be seen restoring it to 1.
            PlayerPrefs.SetInt("bgm", 0);
        });
        Assert.Equal(2, LevelInfo.storyInfo["101"].Id);
        OpenProfile();
        Click("MainCanvas/PlayerInfo/LogoutBtn");
        // The second getInfos comes from the new guest's login.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Count(r => r.EndsWith(" getInfos")) == 2, 5));
        EngineLoop.Run(1);

        string guest = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        Assert.NotEqual(uid, guest);
        Assert.Equal("guest", GameStartData.LoadJsonFromFile("IDInfo", "ttp"));
        Assert.False(Directory.Exists(Path.Combine(DataDir, StorySaveProgress.SaveRoot)));
        Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
        Assert.Equal(0, PlayerPrefs.GetInt("FacebookLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsRestStory"));
        Assert.Equal(1, LevelInfo.storyInfo["101"].Id);
        // Logging out leaves the Facebook player's binding on the server.
        Assert.Equal("fb-4001", Server.GetPlayer(uid).FacebookId);
    }

    [Fact]
    public void ProfileShowsTheGuestAndOpensSupportWithItsId()
    {
        string uid = null;
        StartGame(s =>
        {
            uid = SavedGuest();
        });
        OpenProfile();
        // The log is cleared so only the support call's entries remain.
        AndroidJavaObject.CallLog.Clear();
        Click("MainCanvas/PlayerInfo/ContractService");

        Assert.Equal("訪客ID：" + uid, TextOf("MainCanvas/PlayerInfo/NickName"));
        Assert.Null(GameObject.Find("MainCanvas/PlayerInfo/playerId"));
        Assert.Null(GameObject.Find("MainCanvas/PlayerInfo/LogoutImage"));
        Assert.True(GameObject.Find("MainCanvas/PlayerInfo/FBLogin").activeSelf);
        // The uid is handed to the Java side as a java.lang.String argument.
        Assert.Contains(AndroidJavaObject.CallLog, c => c.className == "java.lang.String" && uid.Equals(c.args[0]));
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "showConversation");
    }

    [Fact]
    public void CoffeeBelowTheCapCountsDownThenTheUpdateCallRefreshesTheBalances()
    {
        string uid = null;
        StartGame(s =>
        {
            // With a 10-second recovery, the countdown starts under a minute, hence the "00:00:"
            // prefix.
            s.CoffeeRecoverSeconds = 10;
            uid = SavedGuest();
            s.GetPlayer(uid).Energy = 1;
            s.GetPlayer(uid).Cash = 45;
        });
        // A chapter's diamond counter (DiaNumCtr), with the scenario's message receiver beside it.
        ChapterEventNew.CurStoryName = "101";
        Make<TestRecieveMessage>("ResieveMessage");
        DiaNumCtr chapterDiamonds = Make<DiaNumCtr>("DiaNum");
        chapterDiamonds.diaText = Make<Text>("Text", chapterDiamonds.gameObject);
        EngineLoop.Step();
        Text countdown = GameObject.Find("Coffe/TimeCounter/TimeContent").GetComponent<Text>();

        Assert.Equal("1", coffeeBar.text);
        Assert.Equal("45", chapterDiamonds.diaText.text);
        Assert.StartsWith("00:00:", countdown.text);
        Server.AdvanceClock(TimeSpan.FromSeconds(10));
        // The update is sent only after the game's own countdown ends, within 12 seconds of engine
        // time.
        Assert.True(EngineLoop.RunUntil(() => Sent("attribute/update"), 12));
        EngineLoop.Run(0.5f);

        Assert.Equal(2, Server.GetPlayer(uid).Energy);
        Assert.Equal("2", coffeeBar.text);
        Assert.Equal("02:00:00", countdown.text);
        Assert.True(FreeCoffeeManager.Instance.isCounting);
        // Deactivating the canvas and reactivating it through the parent's transform refreshes the
        // balances. GameObject.Find cannot find the canvas once it is inactive.
        GameObject.Find("Root1/MainCanvas").SetActive(false);
        GameObject.Find("Root1").transform.Find("MainCanvas").gameObject.SetActive(true);
        Assert.Equal("45", diamondBar.text);
        Assert.Equal("2", coffeeBar.text);
    }

    [Fact]
    public void RepliesWithAnErrorCodeLoadNothingAndBindNothing()
    {
        string uid = null;
        StartGame(s =>
        {
            uid = SavedGuest();
            // The same account logged in elsewhere since: the saved token is no longer the server's.
            s.GetPlayer(uid).Tok = "a-newer-token";
        });
        OpenProfile();
        FB.TestLogIn("fb-5001", "fb-token");
        Click("MainCanvas/PlayerInfo/FBLogin");
        Assert.True(EngineLoop.RunUntil(() => Sent("attribute/search"), 5));
        EngineLoop.Run(1);

        // getInfos goes out but its error reply loads nothing.
        Assert.True(Sent("getInfos"));
        Assert.Empty(LevelInfo.storyInfo);
        Assert.Null(property.coffeNum);
        Assert.False(Sent("attribute/bind"));
        Assert.Null(Server.GetPlayer(uid).FacebookId);
        Assert.Equal(0, PlayerPrefs.GetInt("FacebookLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("DefaultLogin"));
    }

    [Fact]
    public void AReturningPlayerWithoutAnIdInfoFileIsRefusedAndKeepsNothing()
    {
        StartGame(s =>
        {
            // The prefs claim a returning player, but there is no IDInfo file to log in with.
            PlayerPrefs.SetInt("IsFirstLoad", 1);
            PlayerPrefs.SetInt("DefaultLogin", 1);
        });
        EngineLoop.Run(1);

        Assert.True(Sent("getInfos"));
        Assert.Empty(LevelInfo.storyInfo);
        Assert.Null(property.coffeNum);
        Assert.Empty(Server.Gateway.Players);
        Assert.False(File.Exists(Path.Combine(DataDir, "IDInfo")));
    }

    [Fact]
    public void AServerThatDoesNotAnswerShowsTheSlowNetworkNoticeAndRelinkSendsAgain()
    {
        StartGame();
        PlayTheTutorialToItsLoginPanel();
        int port = Server.Port;
        Server.Stop();
        Click("TutorialCanvas/LoginPanel/Login");
        EngineLoop.Run(6);

        // The notice is in zh-CN because the tutorial was entered through BtnCN.
        Assert.Equal("网络连接不稳定", TextOf("InfoPanelParent/InfoPanel(Clone)/Content"));   // zh-CN, as chosen
        Assert.Equal("重新连线", TextOf("InfoPanelParent/InfoPanel(Clone)/confirmOne/Label"));
        Assert.False(GameObject.Find("LoadWaitPanelParent/LoadWaitingPanel(Clone)") != null);
        Assert.False(File.Exists(Path.Combine(DataDir, "IDInfo")));

        // Server is reassigned so Sent and GetPlayer read the new instance.
        Server = StubServer.Start(port);
        Click("InfoPanelParent/InfoPanel(Clone)/confirmOne");
        Assert.True(EngineLoop.RunUntil(() => LevelInfo.storyInfo.Count == 3, 5));
        Assert.NotNull(Server.GetPlayer(GameStartData.LoadJsonFromFile("IDInfo", "uid")));
    }

    [Fact]
    public void ResumingTheAppAsksTheServerForTheCoffeeCountAgain()
    {
        StartGame(s =>
        {
            s.CoffeeRecoverSeconds = 60;
            // A 60-second recovery over a 2-minute pause gives 120 / 60 = 2 coffee.
            s.GetPlayer(SavedGuest()).Energy = 0;
        });
        Assert.Equal("0", coffeeBar.text);
        EngineLoop.SendApplicationPause(true);
        Server.AdvanceClock(TimeSpan.FromMinutes(2));
        EngineLoop.SendApplicationPause(false);
        Assert.True(EngineLoop.RunUntil(() => Sent("attribute/update"), 2));
        EngineLoop.Run(0.5f);

        Assert.Equal("2", coffeeBar.text);
        Assert.True(FreeCoffeeManager.Instance.isCounting);
        // "00:0" means under ten minutes remain, as the 60-second recovery allows.
        Assert.StartsWith("00:0", GameObject.Find("Coffe/TimeCounter/TimeContent").GetComponent<Text>().text);
    }
}
