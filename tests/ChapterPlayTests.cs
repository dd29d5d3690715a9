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
    readonly Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();

    // The object at a path (made, with its parents, when missing).
    GameObject Obj(string path, bool active = true)
    {
        GameObject go;
        if (objs.TryGetValue(path, out go)) return go;
        int slash = path.LastIndexOf('/');
        go = new GameObject(path.Substring(slash + 1));
        if (!active) go.SetActive(false);
        if (slash >= 0) go.transform.SetParent(Obj(path.Substring(0, slash)).transform, false);
        return objs[path] = go;
    }

    T At<T>(string path) where T : Component
    {
        GameObject go = Obj(path);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A serialized field as the scene sets it.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Tap(GameObject go)
    {
        var data = new PointerEventData(EventSystem.current);
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        go.GetComponent<Button>().OnPointerClick(data);
    }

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
        ChapterEventNew.CurStoryName = story;
        ProgressManager.parameArray.Clear();
        ProgressManager.selectionId.Clear();
        ProgressManager.isPass.Clear();
        WindowMgr.Instance = null;
        At<DalneRio.SWAccessManager>("LANRENO");
        AdvEngine engine = At<AdvEngine>("AdvEngine");
        engine.SaveManager.DirectoryName = story;
        TestRecieveMessage receiver = At<TestRecieveMessage>("ResieveMessage");
        receiver.engine = engine;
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
        load.StartCoroutine(load.LoadingSceneFromLocal("101"));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
        Assert.Equal("100%", load.textCount.text);
        Assert.Equal(1, PlayerPrefs.GetInt("101OnReading"));

        // The story scene.
        objs.Clear();
        AdvEngine engine = StoryEngine("101");
        TestRecieveMessage receiver = TestRecieveMessage.instance;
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
        engine.StartGame("101_ch1");
        EngineLoop.Step();

        engine.SendMessageByNameCommand("Title", "GetContent", text: "第一章");
        EngineLoop.Run(1);
        Assert.Equal("第一章", title.text);
        Assert.Equal(1f, At<CanvasGroup>("Canvas-AdvUI/Title").alpha);
        EngineLoop.Run(3.5f);
        Assert.Equal(0f, At<CanvasGroup>("Canvas-AdvUI/Title").alpha);

        engine.SendMessageByNameCommand("Characters", "NeedChangeObject", "Hero", "Layer1", "Layer2");
        Assert.Equal("Layer2", hero.parent.name);

        EngineLoop.Step();
        Assert.False(nameBgImage.activeSelf);
        nameBg.nameText.text = "陳若嵐";
        EngineLoop.Step();
        Assert.True(nameBgImage.activeSelf);

        object[] notice = null;
        NotificationCentre.GetInstance().RegisterMessage(MessageContent.Message_SendChapterMessage, args => notice = args);
        engine.SendMessageCommand("ResieveMessage", "false", "第二章", "2");
        NotificationCentre.GetInstance().RemoveMessage(MessageContent.Message_SendChapterMessage);
        Assert.Equal(new object[] { false, "第二章", 2 }, notice);

        engine.SendMessageCommand("LoginPanel");
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorials", -1));
        Assert.Equal(1f, receiver.LoginPanel.GetComponent<CanvasGroup>().alpha);

        Assert.True(skip.target.interactable);
        engine.SendMessageCommand("ShowEnd");
        engine.ScenarioPlayer.EndScenario();
        EngineLoop.Step();
        Assert.True(receiver.EndTitle.activeSelf);
        Assert.False(skip.target.interactable);
    }

    [Fact]
    public void ADiamondSpendThatLeavesNothingStopsTheScenarioAndOpensTheTopUp()
    {
        AdvEngine engine = StoryEngine("101");
        CofAndDia balances = At<CofAndDia>("CofAndDia");
        Obj("UI");
        GameObject topUp = new GameObject("ReChangeDia");
        topUp.transform.SetParent(Obj("Prefabs", false).transform, false);
        Resources.Prefabs["ReChangeDia"] = topUp;
        EngineLoop.Step();
        balances.diamondNum = 20;

        engine.SendMessageCommand("DiaNum", "-5");
        EngineLoop.Step();
        Assert.Equal(15, balances.diamondNum);
        Assert.False(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.Null(GameObject.Find("UI/ReChangeDia"));

        engine.SendMessageCommand("DiaNum", "-15");
        EngineLoop.Run(0.5f);
        Assert.Equal(0, balances.diamondNum);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);
        Assert.NotNull(GameObject.Find("UI/ReChangeDia"));
    }

    // The nickname panel that the scenario's ChangeName command opens, as the story scene holds it.
    ChangeNamePanel NamePanel()
    {
        TestRecieveMessage receiver = TestRecieveMessage.instance;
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
        panel.inputField.ActivateInputField();
        panel.inputField.text = name;
        panel.nameInput.text = name;
        panel.inputField.DeactivateInputField();
        panel.confirmBtn.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void TheHeroinesNameIsSetInTheScenarioAndPostedAsAStoryVariable()
    {
        string uid = Login();
        AdvEngine engine = StoryEngine("101");
        engine.Param.SetParameter("player_name", "女主角");
        ChangeNamePanel panel = NamePanel();

        engine.SendMessageCommand("ChangeName", "player_name");
        EngineLoop.Step();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);

        TypeName(panel, "小美");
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

        foreach (string name in new[] { "陳若嵐小美a", "Ann!", "" })
        {
            TypeName(panel, name);
            EngineLoop.Step();
            Assert.Equal("<color=#e65151>" + name + "</color>", panel.inputField.text);
            Assert.Equal("女主角", engine.Param.GetParameter("player_name"));
            Assert.True(panel.gameObject.activeSelf);
        }
        Assert.Equal('\0', panel.inputField.onValidateInput("Ann", 3, "😀"[0]));
        Assert.Equal('b', panel.inputField.onValidateInput("Ann", 3, 'b'));
    }

    [Fact]
    public void ARefusedVariableKeepsTheNamePanelOpen()
    {
        Login();
        AdvEngine engine = StoryEngine("no_such_story");
        engine.Param.SetParameter("player_name", "女主角");
        ChangeNamePanel panel = NamePanel();
        engine.SendMessageCommand("ChangeName", "player_name");
        EngineLoop.Step();

        TypeName(panel, "小美");
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("game/var")), 5));
        EngineLoop.Run(0.5f);
        Assert.False(ParameManager.VarCode);
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(engine.ScenarioPlayer.IsWaitingCommand);
    }
}
