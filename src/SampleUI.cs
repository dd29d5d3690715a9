/*
 * A Unity demo screen that wires buttons and toggles, set in the inspector, to tracking, login,
 * notification and help calls. Start registers the four menu buttons, each of which shows one
 * panel and hides the other three, then runs each demo's setup to attach its listeners. In the
 * tracking demo, each group of toggles is read in a fixed order, and the first toggle that is on
 * sets that parameter before the matching LANRENO log call. The login demo subscribes to
 * SWAccessManager events, appends each outcome to a scrolling status text and refreshes the user
 * type, id and token labels from the manager. The notification and help demos forward button
 * clicks, and the notification demo shows the token it receives.
 */
using DalneRio;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start and the setups dereference every serialized reference without a null check, so each one
/// must be assigned in the inspector.
/// </summary>
public class SampleUI : MonoBehaviour
{

    // menu buttons

    [SerializeField] Button lanrenoDemoButton;
    [SerializeField] Button swAccessManagerButton;
    [SerializeField] Button swNotificationManagerButton;
    [SerializeField] Button swHelpshiftWrapperButton;

    // menus

    [SerializeField] GameObject lanrenoDemoPanel;
    /// <summary>
    /// At most one panel is visible after a menu click, because every Click handler sets all four
    /// panels explicitly.
    /// </summary>
    [SerializeField] GameObject swAccessManagerPanel;
    [SerializeField] GameObject swNotificationManagerPanel;
    [SerializeField] GameObject swHelpshiftWrapperPanel;

    // lanreno demo

    // event types toggle
    [SerializeField] Toggle ftueToggle;
    /// <summary>
    /// These six toggles are read by else-if chains in both OnEventTypeToggleChanged and
    /// SendTrackEvent. If several are on, the earliest wins, in the order ftue, tutorial, level,
    /// purchase, vi purchase, patch.
    /// </summary>
    [SerializeField] Toggle tutorialCompleteToggle;
    [SerializeField] Toggle levelCompleteToggle;
    [SerializeField] Toggle purchaseToggle;
    [SerializeField] Toggle viPurchaseToggle;
    [SerializeField] Toggle patchCompleteToggle;
    // event type params (panels)
    [SerializeField] GameObject ftueParams;
    /// <summary>
    /// Tutorial complete and patch complete have no params panel, so choosing either one leaves all
    /// four panels hidden.
    /// </summary>
    [SerializeField] GameObject levelCompleteParams;
    [SerializeField] GameObject purchaseParams;
    [SerializeField] GameObject viPurchaseParams;
    // ftue event param
    [SerializeField] Toggle ftueStep1Toggle;
    [SerializeField] Toggle ftueStep2Toggle;
    [SerializeField] Toggle ftueStep3Toggle;
    [SerializeField] Toggle ftueStep4Toggle;
    // level complete event params
    [SerializeField] Toggle level1Toggle;
    [SerializeField] Toggle level2Toggle;
    [SerializeField] Toggle level3Toggle;
    [SerializeField] Toggle level4Toggle;
    [SerializeField] Toggle levelType1Toggle;
    [SerializeField] Toggle levelType2Toggle;
    [SerializeField] Toggle levelType3Toggle;
    [SerializeField] Toggle levelType4Toggle;
    // real money purchase event params
    [SerializeField] Toggle purchaseSKU1Toggle;
    [SerializeField] Toggle purchaseSKU2Toggle;
    [SerializeField] Toggle purchaseSKU3Toggle;
    [SerializeField] Toggle purchaseSKU4Toggle;
    [SerializeField] Toggle purchaseValue1Toggle;
    [SerializeField] Toggle purchaseValue2Toggle;
    [SerializeField] Toggle purchaseValue3Toggle;
    [SerializeField] Toggle purchaseValue4Toggle;
    /// <summary>
    /// These labels are shown to the user and also parsed as the purchase amount.
    /// OnIapCurrencyChanged rewrites them for each currency, and LogIapPurchase parses the one
    /// whose value toggle is on.
    /// </summary>
    [SerializeField] Text purchaseValue1Text;
    [SerializeField] Text purchaseValue2Text;
    [SerializeField] Text purchaseValue3Text;
    [SerializeField] Text purchaseValue4Text;
    [SerializeField] Toggle purchaseCurrency1Toggle;
    [SerializeField] Toggle purchaseCurrency2Toggle;
    [SerializeField] Toggle purchaseCurrency3Toggle;
    [SerializeField] Toggle purchaseCurrency4Toggle;
    [SerializeField] Toggle purchaseReceipt1Toggle;
    [SerializeField] Toggle purchaseReceipt2Toggle;
    [SerializeField] Toggle purchaseReceipt3Toggle;
    [SerializeField] Toggle purchaseReceipt4Toggle;
    // video interstial purchase event params
    [SerializeField] Toggle viPurchaseSKU1Toggle;
    [SerializeField] Toggle viPurchaseSKU2Toggle;
    [SerializeField] Toggle viPurchaseSKU3Toggle;
    [SerializeField] Toggle viPurchaseSKU4Toggle;
    [SerializeField] Toggle viPurchaseValue1Toggle;
    [SerializeField] Toggle viPurchaseValue2Toggle;
    [SerializeField] Toggle viPurchaseValue3Toggle;
    [SerializeField] Toggle viPurchaseValue4Toggle;
    /// <summary>
    /// This group has three currency toggles, so LogViPurchase picks from three names. With none
    /// on, the currency is sent as an empty string.
    /// </summary>
    [SerializeField] Toggle viPurchaseCurrency1Toggle;
    [SerializeField] Toggle viPurchaseCurrency2Toggle;
    [SerializeField] Toggle viPurchaseCurrency3Toggle;
    [SerializeField] Toggle viPurchaseQuantity1Toggle;
    [SerializeField] Toggle viPurchaseQuantity2Toggle;
    [SerializeField] Toggle viPurchaseQuantity3Toggle;
    [SerializeField] Toggle viPurchaseQuantity4Toggle;
    [SerializeField] Toggle viPurchaseTag1Toggle;
    [SerializeField] Toggle viPurchaseTag2Toggle;
    [SerializeField] Toggle viPurchaseTag3Toggle;
    [SerializeField] Toggle viPurchaseTag4Toggle;

