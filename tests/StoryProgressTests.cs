/*
 * Builds the home screen, story cards, popups and a chapter scene by hand from components and
 * named children, then drives them with clicks and EngineLoop time to check story progress against
 * the stub server's player record. LoadHome loads the first scene after clearing the static story
 * tables, so each test starts empty. CardPrefab, Popup, Services and EndPanel register prefabs in
 * Resources.Prefabs and wire private fields through Set, so the game's lookups by name and field
 * find them. Login gets a guest player from the server, after which server-side state (Energy,
 * MaxUnlocked, Id, Com) and client-side state (LevelInfo.storyInfo, PlayerPrefs, GetProperty) are
 * asserted side by side. Click and GameObject.Find reach parts by path, so child names are part of
 * the contract.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using StandIn.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

// Jobs 8, 9, 15 and 28: the home carousel, the story popup and chapter progress, the end of a chapter, the first-story screens.
public class StoryProgressTests : GameFixture
{
    // The first scene against the server stand-in, until the database's tables are in their managers and the main canvas shows.
    void LoadHome()
    {
        StartServer();
        // These statics outlive a test, so entries left by an earlier test would otherwise appear
        // in this one.
        SqliteDataManager.hasEnter = false;
        // Fixes the language index, so the localized texts asserted later are all in one language.
        Manager.LanguageManager.languageKind = 0;
        LevelInfo.storyInfo.Clear();
        ChapterEventNew.StoryDataList.Clear();
        ChapterEventNew.StoryNameIndexDict.Clear();
        StartProgram.LoadFirstScene();
        // Waits up to 8 seconds for both the database and the MainScripts scrollRect field. The
        // field being set shows the main canvas is built.
        Assert.True(EngineLoop.RunUntil(() => SqliteDataManager.hasEnter && Get<ScrollRect>(MainScripts.Instance, "scrollRect") != null, 8));
        // Ensures the main canvas has a ProgressItem carrying ChapterEventNew, the selector that
        // the story popups are opened through.
        StartProgram.Go("Root1/MainCanvas/ProgressItem", typeof(ChapterEventNew));
    }

    // The "StoryBaseItem" prefab: a card with its animators, buttons, texts, progress ring and counter.
    static GameObject CardPrefab()
    {
        GameObject holder = Prefabs();
        // The card is built under the prefab holder and registered by name, so the carousel can
        // make one copy per story.
        GameObject card = Make<CanvasGroup>("StoryBaseItem", holder).gameObject;
        StoryItem item = card.AddComponent<StoryItem>();
        StoryItemPanel panel = card.AddComponent<StoryItemPanel>();
        StoryProgress ring = card.AddComponent<StoryProgress>();
        NumberChanged counter = card.AddComponent<NumberChanged>();
        Set(item, "storyItemAnimator", card.AddComponent<Animator>());
        Set(item, "processButton", Make<Transform>("Process", card).gameObject);
        // Start and End become buttons wired into both StoryItem (startButton, endButton) and
        // StoryItemPanel (startBtn, endBtn). Title and Info become the panel's storyTitle and
        // storyInfo texts. Each text also gets a UIText, stored in the matching field ending in
        // UT.
        foreach (string n in new[] { "Title", "Info", "Start", "End" })
        {
            Text text = Make<Text>(n, card);
            UIText ut = text.gameObject.AddComponent<UIText>();
            if (n == "Start" || n == "End")
            {
                Button b = text.gameObject.AddComponent<Button>();
                Set(item, n.ToLower() + "Button", b);
                Set(panel, n.ToLower() + "Btn", b);
                Set(panel, n.ToLower() + "BtnUT", ut);
            }
            else
            {
                Set(panel, "story" + n, text);
                Set(panel, "story" + n + "UT", ut);
            }
        }
        Set(panel, "storyBg", Make<Image>("Bg", card));
        Set(panel, "bgBtn", Make<Button>("BgBtn", card));
        ring.circle = Make<Image>("Circle", card);
        ring.handle = Make<Image>("Handle", card);
        // The handle starts at a fixed offset above the ring. The carousel test later compares its
        // world position and z angle before and after a refresh.
        ring.handle.rectTransform.anchoredPosition = new Vector2(0, 41.97f);
        ring.handleFix = Make<Image>("HandleFix", card);
        Set(ring, "pos", Make<Transform>("Pos", card).gameObject);
        // The carousel test reads the current chapter from Label and the chapter total from Total.
        Set(counter, "label", Make<Text>("Label", card));
        Set(counter, "totalNum", Make<Text>("Total", card));
        Resources.Prefabs["StoryBaseItem"] = card;
        return card;
    }

    // A part of a component, named as its field, on a child of its object.
    static T Part<T>(Component owner, string field) where T : Component
    {
        // The child takes the field's name, so paths such as ProgressTypeThree/nextChapter reach
        // it.
        T part = Make<T>(field, owner.gameObject);
        Set(owner, field, part);
        return part;
    }

    // A window that PopWindowAnimator shows and hides.
    static GameObject Window(GameObject go)
    {
        // Reuses a CanvasGroup when the object already has one, as objects made through
        // Make<CanvasGroup> do.
        CanvasGroup cg = go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
        PopWindowAnimator anim = go.AddComponent<PopWindowAnimator>();
        anim.popWindow = go;
        anim.MainBg = cg;
        anim.Bg = go.transform;
        // Title and Progress share one child group, and BtnOne is its transform. Every part the
        // animator reaches therefore exists without a separate child for each.
        anim.Title = anim.Progress = Make<CanvasGroup>("Anim", go);
        anim.BtnOne = anim.Title.transform;
        return go;
    }

    // A popup prefab that WindowMgr opens by name, under an inactive holder.
    static T Popup<T>(string name) where T : Component
    {
        GameObject holder = Prefabs();
        GameObject go = Window(Make<Transform>(name, holder).gameObject);
        // The dictionary holds the object itself, so T and any parts added after this call are
        // still on it when it is opened by name.
        Resources.Prefabs[name] = go;
        return go.AddComponent<T>();
    }

    // The title, buttons and chapter figures of a story popup (ProgressType) or end panel (EndTitle); only a panel with a
    // next chapter has that chapter's button and cost (the others open at the last chapter too, which has no next price).
    static void ChapterParts(Component panel, bool hasNext, params string[] buttons)
    {
        Set(panel, "storyTitleUT", Part<Text>(panel, "storyTitle").gameObject.AddComponent<UIText>());
        // The caller's buttons join nextChapter, resetChapter and resetStory in one loop. When
        // hasNext is false, nextChapter and nextChapterCost are never made, so those fields stay
        // null.
        foreach (string b in buttons.Concat(new[] { "nextChapter", "resetChapter", "resetStory" }))
            if (hasNext || b != "nextChapter") Part<Button>(panel, b);
        foreach (string t in new[] { "curChapter", "totalChapter", "nextChapterCost" })
            if (hasNext || t != "nextChapterCost") Part<Text>(panel, t);
    }

    // A story popup; only the next chapter's popup (Three) has that chapter's button and cost.
    static ProgressType ProgressPopup(string name)
    {
        ProgressType popup = Popup<ProgressType>(name);
        // startNew and continueChapter are built on every popup; ChapterScene clicks
        // continueChapter on ProgressTypeTwo.
        ChapterParts(popup, name == "ProgressTypeThree", "startNew", "continueChapter");
        return popup;
    }

    // What the popups and the end of a chapter reach: balances and their status bar, the level manager (kept under Root1
    // through a chapter's load), the load screen, the waiting panel and the confirm boxes.
    static void Services(string coffee)
    {
        // Both statics are nulled because they survive between tests and may still point at
        // objects from an earlier scene.
        RefreshCostUI.refreshAllCostUI = null;
        WindowMgr.Instance = null;
        // The bar gets Coffe/Add/Text and Diamond/Add/Text children. The unlock test reads the
        // coffee balance from the first of these paths.
        StatusBarManager bar = Make<StatusBarManager>("StatusBar", StartProgram.Go("Root1/MainCanvas"));
        Make<Text>("Text", Make<Transform>("Add", Make<Transform>("Coffe", bar.gameObject).gameObject).gameObject);
        Make<Text>("Text", Make<Transform>("Add", Make<Transform>("Diamond", bar.gameObject).gameObject).gameObject);
        // GetProperty holds the client balances as strings: coffee from the argument, diamonds
        // fixed at 20. Tests wait for coffeNum to change, which shows that a server reply was
        // applied.
        GetProperty balances = Make<GetProperty>("GetProperty", StartProgram.Go("Root1"));
        balances.coffeNum = coffee;
        balances.dianum = "20";
        balances.status = bar;
        Make<LevelManager>("LevelManager", StartProgram.Go("Root1"));
        GameObject loadScreen = StartProgram.Go("Root1/LoadScreen");
        // The load screen may already carry ChapterLoad from the scene; if so, it is reused rather
        // than doubled, and its texts and bar are filled here.
        ChapterLoad load = loadScreen.GetComponent<ChapterLoad>() ?? loadScreen.AddComponent<ChapterLoad>();
        load.titleText = Make<Text>("Title", loadScreen);
        load.textMain = Make<Text>("Main", loadScreen);
        load.textCount = Make<Text>("Count", loadScreen);
        load.prossesBar = Make<Slider>("Bar", loadScreen);
        GameObject holder = Prefabs();
        LoadWaitingPanel waiting = Make<LoadWaitingPanel>("LoadWaitingPanel", holder);
        Set(waiting, "iconImage", Make<Image>("Icon", waiting.gameObject));
        Resources.Prefabs["LoadWaitingPanel"] = waiting.gameObject;
        // The InfoPanel popup gets three texts, three buttons and two button groups. The
        // coffee-shortage notice is read from its infoContent.
        InfoPanel info = Popup<InfoPanel>("InfoPanel");
        foreach (string t in new[] { "infoContent", "confirmOneContent", "confirmTwoContent" })
            Part<Text>(info, t);
        foreach (string b in new[] { "confirmOne", "confirmTwo", "backBtn" })
            Part<Button>(info, b);
        foreach (string g in new[] { "btnTypeOne", "btnTypeTwo" })
            Set(info, g, Make<Transform>(g, info.gameObject).gameObject);
        // MessageBox is the confirm box behind chapter and story resets, and tests click its
        // confirmButton.
        MessageBox box = Popup<MessageBox>("MessageBox");
        Part<Text>(box, "infoText");
        Part<Button>(box, "confirmButton");
        Part<Button>(box, "backButton");
    }

    // A guest player on the server stand-in, and the IDInfo file that the game keeps of its login.
    Player Login()
    {
        // Calls the gateway's login handler directly with a fixed udid. The uid in the JSON reply
        // selects the server's Player record, whose fields the tests then set and check.
        string reply = Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "udid", "test" } });
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), reply);
        return Server.GetPlayer(JsonMapper.ToObject(reply)["uid"].ToString());
    }

    [Fact]
    public void HomeCarouselBuildsACardPerStoryPagesOnDragAndPlaysTheProgress()
    {
        // The handler keeps the message of the last exception logged while the carousel builds and
        // pages. It is removed before the final assert so it does not outlive the test.
        string failure = null;
        Application.LogCallback onLog = (message, trace, type) => failure = type == LogType.Exception ? message : failure;
        Application.logMessageReceived += onLog;
        LoadHome();
        CardPrefab();
        // Story 101 is at chapter 2 and story 102 at chapter 3, both marked as being read. Story
        // 103 is at chapter 1, with its first-show flag set.
        LevelInfo.storyInfo["101"] = new LevelInfo(2, true, false);
        LevelInfo.storyInfo["102"] = new LevelInfo(3, true, false);
        LevelInfo.storyInfo["103"] = new LevelInfo(1, false, false);
        PlayerPrefs.SetInt("101OnReading", 1);
        PlayerPrefs.SetInt("102OnReading", 1);
        PlayerPrefs.SetInt("103ShowTypeOne", 1);

        const string carousel = "Root1/MainCanvas/MainScreen/StoryScrollRect/";
        StartProgram.Go(carousel + "storyContentParent").name = "StoryContent";
        RectTransform bottom = StartProgram.Go(carousel + "bottomBg", typeof(BottomBgController)).GetComponent<RectTransform>();

        MainScripts.Instance.InitMainPanel();
        EngineLoop.Run(2);

        StoryItem[] cards = Object.FindObjectsOfType<StoryItem>();
        Assert.Equal(new[] { "101", "102", "103" }, cards.Select(c => c.name).OrderBy(n => n));
        StoryItem first = cards.First(c => c.name == "101");
        Assert.Equal("咖啡店的約定", first.transform.Find("Title").GetComponent<Text>().text);
        // Card 101 shows chapter 2 of 14, and its ring fill is expected at 2/15 ≈ 0.133.
        Assert.Equal("2", first.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal("14", first.transform.Find("Total").GetComponent<Text>().text);
        Assert.Equal(2f / 15, first.GetComponent<StoryProgress>().circle.fillAmount, 3);
        Assert.True(first.transform.Find("Process").gameObject.activeSelf);
        // With three cards the bottom piece is expected at y = −3 × 1016 − 50 = −3098.
        Assert.Equal(-3 * 1016 - 50, bottom.anchoredPosition.y, 1);

        // A drag upwards pages to the next story, whose ring and counter play on arrival.
        ScrollRect scroll = MainScripts.Instance.GetComponent<ScrollRect>();
        StoryItem second = cards.First(c => c.name == "102");
        // The second card's counter stays empty until its page is reached, so the count plays on
        // arrival rather than at build time.
        Assert.Equal("", second.transform.Find("Label").GetComponent<Text>().text);
        // A drag that ends at normalized position 0.4 moves one page. The view then snaps to 0.5,
        // the page 1 position for three pages, and CurPageIndex becomes 1.
        MainScripts.Instance.OnBeginDrag(null);
        scroll.verticalNormalizedPosition = 0.4f;
        MainScripts.Instance.OnEndDrag(null);
        EngineLoop.Run(2);
        Assert.Equal(1, MainScripts.Instance.CurPageIndex);
        Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);
        Assert.Equal("3", second.transform.Find("Label").GetComponent<Text>().text);
        // Chapter 3 gives a fill of 3/15 = 0.2.
        Assert.Equal(3f / 15, second.GetComponent<StoryProgress>().circle.fillAmount, 3);

        // Refreshed once played, the ring jumps to the same fill and handle.
        Transform handle = second.GetComponent<StoryProgress>().handle.transform;
        Vector3 position = handle.position;
        float angle = handle.eulerAngles.z;
        // Calling RefreshUi(1) on a card that has already played must leave the handle where
        // playing put it, to two decimals in x, y and z angle.
        second.RefreshUi(1);
        Assert.Equal(position.x, handle.position.x, 2);
        Assert.Equal(position.y, handle.position.y, 2);
        Assert.Equal(angle, handle.eulerAngles.z, 2);
        Application.logMessageReceived -= onLog;
        Assert.Null(failure);
    }

    // Home with its cards, the story popup's prefabs, and a player whose story 101 is at the end of chapter 1 (paid for, read).
    Player HomeWithAFinishedFirstChapter(string coffee)
    {
        LoadHome();
        CardPrefab();
        Services(coffee);
        Player player = Login();
        // On the server, story 101 has chapter 1 unlocked and completed. On the client, both
        // LevelInfo flags are true only for 101, matching Unlock and Com on its server record.
        StoryState s = player.Story("101");
        s.MaxUnlocked = 1;
        s.Unlock = s.Com = true;
        foreach (string id in new[] { "101", "102", "103" })
            LevelInfo.storyInfo[id] = new LevelInfo(1, id == "101", id == "101");
        // Both prefs are 0, and with them clicking card 101 opens ProgressTypeThree, the
        // next-chapter popup.
        PlayerPrefs.SetInt("101ShowTypeOne", 0);
        PlayerPrefs.SetInt("101OnReading", 0);
        // All four popups are registered, so the popup that opens shows which one the card's state
        // selected.
        foreach (string name in new[] { "ProgressTypeOne", "ProgressTypeTwo", "ProgressTypeThree", "ProgressTypeFour" })
            ProgressPopup(name);
        MainScripts.Instance.InitMainPanel();
        EngineLoop.Run(1);
        return player;
    }

    static void Click(string path)
    {
        GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        // Half a second of loop time lets the popup animation or request started by the click
        // settle before the next step.
        EngineLoop.Run(0.5f);
    }

    [Fact]
    public void StoryPopupUnlocksTheNextChapterForCoffeeAndOpensIt()
    {
        Player player = HomeWithAFinishedFirstChapter("3");

        Click("101/BgBtn");
        // The popup shows chapter 1 and a price of 1 coffee for chapter 2.
        Assert.Equal("1", GameObject.Find("ProgressTypeThree/curChapter").GetComponent<Text>().text);
        Assert.Equal("1", GameObject.Find("ProgressTypeThree/nextChapterCost").GetComponent<Text>().text);
        Assert.Equal("咖啡店的約定", GameObject.Find("ProgressTypeThree/storyTitle").GetComponent<Text>().text);
        Click("ProgressTypeThree/nextChapter");

        // The client balance falls from 3 to 2 only once the server's reply arrives. By then the
        // server has Energy 2 and MaxUnlocked 2, and the client's chapter Id is 2.
        Assert.True(EngineLoop.RunUntil(() => GetProperty.instatce.coffeNum == "2", 5));
        Assert.Equal(2, player.Energy);
        Assert.Equal(2, player.Story("101").MaxUnlocked);
        Assert.Equal(2, LevelInfo.storyInfo["101"].Id);
        Assert.Equal("2", GetProperty.instatce.status.transform.Find("Coffe/Add/Text").GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("101OnReading"));
        // The chapter scene is named 101; ChapterScene waits for the same name for story 103.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
    }

    [Fact]
    public void StoryPopupRefusesWithoutCoffeeAndRestartsTheChapterAfterTheConfirm()
    {
        Player player = HomeWithAFinishedFirstChapter("0");
        // Client and server both hold 0 coffee.
        player.Energy = 0;
        Click("101/BgBtn");
        Click("ProgressTypeThree/nextChapter");
        // The refusal is made on the client: the shortage notice opens, no game/unlock request is
        // sent, and the chapter stays at 1.
        Assert.Equal("咖啡不足", GameObject.Find("InfoPanelParent/InfoPanel(Clone)/infoContent").GetComponent<Text>().text);
        Assert.DoesNotContain(Server.Requests(), r => r.EndsWith("game/unlock"));
        Assert.Equal(1, LevelInfo.storyInfo["101"].Id);

        // With 1 coffee on both sides, the chapter restart confirmed in MessageBox spends it and
        // clears Com on the server.
        player.Energy = 1;
        GetProperty.instatce.coffeNum = "1";
        Click("ProgressTypeThree/resetChapter");
        Assert.Equal("確定要重新開始章節？", GameObject.Find("MessageBox/infoText").GetComponent<Text>().text);
        Click("MessageBox/confirmButton");
        Assert.True(EngineLoop.RunUntil(() => GetProperty.instatce.coffeNum == "0", 5));
        Assert.Equal(0, player.Energy);
        Assert.False(player.Story("101").Com);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
    }

    [Fact]
    public void AtTheLastChapterTheEndPopupRestartsTheStoryAndClearsItsAutoSave()
    {
        Player player = HomeWithAFinishedFirstChapter("3");
        StoryState s = player.Story("101");
        // At chapter 14 the card opens ProgressTypeFour, a popup built without a next chapter.
        s.MaxUnlocked = s.Id = LevelInfo.storyInfo["101"].Id = 14;
        string autoSave = Path.Combine(StorySaveProgress.SaveDir("101"), StorySaveProgress.AutoSaveFile);
        Directory.CreateDirectory(Path.GetDirectoryName(autoSave));
        // An auto save is planted so that the story reset can be seen deleting it.
        File.WriteAllText(autoSave, "label\tch14");

        Click("101/BgBtn");
        Assert.Equal("14", GameObject.Find("ProgressTypeFour/curChapter").GetComponent<Text>().text);
        // Closed and chosen again from a new selection object (as a reloaded scene has), it shows the same chapter.
        GameObject.Find("ProgressTypeFour").GetComponent<PopWindowAnimator>().HideWindow();
        EngineLoop.Run(0.5f);
        Make<ChapterEventNew>("ProgressItem").StoryName("101");
        Assert.Equal("14", GameObject.Find("ProgressTypeFour/curChapter").GetComponent<Text>().text);
        Click("ProgressTypeFour/resetStory");
        Click("MessageBox/confirmButton");

        // The story restart costs 1 coffee (3 to 2) and sets Id back to 1 on both sides while
        // MaxUnlocked stays 14. It also sets the first-show flag, deletes the auto save and shows
        // the card's Start button again.
        Assert.True(EngineLoop.RunUntil(() => GetProperty.instatce.coffeNum == "2", 5));
        Assert.Equal(1, s.Id);
        Assert.Equal(14, s.MaxUnlocked);
        Assert.Equal(1, LevelInfo.storyInfo["101"].Id);
        Assert.Equal(1, PlayerPrefs.GetInt("101ShowTypeOne"));
        Assert.False(File.Exists(autoSave));
        Assert.True(GameObject.Find("101/Start").activeSelf);
    }

    [Fact]
    public void ARefusedUnlockLeavesTheServersBalanceAndChapters()
    {
        Player player = HomeWithAFinishedFirstChapter("3");
        // The client shows 3 coffee but the server has 0, so the client sends game/unlock and the
        // server refuses it.
        player.Energy = 0;
        Click("101/BgBtn");
        Click("ProgressTypeThree/nextChapter");
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("game/unlock")), 5));
        EngineLoop.Run(1);
        // After the refusal nothing has moved: client balance 3, server Energy 0, MaxUnlocked 1,
        // and no waiting panel left open.
        Assert.Equal("3", GetProperty.instatce.coffeNum);
        Assert.Equal(0, player.Energy);
        Assert.Equal(1, player.Story("101").MaxUnlocked);
        Assert.Null(GameObject.Find("LoadWaitPanelParent/LoadWaitingPanel(Clone)"));
    }

    // A player reading a chapter of story 103 continues it from the home's story popup: the chapter's scene loads (the game
    // keeps Root1) and holds the engine with the chapter started, the story UI, the end panels and their confirm box.
    Player ChapterScene(int chapter, out AdvEngine engine)
    {
        LoadHome();
        CardPrefab();
        Services("3");
        Player player = Login();
        StoryState s = player.Story("103");
        // With Id equal to MaxUnlocked, the player is reading their furthest chapter.
        s.MaxUnlocked = s.Id = chapter;
        s.Unlock = true;
        foreach (string id in new[] { "101", "102", "103" })
            LevelInfo.storyInfo[id] = id == "103" ? new LevelInfo(chapter, true, false) : new LevelInfo(1, false, false);
        // Only ProgressTypeTwo is registered here, and with 103 marked as being read it is the
        // popup clicked below.
        PlayerPrefs.SetInt("103OnReading", 1);
        ProgressPopup("ProgressTypeTwo");
        MainScripts.Instance.InitMainPanel();
        EngineLoop.Run(1);
        // reward_flag is static and cleared, so the waits on it see only what this chapter's end
        // sets.
        EndTitle.reward_flag = null;
        Click("103/BgBtn");
        Click("ProgressTypeTwo/continueChapter");
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
        // The scene name is the same for every story, so CurStoryName is what tells that 103 is
        // loaded.
        Assert.Equal("103", ChapterEventNew.CurStoryName);

        // Made after the scene change, the engine lands in the chapter scene. Its save directory
        // "103" is where StorySaveProgress.SaveDir("103") looks for the auto save.
        engine = Make<AdvEngine>("AdvEngine");
        engine.SaveManager.DirectoryName = "103";
        engine.StartGame("ch" + chapter);
        Make<Transform>("SoundManager", Make<Transform>("Manageres").gameObject);
        GameObject ui = Make<Transform>("Canvas-AdvUI").gameObject;
        Make<Transform>("MainGame", ui);
        // NextLevelTest gets the engine, its next button, a config window and two end panels:
        // EndTitle with the next chapter's parts and AtLast without them.
        NextLevelTest next = Make<NextLevelTest>("NextLevel", ui);
        next.engine = engine;
        next.nextLevel = Make<Button>("Button", next.gameObject);
        next.config = Window(Make<Transform>("Config", ui).gameObject);
        next.endtitle = EndPanel(ui, "EndTitle", true);
        next.atlast = EndPanel(ui, "AtLast", false);
        // MessageTitle is the confirm box the end panels use; the story-reset test reads its
        // infoText.
        MessageTitle confirm = Popup<MessageTitle>("MessageTitle");
        Part<Text>(confirm, "infoText");
        Part<Button>(confirm, "confirmButton");
        Part<Button>(confirm, "backButton");
        confirm.BG = Make<Transform>("BG", confirm.gameObject).gameObject;
        EngineLoop.Run(0.5f);
        return player;
    }

    // An end panel (EndTitle), hidden until the chapter's end shows it; the story's end panel has no next chapter.
    static GameObject EndPanel(GameObject ui, string name, bool hasNext)
    {
        GameObject panel = Window(new GameObject(name));
        // Deactivated before parenting and attached with worldPositionStays false, so it keeps its
        // local layout and stays hidden until shown.
        panel.SetActive(false);
        panel.transform.SetParent(ui.transform, false);
        ChapterParts(panel.AddComponent<EndTitle>(), hasNext, "returnMainGame");
        return panel;
    }

    [Fact]
    public void TheLastChaptersEndShowsTheStorysEndPaysTheFirstClearAndRestartsTheStoryWithoutItsAutoSave()
    {
        AdvEngine engine;
        Player player = ChapterScene(14, out engine);
        // An auto save is written first, so the story reset can be seen removing it.
        engine.SaveManager.SaveAutoSave();
        string autoSave = Path.Combine(StorySaveProgress.SaveDir("103"), StorySaveProgress.AutoSaveFile);
        Assert.True(File.Exists(autoSave));

        // Ending chapter 14 sets reward_flag to first and leaves the engine at its end scenario,
        // with the server's Cash at 21.
        Click("NextLevel/Button");
        Assert.True(EngineLoop.RunUntil(() => EndTitle.reward_flag == "first", 5));
        Assert.True(engine.IsEndScenario);
        Assert.Equal(21, player.Cash);
        // At the last chapter AtLast opens instead of EndTitle and shows 14 of 14.
        Assert.False(GameObject.Find("Canvas-AdvUI").transform.Find("EndTitle").gameObject.activeSelf);
        Assert.Equal("14", GameObject.Find("AtLast/curChapter").GetComponent<Text>().text);
        Assert.Equal("14", GameObject.Find("AtLast/totalChapter").GetComponent<Text>().text);

        Click("AtLast/resetStory");
        Assert.Equal("確定要重新開始故事？", GameObject.Find("MessageTitle/infoText").GetComponent<Text>().text);
        // Confirming sets Id back to 1 on both sides, takes 1 coffee on both, deletes the auto
        // save, sets IsRestStory and loads the chapter scene again.
        Click("MessageTitle/confirmButton");
        Assert.True(EngineLoop.RunUntil(() => player.Story("103").Id == 1 && LevelInfo.storyInfo["103"].Id == 1, 5));
        Assert.Equal(2, player.Energy);
        Assert.Equal("2", GetProperty.instatce.coffeNum);
        Assert.False(File.Exists(autoSave));
        Assert.Equal(1, PlayerPrefs.GetInt("IsRestStory"));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
    }

    [Fact]
    public void LocalChapterListOpensItsUnlockedChapterAndTheTestPanelJumpsWithGmUnlock()
    {
        LoadHome();
        // The 5 read back from propertyArray[0] below differs from the 25 given here, so it does
        // not come from Services.
        Services("25");
        Player player = Login();
        player.Story("101").MaxUnlocked = 1;
        LevelInfo.storyInfo["101"] = new LevelInfo(1, true, false);
        ChapterEventNew.CurStoryName = "101";
        GameObject rootChild = StartProgram.Go("Root1/RootChild");
        GameObject holder = Prefabs();
        // The list item needs Title/Text, Title/CloseBtn_1, Down/Cotent and Down/BeginBtn_1
        // carrying an Image. Its copies end up under First/ViewPoint/Content.
        ChapterEvent item = Make<ChapterEvent>("ChapterItem", holder);
        GameObject title = Make<Transform>("Title", item.gameObject).gameObject, down = Make<Transform>("Down", item.gameObject).gameObject;
        Make<Text>("Text", title);
        Make<Button>("CloseBtn_1", title);
        Make<Text>("Cotent", down);
        Make<Button>("BeginBtn_1", down).gameObject.AddComponent<Image>();
        Resources.Prefabs["ChapterItem"] = item.gameObject;
        GameObject first = Make<Chapter>("First", rootChild).gameObject;
        Make<Transform>("Content", Make<Transform>("ViewPoint", first).gameObject);
        // The test panel in a chapter's scene: a button labelled with the chapter to jump to.
        AdvEngine engine = Make<AdvEngine>("AdvEngine");
        GameObject ui = Make<Transform>("Canvas-AdvUI").gameObject;
        Make<Transform>("Title", ui).gameObject.SetActive(false);
        TestItem jump = Make<TestItem>("TestItem", ui);
        Make<Text>("Text", Make<Button>("Button", jump.gameObject).gameObject).text = "3";
        EngineLoop.Run(0.5f);

        Assert.Equal("5", GetProperty.instatce.propertyArray[0].coffenum);
        Assert.Equal("第三章", GetProperty.instatce.chapterName);
        ChapterEvent[] items = first.GetComponentsInChildren<ChapterEvent>();
        Assert.Equal(new[] { "第一章", "第二章", "第三章" }, items.Select(i => i.transform.Find("Title/Text").GetComponent<Text>().text));
        Assert.Equal("咖啡:", items[0].transform.Find("Down/Cotent").GetComponent<Text>().text);
        // An unlocked chapter and a new coffee count are read back as set.
        ChapterSystem.SetChapter("第二章", true);
        Assert.True(ChapterSystem.LoadChapter()[1].UnLock);
        PropertySystem.SetCoffeNum("7");
        Assert.Equal("7", PropertySystem.GetProperty()[0].coffenum);

        Click("TestItem/Button");
        // The jump to 3 sets Id and MaxUnlocked to 3 on the server and Energy to 3, and moves the
        // client chapter to 3.
        Assert.True(EngineLoop.RunUntil(() => player.Story("101").Id == 3, 5));
        Assert.Equal(3, player.Story("101").MaxUnlocked);
        Assert.Equal(3, player.Energy);
        Assert.Equal(3, LevelInfo.storyInfo["101"].Id);

        // Starting the second item leaves RootChild active. The first item hides RootChild, shows
        // the load screen and loads the chapter scene.
        items[1].startBtn.onClick.Invoke();
        Assert.True(rootChild.activeSelf);
        items[0].startBtn.onClick.Invoke();
        Assert.False(rootChild.activeSelf);
        Assert.True(GameObject.Find("Root1/LoadScreen").activeSelf);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
    }

    [Fact]
    public void FirstStoryScreensChangeTheOutfitPickFromTheListAndOpenTheStoryForCoffee()
    {
        LoadHome();
        GameObject rootChild = StartProgram.Go("Root1/RootChild");
        Make<Image>("ConversationImage", StartProgram.Go("Root1")).gameObject.SetActive(false);
        // The coffee count shown on RootChild is a plain text that the open button reads and
        // rewrites.
        Text coffee = Make<Text>("Text", Make<Transform>("Coffe", rootChild).gameObject);
        coffee.text = "5";
        // The top-up prefab that the open button instantiates under MainCanvas when coffee is
        // short.
        Resources.Prefabs["RechangeCof"] = Make<Transform>("RechangeCof", Prefabs()).gameObject;
        FristStoryCtr intro = Make<FristStoryCtr>("First", rootChild);
        Make<Button>("CloseBtn_1", Make<Transform>("Title", intro.gameObject).gameObject);
        GameObject down = Make<Transform>("Down", intro.gameObject).gameObject;
        Button open = Make<Button>("OpenBtn_1", down), begin = Make<Button>("BeginBtn_1", down);
        // The heroine's outfit picker.
        GameObject role = Make<SelectRoleCtr>("SelectRole", rootChild).gameObject;
        Make<Button>("LeftBtn", role);
        Make<Button>("RightBtn", role);
        GameObject toggles = Make<Transform>("ToggleGroup", role).gameObject;
        Toggle hair = Make<Toggle>("HairToggle", toggles), coat = Make<Toggle>("CoatToggle", toggles);
        Image back = Make<Image>("BackHair", role);
        // Cloth and Hair inside Body, together with BackHair, take the sprites of the chosen
        // outfit.
        GameObject body = Make<Transform>("Body", back.gameObject).gameObject;
        Image cloth = Make<Image>("Cloth", body), front = Make<Image>("Hair", body);
        // The home's drop-down list of story groups, its two items showing the groups not chosen.
        Make<Animator>("Arrow", rootChild);
        Button drop = Make<Button>("DropdownList", rootChild);
        Text label = Make<Text>("Label", drop.gameObject);
        DropDownListManager menu = drop.gameObject.AddComponent<DropDownListManager>();
        GameObject list = Make<Transform>("List", rootChild).gameObject;
        Image mask = Make<Image>("Mask", rootChild);
        Text[] items = new[] { "LC_UI_NewIntroduction", "LC_UI_All" }.Select(key =>
        {
            Text t = Make<Text>(key, list);
            t.gameObject.AddComponent<UIText>().key = key;
            t.gameObject.AddComponent<Button>();
            t.gameObject.AddComponent<DropListItem>();
            return t;
        }).ToArray();
        Set(menu, "list", list);
        Set(menu, "maskBg", mask);
        Set(menu, "btnTextList", items);
        EngineLoop.Run(0.5f);

        // With the coat toggle on, Left shows coat 2 and no front hair. With hair on, Right shows
        // coat 1 and hair 1 in its front and back parts.
        coat.isOn = true;
        Click("SelectRole/LeftBtn");
        Assert.Equal("Ami_coat_2", cloth.overrideSprite.name);
        Assert.Null(front.overrideSprite);
        hair.isOn = true;
        Click("SelectRole/RightBtn");
        Assert.Equal("Ami_coat_1", cloth.overrideSprite.name);
        Assert.Equal("Ami_hair_1_a", front.overrideSprite.name);
        Assert.Equal("Ami_hair_1_b", back.overrideSprite.name);

        // Opening the list shows the mask. Picking an item sets the label to its text, relabels
        // both items with the groups not chosen, closes the mask and leaves the list at local y
        // 118.66.
        Click("DropdownList");
        Assert.True(mask.gameObject.activeSelf);
        Click("List/LC_UI_NewIntroduction");
        Assert.Equal("最新上架", label.text);
        Assert.Equal(new[] { "最近遊玩", "全部" }, items.Select(t => t.text));
        Assert.False(mask.gameObject.activeSelf);
        Assert.Equal(118.66f, list.transform.localPosition.y, 2);

        // With 5 coffee the top-up opens; once recharged, the story opens for 20.
        Click("First/Down/OpenBtn_1");
        Assert.NotNull(GameObject.Find("MainCanvas/RechangeCof"));
        Assert.True(open.gameObject.activeSelf);
        // The recharge message updates the coffee balance. The second open then spends the story's
        // price, swaps Open for Begin, hides RootChild and enters the scene named test.
        NotificationCentre.GetInstance().SendMessage(MessageContent.Message_Rechange);
        Click("First/Down/OpenBtn_1");
        Assert.Equal("79", coffee.text);
        Assert.False(open.gameObject.activeSelf);
        Assert.True(begin.gameObject.activeSelf);
        Assert.False(rootChild.activeSelf);
        Assert.Equal("test", SceneManager.GetActiveScene().name);
    }

    // The panel that shows diamonds won, and where it opens.
    static void DiamondPanelPrefab()
    {
        // Root1 gets a CanvasTool and MainCanvas a DiamondPanelParent, the path the reward panel's
        // copy is found at.
        StartProgram.Go("Root1", typeof(CanvasTool));
        Make<Transform>("DiamondPanelParent", StartProgram.Go("Root1/MainCanvas"));
        DiamondPanel diamonds = Popup<DiamondPanel>("DiamondPanel");
        Part<Button>(diamonds, "confirmBtn");
        Part<Text>(diamonds, "title");
        diamonds.BG = Make<Transform>("BG", diamonds.gameObject).gameObject;
    }

    [Fact]
    public void EndOfChapterGoesHomeSavingTheChapterAndShowsTheFirstClearDiamonds()
    {
        AdvEngine engine;
        Player player = ChapterScene(2, out engine);
        // Home is hidden while the chapter plays.
        GameObject home = StartProgram.Go("Root1/MainCanvas");
        Assert.False(home.activeSelf);
        DiamondPanelPrefab();
        // getDiaNum is static, so it is set to 0 here; the panel's title is checked after the
        // return home.
        DiamondPanel.getDiaNum = 0;

        Click("NextLevel/Button");
        Assert.True(EngineLoop.RunUntil(() => EndTitle.reward_flag == "first", 5));
        // EndTitle shows chapter 2 of 14, with the next chapter costing 1.
        Assert.Equal("2", GameObject.Find("EndTitle/curChapter").GetComponent<Text>().text);
        Assert.Equal("14", GameObject.Find("EndTitle/totalChapter").GetComponent<Text>().text);
        Assert.Equal("1", GameObject.Find("EndTitle/nextChapterCost").GetComponent<Text>().text);
        // Returning home writes the auto save and sets the award pref keyed by story 103 and
        // chapter 2. It also clears the reading flag, deactivates the engine, shows home with its
        // three cards and opens the diamond panel.
        Click("EndTitle/returnMainGame");
        EngineLoop.Run(1);

        Assert.True(File.Exists(Path.Combine(StorySaveProgress.SaveDir("103"), StorySaveProgress.AutoSaveFile)));
        Assert.Equal(1, PlayerPrefs.GetInt("1032Award"));
        Assert.Equal(0, PlayerPrefs.GetInt("103OnReading"));
        Assert.False(engine.gameObject.activeSelf);
        Assert.True(home.activeSelf);
        Assert.Equal(3, Object.FindObjectsOfType<StoryItem>().Length);
        Assert.Equal("獲得1鑽石", GameObject.Find("DiamondPanelParent/DiamondPanel(Clone)/title").GetComponent<Text>().text);
    }

    [Fact]
    public void StoryMenuGoesHomeMidChapterAndShowsTheDiamondsOfTheChapterCleared()
    {
        AdvEngine engine;
        ChapterScene(2, out engine);
        DiamondPanelPrefab();
        GameObject home = StartProgram.Go("Root1/MainCanvas");
        ReturnMainGame menu = Make<ReturnMainGame>("Menu", GameObject.Find("Canvas-AdvUI"));
        Set(menu, "engine", engine);
        menu.manager = GameObject.Find("Manageres");
        menu.mainGame = Make<UtageUguiMainGame>("MainGameUI", menu.gameObject);
        menu.config = Make<UtageUguiConfig>("Config", menu.gameObject);
        // A first clear is pending, with the flag at first and one diamond, when the menu leaves
        // mid-chapter.
        EndTitle.reward_flag = "first";
        DiamondPanel.getDiaNum = 1;
        EngineLoop.Run(0.5f);

        // ReturnMainScreen writes the auto save, shows home and hides both the engine and the main
        // game UI. It also turns the flag to unfirst and opens the diamond panel.
        menu.ReturnMainScreen();
        EngineLoop.Run(0.5f);
        Assert.True(File.Exists(Path.Combine(StorySaveProgress.SaveDir("103"), StorySaveProgress.AutoSaveFile)));
        Assert.True(home.activeSelf);
        Assert.False(engine.gameObject.activeSelf);
        Assert.False(menu.mainGame.gameObject.activeSelf);
        Assert.Equal("unfirst", EndTitle.reward_flag);
        Assert.Equal("獲得1鑽石", GameObject.Find("DiamondPanelParent/DiamondPanel(Clone)/title").GetComponent<Text>().text);
    }
}
