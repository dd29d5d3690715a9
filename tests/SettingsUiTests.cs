/*
 * Covers the game's own UI helpers: the first-launch language choice, the settings window and the
 * in-story switches, local push reminders and the push token, the support button, the status bar,
 * dialogs and the waiting panel, PanelMgr, text and layout helpers, and WindowMgr's cache. Static
 * helpers build each prefab by hand from GameObjects, components and private fields set by name,
 * and register them in Resources.Prefabs before the code under test loads them. Clicks go straight
 * to IPointerClickHandler, and time advances through EngineLoop. Shared state such as reachability
 * or AndroidJavaObject.Answers is restored in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DalneRio;
using LitJson;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using Xunit;

/// <summary>Jobs 22 to 27 and 32: language, settings, reminders and push, support, status bar, dialogs, layout helpers.</summary>
public class SettingsUiTests : GameFixture
{
    static void Click(IPointerClickHandler control)
    {
        // Calls the control's pointer handler directly, so no raycast or input module takes part.
        control.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// Makes a named child under parent with local values kept, because SetParent is given false.
    /// Every prefab helper here is built from this.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // Deactivating after parenting means any component added later does not get Awake until
        // the test activates it, so private fields can be wired first.
        go.SetActive(active);
        return go;
    }

    // The text table as startup reads it (index 0 zhTW, index 1 zhCN).
    static LanguageManager Texts()
    {
        LanguageManager texts = Make<LanguageManager>("Managers");
        texts.localLanguageDict["LC_UI_Free"] = new List<string> { "免費", "免费" };
        texts.localLanguageDict["LC_UI_Load_scene"] = new List<string> { "場景載入中", "场景载入中" };
        texts.localLanguageDict["LC_UI_Link_not"] = new List<string> { "網路未連線", "网络未连线" };
        // Set to ChineseT, so labels start on index 0.
        LanguageManager.languageKind = LanguageManager.Language.ChineseT;
        return texts;
    }

    // A window as its prefab holds it: a CanvasGroup and a PopWindowAnimator animating itself.
    static GameObject Window(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        go.AddComponent<CanvasGroup>();
        // popWindow points at the window itself, so the animator shows and hides its own object.
        go.AddComponent<PopWindowAnimator>().popWindow = go;
        return go;
    }

    // ---- Job 22 ---------------------------------------------------------------------------------

    [Fact]
    public void FirstLaunchLanguageChoiceStoresItRelabelsTheUiAndLoadsTheTutorial()
    {
        StartServer();
        // hasEnter is static, so it is reset before loading in case an earlier test set it.
        SqliteDataManager.hasEnter = false;
        LanguageManager.languageKind = LanguageManager.Language.ChineseT;
        StartProgram.LoadFirstScene();
        GameObject mainCanvas = StartProgram.Go("Root1/MainCanvas");
        UIText title = Child(mainCanvas, "Title").AddComponent<UIText>();
        // UIText writes into the Text on its own object, so the test adds one and reads the result
        // from there.
        title.gameObject.AddComponent<Text>();
        title.key = "LC_UI_Load_scene";
        Text free = Child(mainCanvas, "Free").AddComponent<Text>();
        // FreeDiamondUI sits beside the Text it fills; before any choice it shows index 0 of
        // LC_UI_Free.
        free.gameObject.AddComponent<FreeDiamondUI>();

        // A first run: after the start check the intro shows the language picker.
        GameObject panel = StartProgram.Go("Root1/LanguageSelectPanel");
        Assert.True(EngineLoop.RunUntil(() => panel.activeInHierarchy, 10));
        // One extra step lets the labels apply the current language after the panel appears.
        EngineLoop.Step();
        Dictionary<string, List<string>> texts = LanguageManager.Instance.localLanguageDict;
        Assert.Equal(texts["LC_UI_Free"][0], free.text);
        Click(StartProgram.Go("Root1/LanguageSelectPanel/Buttons/BtnCN").GetComponent<Button>());

        // BtnCN stores LanguageKind 1, which matches index 1 of each text list.
        Assert.Equal(1, PlayerPrefs.GetInt("LanguageKind"));
        Assert.Equal(LanguageManager.Language.ChineseS, LanguageManager.languageKind);
        Assert.Equal(texts["LC_UI_Load_scene"][1], title.GetComponent<Text>().text);
        Assert.Equal(texts["LC_UI_Free"][1], free.text);
        Assert.False(StartProgram.Go("Root1/MBG").activeSelf);
        Assert.False(mainCanvas.activeSelf);
        // The tutorial scene is named 101; the test waits up to 5 seconds of engine time for it to
        // become active.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "101", 5));
        Transform loadScreen = GameObject.Find("Root1").transform.Find("LoadScreen");   // Root1 is kept through the load
        Assert.True(loadScreen.gameObject.activeInHierarchy);
        Assert.Equal(texts["LC_UI_Load_scene"][1], loadScreen.Find("TextMain").GetComponent<Text>().text);
        // TextCount at 100% shows that the load ran to the end while the load screen kept the zhCN
        // text.
        Assert.Equal("100%", loadScreen.Find("TextCount").GetComponent<Text>().text);
    }

    // ---- Job 23 ---------------------------------------------------------------------------------

    // The settings window's prefab (ConfigMain): the three switches with their sliders, and the language toggles.
    static GameObject ConfigMainPrefab()
    {
        GameObject holder = Prefabs();
        GameObject config = Window(holder, "ConfigMain");
        MainConfig main = config.AddComponent<MainConfig>();
        // MainConfig's private fields are named bgm, sound and notice, plus the same names with a
        // slider_ prefix, so Set fills them under these names.
        foreach (string name in new[] { "bgm", "sound", "notice" })
        {
            Set(main, name, Child(config, name).AddComponent<Toggle>());
            Set(main, "slider_" + name, Child(config, "slider_" + name).AddComponent<Slider>());
        }
        GameObject language = Child(config, "LanguageToggle");
        ToggleGroup group = language.AddComponent<ToggleGroup>();
        // Both language toggles share one ToggleGroup, so turning CN on switches TW off.
        Child(language, "Toggle-CN").AddComponent<Toggle>().group = group;
        Child(language, "Toggle-TW").AddComponent<Toggle>().group = group;
        return config;
    }

    static T Find<T>(GameObject window, string path) where T : Component
    {
        // Transform.Find gives null for a wrong path, so a bad path fails right here with a
        // NullReferenceException.
        return window.transform.Find(path).GetComponent<T>();
    }

    // A popup with Confirm and Cancel buttons (NotificationNotice, NotificationPression).
    static T Popup<T>(GameObject parent, string name) where T : Component
    {
        // Built inactive, as these popups wait hidden until they are shown.
        GameObject popup = Window(parent, name, false);
        T script = popup.AddComponent<T>();
        Set(script, "Confirm", Child(popup, "Confirm").AddComponent<Button>());
        // The script's field is named Cancle, while its child object is named Cancel.
        Set(script, "Cancle", Child(popup, "Cancel").AddComponent<Button>());
        return script;
    }

    [Fact]
    public void SettingsSwitchMusicSoundNoticesAndLanguageAndKeepThemInPlayerPrefs()
    {
        Texts();
        GameObject mainCanvas = new GameObject("MainCanvas");
        NotificationNotice noticePopup = Popup<NotificationNotice>(mainCanvas, "NotificationNotice");
        Resources.Prefabs["ConfigMain"] = ConfigMainPrefab();
        // WindowMgr is a singleton that keeps opened windows, as the last test shows, so the cache
        // is cleared to stop an older ConfigMain being reused.
        WindowMgr.GetInstance().clearCache();

        // The menu's settings button (StoriesWindowCtr.ShowSettingPanel).
        GameObject config = WindowMgr.GetInstance().openWindow("MainCanvas", "ConfigMain");
        // One step after ShowWindow lets the window's start-up code read the saved prefs.
        config.GetComponent<PopWindowAnimator>().ShowWindow();
        EngineLoop.Step();
        Toggle bgm = Find<Toggle>(config, "bgm"), notice = Find<Toggle>(config, "notice");
        // With no saved bgm value the music switch starts off, and the TW toggle reflects
        // ChineseT.
        Assert.False(bgm.isOn);
        Assert.True(Find<Toggle>(config, "LanguageToggle/Toggle-TW").isOn);
        Click(bgm);
        Click(notice);
        Click(Find<Toggle>(config, "LanguageToggle/Toggle-CN"));
        // After one click each: bgm 1, sound untouched at 0, notice 1, and LanguageKind 1 for
        // ChineseS. The bgm slider follows its switch to 1.
        Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { "bgm", "sound", "notice", "LanguageKind" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(1f, Find<Slider>(config, "slider_bgm").value);
        Assert.False(Find<Toggle>(config, "LanguageToggle/Toggle-TW").isOn);
        Assert.Equal(LanguageManager.Language.ChineseS, LanguageManager.languageKind);
        WindowMgr.GetInstance().closeWindow("ConfigMain");

        // In a story: the bottom panel's switches (ToggleManager) take the saved values into the engine and write back.
        AdvEngine engine = Make<AdvEngine>("AdvEngine");
        GameObject advUi = new GameObject("Canvas-AdvUI");
        GameObject gameConfig = Window(advUi, "Config", false);
        ToggleManager toggles = gameConfig.AddComponent<ToggleManager>();
        // engine is private, so it goes through Set. The other fields below are public.
        Set(toggles, "engine", engine);
        toggles.advConfig = engine.Config;
        toggles.bgmToggle = Child(gameConfig, "Bgm").AddComponent<Toggle>();
        toggles.soundEffectToggle = Child(gameConfig, "Sound").AddComponent<Toggle>();
        toggles.noticeToggle = Child(gameConfig, "Notice").AddComponent<Toggle>();
        toggles.noticeSlider = Child(gameConfig, "NoticeSlider").AddComponent<Slider>();
        NotificationPression pression = Popup<NotificationPression>(advUi, "NotificationPanel");
        gameConfig.SetActive(true);
        // The object is active before Open, so the switches read the saved prefs into
        // engine.Config: bgm 1 gives volume 1, and sound 0 gives volume 0.
        toggles.Open();
        EngineLoop.Step();
        Assert.Equal(new[] { 1f, 0f }, new[] { engine.Config.BgmVolume, engine.Config.SeVolume });
        Assert.True(toggles.noticeToggle.isOn);
        Click(toggles.bgmToggle);
        // Switching bgm off updates the engine volume and the pref together.
        Assert.Equal(0f, engine.Config.BgmVolume);
        Assert.Equal(0, PlayerPrefs.GetInt("bgm"));
        gameConfig.SetActive(false);
        // The notification popup is shown while the story settings are hidden. Its Cancel is
        // expected to hide the popup and bring the settings back.
        pression.gameObject.SetActive(true);
        EngineLoop.Step();
        Click(pression.Cancle);
        // 0.6 s covers the popup's closing animation before the checks.
        EngineLoop.Run(0.6f);
        Assert.False(pression.gameObject.activeSelf);
        Assert.True(gameConfig.activeSelf);

        // Back home: the notice popup's Cancel returns to the settings window, which shows the saved values.
        noticePopup.gameObject.SetActive(true);
        EngineLoop.Step();
        Click(noticePopup.Cancle);
        EngineLoop.Run(0.6f);
        Assert.False(noticePopup.gameObject.activeSelf);
        Assert.True(config.activeSelf);
        // bgm went from 0 to 1 in this window, then from 1 to 0 in the story panel. Seeing it off
        // here shows the reopened window took its value from PlayerPrefs.
        Assert.False(bgm.isOn);
        Assert.True(notice.isOn);
        Assert.True(Find<Toggle>(config, "LanguageToggle/Toggle-CN").isOn);
    }

    // ---- Job 24 ---------------------------------------------------------------------------------

    static List<AndroidCall> DeviceCalls(string method)
    {
        // Android calls of one method name, in the order they were made.
        return AndroidJavaObject.CallLog.Where(c => c.method == method).ToList();
    }

    [Fact]
    public void PauseSchedulesThePushTableAndCoffeeFullResumeCancelsAndThePushTokenReachesTheServer()
    {
        StartServer();
        SqliteDataManager.hasEnter = false;
        // NotificationCentre is a shared singleton, so any Message_Notification listener left by
        // an earlier test is dropped first.
        SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_Notification);
        LanguageManager.languageKind = LanguageManager.Language.ChineseT;
        StartProgram.LoadFirstScene();
        // Start-up is expected to load ten push entries; the test waits for them before pausing.
        Assert.True(EngineLoop.RunUntil(() => NotificationMessage.Instance.PushList.Count == 10, 10));
        Dictionary<string, List<string>> texts = LanguageManager.Instance.localLanguageDict;

        // The player's notices switched on, and the coffee state that login hands on (GetProperty's count;
        // GameStartData's Message_Notification with the coffee left and the recovery seconds).
        PlayerPrefs.SetInt("notice", 1);
        GetProperty property = Make<GetProperty>("GetProperty");
        property.coffeNum = "1";
        // Sent as strings: one coffee left and 100 seconds to the next recovery.
        SingleTon<NotificationCentre>.GetInstance().SendMessage(MessageContent.Message_Notification, "1", "100");
        // Cleared after setup so the checks below see only the pause's calls.
        AndroidJavaObject.CallLog.Clear();

        EngineLoop.SendApplicationPause(true);
        List<AndroidCall> sent = DeviceCalls("SendLocalNotification");
        // Six notifications with ids 1 to 6 in argument 4. Argument 1 is the delay in seconds and
        // argument 3 the text.
        Assert.Equal(new object[] { 1, 2, 3, 4, 5, 6 }, sent.Select(c => c.args[4]));
        // The first two delays are fixed: 86400 s is one day and 259200 s is three days.
        Assert.Equal(new object[] { 86400, 259200 }, sent.Take(2).Select(c => c.args[1]));
        Assert.Equal(texts["LC_PUSH_2"][0], sent[1].args[3]);
        // Entries 2 and 3 are exactly a day apart, and the first of them falls within the coming
        // day.
        Assert.Equal(86400, (int)sent[3].args[1] - (int)sent[2].args[1]);
        Assert.InRange((int)sent[2].args[1], 1, 86400);
        Assert.Equal(texts["LC_PUSH_14"][0], sent[5].args[3]);
        Assert.InRange((int)sent[5].args[1], 819, 820);   // 100 s, then 2 more coffees at 360 s each
        Assert.Empty(DeviceCalls("CancelAllLocalNotification"));

        EngineLoop.SendApplicationPause(false);
        // Resuming cancels the scheduled notifications once, while pausing cancelled none.
        Assert.Single(DeviceCalls("CancelAllLocalNotification"));

        // GameStartData hands the login's tok, ttp and uid on to RemoteNotification, which sends the device's token.
        JsonData login = JsonMapper.ToObject(Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" } }));
        string uid = login["uid"].ToString();
        // Root1/LoadAsset carries the RemoteNotification that the first scene created.
        StartProgram.Go("Root1/LoadAsset").GetComponent<RemoteNotification>().NotificationInfo(login["tok"].ToString(), login["ttp"].ToString(), uid);
        Assert.True(EngineLoop.RunUntil(() => Server.GetPlayer(uid).PushTokens.Count > 0, 5));
        // The token is stored under the Google key, with the value of the device's default
        // GetToken answer.
        Assert.Equal("standin-fcm-token-0001", Server.GetPlayer(uid).PushTokens["Google"]);
    }

    // ---- Job 25 ---------------------------------------------------------------------------------

    [Fact]
    public void SupportOpensTheHelpshiftConversationWithThePlayersDetails()
    {
        // The saved login file holds uid 1007, which the checks below expect to reach the
        // Helpshift calls.
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), "{\"cmd\":\"login\",\"uid\":\"1007\",\"tok\":\"t\",\"ttp\":\"guest\"}");
        PlayerPrefs.SetString("6wUserId", "sw-42");
        GameObject profile = new GameObject("PlayerInfo");
        // Kept inactive while Set wires the private fields, so the panel's start-up code finds
        // them filled.
        profile.SetActive(false);
        PlayerInfoPanel panel = profile.AddComponent<PlayerInfoPanel>();
        Set(panel, "PlayerHead", Child(profile, "Head").AddComponent<Image>());
        Set(panel, "NickName", Child(profile, "Name").AddComponent<Text>());
        Button service = Child(profile, "Service").AddComponent<Button>();
        Set(panel, "ContractService", service);
        profile.SetActive(true);
        AndroidJavaObject.CallLog.Clear();

        // The profile's customer-service button: HelpShiftHelper on the device's Helpshift SDK.
        Click(service);
        // The conversation opens exactly once, through the Support class.
        Assert.Single(AndroidJavaObject.CallLog, c => c.className == "com.helpshift.support.Support" && c.method == "showConversation");
        // Seven put calls are expected on the device side, along with two Java strings made from
        // 1007.
        Assert.Equal(7, DeviceCalls("put").Count);
        Assert.Equal(2, AndroidJavaObject.CallLog.Count(c => c.className == "java.lang.String" && "1007".Equals(c.args[0])));

        // The publisher kit: LANRENO installs Helpshift (SWHelpshiftWrapper); its conversation carries the account id.
        Make<LANRENO>("LANRENO");
        // One step runs LANRENO's start-up, after which the Helpshift SDK reports itself
        // installed.
        EngineLoop.Step();
        Helpshift.HelpshiftSdk sdk = Helpshift.HelpshiftSdk.getInstance();
        Assert.True(sdk.TestInstalled);
        SWHelpshiftWrapper.ShowConversation(new SWHelpshiftWrapper.UserMeta { userId = "1007" });
        Assert.Equal(new[] { "Conversation" }, sdk.TestScreensShown);
        // 6w_account_id comes from 6wUserId in PlayerPrefs, set above to sw-42, while user_id
        // comes from the UserMeta.
        Assert.Equal("sw-42", sdk.TestMetaData["6w_account_id"]);
        Assert.Equal("1007", sdk.TestMetaData["user_id"]);
    }

    // ---- Job 26 ---------------------------------------------------------------------------------

    [Fact]
    public void StatusBarShowsTheDevicesTimeBatteryAndNetwork()
    {
        Texts();
        GameObject bar = new GameObject("StatusBar");
        // The bar is inactive until every field is set, so the managers start with complete
        // references.
        bar.SetActive(false);
        BatteryEtcManager battery = bar.AddComponent<BatteryEtcManager>();
        Text time = Child(bar, "CurTime").AddComponent<Text>();
        Image inner = Child(bar, "BatteryInner").AddComponent<Image>();
        Image wifi = Child(bar, "WifiIcon").AddComponent<Image>();
        Text network = Child(bar, "NetworkStr").AddComponent<Text>();
        Set(battery, "CurTime", time);
        Set(battery, "BatteryInner", inner);
        Set(battery, "WifiIcon", wifi);
        Set(battery, "NetworkStr", network);
        bar.AddComponent<StatusBar>();
        GameObject phoneBar = new GameObject("PhoneInfo");
        phoneBar.SetActive(false);
        PhoneInfoManager phone = phoneBar.AddComponent<PhoneInfoManager>();
        foreach (string field in new[] { "timeText", "batteryText", "netText" })
            Set(phone, field, Child(phoneBar, field).AddComponent<Text>());
        bar.SetActive(true);
        phoneBar.SetActive(true);
        EngineLoop.Step();

        // Twelve-hour time such as 09:05PM, with no space before AM or PM.
        Assert.Matches(@"^\d\d:\d\d(AM|PM)$", time.text);
        // The battery fill is expected at 0.8 from the device's default battery answers, compared
        // to three decimals.
        Assert.Equal(0.8f, inner.fillAmount, 3);
        Assert.Equal("Wifi", wifi.sprite.name);
        // On Wi-Fi, the Wi-Fi sprite is shown and the network label is hidden.
        Assert.False(network.gameObject.activeSelf);
        Assert.Equal("无线网络", phoneBar.transform.Find("netText").GetComponent<Text>().text);
        Assert.Matches(@"\d:\d\d", phoneBar.transform.Find("timeText").GetComponent<Text>().text);
        // Enabling the bar also makes the Android status bar translucent over content and hides
        // the navigation bar.
        Assert.Equal(AndroidStatusBar.States.TranslucentOverContent, AndroidStatusBar.statusBarState);
        Assert.Equal(AndroidStatusBar.States.Hidden, AndroidStatusBar.navigationBarState);

        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            // Just over two seconds of engine time lets the bar notice the change. The Wi-Fi icon
            // then hides, and the label shows the ChineseT text for LC_UI_Link_not.
            EngineLoop.Run(2.1f);
            Assert.False(wifi.gameObject.activeSelf);
            Assert.Equal("網路未連線", network.text);
        }
        finally
        {
            // Later tests read reachability too, so it is set back to LAN whatever happens.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    // ---- Job 27 ---------------------------------------------------------------------------------

    // The dialog prefab (InfoPanel): text, a one-button row and a two-button row.
    internal static GameObject InfoPanelPrefab()
    {
        GameObject holder = Prefabs();
        GameObject panel = Window(holder, "InfoPanel");
        InfoPanel info = panel.AddComponent<InfoPanel>();
        Set(info, "infoContent", Child(panel, "Content").AddComponent<Text>());
        // Both rows share one layout, so InfoPanel's fields differ only by One or Two in their
        // names, for example confirmTwoContent.
        foreach (string row in new[] { "One", "Two" })
        {
            GameObject buttons = Child(panel, "BtnType" + row);
            Set(info, "btnType" + row, buttons);
            Button confirm = Child(buttons, "Confirm").AddComponent<Button>();
            Set(info, "confirm" + row, confirm);
            Set(info, "confirm" + row + "Content", Child(confirm.gameObject, "Text").AddComponent<Text>());
        }
        // Back exists only in the two-button row.
        Set(info, "backBtn", Child(panel.transform.Find("BtnTypeTwo").gameObject, "Back").AddComponent<Button>());
        return panel;
    }

    [Fact]
    public void DialogsWaitingPanelAndPanelsOpenAnswerAndClose()
    {
        GameObject dialogs = new GameObject("InfoPanelParent");
        Resources.Prefabs["InfoPanel"] = InfoPanelPrefab();
        int confirmed = 0, cancelled = 0;
        // Type 2 selects the two-button row. The first callback answers Confirm and the last
        // answers Back; the null argument goes unused here.
        InfoPanel.ShowPanel("Reset the story?", 2, "Yes", () => confirmed++, null, () => cancelled++);
        // The dialog is created under the InfoPanelParent object made above.
        GameObject dialog = dialogs.transform.GetChild(0).gameObject;
        // 0.6 s lets the pop-in fade finish, so alpha reaches 1.
        EngineLoop.Run(0.6f);
        Assert.Equal(1f, dialog.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Reset the story?", Find<Text>(dialog, "Content").text);
        Assert.Equal("Yes", Find<Text>(dialog, "BtnTypeTwo/Confirm/Text").text);
        Assert.False(Find<Transform>(dialog, "BtnTypeOne").gameObject.activeSelf);
        Click(Find<Button>(dialog, "BtnTypeTwo/Confirm"));
        Click(Find<Button>(dialog, "BtnTypeTwo/Back"));
        // Each button ran its own callback once, and the dialog stayed for reuse.
        Assert.Equal(new[] { 1, 1 }, new[] { confirmed, cancelled });
        InfoPanel.ShowPanel("Restart the chapter?", 2, "Yes", () => confirmed += 10);     // the open dialog, reused
        Click(Find<Button>(dialog, "BtnTypeTwo/Confirm"));
        // Confirm now runs only the new callback: 1 plus 10 gives 11, so the first callback was
        // replaced rather than added to.
        Assert.Equal(11, confirmed);

        // A one-button notice reuses the open dialog; without a callback its button closes it.
        InfoPanel.ShowPanel("Saved", 1, "OK");
        // Still one child: the notice reused the open dialog instead of adding another.
        Assert.Equal(1, dialogs.transform.childCount);
        Assert.True(Find<Transform>(dialog, "BtnTypeOne").gameObject.activeSelf);
        Click(Find<Button>(dialog, "BtnTypeOne/Confirm"));
        EngineLoop.Run(0.6f);
        Assert.False(dialog.activeSelf);

        // The waiting panel: one spinning copy under its parent, hidden and shown again.
        GameObject waitParent = new GameObject("LoadWaitPanelParent");
        GameObject holder = Prefabs();
        GameObject waitPrefab = Child(holder, "LoadWaitingPanel");
        // iconImage is the spinning part, a child named Icon.
        Set(waitPrefab.AddComponent<LoadWaitingPanel>(), "iconImage", Child(waitPrefab, "Icon").AddComponent<Image>());
        Resources.Prefabs["LoadWaitingPanel"] = waitPrefab;
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        Transform icon = waitParent.transform.GetChild(0).Find("Icon");
        EngineLoop.Run(0.5f);
        // After 0.5 s the angle sits just under 360, which means a small turn in the negative
        // direction.
        Assert.InRange(icon.eulerAngles.z, 350f, 359.99f);
        LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
        Assert.False(icon.parent.gameObject.activeSelf);
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        Assert.True(icon.parent.gameObject.activeSelf);
        // Showing again reactivates the hidden copy instead of creating a second one.
        Assert.Equal(1, waitParent.transform.childCount);

        // PanelMgr opens the start panel (InitPanelCtr) from its skin, which fades in.
        PanelMgr panels = Make<PanelMgr>("PanelMgr");
        GameObject skin = Child(holder, "InitPanel");
        // The skin starts fully transparent so that the fade-in can be measured.
        skin.AddComponent<CanvasGroup>().alpha = 0f;
        Resources.Prefabs["InitPanel"] = skin;
        InitPanelCtr init = panels.OpenPanel<InitPanelCtr>("InitPanel");
        EngineLoop.Run(2.1f);
        // 2.1 s is enough for the skin's CanvasGroup to go from 0 to 1.
        Assert.Equal(1f, init.canvasInitPanel.alpha);
    }

    // ---- Job 32 ---------------------------------------------------------------------------------

    static UIVertex[] Quad(float x)
    {
        // One character's quad, 8 wide and 10 tall starting at x, with corners in the order
        // bottom-left, top-left, top-right, bottom-right.
        return new[] { new Vector3(x, 0), new Vector3(x, 10), new Vector3(x + 8, 10), new Vector3(x + 8, 0) }
            .Select(p => new UIVertex { position = p }).ToArray();
    }

    [Fact]
    public void TextHelpersSpaceTheCharactersAndSizeToTheContent()
    {
        // TextSpacing, as the label's mesh rebuild calls it: one quad a character (the line break too), 10 apart.
        Text label = Make<Text>("Label");
        label.text = "ab\ncd";
        TextSpacing spacing = label.gameObject.AddComponent<TextSpacing>();
        spacing._textSpacing = 5f;
        VertexHelper mesh = new VertexHelper();
        for (int k = 0; k < 5; k++)
            mesh.AddUIVertexQuad(Quad(k * 10f));
        spacing.ModifyMesh(mesh);
        UIVertex v = new UIVertex();
        float[] shifts = new float[20];
        for (int i = 0; i < 20; i++)
        {
            mesh.PopulateUIVertex(ref v, i);
            // Vertex i belongs to quad i/4 and corner i%4, so each shift is measured against the
            // position its quad was built with.
            shifts[i] = v.position.x - Quad((i / 4) * 10f)[i % 4].position.x;
        }
        // a, b and the line break move by 0, 5 and 10. c and d, on the next line, start again at 0
        // and 5, and each value repeats for a quad's four vertices.
        Assert.Equal(new float[] { 0, 5, 10, 0, 5 }.SelectMany(d => Enumerable.Repeat(d, 4)), shifts);

        // test: a novel text line with two inline graphics is laid out 162 narrower for each.
        GameObject line = new GameObject("Line");
        line.SetActive(false);
        UguiNovelText novel = line.AddComponent<UguiNovelText>();
        novel.text = new string('x', 30);
        novel.fontSize = 20;
        // Thirty x's at size 20, with two inline graphic objects registered on the generator.
        line.AddComponent<UguiNovelTextGenerator>().graphicObjectList.AddRange(new[] { new GameObject("e1"), new GameObject("e2") });
        LayoutElement element = line.AddComponent<LayoutElement>();
        line.AddComponent<test>();
        line.SetActive(true);
        EngineLoop.Step();
        // Thirty characters at 20 take 600; the two graphics at 162 each take off 324, which
        // leaves 276.
        Assert.Equal(600f - 324f, element.preferredWidth);

        // ContentImmediate: the fitter's sizes now, minimum across and preferred down.
        GameObject content = new GameObject("Content");
        ContentImmediate immediate = content.AddComponent<ContentImmediate>();
        // The test never adds the fitter; it comes with ContentImmediate.
        ContentSizeFitter fitter = content.GetComponent<ContentSizeFitter>();
        fitter.horizontalFit = ContentSizeFitter.FitMode.MinSize;
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        content.AddComponent<VerticalLayoutGroup>().spacing = 10f;
        Text first = Child(content, "First").AddComponent<Text>();
        first.text = "abcdef";
        first.fontSize = 20;
        first.gameObject.AddComponent<LayoutElement>().minWidth = 50f;
        Text second = Child(content, "Second").AddComponent<Text>();
        second.text = "b\nc";
        second.fontSize = 20;
        // Width 50 is the widest minimum, the first label's LayoutElement. Height 70 is one line
        // of 20, plus two lines of 20, plus 10 of spacing.
        Assert.Equal(new Vector2(50f, 70f), immediate.GetPreferredSize());
    }

    [Fact]
    public void LayoutHelpersFitTheTutorialMaskTheImagesAndTheMergedSheet()
    {
        GameObject root = new GameObject("Root1");
        // Root1 is the 720 by 1280 canvas that the mask pieces are measured against.
        root.GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 1280f);
        root.AddComponent<CanvasTool>();

        // TutMaskSize: four panels around the hole (200 x 200, 100 above the centre) cover the rest of the canvas.
        GameObject mask = Child(root, "TutMask", false);
        TutMaskSize tut = mask.AddComponent<TutMaskSize>();
        RectTransform[] parts = new[] { "up", "down", "left", "right", "middle" }.Select(n => Child(mask, n).GetComponent<RectTransform>()).ToArray();
        tut.up = parts[0]; tut.down = parts[1]; tut.left = parts[2]; tut.right = parts[3]; tut.middle = parts[4];
        tut.middle.sizeDelta = new Vector2(200f, 200f);
        tut.middle.anchoredPosition = new Vector2(0f, 100f);
        mask.SetActive(true);
        // The hole is 200 square at (0, 100), spanning y 0 to 200 against a half-height of 640. up
        // covers 200 to 640, 440 tall, centred at 420. down covers -640 to 0, 640 tall, centred at
        // -320.
        Assert.Equal(new[] { new Vector2(0f, 420f), new Vector2(0f, -320f), new Vector2(-230f, 100f), new Vector2(230f, 100f) },
            parts.Take(4).Select(p => p.anchoredPosition));
        // left and right span the hole's 200 height beside it. They run from -360 to -100 and from
        // 100 to 360, each 260 wide, centred at -230 and 230.
        Assert.Equal(new[] { new Vector2(720f, 440f), new Vector2(720f, 640f), new Vector2(260f, 200f), new Vector2(260f, 200f) },
            parts.Take(4).Select(p => p.sizeDelta));
        // A hole 40 right of the centre: the left panel reaches its left edge, the right panel from its right edge.
        mask.SetActive(false);
        // The mask is deactivated and reactivated so that it lays out again on enable.
        tut.middle.anchoredPosition = new Vector2(40f, 100f);
        mask.SetActive(true);
        // At x 40 the hole spans -60 to 140. left runs from -360 to -60, 300 wide at -210. right
        // runs from 140 to 360, 220 wide at 250.
        Assert.Equal(new[] { new Vector2(-210f, 100f), new Vector2(250f, 100f) }, parts.Skip(2).Take(2).Select(p => p.anchoredPosition));
        Assert.Equal(new[] { new Vector2(300f, 200f), new Vector2(220f, 200f) }, parts.Skip(2).Take(2).Select(p => p.sizeDelta));

        // RectTool fills its anchors; test1 centres its image on Root1.
        GameObject picture = Child(root, "Picture", false);
        picture.GetComponent<RectTransform>().sizeDelta = new Vector2(30f, 40f);
        picture.AddComponent<RectTool>();
        test1 centre = picture.AddComponent<test1>();
        centre.imgRT = Child(picture, "Image").GetComponent<RectTransform>();
        picture.SetActive(true);
        EngineLoop.Step();
        // RectTool leaves a zero sizeDelta, so the picture fills its anchors.
        Assert.Equal(Vector2.zero, picture.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector2(0.5f, 0.5f), centre.imgRT.anchorMin);
        // canvasRT is expected to be Root1's RectTransform.
        Assert.Same(root.GetComponent<RectTransform>(), centre.canvasRT);

        // MergeTexture: Resources/textures (a base picture, green from x 360, and an overlay with a clear corner) merged
        // into one 960 x 1560 sheet; the overlay goes at x 360, y 640, the base showing through where it is clear.
        string resources = Path.Combine(DataDir, "Resources");
        Directory.CreateDirectory(Path.Combine(resources, "textures"));
        Color32 green = new Color32(0, 255, 0, 255);
        Texture2D basePicture = new Texture2D(480, 720);
        // The base picture's strip from x 360 to 480 is green over its full height.
        basePicture.SetPixels32(360, 0, 120, 720, Enumerable.Repeat(green, 120 * 720).ToArray());
        Texture2D overlay = new Texture2D(100, 50);
        // Only pixel (0, 0) of the overlay is made fully transparent.
        overlay.SetPixels32(0, 0, 1, 1, new[] { new Color32(0, 0, 0, 0) });
        File.WriteAllBytes(Path.Combine(resources, "textures", "a_base.png"), basePicture.EncodeToPNG());
        File.WriteAllBytes(Path.Combine(resources, "textures", "b_overlay.png"), overlay.EncodeToPNG());
        // Points the Resources folder at this test's files, so that MergeTexture loads the two
        // PNGs written above.
        System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", resources);
        Image sheet = Make<Image>("Sheet");
        sheet.gameObject.AddComponent<MergeTexture>();
        EngineLoop.Step();
        Assert.Equal(new[] { 960, 1560 }, new[] { sheet.sprite.texture.width, sheet.sprite.texture.height });
        // Row 640 times width 960 plus column 360 is the overlay's clear corner, where the base's
        // green shows through.
        Assert.Equal(green, sheet.sprite.texture.GetPixels32()[640 * 960 + 360]);
    }

    // ---- Rules the jobs rest on -----------------------------------------------------------------

    [Fact]
    public void LabelsKeepTheirTextWhereATranslationIsEmptyAndDestroyedLabelsAreSkipped()
    {
        LanguageManager texts = Texts();
        // The zhCN text for this key is empty, so switching to ChineseS must keep the zhTW text
        // already shown.
        texts.localLanguageDict["LC_UI_Only_TW"] = new List<string> { "只有繁體", "" };
        Text[] labels = new[] { "LC_UI_Only_TW", "LC_UI_Free", "LC_UI_Link_not" }.Select(key =>
        {
            Text label = Make<Text>(key);
            label.gameObject.AddComponent<UIText>().key = key;
            return label;
        }).ToArray();
        EngineLoop.Step();
        // One label is destroyed between steps; the language change must skip it without touching
        // the destroyed object.
        Object.Destroy(labels[1].gameObject);
        EngineLoop.Step();

        texts.ChangeLanguage(LanguageManager.Language.ChineseS);
        Assert.Equal("只有繁體", labels[0].text);
        Assert.Equal("网络未连线", labels[2].text);
    }

    [Fact]
    public void RemindersFollowTheNoticeSwitchAndTheCoffeeCount()
    {
        LanguageManager texts = Texts();
        texts.localLanguageDict["LC_PUSH_1"] = new List<string> { "回來玩", "回来玩" };
        texts.localLanguageDict["LC_PUSH_14"] = new List<string> { "咖啡滿了", "咖啡满了" };
        NotificationMessage pushes = Make<NotificationMessage>("Managers");
        // The 60 in the first entry comes back as the notification's delay below.
        pushes.PushList.Add(new PushItem(1, 1, 0, 60, 0, "LC_PUSH_1"));
        pushes.PushList.Add(new PushItem(14, 3, 4, 0, 0, "LC_PUSH_14"));
        SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_Notification);
        pushes.gameObject.AddComponent<Notification>();
        // coffeNum is held as a string.
        Make<GetProperty>("GetProperty").coffeNum = "4";
        AndroidJavaObject.CallLog.Clear();

        // Notices off (the fresh-install default): a pause only cancels.
        EngineLoop.SendApplicationPause(true);
        Assert.Empty(DeviceCalls("SendLocalNotification"));
        // Even with notices off, a pause still cancels the scheduled notifications once.
        Assert.Single(DeviceCalls("CancelAllLocalNotification"));

        // Notices on with a full cup: the reminder, but no coffee-full notice.
        PlayerPrefs.SetInt("notice", 1);
        EngineLoop.SendApplicationPause(true);
        // Skip(1) drops the first argument. The rest are the 60 s delay, the lovestory string, the
        // zhTW text and id 1.
        Assert.Equal(new object[] { 60, "lovestory", "回來玩", 1 }, DeviceCalls("SendLocalNotification").Single().args.Skip(1));
    }

    [Fact]
    public void PushTokenWaitsForTheDeviceAndIsNotSentWithoutPlayServices()
    {
        StartServer();
        JsonData login = JsonMapper.ToObject(Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" } }));
        string uid = login["uid"].ToString();
        RemoteNotification remote = Make<RemoteNotification>("LoadAsset");
        // The default answers are saved so that finally can restore them for later tests.
        System.Func<object> token = AndroidJavaObject.Answers["GetToken"], play = AndroidJavaObject.Answers["isGooglePlayServicesAvailable"];
        AndroidJavaObject.CallLog.Clear();
        try
        {
            // When the availability check answers 1, the test expects no GetToken call at all.
            AndroidJavaObject.Answers["isGooglePlayServicesAvailable"] = () => 1;
            remote.NotificationInfo(login["tok"].ToString(), login["ttp"].ToString(), uid);
            Assert.Empty(DeviceCalls("GetToken"));

            // No token yet: the device's refresh listener sends it once it comes.
            AndroidJavaObject.Answers["isGooglePlayServicesAvailable"] = play;
            AndroidJavaObject.Answers["GetToken"] = () => null;
            remote.NotificationInfo(login["tok"].ToString(), login["ttp"].ToString(), uid);
            // The listener handed to the device is taken from the call log so the test can fire
            // Refresh itself.
            AndroidJavaProxy listener = (AndroidJavaProxy)DeviceCalls("SetTokenListener").Single().args[0];
            EngineLoop.Run(0.5f);
            // With a null token, nothing is sent yet.
            Assert.DoesNotContain(Server.Requests(), r => r.Contains("giveToken"));
            AndroidJavaObject.Answers["GetToken"] = () => "late-token";
            listener.Invoke("Refresh", null);
            Assert.True(EngineLoop.RunUntil(() => Server.GetPlayer(uid).PushTokens.Count > 0, 5));
            Assert.Equal("late-token", Server.GetPlayer(uid).PushTokens["Google"]);
        }
        finally
        {
            AndroidJavaObject.Answers["GetToken"] = token;
            AndroidJavaObject.Answers["isGooglePlayServicesAvailable"] = play;
        }
    }

    [Fact]
    public void StatusBarShowsMobileDataAndAnEmptyBatteryWhenTheLevelIsUnknown()
    {
        Texts();
        GameObject bar = new GameObject("StatusBar");
        bar.SetActive(false);
        BatteryEtcManager battery = bar.AddComponent<BatteryEtcManager>();
        // Here the four fields are filled in loops: Texts for the time and network label, and
        // Images for the battery fill and the Wi-Fi icon.
        foreach (string field in new[] { "CurTime", "NetworkStr" })
            Set(battery, field, Child(bar, field).AddComponent<Text>());
        foreach (string field in new[] { "BatteryInner", "WifiIcon" })
            Set(battery, field, Child(bar, field).AddComponent<Image>());
        System.Func<object> scale = AndroidJavaObject.Answers["getIntExtra/scale"];
        // A battery scale of 0 stands for an unknown level, and the fill is then expected to be 0.
        AndroidJavaObject.Answers["getIntExtra/scale"] = () => 0;
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        try
        {
            bar.SetActive(true);
            EngineLoop.Step();
            Assert.Equal(0f, Find<Image>(bar, "BatteryInner").fillAmount);
            // On carrier data the label reads 4G and the Wi-Fi icon is hidden.
            Assert.Equal("4G", Find<Text>(bar, "NetworkStr").text);
            Assert.False(Find<Image>(bar, "WifiIcon").gameObject.activeSelf);
        }
        finally
        {
            AndroidJavaObject.Answers["getIntExtra/scale"] = scale;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void WindowsAreCachedUntilDeletedAndPopInWithTheirButtonsBackInPlace()
    {
        GameObject canvas = new GameObject("MainCanvas");
        GameObject holder = Prefabs();
        GameObject prefab = Window(holder, "ProgressTypeOne");
        PopWindowAnimator pop = prefab.GetComponent<PopWindowAnimator>();
        // Each animated part is a child. The three CanvasGroups are checked for fading, and Bg for
        // its scale.
        pop.MainBg = Child(prefab, "MainBg").AddComponent<CanvasGroup>();
        pop.Bg = Child(prefab, "Bg").transform;
        pop.Title = Child(prefab, "Title").AddComponent<CanvasGroup>();
        pop.Progress = Child(prefab, "Progress").AddComponent<CanvasGroup>();
        pop.BtnOne = Child(prefab, "BtnOne").transform;
        pop.BtnOne.gameObject.AddComponent<CanvasGroup>();
        // The prefab fixes Progress at y 400 and BtnOne at y 100, where the animation must return
        // them.
        pop.Progress.transform.position = new Vector3(0f, 400f);
        pop.BtnOne.position = new Vector3(0f, 100f);
        Resources.Prefabs["ProgressTypeOne"] = prefab;
        WindowMgr windows = WindowMgr.GetInstance();
        windows.clearCache();

        // As ChapterEventNew opens a chapter window: open, then the pop-in animation.
        GameObject window = windows.openWindow("MainCanvas", "ProgressTypeOne");
        window.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
        Transform button = window.transform.Find("BtnOne");
        // Right after PopWindowInitAnimation the button sits at y 0. After 1 s it is back at 100,
        // and the faded parts are at alpha 1.
        Assert.Equal(0f, button.position.y, 3);
        EngineLoop.Run(1f);
        Assert.Equal(100f, button.position.y, 3);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { "MainBg", "Title", "BtnOne" }.Select(n => Find<CanvasGroup>(window, n).alpha));
        Assert.Equal(1f, window.transform.Find("Bg").localScale.y);

        windows.closeWindow("ProgressTypeOne");
        // Closing keeps the window cached, so opening it again returns the same object, active
        // again.
        Assert.Same(window, windows.openWindow("MainCanvas", "ProgressTypeOne"));
        Assert.True(window.activeSelf);
        windows.delete("ProgressTypeOne");
        // delete destroys the window. One step lets Unity's deferred Destroy run, after which the
        // window compares equal to null.
        EngineLoop.Step();
        Assert.True(window == null);
        Assert.NotSame(window, windows.openWindow("MainCanvas", "ProgressTypeOne"));
        // The canvas holds only the newly created window.
        Assert.Equal(1, canvas.transform.childCount);
    }
}