    // send event button
    [SerializeField] Button sendEventButton;

    // ui button
    [SerializeField] Button showInAppRatingButton;
	[SerializeField] Button twitterShareButton;
	[SerializeField] Button lineShareButton;
    /// <summary>
    /// urlButton passes this text to LoadURL unchanged.
    /// </summary>
    [SerializeField] Text inputText;
    [SerializeField] Button urlButton;

    // swacess manager demo

    [SerializeField] Button loginButton;
    /// <summary>
    /// Clicks go straight to an SWAccessManager method; this class has no handler of its own for
    /// them.
    /// </summary>
    [SerializeField] Button dranonexButton;
    [SerializeField] Button preRegGuestButton;
    [SerializeField] Button bindAccountButton;
    /// <summary>
    /// A running log. Each access handler appends a blank line and a message, and ClearStatusText
    /// resets the text to a single space.
    /// </summary>
    [SerializeField] Text status;
    [SerializeField] ScrollRect statusScrollRect;
    [SerializeField] Button clearStatusButton;
    [SerializeField] Text userTypeText;
    [SerializeField] Text userIdText;
    [SerializeField] Text accessTokenText;

    // lanreno notification demo

    [SerializeField] Button requestAndRegisterNotificationButton;
    [SerializeField] Text notificationTokenText;

    // helpshift wrapper demo

    [SerializeField] Button helpshiftShowFAQsButton;
    [SerializeField] Button helpshiftShowConversationButton;

    // main function

