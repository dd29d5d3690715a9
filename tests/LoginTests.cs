using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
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
        SqliteDataManager.hasEnter = false;
        LevelInfo.storyInfo.Clear();
        ProgressManager.selectionId.Clear();
        ProgressManager.parameArray.Clear();
        RefreshCostUI.refreshAllCostUI = null;
        RefreshCostUI.refreshMainUI = null;
        WindowMgr.Instance = null;
        FacebookLogin.needToBind = false;
        StartServer();
        if (before != null)
            before(Server);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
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
        statusBar = Make<StatusBarManager>("StatusBar");
        coffeeBar = Make<Text>("Text", Make<Transform>("Add", Make<Transform>("Coffe", statusBar.gameObject).gameObject).gameObject);
        diamondBar = Make<Text>("Text", Make<Transform>("Add", Make<Transform>("Diamond", statusBar.gameObject).gameObject).gameObject);
        property = Make<GetProperty>("GetProperty");
        property.status = statusBar;
        Assert.True(EngineLoop.RunUntil(() => SqliteDataManager.hasEnter, 10));
        EngineLoop.Run(2.5f);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // A guest the server already knows, saved on this device as the game saves its login reply.
    string SavedGuest()
    {
        string reply = Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "uid", "1" } });
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), reply);
        return GameStartData.LoadJsonFromFile("IDInfo", "uid");
    }

    // The login panel that the tutorial's scenario shows at its end (TestRecieveMessage.ShowLoginPanel), as its scene holds it.
    static GameStartData TutorialLoginPanel()
    {
        GameStartData panel = Make<GameStartData>("LoginPanel", new GameObject("TutorialCanvas"));
        panel.gameObject.AddComponent<CanvasGroup>();
        Set(panel, "title", Make<Text>("Title", panel.gameObject));
        foreach (string button in new[] { "login", "reset", "FacebookLoginBtn" })
            Set(panel, button, Make<Button>(char.ToUpper(button[0]) + button.Substring(1), panel.gameObject));
        return panel;
    }

    bool Sent(string cmd) { return Server.Requests().Any(r => r.EndsWith(" " + cmd)); }

    static Button Click(string path)
    {
        Button b = GameObject.Find(path).GetComponent<Button>();
        b.onClick.Invoke();
        return b;
    }

    [Fact]
    public void IntroOnAFirstRunOpensTheLanguageChoiceAndLogsNobodyIn()
    {
        StartGame();

        Assert.True(GameObject.Find("Root1/LanguageSelectPanel").activeSelf);
        Assert.Equal(1f, GameObject.Find("Root1/MBG").GetComponent<CanvasGroup>().alpha);
        Assert.Null(GameObject.Find("Root1/TeachingCanvas"));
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
            story.Id = 3; story.Unlock = true; story.MaxUnlocked = 3;
            story.Vars["love"] = "5";
            story.PaidChoices.Add("101_ch2_dia_3");
            p.MonthCardEnd = s.Now.Date.AddDays(10);
            p.InvitedCount = 12;
            p.ClaimedTiers.Add(5);
            p.InvitedBy = "10099";
            PlayerPrefs.SetInt("IsFirstLoad", 1);
            PlayerPrefs.SetInt("DefaultLogin", 1);
        });
        EngineLoop.Run(1);

        Assert.True(Sent("getInfos"));
        Assert.Equal("2", property.coffeNum);
        Assert.Equal("45", diamondBar.text);
        Assert.Equal(3, LevelInfo.storyInfo["101"].Id);
        Assert.True(LevelInfo.storyInfo["101"].IsLock);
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
    }

    [Fact]
    public void GuestLoginSavesIdInfoLoadsTheNewPlayerAndSendsThePushToken()
    {
        StartGame();
        TutorialLoginPanel();
        EngineLoop.Step();
        Click("TutorialCanvas/LoginPanel/Login");
        Assert.True(EngineLoop.RunUntil(() => Sent("giveToken/Google") && LevelInfo.storyInfo.Count == 3, 5));

        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        Player p = Server.GetPlayer(uid);
        Assert.Equal(p.Tok, GameStartData.LoadJsonFromFile("IDInfo", "tok"));
        Assert.Equal("guest", GameStartData.LoadJsonFromFile("IDInfo", "ttp"));
        Assert.Equal(uid, PlayerPrefs.GetString("id"));
        Assert.Equal("standin-fcm-token-0001", p.PushTokens["Google"]);
        Assert.Equal("3", coffeeBar.text);
        Assert.Equal("20", diamondBar.text);
        Assert.All(LevelInfo.storyInfo.Values, l => Assert.Equal(1, l.Id));
        Assert.Equal(1, PlayerPrefs.GetInt("101ShowTypeOne"));
        Assert.False(RewardData.hasBought);
        Assert.Equal(1, PlayerPrefs.GetInt("DefaultLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsFirstLoad"));
    }
}
