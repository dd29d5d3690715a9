/*
 * Exercises the publisher kit's LANRENO object, as StartProgram.LoadFirstScene creates it, against
 * the fixture's Server. The tests cover SDK start-up, event tracking with heartbeats, login, guest
 * creation and account binding through the web view, purchase validation, push-token registration
 * and the cross-sell dialog on resume. Helpers build the demo SampleUI by reflection and press its
 * buttons. Device-side effects are read from AndroidJavaObject.CallLog and server-side effects
 * from Server. EngineLoop drives time, and PlayerPrefs keys such as 6wUserId are set beforehand to
 * pose a returning player.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using DalneRio;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 29 to 31: the publisher kit (LANRENO, src/DalneRio) against the server stand-in's publisher services.</summary>
public class PublisherTests : GameFixture
{
    /// <summary>
    /// These flags reach the private serialized fields of SampleUI that the helpers fill and read.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    // The kit's object (LANRENO, its managers and the heartbeat) in the start's first scene, the game starting up around it.
    static GameObject Kit()
    {
        // The object is found by name, so this only works after the first scene has created
        // LANRENO.
        StartProgram.LoadFirstScene();
        return GameObject.Find("LANRENO");
    }

    // A returning player's device: the user that SWAccessManager saved.
    static void SavedUser(string uid, SWUserInfo.UserType type)
    {
        // These three keys are what the kit reads back as the saved user. The token is just at
        // followed by the uid.
        PlayerPrefs.SetString("6wUserId", uid);
        PlayerPrefs.SetString("6wAccessToken", "at" + uid);
        PlayerPrefs.SetInt("6wUserType", (int)type);
    }

    // The demo screen as its scene wires it: each serialized field an object of its own.
    static SampleUI SampleScreen()
    {
        var ui = Make<SampleUI>("SampleUI");
        // Every private field marked SerializeField gets its own child object. A GameObject field
        // gets the child itself; any other field gets a component of the field's type added to the
        // child. That way every button, toggle and text the screen touches exists.
        foreach (var f in typeof(SampleUI).GetFields(Private).Where(f => f.IsDefined(typeof(SerializeField), false)))
        {
            var child = new GameObject(f.Name);
            child.transform.SetParent(ui.transform, false);
            f.SetValue(ui, f.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(f.FieldType));
        }
        Field<Text>(ui, "status").gameObject.AddComponent<ContentSizeFitter>();
        return ui;
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field fails here with a
    /// NullReferenceException.
    /// </summary>
    static T Field<T>(SampleUI ui, string name) { return (T)typeof(SampleUI).GetField(name, Private).GetValue(ui); }

    /// <summary>
    /// Runs the button's onClick listeners directly, as a press would.
    /// </summary>
    static void Click(SampleUI ui, string button) { Field<Button>(ui, button).onClick.Invoke(); }

    /// <summary>
    /// For a query like appid=1001&amp;event=ftue&amp;step=1, this splits on ampersands, takes the
    /// first part starting with event= and drops its six characters, giving ftue.
    /// </summary>
    static string[] Events(string[] tracked) { return tracked.Select(q => q.Split('&').First(p => p.StartsWith("event=")).Substring(6)).ToArray(); }

    [Fact]
    public void KitStartsTheSdksAndSendsEveryTrackingEventAndTheHeartbeats()
    {
        StartServer();
        SavedUser("900000007", SWUserInfo.UserType.Registered);
        Kit();
        // Half a second of engine time lets the kit start up before the SDK settings are read
        // back.
        EngineLoop.Run(0.5f);
        Assert.Equal("adjust-token-0001", com.adjust.sdk.Adjust.TestConfig.AppToken);
        Assert.Equal("appsflyer-devkey-0001", AppsFlyer.TestDevKey);
        Assert.True(FB.IsInitialized);
        Assert.Equal(2001, Cyz.Fox.TestConfig.androidAppId);
        Assert.Equal(3001, Partytrack.TestAppId);

        LANRENODebug.TestSDK();                     // the kit's debug run: ftue, tutorial, level, purchase, vi, fbconnect
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationPause(false);     // back from the background: access
        EngineLoop.Run(121);                        // HeartBeatManager's and LANRENO's 120 s heartbeats

        string[] tracked = Server.TrackedEvents();
        // The names are sorted before comparing, so the order in which they were sent does not
        // matter.
        Assert.Equal(new[] { "access", "fbconnect", "ftue", "heartbeat", "heartbeat", "heartbeat", "lvl", "purchase", "tutorial", "vi" },
            Events(tracked).OrderBy(e => e));
        // Every query carries the app id and the platform.
        Assert.All(tracked, q => Assert.Contains("appid=1001&t=android", q));
        Assert.All(tracked, q => Assert.Contains("gudid=900000007", q));
        // The ampersands on both sides make the device id match a whole parameter, not part of
        // another value.
        Assert.All(tracked, q => Assert.Contains("&udid=" + SystemInfo.deviceUniqueIdentifier + "&", q));
        // Facebook app events also get the ftue step and the purchase in USD.
        Assert.Contains("6w_ftue", FB.TestAppEvents);
        Assert.Contains("purchase USD", FB.TestAppEvents);
        Assert.Equal("DEBUG_SKU", Partytrack.TestPayments.Single().itemName);
        Assert.Equal("{\"DEBUG_TYPE\":120}", PlayerPrefs.GetString("6wLevelDurations"));

        // A purchase (ChargePanel's) and a virtual item on a device whose culture writes a decimal comma: prices go with a point.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // de-DE writes 4.99 as 4,99. The finally block restores the culture even if a call throws,
        // so later tests are not affected.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try { LANRENO.LogIapPurchase("com.dranonex.lovestory.gp.dia1", 4.99f, "USD", "R1"); LANRENO.LogViPurchase("DEBUG_SKU", 2.5f, "USD", 1, "T"); }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
        // Waits up to 10 seconds of engine time for exactly two more events: the purchase and the
        // virtual item.
        Assert.True(EngineLoop.RunUntil(() => Server.TrackedEvents().Length == tracked.Length + 2, 10));
        // val=4.99 with a point shows the price was written independently of the thread culture.
        Assert.Contains(Server.TrackedEvents(), q => q.Contains("&event=purchase&item=com.dranonex.lovestory.gp.dia1&val=4.99&"));
        Assert.Contains(Server.TrackedEvents(), q => q.Contains("&event=vi&item=DEBUG_SKU&val=2.5&"));
        // AppsFlyer's revenue for the last af_purchase is written with a point as well.
        Assert.Equal("4.99", AppsFlyer.TestEvents.Last(e => e.name == "af_purchase").values["af_revenue"]);
    }

    [Fact]
    public void SampleScreenLogsInAGuestBindsItThroughTheAccountPageAndLogsOut()
    {
        StartServer();
        // The log is cleared so that the Single lookups below see only this test's Android calls.
        AndroidJavaObject.CallLog.Clear();
        GameObject kit = Kit();
        SampleUI ui = SampleScreen();
        EngineLoop.Run(0.5f);

        // The demo's first dollar price, sent from a device whose culture writes a decimal comma.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Turning on the purchase toggle and the first SKU, value and currency choices makes
            // the send button emit a purchase.
            foreach (string t in new[] { "purchaseToggle", "purchaseSKU1Toggle", "purchaseValue1Toggle", "purchaseCurrency1Toggle" })
                Field<Toggle>(ui, t).isOn = true;
            Click(ui, "sendEventButton");
        }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
        // The recorded price must be 0.99 to five decimals, which holds only if the German-culture
        // send did not change the number.
        Assert.Equal(0.99, Partytrack.TestPayments.Single().price, 5);

        Click(ui, "swAccessManagerButton");
        Click(ui, "preRegGuestButton");
        // The guest arrives asynchronously; an empty 6wUserId means there is no user yet.
        Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetString("6wUserId") != "", 10));
        string uid = PlayerPrefs.GetString("6wUserId");
        Assert.Equal("User Id: " + uid, Field<Text>(ui, "userIdText").text);
        // 6wAutoGuest is expected to be 1 after this guest login and back to 0 after binding
        // below.
        Assert.Equal(1, PlayerPrefs.GetInt("6wAutoGuest"));

        // Binding: the returning guest's entrance redirects to the account page, where the player signs in (the page's
        // redirect hands the kit the bound account's token).
        Click(ui, "bindAccountButton");
        // Waits for the Android activity that opens the account page.
        Assert.True(EngineLoop.RunUntil(() => AndroidJavaObject.CallLog.Any(c => c.method == "startActivityWithUrl"), 10));
        // The URL handed to the activity must end in the bind path with the guest's uid.
        Assert.EndsWith("/bind?uid=" + uid, (string)AndroidJavaObject.CallLog.Single(c => c.method == "startActivityWithUrl").args[0]);
        string token = Server.BindAccount(uid);
        // The callback carries a token fragment with access_token, the same uid, an escaped
        // in-game URL and type=verified, in the shape the account page's redirect is expected to
        // take.
        kit.SendMessage("OnHandleWebview", "stories://token#access_token=" + token + "&uid=" + uid
            + "&ingameurl=" + WWW.EscapeURL("https://account-api.cylefen.com/v1/lovestory-appkey/ingame?uid=" + uid) + "&type=verified");
        // The finished signal comes after the token, so closing the page does not cancel the
        // binding.
        kit.SendMessage("OnWebViewFinished");
        Assert.Equal("UserType: Registered", Field<Text>(ui, "userTypeText").text);
        Assert.Equal(token, PlayerPrefs.GetString("6wAccessToken"));
        Assert.Equal(0, PlayerPrefs.GetInt("6wAutoGuest"));

        // The next start logs in with the saved token: the registered account.
        Relaunch();
        kit = Kit();
        ui = SampleScreen();
        EngineLoop.Run(0.5f);
        Click(ui, "loginButton");
        // The status text builds up over time, so the test waits until it contains the success
        // line with this uid.
        Assert.True(EngineLoop.RunUntil(() => Field<Text>(ui, "status").text.Contains("Login Success!\nuserid:\n" + uid), 10));
        Assert.Equal("UserType: Registered", Field<Text>(ui, "userTypeText").text);
        // isLogin confirms the login state itself, not just the label.
        Assert.True(SWAccessManager.Instance.isLogin());

        // Log out from the in-game account page.
        Click(ui, "dranonexButton");
        kit.SendMessage("OnHandleWebview", "stories://logout");
        EngineLoop.Run(0.5f);
        // Messages in the status text are separated by blank lines. The first piece is skipped,
        // and the rest must be exactly these three, in this order.
        Assert.Equal(new[] { "Login Success!\nuserid:\n" + uid, "Webview Started", "Logged Out!" },
            Field<Text>(ui, "status").text.Split(new[] { "\n\n" }, System.StringSplitOptions.None).Skip(1));
        // After logout the id label shows only its prefix.
        Assert.Equal("User Id: ", Field<Text>(ui, "userIdText").text);

        // The next launch reads the saved user: nobody.
        Relaunch();
        Kit();
        // This is checked straight after start-up with no engine time run, so the saved user alone
        // decides it.
        Assert.False(SWAccessManager.Instance.isLogin());

        // A pre-registration guest on this device, whose guest is bound: refused, and a login can still be started.
        ui = SampleScreen();
        EngineLoop.Run(0.5f);
        Click(ui, "preRegGuestButton");
        // The refused guest shows up as Login Error at the end of the status text.
        Assert.True(EngineLoop.RunUntil(() => Field<Text>(ui, "status").text.EndsWith("Login Error"), 10));
        // Counting entrance requests first lets the next check require exactly one new one from
        // the login button.
        int entrances = Server.Requests().Count(r => r.EndsWith(" entrance"));
        Click(ui, "loginButton");
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Count(r => r.EndsWith(" entrance")) == entrances + 1, 10));
    }

    [Fact]
    public void PurchaseIsValidatedThePushTokenRegisteredAndTheCrossSellShownOnResume()
    {
        StartServer();
        // Server is set to approve the validation, so valid is expected to be true; the last test
        // leaves this off and expects false.
        Server.AcceptPurchases = true;
        AndroidJavaObject.CallLog.Clear();
        SavedUser("900000007", SWUserInfo.UserType.Registered);
        // The last cross-sell time is set four hours back, which lets the resume below show the
        // dialog. The last test uses one hour and expects no dialog.
        PlayerPrefs.SetString("6wXSellTimestamp", (LANRENOCore.GetCurrentTimeStamp() - 4 * 3600).ToString());
        GameObject kit = Kit();
        SampleUI ui = SampleScreen();
        EngineLoop.Run(0.5f);

        // The outer JSON's Payload is a string of JSON whose json field is again a string, hence
        // three levels of escaping. The order JSON and the sig1 signature sit at the innermost
        // level.
        const string unityReceipt = "{\"Store\":\"GooglePlay\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"GPA.1\\\\\\\"}\\\",\\\"signature\\\":\\\"sig1\\\"}\"}";
        // This stays null until the callback runs, so the wait below can tell an answer from no
        // answer.
        bool? valid = null;
        // Verification is a coroutine, so it runs on LANRENO's MonoBehaviour and reports through
        // the callback.
        kit.GetComponent<LANRENO>().StartCoroutine(LANRENO.VerifyPurchase("com.dranonex.lovestory.gp.dia1",
            SWIapManager.GetTransactionReceipt(unityReceipt), SWIapManager.GetTransactionSignature(unityReceipt), b => valid = b));
        Click(ui, "requestAndRegisterNotificationButton");
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "RequestNotification");
        kit.SendMessage("OnReceiveNotificationToken", "fcm-token-1");   // the device's answer
        EngineLoop.SendApplicationPause(false);                         // back after four hours
        // Waits up to 20 seconds for all three asynchronous results together: the validation
        // answer, a device token on the server, and the cross-sell popup call.
        Assert.True(EngineLoop.RunUntil(() => valid != null && Server.DeviceTokens().Length > 0
            && AndroidJavaObject.CallLog.Any(c => c.method == "showXSellDialogPopup"), 20));

        Assert.True(valid);
        Assert.Equal("Token: fcm-token-1", Field<Text>(ui, "notificationTokenText").text);
        // The one stored token request names the saved gudid and ends with the device's token.
        Assert.Contains("gudid=900000007", Server.DeviceTokens().Single());
        Assert.EndsWith("token=fcm-token-1", Server.DeviceTokens().Single());
        // Adjust is handed the same push token.
        Assert.Equal("fcm-token-1", com.adjust.sdk.Adjust.TestDeviceToken);
        Assert.Equal(new object[] { "Stories", "More stories for android", "https://mobile-xsell.example/store/1001", "stories://xsell/1001" },
            AndroidJavaObject.CallLog.Single(c => c.method == "showXSellDialogPopup").args);
        // The saved cross-sell time now lies within the last minute, so showing the dialog rewrote
        // it.
        Assert.InRange(long.Parse(PlayerPrefs.GetString("6wXSellTimestamp")), LANRENOCore.GetCurrentTimeStamp() - 60, LANRENOCore.GetCurrentTimeStamp());
    }

    [Fact]
    public void TrackingWaitsForALoginOrTheGamesCustomIdAndTheKitsTimerForALogin()
    {
        StartServer();
        Kit();
        EngineLoop.Step();                          // HeartBeatManager's first heartbeat: nobody to send it for
        // No one is logged in and no custom id is set yet, so this step 1 is expected never to
        // reach the server.
        LANRENO.LogFtue(1);
        Assert.True(EngineLoop.RunUntil(() => SWAccessManager.Instance.isProvidedCustomUserId(), 5));    // startup gives the device's id
        LANRENO.LogFtue(2);
        EngineLoop.Run(121);

        string[] tracked = Server.TrackedEvents();
        // There is exactly one ftue and one heartbeat, in that order, so step 1 was dropped rather
        // than sent later.
        Assert.Equal(new[] { "ftue", "heartbeat" }, Events(tracked));
        Assert.EndsWith("&event=ftue&step=2", tracked[0]);
        // The gudid is the device id from GetVID, the id that start-up provided as the custom user
        // id.
        Assert.Contains("gudid=" + LANRENOCore.GetVID() + "&", tracked[0]);
    }

    [Fact]
    public void RedirectIsFollowedOnlyToBindAndAnAccountPageWithoutAUsableTokenLeavesTheGuest()
    {
        StartServer();
        AndroidJavaObject.CallLog.Clear();
        GameObject kit = Kit();
        SampleUI ui = SampleScreen();
        EngineLoop.Run(0.5f);
        Click(ui, "loginButton");
        // A first login creates the user. Its token is kept to show that the failures below do not
        // replace it.
        Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetString("6wUserId") != "", 10));
        string token = PlayerPrefs.GetString("6wAccessToken");
        Click(ui, "loginButton");                   // redirected, but only logging in
        // Two entrances in total and no activity opened: the second login's redirect was not
        // followed.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Count(r => r.EndsWith(" entrance")) == 2, 10));
        EngineLoop.Run(0.5f);
        Assert.DoesNotContain(AndroidJavaObject.CallLog, c => c.method == "startActivityWithUrl");

        Click(ui, "bindAccountButton");             // the account page is closed without signing in
        Assert.True(EngineLoop.RunUntil(() => AndroidJavaObject.CallLog.Any(c => c.method == "startActivityWithUrl"), 10));
        // Finishing the web view without a token is expected to log Login Cancelled and then
        // Webview Ended.
        kit.SendMessage("OnWebViewFinished");
        EngineLoop.Run(1.5f);
        Click(ui, "bindAccountButton");             // the page answers a token without the account's uid
        Assert.True(EngineLoop.RunUntil(() => AndroidJavaObject.CallLog.Count(c => c.method == "startActivityWithUrl") == 2, 10));
        // The fragment carries no uid, so this answer is expected to end in Login Error.
        kit.SendMessage("OnHandleWebview", "stories://token#access_token=other&ingameurl=x&type=verified");

        // Only the first line of each status message is compared, which drops details such as the
        // uid after Login Success!.
        Assert.Equal(new[] { "Login Success!", "Login Success!", "Webview Started", "Login Cancelled", "Webview Ended", "Webview Started", "Login Error" },
            Field<Text>(ui, "status").text.Split(new[] { "\n\n" }, System.StringSplitOptions.None).Skip(1).Select(l => l.Split('\n')[0]));
        Assert.Equal(token, PlayerPrefs.GetString("6wAccessToken"));
    }

    [Fact]
    public void RefusedValidationIsFalseAKnownTokenIsNotSentAgainAndNoCrossSellWithinThreeHours()
    {
        StartServer();
        AndroidJavaObject.CallLog.Clear();
        SavedUser("900000007", SWUserInfo.UserType.Registered);
        // One hour since the last cross-sell is under the three hours in the test name, so no
        // cross-sell request is expected.
        PlayerPrefs.SetString("6wXSellTimestamp", (LANRENOCore.GetCurrentTimeStamp() - 3600).ToString());
        GameObject kit = Kit();
        EngineLoop.Run(0.5f);
        bool? valid = null;
        // Server's purchase approval is not switched on here, unlike the test above, so the answer
        // is expected to be false.
        kit.GetComponent<LANRENO>().StartCoroutine(SWIapManager.VerifyPurchase("com.dranonex.lovestory.gp.dia1", "{\"orderId\":\"GPA.2\"}", "sig2", b => valid = b));
        kit.SendMessage("OnReceiveNotificationToken", "fcm-token-1");
        // The same token twice, yet the server must end up with a single device token.
        kit.SendMessage("OnReceiveNotificationToken", "fcm-token-1");
        EngineLoop.SendApplicationPause(false);
        // The access event marks that the resume was handled. One more second lets any cross-sell
        // request go out before the checks.
        Assert.True(EngineLoop.RunUntil(() => valid != null && Server.TrackedEvents().Any(q => q.EndsWith("event=access")), 20));
        EngineLoop.Run(1);

        Assert.False(valid);
        Assert.Single(Server.DeviceTokens());
        Assert.DoesNotContain(Server.Requests(), r => r.StartsWith("mobile-xsell.example"));
    }
}