    void Start()
    {
        // The menu listeners are attached first, then each demo's setup runs. The setups use
        // SWAccessManager.Instance and SWNotificationManager.Instance, so both must be usable by
        // the time Start runs.
        lanrenoDemoButton.onClick.AddListener(ClickLANRENODemo);
        swAccessManagerButton.onClick.AddListener(ClickSWAccessManagerDemo);
        swNotificationManagerButton.onClick.AddListener(ClickSWNotificationManagerDemo);
        swHelpshiftWrapperButton.onClick.AddListener(ClickSWHelpshiftWrapperDemo);
        LANRENODemoSetup();
        SWAccessManagerDemoSetup();
        SWNotificationManagerDemoSetup();
        SWHelpshiftWrapperDemoSetup();
    }

    /* menu buttons */

    private void ClickLANRENODemo()
    {
        lanrenoDemoPanel.SetActive(true);
        swAccessManagerPanel.SetActive(false);
        swNotificationManagerPanel.SetActive(false);
        swHelpshiftWrapperPanel.SetActive(false);
    }

    private void ClickSWAccessManagerDemo()
    {
        lanrenoDemoPanel.SetActive(false);
        swAccessManagerPanel.SetActive(true);
        swNotificationManagerPanel.SetActive(false);
        swHelpshiftWrapperPanel.SetActive(false);
        // The status log is cleared and the labels are refreshed every time this panel opens. The
        // labels therefore show the manager's current state, not the values they held when the
        // panel was last visible.
        ClearStatusText();
        UpdateLoginStatus();
    }

    private void ClickSWNotificationManagerDemo()
    {
        lanrenoDemoPanel.SetActive(false);
        swAccessManagerPanel.SetActive(false);
        swNotificationManagerPanel.SetActive(true);
        swHelpshiftWrapperPanel.SetActive(false);
    }

    private void ClickSWHelpshiftWrapperDemo()
    {
        lanrenoDemoPanel.SetActive(false);
        swAccessManagerPanel.SetActive(false);
        swNotificationManagerPanel.SetActive(false);
        swHelpshiftWrapperPanel.SetActive(true);
    }
    
