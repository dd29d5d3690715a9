using System.Linq;
using System.Net;
using System.IO;
using System.Reflection;
using LitJson;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Jobs 18 to 20: the shop, the month card and free diamonds from ads, in the running game.</summary>
public class ShopTests : GameFixture
{
    const string Gp = "com.dranonex.lovestory.gp.";
    /// <summary>
    /// The order sets the prices in StorePrices: entry i costs 30*(i+1), so diamond020 (i=1) is
    /// NT$60 and package010 (i=8) is NT$270, the month card price checked later.
    /// </summary>
    static readonly string[] Skus = { "diamond010", "diamond020", "diamond030", "diamond040", "diamond050", "coffee010", "coffee020", "coffee030", "package010" };
    /// <summary>
    /// Filled by StartGame from the login reply and used to read this guest's record with
    /// Server.GetPlayer.
    /// </summary>
    string uid;

    // The ads stand-in's switches outlive the engine's reset.
    public override void Dispose()
    {
        // Cleared before the base reset, so the next test starts with ads not ready and no queued
        // ad result.
        Advertisement.TestSetReady(false);
        Advertisement.TestNextResult = null;
        base.Dispose();
    }

    // The store's products, each priced "NT$<n>.00" (n = 30, 60, ...), as Google Play answers a query.
    static void StorePrices()
    {
        // Example: diamond050 at index 4 gets "NT$150.00"; the cards show the price without the
        // ".00", as the first test checks.
        GoogleIAB.TestSetSkuInfos(Skus.Select((s, i) => new GoogleSkuInfo { productId = Gp + s, price = "NT$" + (30 * (i + 1)) + ".00", priceCurrencyCode = "TWD" }).ToArray());
    }

    // The running game: the first scene with its tables read (MainScripts.Start inits billing), a guest
    // logged in on the server (its login reply saved as IDInfo, as GameStartData saves it), the balances
    // the login gave, and the home's status bar, shop (closed) and popups as the scene holds them.
    ChargePanel StartGame()
    {
        // The server must run before the scene loads, so that the scene's start request can be
        // awaited below.
        StartServer();
        // These static flags live for the whole process, so they are reset here to stop an earlier
        // test's month card state from carrying over.
        SqliteDataManager.hasEnter = false;
        RewardData.hasBought = false;
        PlayerPrefs.SetInt("IsFirstLoad", 1);
        StartProgram.LoadFirstScene();
        GameObject main = StartProgram.Go("Root1/MainCanvas");
        // Waits up to 10 for MainCanvas to be active and for a request ending in " start", then
        // runs half a second more to let the reply land.
        Assert.True(EngineLoop.RunUntil(() => main.activeInHierarchy && Server.Requests().Any(r => r.EndsWith(" start")), 10));
        EngineLoop.Run(0.5f);
        // Logs in directly with no proxy, so the request goes straight to the local server; the
        // saved reply is the login the game reads as IDInfo.
        string login = new WebClient { Proxy = null }.UploadString(Server.Url + "/game-server.example/server/gateway.php", "{\"cmd\":\"login\",\"udid\":\"test\"}");
        File.WriteAllText(Path.Combine(DataDir, "IDInfo"), login);
        uid = JsonMapper.ToObject(login)["uid"].ToString();
        GetProperty property = Make<GetProperty>("GetProperty");
        // Balances are kept as strings, and the tests compare them as strings too.
        property.coffeNum = Server.StartCoffee.ToString();
        property.dianum = Server.StartDiamonds.ToString();

        StartProgram.Go("Root1").AddComponent<CanvasTool>();
        Make<Canvas>("BatteryAndEtc");
        // The nesting gives the path StatusBar/Diamond/Add/Text, which the ad test reads for the
        // shown balance.
        Make<Text>("Text", Make<Transform>("Add", Make<Transform>("Diamond", Make<Transform>("StatusBar", main).gameObject).gameObject).gameObject);
        ConsumeDiaTweenManager consume = Make<ConsumeDiaTweenManager>("ConsumeDia", main);
        consume.gameObject.AddComponent<CanvasGroup>();
        Set(consume, "consumeDiaNum", Make<Text>("Num", consume.gameObject));
        Set(consume, "icon", Make<Image>("Icon", consume.gameObject));
        // Starts hidden; the refused-receipt test checks that it stays hidden.
        consume.gameObject.SetActive(false);

        // A shop card (the ShopItem prefab).
        GameObject holder = Prefabs();
        ChargeItem card = Make<ChargeItem>("ShopItem", holder);
        foreach (string f in new[] { "itemCount", "bonusDis", "buyPrice", "flagContent" })
            Set(card, f, Make<Text>(f, card.gameObject));
        Set(card, "itemImage", Make<Image>("itemImage", card.gameObject));
        Set(card, "buyBtn", Make<Button>("buyBtn", card.gameObject));
        Set(card, "flagObj", Make<Transform>("flagObj", card.gameObject).gameObject);
        // Registered as the "ShopItem" prefab, so that the panel can instantiate one card per
        // product.
        Resources.Prefabs["ShopItem"] = card.gameObject;

        GameObject shop = new GameObject("ChargePanel");
        // Made inactive before components are added, so ChargePanel's enable logic waits until a
        // test activates the shop.
        shop.SetActive(false);
        shop.transform.SetParent(main.transform, false);
        shop.AddComponent<CanvasGroup>();
        shop.AddComponent<PopWindowAnimator>().popWindow = shop;
        ChargePanel panel = shop.AddComponent<ChargePanel>();
        GameObject slider = Make<Transform>("SliderContent", shop).gameObject;
        // This path matches the lookup in Cards.
        Make<Transform>("ItemContent", Make<Transform>("GoodsContent", Make<Transform>("Mask", slider).gameObject).gameObject);
        Set(panel, "sliderContent", slider.transform);
        foreach (string f in new[] { "maskPanel", "GoodsContent", "anchorPos", "dispearPos", "anchorPosTemp", "infoParent" })
            Set(panel, f, Make<Transform>(f, shop).transform);
        foreach (string f in new[] { "coffeeNum", "diamondNum", "constantGetNum", "everydayGetOne", "everydayGetTwo", "ActvityPrice", "leftDays" })
            Set(panel, f, Make<Text>(f, shop));
        foreach (string f in new[] { "act_InfoBtn", "subcriptionBtn", "getBtn" })
            Set(panel, f, Make<Button>(f, shop));
        Set(panel, "GetContent", Make<Transform>("GetContent", shop).gameObject);
        Set(panel, "LeftTime", Make<Transform>("LeftTime", shop).gameObject);
        Set(panel, "consumeDia", consume.transform);
        return panel;
    }

