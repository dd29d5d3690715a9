using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

/// <summary>Jobs 10 to 14 and 16: a chapter played on the Utage stand-in, with the story scene built as the scene would be.</summary>
public class ChapterPlayTests : GameFixture
{
    /// <summary>
    /// Every object Obj has made, keyed by its full path. The chapter-load test clears it once the
    /// story scene is active, so the same paths then make new objects instead of the load screen's.
    /// </summary>
    readonly Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();

    // The object at a path (made, with its parents, when missing).
    GameObject Obj(string path, bool active = true)
    {
        GameObject go;
        // A cached path returns at once, so the active flag only takes effect when the object is
        // first made; asking again with active false leaves an existing object as it is.
        if (objs.TryGetValue(path, out go)) return go;
        // The last '/' splits name from parent: "Root1/LoadScreen" gives slash 5, name
        // "LoadScreen" and parent path "Root1". With no slash, slash is -1 and Substring(0) keeps
        // the whole path as the name.
        int slash = path.LastIndexOf('/');
        go = new GameObject(path.Substring(slash + 1));
        if (!active) go.SetActive(false);
        // The parent is made first through the same call, so a deep path builds every missing
        // ancestor. False for worldPositionStays keeps the new object's local position and scale.
        if (slash >= 0) go.transform.SetParent(Obj(path.Substring(0, slash)).transform, false);
        return objs[path] = go;
    }