    void LANRENODemoSetup()
    {
        // The lambda reads inputText.text at click time, not at setup time.
        urlButton.onClick.AddListener(()=>{
            SWAccessManager.Instance.LoadURL(inputText.text);
        });

        // event types
        ftueToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);
        // All six toggles share one handler. It ignores the bool it is passed and re-reads every
        // toggle, so the result is the same whichever toggle fired.
        tutorialCompleteToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);
        levelCompleteToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);
        purchaseToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);
        viPurchaseToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);
        patchCompleteToggle.onValueChanged.AddListener(OnEventTypeToggleChanged);

        // iap currency
        purchaseCurrency1Toggle.onValueChanged.AddListener(OnIapCurrencyChanged);
        // A currency toggle that turns off fires this handler too, and the handler acts on
        // whichever currency toggle is now on.
        purchaseCurrency2Toggle.onValueChanged.AddListener(OnIapCurrencyChanged);
        purchaseCurrency3Toggle.onValueChanged.AddListener(OnIapCurrencyChanged);
        purchaseCurrency4Toggle.onValueChanged.AddListener(OnIapCurrencyChanged);

        // send event button
        sendEventButton.onClick.AddListener(SendTrackEvent);

		// ui button
		twitterShareButton.onClick.AddListener(TwitterShare);
		lineShareButton.onClick.AddListener(LineShare);
    }

	void TwitterShare() {
		// The success flag only chooses which message is logged; nothing else depends on it.
		LANRENO.TwitterShare((b) => {
			if (b) {
				Debug.Log("TwitterShare success ");
			} else {
				Debug.Log("TwitterShare failed");
			}
		});
	}

	void LineShare() {
		LANRENO.LineShare((b) => {
			if (b) {
				Debug.Log("LineShare success ");
			} else {
				Debug.Log("LineShare failed");
			}
		});
	}

    /// <summary>
    /// All four param panels are hidden first, then at most one is shown, so a change of type never
    /// leaves two panels visible. Turning a toggle off also fires this method, and the outcome is
    /// recomputed from the current states.
    /// </summary>
    void OnEventTypeToggleChanged(bool b)
    {
        ftueParams.SetActive(false);
        levelCompleteParams.SetActive(false);
        purchaseParams.SetActive(false);
        viPurchaseParams.SetActive(false);
        if (ftueToggle.isOn)
        {
            ftueParams.SetActive(true);
        }
        else if (levelCompleteToggle.isOn)
        {
            levelCompleteParams.SetActive(true);
        }
        else if (purchaseToggle.isOn)
        {
            purchaseParams.SetActive(true);
        }
        else if (viPurchaseToggle.isOn)
        {
            viPurchaseParams.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing is sent if no event-type toggle is on.
    /// </summary>
    void SendTrackEvent()
    {
        if (ftueToggle.isOn)
        {
            LogFtue();
        }
        else if (tutorialCompleteToggle.isOn)
        {
            LogTutorialComplete();
        }
        else if (levelCompleteToggle.isOn)
        {
            LogLevel();
        }
        else if (purchaseToggle.isOn)
        {
            LogIapPurchase();
        }
        else if (viPurchaseToggle.isOn)
        {
            LogViPurchase();
        }
        else if (patchCompleteToggle.isOn)
        {
            LogPatchComplete();
        }
    }

    /// <summary>
    /// Step 0 is sent when no step toggle is on. With steps 2 and 3 both on, 2 is sent.
    /// </summary>
    void LogFtue()
    {
        int step = 0;
        if (ftueStep1Toggle.isOn) step = 1;
        else if (ftueStep2Toggle.isOn) step = 2;
        else if (ftueStep3Toggle.isOn) step = 3;
        else if (ftueStep4Toggle.isOn) step = 4;
        LANRENO.LogFtue(step);
    }

    void LogTutorialComplete()
    {
        LANRENO.LogTutorialComplete();
    }

    /// <summary>
    /// Level and type are chosen independently. With level 3 and type 1 on, it sends (3, "Type1").
    /// With no level on it sends 0, and with no type on it sends an empty string.
    /// </summary>
    void LogLevel()
    {
        int level = 0;
        string type = String.Empty;
        if (level1Toggle.isOn) level = 1;
        else if (level2Toggle.isOn) level = 2;
        else if (level3Toggle.isOn) level = 3;
        else if (level4Toggle.isOn) level = 4;

        if (levelType1Toggle.isOn) type = "Type1";
        else if (levelType2Toggle.isOn) type = "Type2";
        else if (levelType3Toggle.isOn) type = "Type3";
        else if (levelType4Toggle.isOn) type = "Type4";
        LANRENO.LogLevel(level, type);
    }

    /// <summary>
    /// Each currency has its own four amounts. For example, with currency 2 on, value toggle 3
    /// reads "360". If no currency toggle is on, the labels keep their previous text.
    /// </summary>
    void OnIapCurrencyChanged(bool b)
    {
        if (purchaseCurrency1Toggle.isOn)
        {
            purchaseValue1Text.text = "0.99";
            purchaseValue2Text.text = "1.99";
            purchaseValue3Text.text = "2.99";
            purchaseValue4Text.text = "3.99";
        }
        else if (purchaseCurrency2Toggle.isOn)
        {
            purchaseValue1Text.text = "120";
            purchaseValue2Text.text = "240";
            purchaseValue3Text.text = "360";
            purchaseValue4Text.text = "480";
        }
        else if (purchaseCurrency3Toggle.isOn)
        {
            purchaseValue1Text.text = "6";
            purchaseValue2Text.text = "12";
            purchaseValue3Text.text = "18";
            purchaseValue4Text.text = "25";
        }
        else if (purchaseCurrency4Toggle.isOn)
        {
            purchaseValue1Text.text = "8";
            purchaseValue2Text.text = "15";
            purchaseValue3Text.text = "23";
            purchaseValue4Text.text = "28";
        }
    }

    /// <summary>
    /// The call is made even when a group has nothing on; that parameter is then sent as an empty
    /// string or 0.
    /// </summary>
    void LogIapPurchase()
    {
        string sku = String.Empty;
        float value = 0;
        string currency = String.Empty;
        string receipt = String.Empty;

        if (purchaseSKU1Toggle.isOn) sku = "Sku1";
        else if (purchaseSKU2Toggle.isOn) sku = "Sku2";
        else if (purchaseSKU3Toggle.isOn) sku = "Sku3";
        else if (purchaseSKU4Toggle.isOn) sku = "Sku4";

        // The labels are written with a decimal point, so they are read the same on every device;
        // a label that does not parse throws here and no event is sent.
        if (purchaseValue1Toggle.isOn) value = float.Parse(purchaseValue1Text.text, CultureInfo.InvariantCulture);
        else if (purchaseValue2Toggle.isOn) value = float.Parse(purchaseValue2Text.text, CultureInfo.InvariantCulture);
        else if (purchaseValue3Toggle.isOn) value = float.Parse(purchaseValue3Text.text, CultureInfo.InvariantCulture);
        else if (purchaseValue4Toggle.isOn) value = float.Parse(purchaseValue4Text.text, CultureInfo.InvariantCulture);

        // The currency codes follow the same toggle order as OnIapCurrencyChanged. For example,
        // currency 1 sends "USD", and value toggle 1 then parses 0.99.
        if (purchaseCurrency1Toggle.isOn) currency = "USD";
        else if (purchaseCurrency2Toggle.isOn) currency = "JPY";
        else if (purchaseCurrency3Toggle.isOn) currency = "CNY";
        else if (purchaseCurrency4Toggle.isOn) currency = "HKD";

        if (purchaseReceipt1Toggle.isOn) receipt = "Receipt1";
        else if (purchaseReceipt2Toggle.isOn) receipt = "Receipt2";
        else if (purchaseReceipt3Toggle.isOn) receipt = "Receipt3";
        else if (purchaseReceipt4Toggle.isOn) receipt = "Receipt4";

        LANRENO.LogIapPurchase(sku, value, currency, receipt);
    }

    /// <summary>
    /// Value and quantity come from fixed numbers, not from labels. For example, value toggle 4
    /// with quantity toggle 3 sends 50 and 5.
    /// </summary>
    void LogViPurchase()
    {
        string sku = String.Empty;
        float value = 0;
        string currency = String.Empty;
        int quantity = 0;
        string tag = String.Empty;

        if (viPurchaseSKU1Toggle.isOn) sku = "Sku1";
        else if (viPurchaseSKU2Toggle.isOn) sku = "Sku2";
        else if (viPurchaseSKU3Toggle.isOn) sku = "Sku3";
        else if (viPurchaseSKU4Toggle.isOn) sku = "Sku4";

        if (viPurchaseValue1Toggle.isOn) value = 1;
        else if (viPurchaseValue2Toggle.isOn) value = 5;
        else if (viPurchaseValue3Toggle.isOn) value = 10;
        else if (viPurchaseValue4Toggle.isOn) value = 50;

        if (viPurchaseCurrency1Toggle.isOn) currency = "Coins";
        else if (viPurchaseCurrency2Toggle.isOn) currency = "Crystals";
        else if (viPurchaseCurrency3Toggle.isOn) currency = "Jems";

        if (viPurchaseQuantity1Toggle.isOn) quantity = 1;
        else if (viPurchaseQuantity2Toggle.isOn) quantity = 2;
        else if (viPurchaseQuantity3Toggle.isOn) quantity = 5;
        else if (viPurchaseQuantity4Toggle.isOn) quantity = 10;

        if (viPurchaseTag1Toggle.isOn) tag = "Tag1";
        else if (viPurchaseTag2Toggle.isOn) tag = "Tag2";
        else if (viPurchaseTag3Toggle.isOn) tag = "Tag3";
        else if (viPurchaseTag4Toggle.isOn) tag = "Tag4";

        LANRENO.LogViPurchase(sku, value, currency, quantity, tag);
    }

    void LogPatchComplete()
    {
        LANRENO.LogPatchComplete();
    }

    /* swaccess manager demo */

    void SWAccessManagerDemoSetup()
    {
        loginButton.onClick.AddListener(loginButtonPressed);
        bindAccountButton.onClick.AddListener(bindButtonPressed);
        // The method group is bound to the instance that Instance returns at setup time.
        dranonexButton.onClick.AddListener(SWAccessManager.Instance.DranoNexButtonCommand);
        preRegGuestButton.onClick.AddListener(preregGuestButtonPressed);
        clearStatusButton.onClick.AddListener(ClearStatusText);
        // Each of these handlers writes to the status log when the manager raises the matching
        // event.
        SWAccessManager.Instance.onLoginSuccess.AddListener(OnLoginSuccess);
        SWAccessManager.Instance.onLoginError.AddListener(OnLoginError);
        SWAccessManager.Instance.onLoginCancelled.AddListener(OnLoginCancelled);
        SWAccessManager.Instance.onLogoutSuccess.AddListener(OnLogoutSuccess);
        SWAccessManager.Instance.onWebviewStarted.AddListener(OnWebviewStarted);
        SWAccessManager.Instance.onWebviewClosed.AddListener(OnWebviewClosed);
        // Fills the labels once at startup, before any panel has been opened.
        UpdateLoginStatus();
    }

    /// <summary>
    /// Reads the type, id and token from the manager on every call. Any type value outside the
    /// three named cases keeps the default text "Anonymous".
    /// </summary>
    void UpdateLoginStatus()
    {
        string userTypeName = "Anonymous";
        SWUserInfo.UserType userType = SWAccessManager.Instance.getUserType();
        switch (userType)
        {
            case SWUserInfo.UserType.Anonymous:
                userTypeName = "Anonymous";
                break;
            case SWUserInfo.UserType.Registered:
                userTypeName = "Registered";
                break;
            case SWUserInfo.UserType.Guest:
                userTypeName = "Guest";
                break;
        }
        userTypeText.text = "UserType: " + userTypeName;
        userIdText.text = "User Id: " + SWAccessManager.Instance.getUserId();
        accessTokenText.text = "Access Token: " + SWAccessManager.Instance.getAccessToken();
    }

    /// <summary>
    /// User data is saved through the manager first. The logged id comes from the event argument,
    /// while the labels are refreshed from the manager.
    /// </summary>
    void OnLoginSuccess(String userid)
    {
        SWAccessManager.Instance.saveUserDataToDisk();
        status.text += "\n\n" + "Login Success!\nuserid:\n" + userid;
        UpdateLoginStatus();
        ScrollStatusToBottom();
    }

    /// <summary>
    /// Error and cancel only append a message. They neither scroll the log nor refresh the labels.
    /// </summary>
    void OnLoginError()
    {
        status.text += "\n\n" + "Login Error";
    }

    void OnLoginCancelled()
    {
        status.text += "\n\n" + "Login Cancelled";
    }

    void OnLogoutSuccess()
    {
        status.text += "\n\n" + "Logged Out!";
        UpdateLoginStatus();
        ScrollStatusToBottom();
    }

    void OnWebviewStarted()
    {
        status.text += "\n\n" + "Webview Started";
        ScrollStatusToBottom();
    }

    void OnWebviewClosed()
    {
        status.text += "\n\n" + "Webview Ended";
        ScrollStatusToBottom();
    }

    /// <summary>
    /// The status Text must carry a ContentSizeFitter, or GetComponent returns null and the next
    /// call throws. SetLayoutVertical resizes the text right after the reset, before the scroll.
    /// </summary>
    void ClearStatusText()
    {
        status.text = " ";
        status.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        ScrollStatusToBottom();
    }

    /// <summary>
    /// The coroutine is started by name so it can be stopped by name. Each call restarts the 0.2 s
    /// delay, so a burst of messages produces one scroll after the last of them.
    /// </summary>
    void ScrollStatusToBottom()
    {
        StopCoroutine("ScrollStatusToBottomCoroutine");
        StartCoroutine("ScrollStatusToBottomCoroutine");
    }

    IEnumerator ScrollStatusToBottomCoroutine()
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(0.2f);
        // In normalizedPosition, (0, 0) is the bottom-left of the content, so the most recently
        // appended lines are brought into view.
        statusScrollRect.normalizedPosition = new Vector2(0, 0);
    }

    /* swnoti manager demo */

    void SWNotificationManagerDemoSetup()
    {
        // The button only sends the request. The token label is set later by
        // OnReceiveNotificationToken, each time the manager raises its token event.
        requestAndRegisterNotificationButton.onClick.AddListener(RequestNotification);
        SWNotificationManager.Instance.onReceiveNotificationToken.AddListener(OnReceiveNotificationToken);
    }

    void RequestNotification()
    {
        SWNotificationManager.Instance.RequestNotification();
    }

    void OnReceiveNotificationToken(string token)
    {
        // Replaces the previous token text instead of appending to it, unlike the status log.
        notificationTokenText.text = "Token: " + token;
    }

    /* helpshift wrapper demo */

    void SWHelpshiftWrapperDemoSetup()
    {
        // Each click builds a new UserMeta whose fields hold literal strings equal to their own
        // names. The conversation button sends the same values.
        helpshiftShowFAQsButton.onClick.AddListener(() => {
            SWHelpshiftWrapper.ShowFAQs(new SWHelpshiftWrapper.UserMeta()
            {
                serverId = "serverId",
                userId = "userId",
                userName = "userName",
                userLevel = "userLevel",
                userVIPLevel = "userVIPLevel",
                userCreationDate = "userCreationDate",
                userGuildName = "userGuildName"
            });
        });
        helpshiftShowConversationButton.onClick.AddListener(() => {
            SWHelpshiftWrapper.ShowConversation(new SWHelpshiftWrapper.UserMeta()
            {
                serverId = "serverId",
                userId = "userId",
                userName = "userName",
                userLevel = "userLevel",
                userVIPLevel = "userVIPLevel",
                userCreationDate = "userCreationDate",
                userGuildName = "userGuildName"
            });
        });
    }

    /* utilities. not being used. */

    void VerifyPurchase(string productId, string receipt, string signature)
    {
        // The result reaches the lambda passed into the coroutine, and the lambda logs it.
        StartCoroutine(SWIapManager.VerifyPurchase(productId, receipt, signature, (r) => 
        {
            Debug.Log("VerifyPurchase result: " + r);
        }));
    }

    IEnumerator VerifyPurchaseInCoroutine(string productId, string receipt, string signature)
    {
        SWIapManager.VerifyResult r = new SWIapManager.VerifyResult();
        // yield return on StartCoroutine waits until the inner coroutine finishes, so r.val is
        // read only after verification completes.
        yield return StartCoroutine(SWIapManager.VerifyPurchase(productId, receipt, signature, r));
        Debug.Log("VerifyPurchase result: " + r.val);
    }

    void loginButtonPressed()
    {
        // The login and bind buttons differ only in this argument: false here, true in
        // bindButtonPressed.
        SWAccessManager.Instance.StartEntrance(false);
    }

    void bindButtonPressed()
    {
        SWAccessManager.Instance.StartEntrance(true);
    }

    void preregGuestButtonPressed()
    {
        // Player prefs are cleared before the pre-registration guest account is started, so that
        // flow begins with no stored prefs.
        SWAccessManager.Instance.ClearPlayerPrefs();
        SWAccessManager.Instance.StartPreRegGuestAccount();
    }
}
