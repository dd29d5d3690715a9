/*
 * Runs the shop's top-up panel. On each enable it sizes the sliding goods area from anchor
 * transforms, rebuilds one ChargeItem per shop bundle from the "ShopItem" prefab, and sets up the
 * month-card block from RewardData. Awake puts SendrasToServer into RefreshCostUI.sendRAS, so a
 * purchase's receipt in RefreshCostUI is posted to the server. VerifyResult then copies the
 * returned energy and cash into GetProperty.instatce and refreshes the counters. Claiming the
 * month card's daily reward goes through the same Response coroutine with another command,
 * answered in RewardResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ChargePanel : MonoBehaviour
{
    [SerializeField]
    private RectTransform rootCanvas;
    [SerializeField]
    private RectTransform maskPanel;
    [SerializeField]
    private RectTransform GoodsContent;
    [SerializeField]
    private Transform anchorPos;
    [SerializeField]
    private RectTransform dispearPos;
    [SerializeField]
    private RectTransform anchorPosTemp;
    [SerializeField]
    private RectTransform sliderContent;
    public IAPBase iapBase;
    private GameObject goodsContent;
    [SerializeField]
    private Text coffeeNum;
    [SerializeField]
    private Text diamondNum;
    [SerializeField]
    private Text clothdiaNum;
    private Button avBuyBtn;
    private float[] itemPage = new float[2] { 1f, 0.4f };
    private bool isDrag;
    private float targetVerticalPosition = -1f;

    //当前最新的英文物价
    private static List<string> priceList = new List<string>() {
        "HK$15",
        "HK$48",
        "HK$198",
        "HK$398",
        "HK$788",
        "HK$15",
        "HK$98",
        "HK$298"
    };

    //商品id列表（用于找内购产品）
    private List<string> skuList;

    //上一次点击的商品id
    static string curTransId;

    [SerializeField]
    private Transform consumeDia;

    [SerializeField]
    private Button act_InfoBtn;

    [SerializeField]
    private Transform infoParent;

    #region Getting Panel 的字段
    [SerializeField]
    private Text constantGetNum;
    [SerializeField]
    private Text everydayGetOne;
    [SerializeField]
    private Text everydayGetTwo;
    [SerializeField]
    private Text ActvityPrice;

    [SerializeField]
    private GameObject GetContent;

    [SerializeField]
    private GameObject LeftTime;
    [SerializeField]
    private Text leftDays;

    [SerializeField]
    private Button subcriptionBtn;
    [SerializeField]
    private Button getBtn;
    #endregion

    private void Awake()
    {
        // Both lookups go by scene path and overwrite any serialized value; Unity calls OnEnable
        // right after Awake, and OnDisable needs goodsContent already found.
        rootCanvas = GameObject.Find("Root1").GetComponent<RectTransform>();
        goodsContent = GameObject.Find("SliderContent/Mask/GoodsContent/ItemContent");
        // Within this panel SendrasToServer is only reached through this delegate, so verification
        // starts wherever RefreshCostUI invokes sendRAS.
        RefreshCostUI.sendRAS = SendrasToServer;
        
    }

    #region Access To Verify Method
    /// <summary>
    /// Builds the verify request from the tok, ttp and uid values saved under IDInfo, plus the
    /// signature and receipts RefreshCostUI holds from the last purchase, and hands the server's
    /// reply to VerifyResult.
    /// </summary>
    private void SendrasToServer()
    {
        Dictionary<string, string> postDict = new Dictionary<string, string>();

        string tokStr = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string ttpStr = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uidStr = GameStartData.LoadJsonFromFile("IDInfo", "uid");

        JsonData data = new JsonData();

        JsonData reicptData = new JsonData(RefreshCostUI.recipts);

        data["uid"] = uidStr;
        data["ttp"] = ttpStr;
        data["tok"] = tokStr;
        data["cmd"] = "rmb";
        data["_cmd"] = "gp_pay";
        data["signature"] = RefreshCostUI.signature;
        data["receipt"] = reicptData;

        StartCoroutine(Response(WWWEX.URL, data.ToJson(), VerifyResult));
    }

    /// <summary>
    /// Passing a byte array to WWW makes it a POST with the UTF-8 JSON as its body. A null error
    /// sends the reply text to onSuccess, so onSuccess must not be null. Any error is logged, and
    /// onFail runs only if one was given.
    /// </summary>
    public static IEnumerator Response(string url, string post, System.Action<string> onSuccess, System.Action<WWW> onFail = null)
    {
        WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(post));

        yield return www;

        if (www.error == null)
        {
            onSuccess(www.text);
        }
        else
        {
            Debug.LogError("error is :" + www.error);

            if (onFail != null)
            {
                onFail(www);
            }
        }
    }
    #endregion

    #region Verify Result
    /// <summary>
    /// An empty reply is logged and dropped. Otherwise the reply must be JSON with an integer
    /// "code", and only code 1 counts as success; any other code only logs.
    /// </summary>
    private void VerifyResult(string text)
    {
        Debug.LogError("========VerifyResult: ============" + text);

        if (string.IsNullOrEmpty(text))
        {
            Debug.LogError("Error!");

            return;
        }

        JsonData jData = JsonMapper.ToObject(text);
        string codeStr = jData["code"].ToString();

        if (int.Parse(codeStr) == 1)
        {
            // The full store product id is the fixed prefix plus the short id saved when the
            // purchase began.
            LANRENO.LogIapPurchase("com.dranonex.lovestory.gp." + RefreshCostUI.productId, RefreshCostUI.productAmount, "USD", RefreshCostUI.recipts);

            Debug.LogError("Verify Success!");

            // Only a package010 purchase switches the month card to its bought state.
            // RefreshCostUI.productId holds the id of the last purchase started, pack or card.
            if(RefreshCostUI.productId != null && RefreshCostUI.productId.Equals("package010"))
            {
                InitGetPanel();
            }

            // The server's totals replace the local counts; nothing is added on the client.
            GetProperty.instatce.coffeNum = jData["attr"]["energy"].ToString();
            GetProperty.instatce.dianum = jData["attr"]["cash"].ToString();

            // Energy parsed from the server string, e.g. "5", calls ResetCountingPanel; "2" does
            // not.
            if (int.Parse(GetProperty.instatce.coffeNum) >= 3)
            {
                 FreeCoffeeManager.Instance.ResetCountingPanel();
            }

            RefreshCostUI.RefreshAllCostUI();

            RefreshNum();

            //可消耗弹框
            consumeDia.gameObject.SetActive(true);

            // ItemNum and ItemKind still hold what was set when the purchase started; after
            // Subscription that is 200 of kind 1.
            consumeDia.gameObject.GetComponent<ConsumeDiaTweenManager>().ShowDiaNum(RefreshCostUI.ItemNum + "", RefreshCostUI.ItemKind, "add");

        }
        else
        {
            //购买失败或验收失败不弹框
            Debug.LogError("Verify Fail!");
        }
    }
    #endregion

    /// <summary>
    /// Unity has already run OnEnable once before Start, so this clears the items built then and
    /// runs the whole setup again.
    /// </summary>
    public void Start()
    {
        OnDisable();

        OnEnable();
    }

    private void OnEnable()
    {
        gameObject.GetComponent<PopWindowAnimator>().ShowWindowSub();

        // Sets the BatteryAndEtc canvas's sorting order to 40, which orders it against other
        // canvases while the panel is up.
        GameObject.Find("BatteryAndEtc").GetComponent<Canvas>().sortingOrder = 40;
        RefreshNum();
        // Width follows the root canvas; height is half the root height plus the anchor's local y.
        // Example: root 1080x1920 and anchor y -200 give 960 + (-200) = 760.
        sliderContent.sizeDelta = new Vector2(rootCanvas.sizeDelta.x, (rootCanvas.sizeDelta.y / 2) + anchorPosTemp.localPosition.y);
        sliderContent.localPosition = anchorPosTemp.localPosition;
        maskPanel.sizeDelta = sliderContent.sizeDelta;
        // The negated Abs keeps the mask at or below zero. Example: disappear y -900 and anchor y
        // -200 put it at -700.
        maskPanel.localPosition = new Vector2(0, -Mathf.Abs(dispearPos.localPosition.y - anchorPosTemp.localPosition.y));
        GoodsContent.transform.localPosition = anchorPos.localPosition;

        InitActivity(RewardData.hasBought);

        InitChargePanel();
    }

    private void OnDisable()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and every index stays valid.
        for (int i = 0; i < goodsContent.transform.childCount; i++)
        {
            GameObject go = goodsContent.transform.GetChild(i).gameObject;
            Destroy(go);
        }

    }

    #region 活动面板的显示逻辑
    /// <summary>
    /// Needs at least one entry in activityItemList and uses only the first. Not bought shows the
    /// price and a subscribe button that buys. Bought with todayGet true keeps that button but
    /// wires it to GetReward. Bought with todayGet false goes through HasGet and shows getBtn
    /// instead.
    /// </summary>
    public void InitActivity(bool hasBought)
    {
        // Listeners are cleared first so that repeated enables do not stack extra ShowInfo calls
        // on one click.
        act_InfoBtn.onClick.RemoveAllListeners();
        act_InfoBtn.onClick.AddListener(ShowInfo);

        ActivityItem listItem = ShopDataManager.Instance.activityItemList[0];


        ActivityData cur = ActivityManager.Instance.GetDataFromId(listItem.ActId);

        everydayGetTwo.text = "<color=#703AF8>" + cur.DiamondNum.ToString() + "</color>";
        everydayGetOne.text = "<color=#703AF8>" + cur.CoffeeNum.ToString() + "</color>";

        if (!hasBought)
        {
            GetContent.SetActive(true);
            LeftTime.SetActive(false);

            getBtn.gameObject.SetActive(false);
            subcriptionBtn.gameObject.SetActive(true);

            constantGetNum.text = "<color=#703AF8>" + listItem.GetDiamonds.ToString() + "</color>";

            // The month-card price sits in IAPdata right after the regular bundles, at index
            // shopItemList.Count. Split drops decimals, e.g. "HK$98.00" becomes "HK$98". With no
            // store price yet, the label keeps its text.
            string actPrice = IAPdata.GetPrice(ShopDataManager.Instance.shopItemList.Count);
            if (actPrice != null)
            {
                ActvityPrice.text = actPrice.Split('.')[0];
            }
        }
        else
        {
            GetContent.SetActive(false);
            LeftTime.SetActive(true);

            leftDays.text = "<color=#703AF8>" + RewardData.leftDays + "</color>";

            if (RewardData.todayGet)
            {
                getBtn.gameObject.SetActive(false);
                subcriptionBtn.gameObject.SetActive(true);

                ActvityPrice.text = Manager.LanguageManager.Instance.localLanguageDict["LC_IAP_Monthcard_5"][Manager.LanguageManager.languageKind];
            }
            else
            {
                HasGet();
            }

        }

        // The lambda captures listItem, so the buy path uses the GplayId of the activity item read
        // on this call.
        subcriptionBtn.onClick.RemoveAllListeners();
        if (hasBought)
        {
            subcriptionBtn.onClick.AddListener(GetReward);
        }
        else
        {
            subcriptionBtn.onClick.AddListener(() => { Subscription(listItem.GplayId); });
        }
    }

    /// <summary>
    /// The RefreshCostUI fields must be set before IAPBuy, because VerifyResult and the popup read
    /// them after the store answers.
    /// </summary>
    private void Subscription(string id)
    {
        RefreshCostUI.ItemKind = 1;
        RefreshCostUI.ItemNum = 200;
        RefreshCostUI.productId = id;
        RefreshCostUI.productAmount = PriceLvManager.Instance.getPrice(ShopDataManager.Instance.GetLvByIdActivity(id));

        curTransId = id;

        IAPdata.iapBase.IAPBuy("com.dranonex.lovestory.gp." + id, 0);
    }

    /// <summary>
    /// Switches to the bought state on the client only: 30 days left, todayGet true, remaining-time
    /// view shown and the button wired to GetReward. Nothing is sent to the server here.
    /// </summary>
    private void InitGetPanel()
    {
        RewardData.hasBought = true;
        RewardData.leftDays = 30;
        RewardData.todayGet = true;

        GetContent.SetActive(false);
        LeftTime.SetActive(true);

        leftDays.text = "<color=#703AF8>" + 30 + "</color>";

        ActvityPrice.text = Manager.LanguageManager.Instance.localLanguageDict["LC_IAP_Monthcard_5"][Manager.LanguageManager.languageKind];

        subcriptionBtn.onClick.RemoveAllListeners();
        subcriptionBtn.onClick.AddListener(GetReward);
    }

    #region 订阅（活动）领取
    /// <summary>
    /// Uses the same saved identity values as SendrasToServer but the "expand"/"collect_mcard"
    /// command pair, and sends neither signature nor receipt.
    /// </summary>
    private void GetReward()
    {
        Dictionary<string, string> postDict = new Dictionary<string, string>();

        string tokStr = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string ttpStr = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uidStr = GameStartData.LoadJsonFromFile("IDInfo", "uid");

        JsonData data = new JsonData();

        JsonData reicptData = new JsonData(RefreshCostUI.recipts);

        data["uid"] = uidStr;
        data["ttp"] = ttpStr;
        data["tok"] = tokStr;
        data["cmd"] = "expand";
        data["_cmd"] = "collect_mcard";

        StartCoroutine(Response(WWWEX.URL, data.ToJson(), RewardResult));
    }
    #endregion

    #region 客户端领取结果
    /// <summary>
    /// Code 1 copies the server's energy and cash, refreshes the labels and switches to getBtn
    /// through HasGet. An empty reply or any other code is only logged.
    /// </summary>
    private void RewardResult(string text)
    {

        Debug.LogError("========RewardResult: ============" + text);

        if (string.IsNullOrEmpty(text))
        {
            Debug.LogError("Error!");

            return;
        }

        JsonData jData = JsonMapper.ToObject(text);
        string codeStr = jData["code"].ToString();
        if (int.Parse(codeStr) == 1)
        {
            Debug.LogError("领取成功！");

            GetProperty.instatce.coffeNum = jData["attr"]["energy"].ToString();
            GetProperty.instatce.dianum = jData["attr"]["cash"].ToString();

            RefreshNum();

            HasGet();

            if (int.Parse(GetProperty.instatce.coffeNum) >= 3)
            {
                 FreeCoffeeManager.Instance.ResetCountingPanel();
            }
        }
        else
        {
            Debug.LogError("领取失败！");
        }
    }
    #endregion

    /// <summary>
    /// Clearing todayGet means a later InitActivity while bought also ends here and shows getBtn.
    /// </summary>
    private void HasGet()
    {
        getBtn.gameObject.SetActive(true);
        subcriptionBtn.gameObject.SetActive(false);
        RewardData.todayGet = false;
    }

    //显示信息面板
    private void ShowInfo()
    {

        // An existing first child under infoParent is shown again and re-initialised. Otherwise
        // the ChargeInfoPanel prefab is loaded and placed under infoParent. Either way,
        // InitInfoPanel runs on the panel shown.
        if (infoParent != null)
        {
            if (infoParent.childCount != 0)
            {
                infoParent.GetChild(0).GetComponent<PopWindowAnimator>().ShowWithoutCreate();
                infoParent.GetChild(0).GetComponent<ChargeInfoPanel>().InitInfoPanel();
            }
            else
            {
                GameObject panel = Resources.Load("ChargeInfoPanel") as GameObject;
                GameObject infoPanel = Instantiate(panel);
                infoPanel.transform.SetParent(infoParent);
                // SetParent keeps the world transform by default, so local scale and position are
                // reset to fit the parent.
                infoPanel.transform.localScale = Vector3.one;
                infoPanel.transform.localPosition = Vector3.zero;
                infoPanel.GetComponent<ChargeInfoPanel>().InitInfoPanel();
            }
        }
        else
        {
            Debug.LogError("InitActivity No Parent...");
        }
    }
    #endregion

    /// <summary>
    /// Index i is shared by shopItemList, IAPdata prices and the fallback priceList, so all three
    /// must keep the same order. The month card's store price sits at index shopItemList.Count.
    /// </summary>
    public void InitChargePanel()
    {
        for (int i = 0; i < goodsContent.transform.childCount; i++)
        {
            GameObject go = goodsContent.transform.GetChild(i).gameObject;
            Destroy(go);
        }

        coffeeNum.text = GetProperty.instatce.coffeNum + "";
        diamondNum.text = GetProperty.instatce.dianum + "";

        int shopCount = ShopDataManager.Instance.shopItemList.Count;
        for (int i = 0; i < shopCount; i++)
        {
            ShopItem item = ShopDataManager.Instance.shopItemList[i];
            GameObject goodsObj = Resources.Load<GameObject>("ShopItem");
            GameObject goods = GameObject.Instantiate(goodsObj);
            ChargeItem goodsCtr = goods.GetComponent<ChargeItem>();
            goods.transform.SetParent(goodsContent.transform);
            goods.transform.localScale = Vector3.one;
            // A store price such as "HK$48.00" becomes "HK$48". With no store price, priceList[i]
            // is used, e.g. "HK$48" for i = 1.
            string currentCountryPrice = IAPdata.GetPrice(i);
            if (currentCountryPrice != null)
            {
                currentCountryPrice = currentCountryPrice.Split('.')[0];
            }
            else
            {
                currentCountryPrice = priceList[i];
            }

            goodsCtr.InitItemUI(item.ItemKind, item.GetDiamonds, item.GetCoffee, item.IconImgPath, item.ItemName, item.IsShowFlag, item.FlagContent, item.Discount, currentCountryPrice, item.GplayId);
        }
    }

    #region "+"点击接口

    /// <summary>
    /// Kind 2 changes coffee and kind 1 diamonds; any other kind is ignored. Both label and stored
    /// count must hold integer text. Example: "10" plus 5 gives "15"; a negative num subtracts.
    /// </summary>
    public void ChangeNum(int goodKind, int num)
    {
        if (goodKind == 2)
        {
            coffeeNum.text = (int.Parse(coffeeNum.text) + num) + "";
            GetProperty.instatce.coffeNum = (int.Parse(GetProperty.instatce.coffeNum) + num) + "";
        }
        else if (goodKind == 1)
        {
            diamondNum.text = (int.Parse(diamondNum.text) + num) + "";
            GetProperty.instatce.dianum = (int.Parse(GetProperty.instatce.dianum) + num) + "";
        }
    }

    #endregion

    /// <summary>
    /// clothdiaNum is optional and is only updated when it is assigned.
    /// </summary>
    private void RefreshNum()
    {
        coffeeNum.text = GetProperty.instatce.coffeNum;
        diamondNum.text = GetProperty.instatce.dianum;
        if (clothdiaNum != null)
        {
            clothdiaNum.text = GetProperty.instatce.dianum;
        }

        Debug.Log(GetProperty.instatce.coffeNum + "///" + GetProperty.instatce.dianum);
    }    
}
