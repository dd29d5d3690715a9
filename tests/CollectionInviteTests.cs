/*
 * xUnit tests that drive the game's card collection album and friend-invite screens end to end
 * against the test server that GameFixture provides. Each test starts the server and logs this
 * device's player in, saving the reply in IDInfo. It then seeds server state with Post calls made
 * as other devices would, and only after that starts the game through StartReturningPlayer.
 * Screens come from Prefab, which makes the component, fills its empty serialized references with
 * named children through Wire and registers it by name, and Window makes such a screen showable.
 * Tests click through the main menu, advance EngineLoop and check UI text, files under DataDir,
 * and the server's request log and player records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectionInviteTests : GameFixture
{
    /// <summary>
    /// Path prefix for GameObject.Find. The menu toggle lives under "Button/menu_BG" and the
    /// entries under "FalseMenu/".
    /// </summary>
    const string Menu = "MainCanvas/MainScreen/Mask/FunctionBtn/";
    /// <summary>
    /// Instance fields, public and non-public alike. Wire scans with these flags, and
    /// OpenInvitePanel uses them to reach ItemList.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // A returning player (logged in on this device before) whose game starts: tables read, automatic login, getInfos.
    void StartReturningPlayer()
    {
        // Both flags are set before LoadFirstScene runs, so they are in place when the game
        // starts.
        PlayerPrefs.SetInt("IsFirstLoad", 1);
        PlayerPrefs.SetInt("DefaultLogin", 1);
        // These are static and survive from one test to the next in the same process, so they are
        // reset here.
        SqliteDataManager.hasEnter = false;
        LevelInfo.storyInfo.Clear();
        StartProgram.LoadFirstScene();
        // The status bar and its two texts are built by hand rather than through Prefab. The
        // invite tests later read GetProperty.instatce.dianum from this object.
        GetProperty property = Make<GetProperty>("GetProperty");
        property.status = Make<StatusBarManager>("StatusBar");
        property.status.CoffeText = Make<Text>("Coffe", property.status.gameObject);
        property.status.DiaText = Make<Text>("Diamond", property.status.gameObject);
        // Registered before the start so that later assertions can find LoadWaitPanelParent and
        // InfoPanelParent.
        Prefab<LoadWaitingPanel>("LoadWaitingPanel");
        Window(Prefab<InfoPanel>("InfoPanel"));
        // Fails the test unless a request ending in " getInfos" is logged within the limit of 15.
        // The extra Run(1) gives the loop time after that request before the test goes on.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith(" getInfos")), 15));
        EngineLoop.Run(1);
    }

    // This device's player: the login reply saved as the game saves it (IDInfo); its uid.
    string Login()
    {
        // Sent straight to the gateway, not through the game. The same reply text, plus a newline,
        // becomes the IDInfo file.
        string reply = Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" } });
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), reply + "\n");
        return LitJson.JsonMapper.ToObject(reply)["uid"].ToString();
    }

    // The main screen's pop-out menu, and one of its buttons.
    static void OpenFromMenu(string button)
    {
        // GameObject.Find only returns active objects, so the FalseMenu entry can be found only
        // after the 0.5 run has let the opened menu show. Both clicks pass null event data.
        GameObject.Find(Menu + "Button/menu_BG").GetComponent<Button>().OnPointerClick(null);
        EngineLoop.Run(0.5f);
        GameObject.Find(Menu + "FalseMenu/" + button).GetComponent<Button>().OnPointerClick(null);
    }

    // A player on another device: a login, and its uid.
    string NewPlayer()
    {
        // Same login as Login, but the reply is never written to IDInfo, so this player is not the
        // device's own.
        return LitJson.JsonMapper.ToObject(Server.Gateway.Handle(new Dictionary<string, string> { { "cmd", "login" } }))["uid"].ToString();
    }

    // A post to the game server as that player's own device makes it.
    LitJson.JsonData Post(string uid, string cmd, string sub, string key = null, string value = null)
    {
        // The token is read from the server's record for uid, so the player must already exist,
        // for example through Login or NewPlayer.
        var req = new Dictionary<string, string> { { "cmd", cmd }, { "_cmd", sub }, { "uid", uid }, { "tok", Server.GetPlayer(uid).Tok } };
        // An optional extra field, as in card_id or code. It is added only when key is given.
        if (key != null)
            req[key] = value;
        Server.Data.Refresh();
        return LitJson.JsonMapper.ToObject(Server.Gateway.Handle(req));
    }

    /// <summary>
    /// Localized text for the current language: the entry for key, indexed by
    /// LanguageManager.languageKind.
    /// </summary>
    static string Lc(string key) { return LanguageManager.Instance.localLanguageDict[key][LanguageManager.languageKind]; }

    // A prefab as the project holds it, under an inactive holder: the component on its root and a child for each
    // serialized reference it is wired to (named after the field).
    static T Prefab<T>(string name) where T : Component
    {
        // Call it before the game needs the prefab, because Resources.Prefabs is filled by name
        // here. For example, Prefab<CollectionPanel>("CollectionPanel") stores the object under
        // "CollectionPanel".
        GameObject holder = Prefabs();
        T c = Make<T>(name, holder);
        Wire(c);
        Resources.Prefabs[name] = c.gameObject;
        return c;
    }

    static void Wire(Component c)
    {
        // For a field named lockImg of type GameObject, this creates a child called lockImg and
        // assigns it.
        foreach (FieldInfo f in c.GetType().GetFields(Fields))
        {
            // Fields that are neither public nor [SerializeField] are skipped, as are fields that
            // already hold a live Unity object. The cast goes to UnityEngine.Object, so Unity's
            // overloaded != applies and a destroyed reference counts as empty. Non-Object fields
            // such as lists come out null here and fall through both branches untouched.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(c) as UnityEngine.Object != null)
                continue;
            // A GameObject field gets a bare child; Transform is passed only because every
            // GameObject already has one. Abstract component types are left unset.
            if (f.FieldType == typeof(GameObject))
                f.SetValue(c, Child(c, f.Name, typeof(Transform)).gameObject);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                f.SetValue(c, Child(c, f.Name, f.FieldType));
        }
    }

    static Component Child(Component parent, string name, Type type)
    {
        // worldPositionStays false keeps the child's local transform as created. An existing
        // component is reused, which is what happens for Transform; any other type is added.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    // A window that PopWindowAnimator shows and hides by its CanvasGroup.
    static void Window(Component c)
    {
        // popWindow points back at the window's own object, so the animator acts on the object
        // that carries it.
        c.gameObject.AddComponent<CanvasGroup>();
        c.gameObject.AddComponent<PopWindowAnimator>().popWindow = c.gameObject;
    }

    [Fact]
    public void CollectionListsCollectedCardsAndTheAlbumShowsThemFromBundles()
    {
        // Both cards are collected on the server before the game starts.
        StartServer();
        string uid = Login();
        foreach (string card in new[] { "101_1", "101_3" })
            Post(uid, "game", "card_collection", "card_id", card);
        StartReturningPlayer();

        // Empty parents that the panels are instantiated under; the test later finds them by name.
        Make<Transform>("CollectionPanelParent");
        Make<Transform>("CollectionDetailPanelParent");
        Make<Transform>("CardParent");
        CollectionPanel panel = Prefab<CollectionPanel>("CollectionPanel");
        // Awake finds its ScrollRect by name.
        Child(panel, "ScrollRectCollection", typeof(ScrollRect));
        Window(panel);
        CollectionItem row = Prefab<CollectionItem>("CollectionItem");
        // The row prefab gets a CanvasGroup of its own without a PopWindowAnimator.
        row.gameObject.AddComponent<CanvasGroup>();
        CollectionDetailPanel detail = Prefab<CollectionDetailPanel>("CollectionDetailPanel");
        Window(detail);
        // Fourteen buttons named pos1 through pos14, set as the detail panel's posList.
        Set(detail, "posList", Enumerable.Range(1, 14).Select(i => (Button)Child(detail, "pos" + i, typeof(Button))).ToList());
        Prefab<ChapterCardItem>("ChapterCardItem").gameObject.AddComponent<ContentImmediate>();
        Prefab<CollectionDetailItem>("DetailItem");
        CardItem cardPrefab = Prefab<CardItem>("CardItem");
        Window(cardPrefab);

        OpenFromMenu("collect");
        EngineLoop.Run(2);

        Transform rows = GameObject.Find("CollectionPanelParent").transform.GetChild(0).Find("contentParent");
        // Row 1 is story 101. Its counts read 2 because two cards were collected earlier, out of
        // 15.
        Assert.Equal(4, rows.childCount);
        CollectionItem story = rows.GetChild(1).GetComponent<CollectionItem>();
        Assert.Equal(Lc("LC_STORY_101_Title"), Get<Text>(story, "StoryTitle").text);
        Assert.Equal("2", Get<Text>(story, "CurCollect").text);
        Assert.Equal("15", Get<Text>(story, "TotalCollect").text);

        Get<Button>(story, "ContentBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        Transform chapters = GameObject.Find("CollectionDetailPanelParent").transform.GetChild(0).Find("contentParent");
        // One chapter entry for each of the 14 positions. The first holds two cards: one unlocked,
        // one shown with its lock.
        Assert.Equal(14, chapters.childCount);
        ChapterCardItem first = chapters.GetChild(0).GetComponent<ChapterCardItem>();
        Assert.Equal(Lc("LC_CARD_Type_1"), Get<Text>(first, "chapterTitle").text);
        CollectionDetailItem[] cards = Get<Transform>(first, "contentParent").GetComponentsInChildren<CollectionDetailItem>();
        Assert.Equal(2, cards.Length);
        Assert.False(Get<GameObject>(cards[0], "lockImg").activeSelf);
        // The sprite's texture is named after the bundle asset, here img_101_card_1.
        Assert.Equal("img_101_card_1", Get<Image>(cards[0], "contentImage").sprite.texture.name);
        Assert.True(Get<GameObject>(cards[1], "lockImg").activeSelf);
        // A downloaded bundle is kept under DataDir at home/<name>.asset/<name>.asset, the same
        // path the disk-cache test prepares by hand.
        Assert.True(File.Exists(Path.Combine(DataDir, "home/img_101_card_1.asset/img_101_card_1.asset")));
        // Two image requests, one for each card in the first chapter, locked or not.
        Assert.Equal(2, Server.Requests().Count(r => r.Contains("/home/img_101_card_")));

        Get<Button>(cards[0], "itemBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        CardItem shown = GameObject.Find("CardParent").transform.GetChild(0).GetComponent<CardItem>();
        // The title is the story's localized name wrapped in 《 and 》.
        Assert.Equal("《" + Lc("LC_STORY_101_Title") + "》", Get<Text>(shown, "title").text);
        Assert.Equal(Lc("LC_CARD_Content_101_1"), Get<Text>(shown, "Name").text);
        Assert.Equal("img_101_card_1", Get<Image>(shown, "contentImg").sprite.texture.name);

        // Closed, then opened again from the menu: a row a story and the prelude, once.
        Get<Button>(rows.parent.GetComponent<CollectionPanel>(), "closeBtn").onClick.Invoke();
        EngineLoop.Run(1);
        OpenFromMenu("collect");
        EngineLoop.Run(2);
        Assert.Equal(4, rows.childCount);
    }

    [Fact]
    public void ACollectionWhoseCardsDoNotComeEndsItsLoadingAndAsksAgainOnTheNextOpen()
    {
        StartServer();
        Login();
        StartReturningPlayer();
        Make<Transform>("CollectionPanelParent");
        CollectionPanel panel = Prefab<CollectionPanel>("CollectionPanel");
        Child(panel, "ScrollRectCollection", typeof(ScrollRect));
        Window(panel);
        // Found while the load panel is active, after StartReturningPlayer; its child 0 is what
        // the assertions check.
        GameObject loading = GameObject.Find("LoadWaitPanelParent");

        // The server unreachable, then a fresh one that refuses this device's token: each open asks for the cards.
        Server.Stop();
        OpenFromMenu("collect");
        // Six units of loop time with no server. The loading panel must be hidden again and the
        // fixed failure message shown.
        EngineLoop.Run(6);
        Assert.False(loading.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("查询卡牌解锁信息失败", Get<Text>(GameObject.Find("InfoPanelParent").GetComponentInChildren<InfoPanel>(), "infoContent").text);
        StartServer();
        OpenFromMenu("collect");
        EngineLoop.Run(1);
        // Three card_list asks across the two opens, so a failed open does not stop the next open
        // from asking again.
        Assert.Equal(3, Server.Requests().Count(r => r.EndsWith("game/card_list")));
        Assert.False(loading.transform.GetChild(0).gameObject.activeSelf);
    }

    // The invite panel and the diamond popup (prefabs), opened from the main screen's menu.
    InviteFriendPanel OpenInvitePanel()
    {
        Make<Transform>("InviteFriendPanelParent");
        Make<Transform>("DiamondPanelParent");
        // CanvasTool, the diamond popup and its GetDiamond exist only for the invite screens.
        Make<CanvasTool>("CanvasTool");
        InviteFriendPanel prefab = Prefab<InviteFriendPanel>("InviteFriendPanel");
        Window(prefab);
        // The panel's InfoField child is made showable like a window as well.
        Window(Get<GameObject>(prefab, "InfoField").transform);
        Get<UIText>(prefab, "InfoUIText").gameObject.AddComponent<Text>();
        var tiers = new List<Transform>();
        // Five progress tiers as children of the prefab. They are wired one by one and then set
        // into ItemList by reflection, because Wire leaves list fields alone.
        for (int i = 0; i < 5; i++)
        {
            InviteProgressItem tier = Make<InviteProgressItem>("Tier" + i, prefab.gameObject);
            Wire(tier);
            tiers.Add(tier.transform);
        }
        prefab.GetType().GetField("ItemList", Fields).SetValue(prefab, tiers);
        DiamondPanel diamonds = Prefab<DiamondPanel>("DiamondPanel");
        Window(diamonds);
        diamonds.gameObject.AddComponent<GetDiamond>();
        OpenFromMenu("invite");
        EngineLoop.Run(1);
        // The opened copy, as child 0 of its parent, not the prefab.
        return GameObject.Find("InviteFriendPanelParent").transform.GetChild(0).GetComponent<InviteFriendPanel>();
    }

    // This device's player, whose code five friends entered since an earlier session; the code.
    string StartInvitedPlayer(out string uid)
    {
        // Static flags that would otherwise carry over from an earlier test.
        InviteInfoManager.isOpen = false;
        InviteCodeDataManager.IsInit = false;
        StartServer();
        uid = Login();
        string code = Post(uid, "expand", "invite_code")["invite_code"].ToString();
        // Each friend is a new player who enters this player's code, all before the game starts.
        for (int i = 0; i < 5; i++)
            Post(NewPlayer(), "expand", "to_be_invit_to", "code", code);
        StartReturningPlayer();
        return code;
    }

    static InviteProgressItem Tier(InviteFriendPanel panel, int i)
    {
        // Index 0 is the first tier, which the other tests show as "(5/5)" and claim for 30
        // diamonds.
        return Get<List<Transform>>(panel, "ItemList")[i].GetComponent<InviteProgressItem>();
    }

    [Fact]
    public void InviteCodeIsSharedAFriendsCodeTakenOnceAndAReachedTierClaimed()
    {
        string uid;
        string code = StartInvitedPlayer(out uid);
        string friendCode = Post(NewPlayer(), "expand", "invite_code")["invite_code"].ToString();
        // Alpha 1 shows the badge while a reached tier is unclaimed; it drops to 0 once the tier
        // is claimed.
        InviteInfoManager badge = GameObject.Find(Menu + "HasNewGetInfo").GetComponent<InviteInfoManager>();
        Assert.Equal(1f, Get<CanvasGroup>(badge, "cg").alpha);

        InviteFriendPanel panel = OpenInvitePanel();
        Assert.Equal(code, Get<Text>(panel, "inviteCode").text);
        Get<Button>(panel, "copyBtn").OnPointerClick(null);
        Get<Button>(panel, "shareBtn").OnPointerClick(null);
        // CallLog records Android calls. The copy label is the localized LC_INVITE_Code text
        // followed by the code, while the share extra carries the code alone.
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "newPlainText" && (string)c.args[1] == Lc("LC_INVITE_Code") + code);
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "putExtra" && (string)c.args[1] == code);
        // Sharing writes exactly one share_photo_s*.jpg into DataDir.
        Assert.Single(Directory.GetFiles(DataDir, "share_photo_s*.jpg"));
        Assert.Equal(Lc("LC_INVITE_Copy_success"), Get<Text>(panel, "InfoText").text);

        Get<InputField>(panel, "inputCode").text = friendCode;
        Get<Button>(panel, "sureBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        Assert.True(InviteCodeDataManager.hasEnterCode);
        Assert.False(Get<Button>(panel, "sureBtn").gameObject.activeSelf);
        Assert.NotNull(Server.GetPlayer(uid).InvitedBy);
        // Entering a friend's code adds the invitee reward to the starting diamonds shown in the
        // status data.
        Assert.Equal((Server.StartDiamonds + Server.InviteeRewardDiamonds).ToString(), GetProperty.instatce.dianum);

        Assert.Equal("(5/5)", Get<Text>(Tier(panel, 0), "progressText").text);
        Get<Button>(Tier(panel, 0), "getBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        Assert.Equal(new List<int> { 5 }, Server.GetPlayer(uid).ClaimedTiers);
        // GetDict is keyed by the tier's invite count, 5, not by its index 0.
        Assert.True(InviteCodeDataManager.GetDict[5]);
        Assert.Equal(0f, Get<CanvasGroup>(badge, "cg").alpha);
        DiamondPanel shown = GameObject.Find("DiamondPanelParent").transform.GetChild(0).GetComponent<DiamondPanel>();
        Assert.Equal(string.Format(Lc("LC_UI_GetDiamonds"), 30), Get<Text>(shown, "title").text);
    }

    [Fact]
    public void AnEmptyOrWrongFriendsCodeIsRefusedAndCanBeTypedAgain()
    {
        StartServer();
        string uid = Login();
        StartReturningPlayer();
        InviteFriendPanel panel = OpenInvitePanel();
        InputField input = Get<InputField>(panel, "inputCode");
        // The empty code is still sent: two requests for the two attempts.
        foreach (string code in new[] { "", "WRONG1" })
        {
            input.text = code;
            Get<Button>(panel, "sureBtn").OnPointerClick(null);
            EngineLoop.Run(1);
            Assert.Equal(Lc("LC_INVITE_Error"), Get<Text>(GameObject.Find("InfoPanelParent").GetComponentInChildren<InfoPanel>(), "infoContent").text);
            // The input is cleared after each refusal, so the player can type again.
            Assert.Equal("", input.text);
        }
        Assert.Equal(2, Server.Requests().Count(r => r.EndsWith("expand/to_be_invit_to")));
        Assert.False(InviteCodeDataManager.hasEnterCode);
        Assert.True(Get<Button>(panel, "sureBtn").gameObject.activeSelf);
        Assert.Null(Server.GetPlayer(uid).InvitedBy);
        Assert.Equal(Server.StartDiamonds.ToString(), GetProperty.instatce.dianum);
    }

    [Fact]
    public void ATierNotYetReachedOrAlreadyClaimedGivesNothing()
    {
        string uid;
        StartInvitedPlayer(out uid);
        InviteFriendPanel panel = OpenInvitePanel();
        // Five of the ten invites the second tier needs.
        Assert.Equal("(5/10)", Get<Text>(Tier(panel, 1), "progressText").text);
        // The unreached tier is tapped first. Tier 0 is then tapped twice, and the balance gains
        // only one 30-diamond reward.
        Get<Button>(Tier(panel, 1), "getBtn").OnPointerClick(null);
        Get<Button>(Tier(panel, 0), "getBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        Get<Button>(Tier(panel, 0), "getBtn").OnPointerClick(null);
        EngineLoop.Run(1);
        Assert.Equal(new List<int> { 5 }, Server.GetPlayer(uid).ClaimedTiers);
        Assert.Equal(Server.StartDiamonds + 30, Server.GetPlayer(uid).Cash);
        Assert.Equal(30, DiamondPanel.getDiaNum);

        // The second tap on the claimed tier sent nothing; open again: it shows done and can't be pressed.
        OpenFromMenu("invite");
        EngineLoop.Run(1);
        Assert.False(Get<Button>(Tier(panel, 0), "getBtn").enabled);
        // One reward request in all, so neither the unreached tier nor the repeated tap sent
        // anything.
        Assert.Equal(1, Server.Requests().Count(r => r.EndsWith("expand/invite_reward")));
    }

    [Fact]
    public void ACachedBundleIsReadFromDiskAndAFailedDownloadLeavesTheCardLoading()
    {
        // This test never starts the game; a LanguageManager with the single key the item needs is
        // enough.
        LanguageManager texts = Make<LanguageManager>("Managers");
        texts.localLanguageDict["LC_CARD_Content_101_1"] = new List<string> { "card", "card" };
        string cached = Path.Combine(DataDir, "home/img_101_card_1.asset/img_101_card_1.asset");
        Directory.CreateDirectory(Path.GetDirectoryName(cached));
        // A three-byte file at the cached bundle path, written before any server runs.
        File.WriteAllBytes(cached, new byte[] { 1, 2, 3 });
        StartServer();
        CollectionDetailItem prefab = Prefab<CollectionDetailItem>("DetailItem");

        CollectionDetailItem fromDisk = UnityEngine.Object.Instantiate(prefab);
        fromDisk.InitDetailItem("LC_CARD_Content_101_1", "img_101_card_1", false, "t", "s");
        // The server is stopped before the second item asks for an image it has never cached.
        Server.Stop();
        CollectionDetailItem failed = UnityEngine.Object.Instantiate(prefab);
        failed.InitDetailItem("LC_CARD_Content_101_1", "img_101_card_2", false, "t", "s");
        EngineLoop.Run(1);

        // No requests at all: the first image came from disk and the second never reached a
        // server.
        Assert.Empty(Server.Requests());
        Assert.Equal("img_101_card_1", Get<Image>(fromDisk, "contentImage").sprite.texture.name);
        // The image read from disk is shown with no CanvasGroup added to it.
        Assert.Null(Get<Image>(fromDisk, "contentImage").GetComponent<CanvasGroup>());
        Assert.False(Get<GameObject>(fromDisk, "progressContent").activeSelf);
        Assert.Null(Get<Image>(failed, "contentImage").sprite);
        Assert.True(Get<GameObject>(failed, "progressContent").activeSelf);
        // A failed download leaves no folder behind, and that item keeps its progress display on.
        Assert.False(Directory.Exists(Path.Combine(DataDir, "home/img_101_card_2.asset")));

        // An item without a button downloads its image too.
        StartServer();
        CollectionDetailItem plain = UnityEngine.Object.Instantiate(prefab);
        // itemBtn is set to null before InitDetailItem.
        Set(plain, "itemBtn", null);
        plain.InitDetailItem("LC_CARD_Content_101_1", "img_101_card_3", false, "t", "s");
        EngineLoop.Run(1);
        Assert.Equal("img_101_card_3", Get<Image>(plain, "contentImage").sprite.texture.name);
        Assert.False(Get<GameObject>(plain, "progressContent").activeSelf);
    }
}