    static ChargeItem[] Cards()
    {
        // Returns the cards in hierarchy order, so the indices follow Skus: [0] is diamond010, [1]
        // is diamond020 and so on.
        return GameObject.Find("SliderContent/Mask/GoodsContent/ItemContent").GetComponentsInChildren<ChargeItem>();
    }

    [Fact]
    public void ShopListsThePacksWithStorePricesAndAPaidPackIsCheckedByTheServer()
    {
        StorePrices();
        ChargePanel shop = StartGame();
        Server.AcceptPurchases = true;
        shop.gameObject.SetActive(true);
        EngineLoop.Run(0.5f);

        ChargeItem[] cards = Cards();
        // Nine skus give eight cards; package010's price goes to ActvityPrice instead, as the
        // month card test shows.
        Assert.Equal(8, cards.Length);
        Assert.Equal("NT$60", Get<Text>(cards[1], "buyPrice").text);
        // 20 is the start balance given by the login.
        Assert.Equal("20", Get<Text>(shop, "diamondNum").text);

        // Queues a successful purchase whose signature, "sig-1", must reach
        // RefreshCostUI.signature after the server check.
        GoogleIAB.TestCompleteNextPurchase("GPA.1", "sig-1");
        Get<Button>(cards[1], "buyBtn").onClick.Invoke();
        // Waits up to 5 for the receipt to reach the server's check endpoint, then lets the reply
        // update the UI.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("rmb/gp_pay")), 5));
        EngineLoop.Run(0.5f);

        // 20 at the start, 200 and the 20 more of diamond020: the server's totals replace the local ones.
        Assert.Equal(240, Server.GetPlayer(uid).Cash);
        Assert.Equal("240", GetProperty.instatce.dianum);
        Assert.Equal("240", Get<Text>(shop, "diamondNum").text);
        Assert.Equal("sig-1", RefreshCostUI.signature);
        // The purchase is tracked at the USD price of its price level (level 2: 5.99).
        Assert.True(EngineLoop.RunUntil(() => Server.TrackedEvents().Any(e => e.Contains("event=purchase") && e.Contains("val=5.99")), 5));
    }