    /// <summary>
    /// Reuses a component of type T already on the object, so several At calls with one path and
    /// type return one component; different types stack on the same object.
    /// </summary>
    T At<T>(string path) where T : Component
    {
        GameObject go = Obj(path);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Pointer-down goes to every IPointerDownHandler on the object before the Button's click, in
    /// the order a real tap delivers them.
    /// </summary>
    static void Tap(GameObject go)
    {
        var data = new PointerEventData(EventSystem.current);
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        go.GetComponent<Button>().OnPointerClick(data);
    }

    /// <summary>
    /// Each key gets two texts, the key with "-TW" and the key with "-CN" added. An assertion on
    /// "LC_FASHION_1-TW" therefore shows both that the key was looked up and that the first entry
    /// was used.
    /// </summary>
    void Texts(params string[] keys)
    {
        LanguageManager lang = At<LanguageManager>("Managers");
        foreach (string k in keys) lang.localLanguageDict[k] = new List<string> { k + "-TW", k + "-CN" };
    }

    // A guest player on the server stand-in, saved as the game saves its login reply (IDInfo).
    string Login()
    {
        StartServer();
        string reply = Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" }, { "udid", "test-device" } });
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), reply);
        return GameStartData.LoadJsonFromFile("IDInfo", "uid");
    }

    // The story scene's engine; the scenario's SendMessage commands go to the ResieveMessage object.
    AdvEngine StoryEngine(string story)
    {
        // ProgressManager's lists and WindowMgr.Instance are reached through their types and keep
        // their values between tests, so they are emptied here before a story starts.
        ChapterEventNew.CurStoryName = story;
        ProgressManager.parameArray.Clear();
        ProgressManager.selectionId.Clear();
        ProgressManager.isPass.Clear();
        WindowMgr.Instance = null;
        At<DalneRio.SWAccessManager>("LANRENO");
        AdvEngine engine = At<AdvEngine>("AdvEngine");
        // Setting DirectoryName runs the save manager's Init, which reads the automatic and
        // numbered saves under Save/<story>.
        engine.SaveManager.DirectoryName = story;
        TestRecieveMessage receiver = At<TestRecieveMessage>("ResieveMessage");
        receiver.engine = engine;
        // SendMessageCommand calls from the scenario then arrive at the TestRecieveMessage
        // component made here.
        engine.ScenarioPlayer.SendMessageTarget = receiver.gameObject;
        return engine;
    }

    [Fact]
    public void ChapterLoadOpensTheStorySceneAndTheScenarioReachesItsReceivers()
    {
        Texts("LC_UI_Load_scene", "LC_UI_Slow_network");
        ChapterEventNew.CurStoryName = "101";
        ChapterLoad load = At<ChapterLoad>("Root1/LoadScreen");
        load.titleText = At<Text>("Root1/LoadScreen/Title");
        load.textMain = At<Text>("Root1/LoadScreen/Main");
        load.textCount = At<Text>("Root1/LoadScreen/Count");
        load.prossesBar = At<Slider>("Root1/LoadScreen/Bar");
        EngineLoop.Step();
        // The load runs as a coroutine. RunUntil gives it at most 5 seconds to make scene "101"
        // active, and the assertion fails the test rather than letting it wait forever.
        load.StartCoroutine(load.LoadingSceneFromLocal("101"));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
        Assert.Equal("100%", load.textCount.text);
        Assert.Equal(1, PlayerPrefs.GetInt("101OnReading"));

        // The story scene.
        objs.Clear();
        // Called after objs is cleared, so the engine, receiver and managers are new objects in
        // the story scene.
        AdvEngine engine = StoryEngine("101");
        // The test relies on this static instance being the receiver StoryEngine has just added.
        TestRecieveMessage receiver = TestRecieveMessage.instance;
        // EndTitle starts hidden; the ShowEnd command at the end of the test is expected to show
        // it.
        receiver.EndTitle = Obj("Canvas-AdvUI/EndTitle", false);
        receiver.LoginPanel = At<CanvasGroup>("Canvas-AdvUI/LoginPanel").gameObject;
        CaiDanAndDiaManager menus = At<CaiDanAndDiaManager>("Canvas-AdvUI/MainGame");
        menus.dia = At<CanvasGroup>("Canvas-AdvUI/MainGame/Dia");
        menus.setting = At<CanvasGroup>("Canvas-AdvUI/MainGame/Setting");
        menus.maskFront = Obj("Canvas-AdvUI/MainGame/Mask");
        At<CanvasGroup>("Canvas-AdvUI/Title");
        At<TitleManager>("Canvas-AdvUI/Title");
        Text title = At<Text>("Canvas-AdvUI/Title/BG/Text");
        At<ChangeLayerOfCharacter>("Characters");
        Transform hero = Obj("Characters/Layer1/Hero").transform;
        Obj("Characters/Layer2");
        NameBgCtr nameBg = At<NameBgCtr>("AdvUI");
        nameBg.nameText = At<Text>("AdvUI/RootChildren/MessageWindowCanvas/NameText");
        GameObject nameBgImage = At<Image>("AdvUI/RootChildren/MessageWindowCanvas/NameBg").gameObject;
        UtageUguiSkipButtonState skip = At<UtageUguiSkipButtonState>("AdvUI/Skip");
        skip.target = At<Toggle>("AdvUI/Skip");
        At<AdvSelectionTimeLimit>("SelectionItem Time_Limit(Clone)").limitTime = 10;
        // The time-limit object is made inactive so that its Slider and Time_LimitCtr are added
        // and TL is assigned before the components on it are enabled.
        Obj("AdvUI/TimeLimit", false);
        At<Slider>("AdvUI/TimeLimit");
        At<Time_LimitCtr>("AdvUI/TimeLimit").TL = At<AdvSelectionTimeLimit>("SelectionItem Time_Limit(Clone)");
        Obj("AdvUI/TimeLimit").SetActive(true);
        engine.StartGame("101_ch1");
        EngineLoop.Step();

        // The title command sets the text. The title is expected at full alpha after 1 second and
        // gone after a further 3.5.
        engine.SendMessageByNameCommand("Title", "GetContent", text: "第一章");
        EngineLoop.Run(1);
        Assert.Equal("第一章", title.text);
        Assert.Equal(1f, At<CanvasGroup>("Canvas-AdvUI/Title").alpha);
        EngineLoop.Run(3.5f);
        Assert.Equal(0f, At<CanvasGroup>("Canvas-AdvUI/Title").alpha);
        // The limit is 10 seconds and roughly 4.5 have run since it was enabled (1 + 3.5, plus a
        // step or two). TimeLeft is then 1 - 4.5/10 = 0.55, and the slider is expected to show it.
        Assert.InRange(At<Slider>("AdvUI/TimeLimit").value, 0.5f, 0.6f);

        // Arguments are the object name, its current layer and its new layer; Hero is expected to
        // move under Layer2.
        engine.SendMessageByNameCommand("Characters", "NeedChangeObject", "Hero", "Layer1", "Layer2");
        Assert.Equal("Layer2", hero.parent.name);

        // While the name text is empty the name plate is expected to be hidden; once a name is set
        // it shows after one more step, so NameBgCtr follows the text from frame to frame.
        EngineLoop.Step();
        Assert.False(nameBgImage.activeSelf);
        nameBg.nameText.text = "陳若嵐";
        EngineLoop.Step();
        Assert.True(nameBgImage.activeSelf);

        object[] notice = null;
        // The handler is removed straight after the command so it can't catch messages sent later.
        // The string arguments arrive converted: "false" as a bool and "2" as an int.
        NotificationCentre.GetInstance().RegisterMessage(MessageContent.Message_SendChapterMessage, args => notice = args);
        engine.SendMessageCommand("ResieveMessage", "false", "第二章", "2");
        NotificationCentre.GetInstance().RemoveMessage(MessageContent.Message_SendChapterMessage);
        Assert.Equal(new object[] { false, "第二章", 2 }, notice);

        engine.SendMessageCommand("LoginPanel");
        // A default of -1 tells an unset key apart from the 0 the LoginPanel command is expected
        // to write.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorials", -1));
        Assert.Equal(1f, receiver.LoginPanel.GetComponent<CanvasGroup>().alpha);

        // Skip stays usable during play, and ShowEnd with the end of the scenario is expected to
        // turn it off.
        Assert.True(skip.target.interactable);
        engine.SendMessageCommand("ShowEnd");
        engine.ScenarioPlayer.EndScenario();
        EngineLoop.Step();
        Assert.True(receiver.EndTitle.activeSelf);
        Assert.False(skip.target.interactable);
    }

    [Fact]
    public void ADiamondSpendOverTheBalanceStopsTheScenarioAndOpensTheTopUp()
    {
        AdvEngine engine = StoryEngine("101");
        CofAndDia balances = At<CofAndDia>("CofAndDia");
        Obj("UI");
        // Prefabs is inactive, so GameObject.Find, which only sees active objects, finds no top-up
        // until one is made under UI.
        Obj("Prefabs", false);
        ReChangeDia topUp = At<ReChangeDia>("Prefabs/ReChangeDia");
        topUp.cancelBtn = At<Button>("Prefabs/ReChangeDia/Cancel");
        topUp.rechangeBtn = At<Button>("Prefabs/ReChangeDia/Rechange");
        // Registered under the name the game loads its top-up prefab by, so the popup it makes is
        // a copy of this object.
        Resources.Prefabs["ReChangeDia"] = topUp.gameObject;
        EngineLoop.Step();
        // The balance is set after the start-up step, so it is the value the spends below work
        // from.
        balances.diamondNum = 20;

        // 20 - 5 = 15: the spend fits, so the scenario goes on and no top-up opens.
        engine.SendMessageCommand("DiaNum", "-5");
        EngineLoop.Step();
        Assert.Equal(15, balances.diamondNum);
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.Null(GameObject.Find("UI/ReChangeDia"));

        // Spending all that is left goes on; a spend over the balance takes nothing and waits for a top-up.
        engine.SendMessageCommand("DiaNum", "-15");
        EngineLoop.Step();
        Assert.Equal(0, balances.diamondNum);
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.Null(GameObject.Find("UI/ReChangeDia"));

        // With 0 left, a spend of 5 is refused whole: the balance stays 0, the scenario waits and
        // the top-up opens. After its Rechange click the test expects 99 and the scenario running
        // again.
        engine.SendMessageCommand("DiaNum", "-5");
        EngineLoop.Run(0.5f);
        Assert.Equal(0, balances.diamondNum);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);
        GameObject.Find("UI/ReChangeDia/Rechange").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.5f);
        Assert.Equal(99, balances.diamondNum);
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
    }

    // The nickname panel that the scenario's ChangeName command opens, as the story scene holds it.
    ChangeNamePanel NamePanel()
    {
        TestRecieveMessage receiver = TestRecieveMessage.instance;
        // The panel starts hidden; the ChangeName command is expected to open it. Receiver, panel
        // and InputFileEmoji share one InputField.
        receiver.changeName = Obj("Canvas-AdvUI/ChangeName", false);
        receiver.inputName = At<InputField>("Canvas-AdvUI/ChangeName/Input");
        ChangeNamePanel panel = At<ChangeNamePanel>("Canvas-AdvUI/ChangeName");
        panel.inputField = receiver.inputName;
        panel.nameInput = At<Text>("Canvas-AdvUI/ChangeName/Input/Text");
        panel.placeholder = At<Text>("Canvas-AdvUI/ChangeName/Input/Placeholder");
        panel.confirmBtn = At<Button>("Canvas-AdvUI/ChangeName/Confirm");
        At<InputFileEmoji>("Canvas-AdvUI/ChangeName/Input").mainInputField = receiver.inputName;
        At<ParameManager>("LevelManager");
        return panel;
    }

    void TypeName(ChangeNamePanel panel, string name)
    {
        // No keyboard exists here, so both the field and its display Text are set directly. Focus
        // is taken and released around the change as typing would, then Confirm is clicked.
        panel.inputField.ActivateInputField();
        panel.inputField.text = name;
        panel.nameInput.text = name;
        panel.inputField.DeactivateInputField();
        panel.confirmBtn.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void TheHeroinesNameIsSetInTheScenarioAndPostedAsAStoryVariable()
    {
        // Login comes first so the server has a player for the story variable to be posted to.
        string uid = Login();
        AdvEngine engine = StoryEngine("101");
        engine.Param.SetParameter("player_name", "女主角");
        ChangeNamePanel panel = NamePanel();

        engine.SendMessageCommand("ChangeName", "player_name");
        EngineLoop.Step();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);

        TypeName(panel, "小美");
        // The command ends only once the name has been accepted. The new name is then expected in
        // the engine's parameter, in story 101's variables on the server, and in
        // ParameManager.VarCode.
        Assert.True(EngineLoop.RunUntil(() => !engine.ScenarioPlayer.IsWaitingCommand, 5));
        Assert.Equal("小美", engine.Param.GetParameter("player_name"));
        Assert.Equal("小美", Server.GetPlayer(uid).Story("101").Vars["player_name"]);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(ParameManager.VarCode);
    }

    [Fact]
    public void ANameTooLongOrWithASymbolOrEmojiIsRefused()
    {
        AdvEngine engine = StoryEngine("101");
        engine.Param.SetParameter("player_name", "女主角");
        ChangeNamePanel panel = NamePanel();
        engine.SendMessageCommand("ChangeName", "player_name");
        EngineLoop.Step();

        // The first name has six characters, the second holds '!', the third is empty. Each is
        // expected to turn red in the field while the parameter and the open panel stay as they
        // were.
        foreach (string name in new[] { "陳若嵐小美a", "Ann!", "" })
        {
            TypeName(panel, name);
            EngineLoop.Step();
            Assert.Equal("<color=#e65151>" + name + "</color>", panel.inputField.text);
            Assert.Equal("女主角", engine.Param.GetParameter("player_name"));
            Assert.True(panel.gameObject.activeSelf);
        }
        // "😀"[0] is the first UTF-16 unit of the emoji, a high surrogate; validation is expected
        // to drop it as '\0' and pass a plain letter through.
        Assert.Equal('\0', panel.inputField.onValidateInput("Ann", 3, "😀"[0]));
        Assert.Equal('b', panel.inputField.onValidateInput("Ann", 3, 'b'));
    }

    [Fact]
    public void ARefusedVariableKeepsTheNamePanelOpen()
    {
        Login();
        // A story the server doesn't know, so posting the variable is expected to be refused.
        AdvEngine engine = StoryEngine("no_such_story");
        engine.Param.SetParameter("player_name", "女主角");
        ChangeNamePanel panel = NamePanel();
        engine.SendMessageCommand("ChangeName", "player_name");
        EngineLoop.Step();

        // Made hidden; the waiting panel is expected to show while the request is out and to hide
        // again once the refusal comes back.
        GameObject waiting = Obj("LoadWaitPanelParent/Panel", false);
        TypeName(panel, "小美");
        Assert.True(waiting.activeSelf);
        // Server.Requests lists the requests received. The test waits for the variable post, then
        // gives the reply half a second to arrive.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("game/var")), 5));
        EngineLoop.Run(0.5f);
        Assert.False(ParameManager.VarCode);
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.False(waiting.activeSelf);
    }

    // The story UI's cost animation and "not enough diamonds" popup, both hidden until used.
    ConsumeDiaTweenManager ConsumeDia()
    {
        // The canvas root gets a fixed 750 by 1334 size, and the cost panel starts hidden at alpha
        // 0 until a spend shows it.
        At<RectTransform>("Root1").sizeDelta = new Vector2(750, 1334);
        At<CanvasTool>("Root1");
        Obj("Canvas-AdvUI/ConsumeDia", false);
        At<CanvasGroup>("Canvas-AdvUI/ConsumeDia").alpha = 0;
        ConsumeDiaTweenManager consume = At<ConsumeDiaTweenManager>("Canvas-AdvUI/ConsumeDia");
        Set(consume, "consumeDiaNum", At<Text>("Canvas-AdvUI/ConsumeDia/Num"));
        Set(consume, "icon", At<Image>("Canvas-AdvUI/ConsumeDia/Icon"));
        Obj("Canvas-AdvUI/NotEnough", false);
        At<RechangeCtr>("Canvas-AdvUI/NotEnough");
        At<PopWindowAnimator>("Canvas-AdvUI/NotEnough").popWindow = At<CanvasGroup>("Canvas-AdvUI/NotEnough/Window").gameObject;
        CaiDanAndDiaManager menus = At<CaiDanAndDiaManager>("Canvas-AdvUI/MainGame");
        menus.dia = At<CanvasGroup>("Canvas-AdvUI/MainGame/Dia");
        menus.setting = At<CanvasGroup>("Canvas-AdvUI/MainGame/Setting");
        menus.maskFront = Obj("Canvas-AdvUI/MainGame/Mask");
        return consume;
    }

    // A paid option of a choice, with its cost label, as the selection prefab holds it.
    SelectionAndCaiDanManager PaidOption(string path, string cost)
    {
        At<Button>(path);
        At<Image>(path);
        At<SelectionItem>(path);
        SelectionAndCaiDanManager option = At<SelectionAndCaiDanManager>(path);
        Set(option, "spentNumText", At<Text>(path + "/Cost"));
        At<Text>(path + "/Cost").text = cost;
        // The click is wired by hand, as the selection prefab would wire it.
        option.GetComponent<Button>().onClick.AddListener(option.OnConsumeClick);
        return option;
    }

    [Fact]
    public void APaidChoiceChecksTheBalanceThenShowsItsCost()
    {
        PlayerPrefs.SetInt("Tutorials", 0);
        ConsumeDiaTweenManager consume = ConsumeDia();
        // The balance is only the text of this label, so the options are checked against what the
        // player sees.
        Text balance = At<Text>("Canvas-AdvUI/MainGame/Dia/Text");
        balance.text = "400";
        Obj("Content/Selection", false);
        SelectionAndCaiDanManager dear = PaidOption("Content/Item1", "500");
        SelectionAndCaiDanManager cheap = PaidOption("Content/Item2", "60");
        EngineLoop.Step();
        // After one step the selection is expected to be shown and the menu locked while a choice
        // is open.
        Assert.True(GameObject.Find("Content/Selection").activeSelf);
        Assert.True(CaiDanAndDiaManager.instance.isLockCaidan);

        // Each option is gated by its own cost: 500 is more than the 400 held, 60 is not.
        Tap(dear.gameObject);
        EngineLoop.Run(0.5f);
        Assert.True(GameObject.Find("Canvas-AdvUI/NotEnough") != null);
        Assert.False(dear.GetComponent<Button>().enabled);
        Assert.False(consume.gameObject.activeSelf);

        // 60 fits in 400: the cost panel shows "-60", is at full alpha after 1 second, and is
        // expected to hide within 3, after which the menu unlocks.
        Tap(cheap.gameObject);
        Assert.True(consume.gameObject.activeSelf);
        Assert.Equal("-60", At<Text>("Canvas-AdvUI/ConsumeDia/Num").text);
        EngineLoop.Run(1);
        Assert.Equal(1f, consume.GetComponent<CanvasGroup>().alpha);
        Assert.True(EngineLoop.RunUntil(() => !consume.gameObject.activeSelf, 3));
        Assert.False(CaiDanAndDiaManager.instance.isLockCaidan);

        // A top-up turns the refused option back on, and its click shows its own cost.
        balance.text = "500";
        // Two taps are made after the label is raised to 500; afterwards the cost label is
        // expected to read "-500".
        Tap(dear.gameObject);
        Tap(dear.gameObject);
        Assert.Equal("-500", At<Text>("Canvas-AdvUI/ConsumeDia/Num").text);

        // Once both options are destroyed, the selection is expected to hide after the next step.
        Object.Destroy(dear.gameObject);
        Object.Destroy(cheap.gameObject);
        EngineLoop.Step();
        Assert.False(objs["Content/Selection"].activeSelf);
    }

    // The outfit screen of the story scene, with the player's diamonds as the game last read them.
    ClotheSelection Wardrobe(string diamonds)
    {
        Texts("LC_FASHION_1", "LC_FASHION_2", "LC_FASHION_3");
        PlayerPrefs.SetInt("Tutorials", 0);
        // The first two outfits are bought and the third isn't, so the third is the paid one that
        // the outfit tests buy.
        AvatorController.boughtList = new List<bool> { true, true, false };
        ScrollRectManagerNew.isChanging = false;
        ConsumeDiaTweenManager consume = ConsumeDia();
        At<Text>("Canvas-AdvUI/MainGame/Dia/Text").text = diamonds;
        At<CanvasGroup>("Canvas-AdvUI/MainGame/ClotheBtn").alpha = 0;
        At<ClotheChangeBtn>("Canvas-AdvUI/MainGame/ClotheBtn");
        At<ParameManager>("LevelManager");
        At<AvatarImage>("Nvzhu/Avatar");
        GetProperty property = At<GetProperty>("GetProperty");

        const string w = "ClotheSelection/";
        At<Canvas>("ClotheSelection");
        At<CanvasGroup>("ClotheSelection");
        ClotheSelection clothes = At<ClotheSelection>("ClotheSelection");
        At<GraphicRaycaster>(w + "UIContent");
        var roots = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            string root = w + "UIContent/ScrollRect/Content/CharacterRoot" + i;
            roots.Add(At<CanvasGroup>(root).gameObject);
            At<Image>(root + "/Face");
            At<Image>(root + "/Body");
        }
        ScrollRect scroll = At<ScrollRect>(w + "UIContent/ScrollRect");
        scroll.content = At<CanvasGroup>(w + "UIContent/ScrollRect/Content").GetComponent<RectTransform>();
        scroll.horizontalNormalizedPosition = 0.5f;
        At<ScrollRectManagerNew>(w + "UIContent/ScrollRect");
        foreach (string b in new[] { "UIContent/SelectBtn/Right", "UIContent/SelectBtn/Left", "UI-Btn/SureBtn", "UI-Btn/Close" })
            At<Button>(w + b);
        At<Image>(w + "UI-Btn/SureBtn");
        At<CanvasGroup>(w + "UI-Btn/SureBtn");
        At<Text>(w + "UI-Btn/SureBtn/Text");
        Text cost = At<Text>(w + "UI-Btn/SureBtn/DiamondCost/Num");
        // The paid outfit costs 150, the value the charge tests subtract.
        cost.text = "150";
        Obj(w + "UIContent/LeftPos");
        Obj(w + "UIContent/RightPos");
        At<CanvasGroup>(w + "UIContent/EffectBg");
        Obj(w + "Effect/BgEffect");
        At<CanvasGroup>(w + "UIContent/Instruct").GetComponent<RectTransform>().sizeDelta = new Vector2(960, 400);
        At<CompleteBg>(w + "UIContent/Instruct").combg = At<Image>(w + "UIContent/Instruct/Bg");
        Text shown = At<Text>(w + "UI-Btn/Diamonds");
        Set(clothes, "characterRootList", roots);
        Set(clothes, "instructPanel", Obj(w + "UIContent/Instruct"));
        Set(clothes, "moveSpeed", 0.3f);
        Set(clothes, "toggleArray", Enumerable.Range(0, 3).Select(i => At<Toggle>(w + "UIContent/Toggles/T" + i)).ToArray());
        Set(clothes, "paidEffectOne", At<ParticleSystem>(w + "Effect/PaidClotheEffect"));
        Set(clothes, "paidEffectTwo", At<ParticleSystem>(w + "Effect/PaidClotheEffectTwo"));
        Set(clothes, "changeClotheBtn", Obj("Canvas-AdvUI/MainGame/ClotheBtn"));
        ButtonIsUse gate = At<ButtonIsUse>(w + "UI-Btn/SureBtn");
        // The outfit screen and the confirm button's gate get the same cost label, balance label,
        // popup and cost-animation target, so they check and show one balance.
        foreach (object target in new object[] { clothes, gate })
        {
            Set(target, "DiamondCost", cost);
            Set(target, "DiamondInfo", shown);
            Set(target, "notEnough", At<RechangeCtr>("Canvas-AdvUI/NotEnough"));
            Set(target, "consumeDia", consume.transform);
        }
        EngineLoop.Step();
        // The balance is set after the start-up step, so the screen opens showing the value passed
        // in.
        property.dianum = diamonds;
        return clothes;
    }

    // A swipe to the next outfit on the carousel.
    void SwipeForward()
    {
        // A drag from 0.5 to 0.3 of the scroll range is expected to page to the next outfit; 1.5
        // seconds lets the carousel settle.
        ScrollRectManagerNew pager = objs["ClotheSelection/UIContent/ScrollRect"].GetComponent<ScrollRectManagerNew>();
        var data = new PointerEventData(EventSystem.current);
        pager.OnBeginDrag(data);
        pager.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.3f;
        pager.OnEndDrag(data);
        EngineLoop.Run(1.5f);
    }

    GameObject SureButton { get { return objs["ClotheSelection/UI-Btn/SureBtn"]; } }

    [Fact]
    public void APaidOutfitIsChosenChargedOnTheServerAndSavedForTheStory()
    {
        string uid = Login();
        // The server's balance matches the 200 the game shows, so the 150 charge can succeed.
        Server.GetPlayer(uid).Cash = 200;
        AdvEngine engine = StoryEngine("101");
        ClotheSelection clothes = Wardrobe("200");
        Assert.Equal(1, PlayerPrefs.GetInt("101InitCloth"));
        Assert.Equal(1f, At<CanvasGroup>("ClotheSelection/UIContent/Instruct").alpha);
        // The instruction panel is 960 by 400, and its background is expected to be sized to 960
        // by 494 when the wardrobe starts.
        Assert.Equal(new Vector2(960, 494), At<Image>("ClotheSelection/UIContent/Instruct/Bg").GetComponent<RectTransform>().sizeDelta);
        Assert.False(clothes.GetComponent<Canvas>().enabled);

        engine.SendMessageByNameCommand("ClotheSelection", "ShowClotheSelection");
        EngineLoop.Run(0.5f);
        Assert.True(clothes.GetComponent<Canvas>().enabled);
        Assert.Equal("200", At<Text>("ClotheSelection/UI-Btn/Diamonds").text);
        Assert.Equal(1, PlayerPrefs.GetInt("101InitStoryClothe"));
        Assert.Equal("LC_FASHION_1-TW", At<Text>("ClotheSelection/UI-Btn/SureBtn/Text").text);

        // Two swipes move from the first outfit (index 0) to the third (index 2), the paid one:
        // its label, the paid sprite on the confirm button and the third toggle show it.
        SwipeForward();
        SwipeForward();
        Assert.Equal("LC_FASHION_3-TW", At<Text>("ClotheSelection/UI-Btn/SureBtn/Text").text);
        Assert.Equal("outfit_paid_option", SureButton.GetComponent<Image>().sprite.name);
        Assert.True(At<Toggle>("ClotheSelection/UIContent/Toggles/T2").isOn);

        Tap(SureButton);
        // 200 - 150 = 50, on the game's balance and the server's. The server records the paid
        // choice, and the story's outfit index 2 and body path are stored in PlayerPrefs.
        Assert.True(EngineLoop.RunUntil(() => GetProperty.instatce.dianum == "50", 5));
        Assert.True(ParameManager.DiaCostCode);
        Assert.Equal(50, Server.GetPlayer(uid).Cash);
        Assert.Contains("101_ch2_dia_3", Server.GetPlayer(uid).Story("101").PaidChoices);
        Assert.Equal("-150", At<Text>("Canvas-AdvUI/ConsumeDia/Num").text);
        Assert.Equal(2, PlayerPrefs.GetInt("101clotheIndex"));
        Assert.Equal("ChangeClotheOther/Actress/body/dress10103", PlayerPrefs.GetString("101clothePath"));
        Assert.True(At<AvatarImage>("Nvzhu/Avatar").HasChanged);
        Assert.Equal("outfit_options", SureButton.GetComponent<Image>().sprite.name);

        // The story's next scene shows the outfit button from the start.
        GameObject button = Obj("Canvas-AdvUI/MainGame/ClotheBtn");
        // Disabled then enabled at alpha 0, as a new scene would enable it; the button is expected
        // to come back at full alpha because an outfit has been chosen.
        button.SetActive(false);
        button.GetComponent<CanvasGroup>().alpha = 0;
        button.SetActive(true);
        Assert.Equal(1f, button.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void APaidOutfitWithoutEnoughDiamondsOpensTheTopUpPopup()
    {
        StoryEngine("101");
        // 20 is below the 150 cost, so the confirm button is expected to open the not-enough popup
        // and change nothing: the outfit index stays 0 and no progress is recorded.
        Wardrobe("20");
        TestRecieveMessage.instance.engine.SendMessageByNameCommand("ClotheSelection", "ShowClotheSelection");
        EngineLoop.Step();
        SwipeForward();
        SwipeForward();

        Tap(SureButton);
        EngineLoop.Run(0.5f);
        Assert.NotNull(GameObject.Find("Canvas-AdvUI/NotEnough"));
        Assert.False(SureButton.GetComponent<Button>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("101clotheIndex"));
        Assert.Empty(ProgressManager.isPass);
    }

    [Fact]
    public void ARefusedChargeLeavesTheGamesBalanceAsItWas()
    {
        string uid = Login();
        AdvEngine engine = StoryEngine("101");
        // The game shows 200 while the server's balance is left unset; the assertions expect 20
        // there, below the 150 cost, so the server refuses the charge.
        Wardrobe("200");
        engine.SendMessageByNameCommand("ClotheSelection", "ShowClotheSelection");
        EngineLoop.Step();
        SwipeForward();
        SwipeForward();

        GameObject waiting = Obj("LoadWaitPanelParent/Panel", false);
        Tap(SureButton);
        Assert.True(waiting.activeSelf);
        // After the diamond request the reply gets half a second. The refusal is expected to keep
        // the game's 200 and the server's 20 and to record no paid choice.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("game/diamond")), 5));
        EngineLoop.Run(0.5f);
        Assert.False(ParameManager.DiaCostCode);
        Assert.False(waiting.activeSelf);
        Assert.Equal("200", GetProperty.instatce.dianum);
        Assert.Equal(20, Server.GetPlayer(uid).Cash);
        Assert.Empty(Server.GetPlayer(uid).Story("101").PaidChoices);
    }

    // A chat bubble prefab: the bubble, its inner part named like it (BG, text, name) and its layout.
    GameObject ChatPrefab(string name)
    {
        // The bubble root is p and its inner part shares the bubble's name, for example
        // Prefabs/RightChatItem/RightChatItem.
        string p = "Prefabs/" + name, inner = p + "/" + name;
        Obj("Prefabs", false);
        At<CanvasGroup>(p).alpha = 0;
        At<LayoutElement>(p);
        ChatItem item = At<ChatItem>(p);
        item.text = At<UguiNovelText>(inner + "/BG/text");
        item.characterName = At<Text>(inner + "/Name");
        item.setHeight = At<OffSetHeight>(inner);
        Set(item, "chatHeight", Obj(inner).transform);
        At<VerticalLayoutGroup>(inner + "/BG");
        // The bubble background starts 600 by 120; the chat layout is checked against heights
        // worked from it.
        At<Image>(inner + "/BG").GetComponent<RectTransform>().sizeDelta = new Vector2(600, 120);
        return Obj(p);
    }

    [Fact]
    public void ChatPagesBecomeRightLeftAndNarrationBubblesAtMostThreeAtATime()
    {
        AdvEngine engine = StoryEngine("102");
        var prefabs = new List<GameObject> { ChatPrefab("RightChatItem"), ChatPrefab("LeftChatItem"), ChatPrefab("PangChatItem") };
        string text = "Prefabs/RightChatItem/RightChatItem/BG/text";
        At<LayoutElement>(text);
        // Only the right-hand bubble's text gets an inline graphic and EmojiWidth; its width is
        // checked after the first page.
        At<UguiNovelTextGenerator>(text).graphicObjectList.Add(Obj("Prefabs/Emoji"));
        At<EmojiWidth>(text);
        Obj("Chat/Content/MessageWindowManager");
        At<LayoutElement>("Chat/Content/CtrPosition");
        Obj("Chat/MaskUI");
        Transform items = At<VerticalLayoutGroup>("Chat/Content/Items").transform;
        Obj("Chat/Content/Items/Selection");
        ChatManager chat = At<ChatManager>("Chat");
        chat.targetRoot = items;
        chat.itemPrefabs = prefabs;
        // The chat reacts to page ends, so each AddBacklogPage below is expected to become one
        // bubble.
        engine.Page.OnEndPage.AddListener(chat.OnEndPage);
        EngineLoop.Step();

        // Arguments are text, speaker and side. The first page is expected to hide the message
        // window and make a right-hand bubble at full alpha with a 140 minimum height and a text
        // width 162 below its preferred width.
        engine.AddBacklogPage("你好，我是若嵐", "陳若嵐", "Right");
        EngineLoop.Run(0.5f);
        Assert.False(Obj("Chat/Content/MessageWindowManager").activeSelf);
        ChatItem first = chat.logs[0].GetComponent<ChatItem>();
        Assert.Equal("你好，我是若嵐", first.text.text);
        Assert.Equal("陳若嵐", first.characterName.text);
        Assert.Equal("RightRole", first.transform.Find("RightChatItem/BG").GetComponent<Image>().sprite.name);
        Assert.Equal(140f, first.GetComponent<LayoutElement>().minHeight);
        Assert.Equal(1f, first.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(first.text.preferredWidth - 162, first.text.GetComponent<LayoutElement>().preferredWidth);

        // Four pages in: only the last three stay, so the first right-hand bubble is dropped,
        // leaving left, right, left. The page with an empty speaker hides its name.
        engine.AddBacklogPage("嗨", "阿明", "Left");
        engine.AddBacklogPage("你來了", "陳若嵐", "Right");
        engine.AddBacklogPage("嗯", "", "Left");
        EngineLoop.Run(1);
        Assert.Equal(new[] { "LeftChatItem", "RightChatItem", "LeftChatItem" }, chat.logs.Select(l => l.name));
        Assert.Equal(3, items.Cast<Transform>().Count(t => t.name.EndsWith("ChatItem")));
        Assert.False(chat.logs[2].GetComponent<ChatItem>().characterName.gameObject.activeSelf);

        // A narration page is expected to clear the earlier bubbles and stand alone with a 130
        // minimum height; the next right-hand page then replaces it.
        engine.AddBacklogPage("夜深了。", "", "Pang");
        EngineLoop.Run(2);
        Assert.Equal(new[] { "PangChatItem" }, items.Cast<Transform>().Where(t => t.name.EndsWith("ChatItem")).Select(t => t.name));
        Assert.Equal(130f, chat.logs[0].GetComponent<LayoutElement>().minHeight);

        engine.AddBacklogPage("走吧", "陳若嵐", "Right");
        EngineLoop.Run(1);
        Assert.Equal(new[] { "RightChatItem" }, items.Cast<Transform>().Where(t => t.name.EndsWith("ChatItem")).Select(t => t.name));
    }

    // The in-story card popup, with the card tables and texts the startup has read.
    GameCardCollection CardPopup()
    {
        Texts("LC_STORY_101_Title", "LC_CARD_Content_101_1", "LC_UI_Slow_network", "LC_UI_Relink");
        // Cards unlocked by earlier tests are reset so this one starts with none.
        LocalCardManager.ResetAll();
        ChapterEventNew.isPrelude = false;
        At<LoadAsset>("LoadAsset").rootPath = "http://assets.example/Stories/client/versions/";
        At<CollectionDataManager>("LandStManager/Text").CardDataList = new List<CardData>
            { new CardData("101_1", "101", 1, 1, "LC_CARD_Content_101_1", "LC_CARD_Type_1", "img_101_card_1") };
        At<StoryContentManager>("Managers").storyContentList.Add(new StoryContent(2, "101", "p", "LC_STORY_101_Title", "k", 15, 15, "img"));
        GameCardCollection cards = At<GameCardCollection>("CardCollection");
        foreach (string f in new[] { "storyName", "cardTitle" }) Set(cards, f, At<Text>("CardCollection/Card/" + f));
        Set(cards, "shareBtn", At<Button>("CardCollection/Card/Share"));
        Set(cards, "closeBtn", At<Button>("CardCollection/Close"));
        Set(cards, "cardItemGameObject", Obj("CardCollection/Card"));
        Set(cards, "contentImg", At<Image>("CardCollection/Card/Image"));
        At<ContentSizeFitter>("CardCollection/Card/Text");
        Set(cards, "ci", At<ContentImmediate>("CardCollection/Card/Text"));
        // Card and Close start hidden; ShowCollectionCard is expected to show them.
        Obj("CardCollection/Card").SetActive(false);
        Obj("CardCollection/Close").SetActive(false);
        At<Button>("CardCollection/Close").onClick.AddListener(cards.HideCollectionCard);
        EngineLoop.Step();
        return cards;
    }

    [Fact]
    public void AStoryCardIsCollectedOnTheServerShownAndShared()
    {
        string uid = Login();
        AdvEngine engine = StoryEngine("101");
        GameCardCollection cards = CardPopup();
        // Turned off and on so the popup's enable runs with its fields already set.
        Obj("CardCollection").SetActive(false);
        Obj("CardCollection").SetActive(true);

        // Showing the card is expected to hold the scenario until the popup closes, unlock the
        // card locally and on the server, and fill in its texts and image.
        engine.SendMessageByNameCommand("CardCollection", "ShowCollectionCard", "101_1");
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.True(EngineLoop.RunUntil(() => Obj("CardCollection/Card").activeSelf, 5));
        Assert.True(EngineLoop.RunUntil(() => LocalCardManager.isCardLockedById("101", "101_1"), 5));
        Assert.Contains("101_1", Server.GetPlayer(uid).Story("101").Cards);
        Assert.Equal("《LC_STORY_101_Title-TW》", At<Text>("CardCollection/Card/storyName").text);
        Assert.Equal("LC_CARD_Content_101_1-TW", At<Text>("CardCollection/Card/cardTitle").text);
        Assert.Equal("img_101_card_1", At<Image>("CardCollection/Card/Image").sprite.texture.name);

        // Sharing is expected to write the card image as a jpg under DataDir and hand that file's
        // path to an Android share.
        string jpg = Path.Combine(DataDir, "img_101_card_1.jpg");
        AndroidJavaObject.CallLog.Clear();
        At<Button>("CardCollection/Card/Share").OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(File.Exists(jpg));
        Assert.Contains(AndroidJavaObject.CallLog, c => c.className == "java.io.File" && (string)c.args[0] == jpg);
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "startActivity");

        // The album's card popup shares the same card.
        File.Delete(jpg);
        CardItem album = At<CardItem>("Album/CardItem");
        At<PopWindowAnimator>("Album/CardItem").popWindow = At<CanvasGroup>("Album/CardItem/Window").gameObject;
        Set(album, "contentImg", At<Image>("Album/CardItem/Window/Image"));
        Set(album, "shareBtn", At<Button>("Album/CardItem/Window/Share"));
        At<ContentSizeFitter>("Album/CardItem/Window/Text");
        Set(album, "ci", At<ContentImmediate>("Album/CardItem/Window/Text"));
        album.InitCardItem(At<Image>("CardCollection/Card/Image").sprite.texture, "story", "card");
        At<Button>("Album/CardItem/Window/Share").OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(File.Exists(jpg));
        Assert.Equal(2, AndroidJavaObject.CallLog.Count(c => c.method == "startActivity"));

        // Closing is expected to hide the card and let the scenario go on.
        At<Button>("CardCollection/Close").OnPointerClick(new PointerEventData(EventSystem.current));
        EngineLoop.Step();
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.False(Obj("CardCollection/Card").activeSelf);

        // An unlocked card is expected not to hold the scenario again. The card list of story 101
        // has been requested only once across both shows.
        engine.SendMessageByNameCommand("CardCollection", "ShowCollectionCard", "101_1");
        EngineLoop.Step();
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.Equal(1, Server.Requests().Count(r => r.EndsWith("game/card_list")));

        // Story 102's list refused (the account signed in on another device since): a popup, and the story goes on.
        At<CanvasGroup>("InfoPanelParent/InfoPanel");
        At<PopWindowAnimator>("InfoPanelParent/InfoPanel").popWindow = Obj("InfoPanelParent/InfoPanel");
        InfoPanel info = At<InfoPanel>("InfoPanelParent/InfoPanel");
        foreach (string f in new[] { "infoContent", "confirmOneContent" }) Set(info, f, At<Text>("InfoPanelParent/InfoPanel/" + f));
        Set(info, "confirmOne", At<Button>("InfoPanelParent/InfoPanel/confirmOne"));
        foreach (string f in new[] { "btnTypeOne", "btnTypeTwo" }) Set(info, f, Obj("InfoPanelParent/InfoPanel/" + f));
        // Changing the server's token for the player makes the server refuse the next request, so
        // story 102's card list fails and the info panel is expected to show the failure while the
        // scenario goes on.
        Server.GetPlayer(uid).Tok = "another-device";
        ChapterEventNew.CurStoryName = "102";
        engine.SendMessageByNameCommand("CardCollection", "ShowCollectionCard", "102_1");
        Assert.True(EngineLoop.RunUntil(() => !engine.ScenarioPlayer.IsWaitingCommand, 5));
        Assert.Equal("查询卡牌解锁信息失败", At<Text>("InfoPanelParent/InfoPanel/infoContent").text);
    }
}