    [Fact]
    public void MonthCardIsBoughtThenTodaysRewardClaimedAndItsInfoShown()
    {
        StorePrices();
        ChargePanel shop = StartGame();
        Server.AcceptPurchases = true;
        shop.gameObject.SetActive(true);
        EngineLoop.Run(0.5f);
        // 270 is package010's store price, shown without the ".00".
        Assert.Equal("NT$270", Get<Text>(shop, "ActvityPrice").text);
        Assert.Equal("<color=#703AF8>20</color>", Get<Text>(shop, "everydayGetTwo").text);

        Button subscribe = Get<Button>(shop, "subcriptionBtn");
        // Without a queued completion, pressing the button would send nothing, as the
        // cancelled-purchase test shows.
        GoogleIAB.TestCompleteNextPurchase();
        subscribe.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("rmb/gp_pay")), 5));
        EngineLoop.Run(0.5f);
        Assert.True(RewardData.hasBought);
        // The card now has 30 days left, and the server's end date agrees; 220 is the start 20
        // plus the card's 200.
        Assert.Equal("<color=#703AF8>30</color>", Get<Text>(shop, "leftDays").text);
        Assert.Equal(30, (Server.GetPlayer(uid).MonthCardEnd - Server.Now.Date).Days);
        Assert.Equal("220", GetProperty.instatce.dianum);

        // The same button, pressed again after the purchase, claims today's reward through
        // collect_mcard instead of buying.
        subscribe.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("expand/collect_mcard")), 5));
        EngineLoop.Run(0.5f);
        // The claim adds 20 diamonds (220 to 240), and the server's Cash agrees; afterwards getBtn
        // is shown and the subscribe button hidden.
        Assert.Equal("240", GetProperty.instatce.dianum);
        Assert.Equal("5", GetProperty.instatce.coffeNum);
        Assert.Equal(240, Server.GetPlayer(uid).Cash);
        Assert.True(Get<Button>(shop, "getBtn").gameObject.activeSelf);
        Assert.False(subscribe.gameObject.activeSelf);

        // A diamond pack bought afterwards leaves the claimed card as it is.
        GoogleIAB.TestCompleteNextPurchase();
        // diamond010 takes the balance from 240 to 300, and the test waits for the second gp_pay
        // request.
        Get<Button>(Cards()[0], "buyBtn").onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Count(r => r.EndsWith("rmb/gp_pay")) == 2, 5));
        EngineLoop.Run(0.5f);
        Assert.Equal("300", GetProperty.instatce.dianum);
        Assert.False(RewardData.todayGet);
        Assert.False(subscribe.gameObject.activeSelf);

        // The info popup (the ChargeInfoPanel prefab), opened under infoParent.
        GameObject holder = Prefabs();
        // Built only now, and registered as the prefab before act_InfoBtn is pressed, because the
        // button instantiates it under infoParent.
        ChargeInfoPanel info = Make<ChargeInfoPanel>("ChargeInfoPanel", holder);
        info.gameObject.AddComponent<CanvasGroup>();
        info.gameObject.AddComponent<PopWindowAnimator>().popWindow = info.gameObject;
        Set(info, "title", Make<Text>("title", info.gameObject));
        Set(info, "content", Make<Text>("content", info.gameObject));
        Set(info, "closeBtn", Make<Button>("closeBtn", info.gameObject));
        Set(info, "mainCanvas", Make<Transform>("mainCanvas", info.gameObject).transform);
        Resources.Prefabs["ChargeInfoPanel"] = info.gameObject;
        Get<Button>(shop, "act_InfoBtn").onClick.Invoke();
        ChargeInfoPanel shown = Get<Transform>(shop, "infoParent").GetComponentInChildren<ChargeInfoPanel>();
        // The popup's content must equal the month card text for the current language.
        Assert.Equal(Manager.LanguageManager.Instance.localLanguageDict["LC_IAP_Monthcard_Content"][Manager.LanguageManager.languageKind], Get<Text>(shown, "content").text);
    }

    // The home's free-diamond button (AdsManager shows it) and the offer window whose button plays the ad.
    AdsManager BuildAds(out CanvasGroup offer)
    {
        GameObject main = StartProgram.Go("Root1/MainCanvas");
        // The reward popup is expected to open under this parent.
        Make<Transform>("DiamondPanelParent", main);
        GameObject holder = Prefabs();
        DiamondPanel won = Make<DiamondPanel>("DiamondPanel", holder);
        won.gameObject.AddComponent<CanvasGroup>();
        won.gameObject.AddComponent<PopWindowAnimator>();
        won.gameObject.AddComponent<GetDiamond>();
        won.BG = Make<Transform>("BG", won.gameObject).gameObject;
        Set(won, "title", Make<Text>("title", won.gameObject));
        Set(won, "confirmBtn", Make<Button>("confirmBtn", won.gameObject));
        // Registered as the "DiamondPanel" prefab, which the ad reward opens.
        Resources.Prefabs["DiamondPanel"] = won.gameObject;

        AdsManager ads = Make<AdsManager>("AdsManager", main);
        offer = Make<CanvasGroup>("FreeDiamondBtn", main);
        // AdsManager shows or hides the free-diamond offer through this group's alpha.
        Set(ads, "diamondItem", offer);
        GameObject window = new GameObject("FreeDiamond");
        window.SetActive(false);
        window.transform.SetParent(main.transform, false);
        window.AddComponent<CanvasGroup>();
        window.AddComponent<PopWindowAnimator>().popWindow = window;
        FreeDiamond free = window.AddComponent<FreeDiamond>();
        Set(free, "contentText", Make<Text>("contentText", window));
        Button watch = Make<Button>("confirmBtn", window);
        Set(free, "confirmBtn", watch);
        watch.onClick.AddListener(ads.ShowAd);
        return ads;
    }

    static Button WatchButton()
    {
        // GameObject.Find skips inactive objects, so this works only once the FreeDiamond window
        // has been activated, as both ad tests do first.
        return GameObject.Find("FreeDiamond/confirmBtn").GetComponent<Button>();
    }

    [Fact]
    public void AFinishedAdGivesTheDiamondAndTheOfferHidesAtTheDailyCap()
    {
        StartGame();
        // One ad a day is allowed on the server, and the client also starts with one left.
        Server.AdDailyCap = 1;
        AdsDataManager.leftTimes = 1;
        CanvasGroup offer;
        BuildAds(out offer);
        EngineLoop.Run(0.1f);
        // The offer stays hidden while the ad is not ready.
        Assert.Equal(0, offer.alpha);

        Advertisement.TestSetReady(true);
        EngineLoop.Run(0.1f);
        Assert.Equal(1, offer.alpha);
        GameObject.Find("Root1/MainCanvas").transform.Find("FreeDiamond").gameObject.SetActive(true);
        Advertisement.TestNextResult = ShowResult.Finished;
        WatchButton().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("expand/video")), 5));
        EngineLoop.Run(0.5f);

        // Using the last view brings leftTimes to 0, which hides the offer again.
        Assert.Equal(0, AdsDataManager.leftTimes);
        Assert.Equal(0, offer.alpha);
        DiamondPanel won = GameObject.Find("DiamondPanelParent").GetComponentInChildren<DiamondPanel>();
        // The popup title names the 5 diamonds won.
        Assert.Equal(string.Format(Manager.LanguageManager.Instance.localLanguageDict["LC_UI_GetDiamonds"][Manager.LanguageManager.languageKind], 5), Get<Text>(won, "title").text);
        Get<Button>(won, "confirmBtn").onClick.Invoke();
        // The balance becomes 25 (20 + 5) after confirm is pressed, in the game, in the status bar
        // and on the server.
        Assert.Equal("25", GetProperty.instatce.dianum);
        Assert.Equal("25", GameObject.Find("StatusBar/Diamond/Add/Text").GetComponent<Text>().text);
        Assert.Equal(25, Server.GetPlayer(uid).Cash);
    }

    [Fact]
    public void ACancelledPurchaseSendsNothingAndARefusedReceiptChangesNoBalance()
    {
        StorePrices();
        ChargePanel shop = StartGame();
        shop.gameObject.SetActive(true);
        EngineLoop.Run(0.5f);
        Button buy = Get<Button>(Cards()[0], "buyBtn");

        // No completion is queued, so the purchase is cancelled and no receipt may reach the
        // server.
        buy.onClick.Invoke();
        EngineLoop.Run(1);
        Assert.DoesNotContain(Server.Requests(), r => r.EndsWith("rmb/gp_pay"));

        GoogleIAB.TestCompleteNextPurchase();
        buy.onClick.Invoke();
        // AcceptPurchases is left unset in this test, so the server refuses this receipt.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("rmb/gp_pay")), 5));
        EngineLoop.Run(0.5f);
        // A refused receipt leaves all three balances at 20, and the diamond-spend popup stays
        // hidden.
        Assert.Equal(20, Server.GetPlayer(uid).Cash);
        Assert.Equal("20", GetProperty.instatce.dianum);
        Assert.Equal("20", Get<Text>(shop, "diamondNum").text);
        Assert.False(GameObject.Find("Root1/MainCanvas").transform.Find("ConsumeDia").gameObject.activeSelf);
    }

    [Fact]
    public void APackWithoutAStorePriceShowsTheFixedPriceAndCannotBeBought()
    {
        // Neither diamond020 nor the month card has a store price.
        GoogleIAB.TestSetSkuInfos(Skus.Where(s => s != "diamond020" && s != "package010").Select(s => new GoogleSkuInfo { productId = Gp + s, price = "NT$30.00", priceCurrencyCode = "TWD" }).ToArray());
        ChargePanel shop = StartGame();
        Server.AcceptPurchases = true;
        shop.gameObject.SetActive(true);
        EngineLoop.Run(0.5f);
        ChargeItem[] cards = Cards();
        // Without a store price, diamond020's card shows a fixed "HK$48", while diamond030 shows
        // its store price.
        Assert.Equal("HK$48", Get<Text>(cards[1], "buyPrice").text);
        Assert.Equal("NT$30", Get<Text>(cards[2], "buyPrice").text);

        GoogleIAB.TestCompleteNextPurchase();
        Get<Button>(cards[1], "buyBtn").onClick.Invoke();
        EngineLoop.Run(1);
        // Pressing the unpriced card starts no store purchase and sends no receipt, so the
        // completion queued above is still waiting.
        Assert.Empty(GoogleIAB.TestOwnedPurchases);
        Assert.DoesNotContain(Server.Requests(), r => r.EndsWith("rmb/gp_pay"));

        // That queued completion is used by this priced card, whose receipt the server accepts.
        Get<Button>(cards[2], "buyBtn").onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("rmb/gp_pay")), 5));
        EngineLoop.Run(0.5f);
        // The expected total is written as its three parts.
        Assert.Equal(20 + 850 + 80, Server.GetPlayer(uid).Cash);
    }

    [Fact]
    public void ASkippedAdOrOneOverTheServersCapGivesNoDiamond()
    {
        StartGame();
        // The server's cap is 0 while the client still has one view left, so the client sends the
        // reward request and the server grants nothing.
        Server.AdDailyCap = 0;
        AdsDataManager.leftTimes = 1;
        CanvasGroup offer;
        BuildAds(out offer);
        Advertisement.TestSetReady(true);
        GameObject.Find("Root1/MainCanvas").transform.Find("FreeDiamond").gameObject.SetActive(true);

        Advertisement.TestNextResult = ShowResult.Skipped;
        WatchButton().onClick.Invoke();
        EngineLoop.Run(0.5f);
        // A skipped ad sends no reward request.
        Assert.DoesNotContain(Server.Requests(), r => r.EndsWith("expand/video"));

        Advertisement.TestNextResult = ShowResult.Finished;
        WatchButton().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith("expand/video")), 5));
        EngineLoop.Run(0.5f);
        // The server's refusal opens no reward popup and leaves both balances at 20.
        Assert.Equal(0, GameObject.Find("DiamondPanelParent").transform.childCount);
        Assert.Equal("20", GetProperty.instatce.dianum);
        Assert.Equal(20, Server.GetPlayer(uid).Cash);
    }
}
