/*
 * Fills one charge-screen card from shop data and starts a store purchase when its button is
 * pressed. InitItemUI stores the product id, count and kind in fields and wires the button.
 * BuyGoods later copies those fields into RefreshCostUI's static values, then hands the prefixed
 * product id to IAPdata.iapBase.IAPBuy. The ChargePanel reference is looked up once in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Manager;
/// <summary>
/// チャージ画面カードスクリプト
/// </summary>
public class ChargeItem : MonoBehaviour
{
    /// <summary>
    /// Found by name in Awake, so a GameObject named ChargePanel must be active in the scene when
    /// the card wakes.
    /// </summary>
    private ChargePanel chargePanel;
    private int GoodNum;
    private int GoodKind;
    [SerializeField]
    private Image itemImage;        //アバター
    [SerializeField]
    private Text itemCount;         //ダイヤ/コーヒー量
    [SerializeField]
    private Text bonusDis;          //ボナス説明
    [SerializeField]
    private Button buyBtn;
    [SerializeField]
    private Text buyPrice;
    [SerializeField]
    private GameObject flagObj;
    [SerializeField]
    private Text flagContent;
    [SerializeField]
    private string itemID;
    /// <summary>
    /// Only kinds 1 (diamonds) and 2 (coffee) set the count text and GoodNum; any other kind leaves
    /// them as they were. itemName, flagTxt and bonus are keys into the local language table, and
    /// isShowFlag must be exactly 1 to show the flag.
    /// </summary>
    public void InitItemUI(int itemKind, int getDiamonds, int getCoffee, string iconImgPath, string itemName, int isShowFlag, string flagTxt, string bonus, string price, string id)
    {
        itemID = id;

        if (itemKind == 1)
        {
            itemCount.text = LanguageManager.Instance.localLanguageDict[itemName][LanguageManager.languageKind]+ getDiamonds;
            this.gameObject.AddComponent<UIText>().key = string.Empty;
            GoodNum = getDiamonds;
        }
        else if (itemKind == 2)
        {
            itemCount.text = LanguageManager.Instance.localLanguageDict[itemName][LanguageManager.languageKind] + getCoffee;
            this.gameObject.AddComponent<UIText>().key = string.Empty;
            GoodNum = getCoffee;
        }
        // The icon path is relative to an IAP folder under Resources.
        itemImage.sprite = Resources.Load<Sprite>("IAP/" + iconImgPath);
        if (isShowFlag == 1)
        {
            flagObj.SetActive(true);
            flagContent.text = LanguageManager.Instance.localLanguageDict[flagTxt][LanguageManager.languageKind];
        }
        else
        {
            flagObj.SetActive(false);
        }
        // A bonus of "0" means no bonus text; any other value is used as a language key.
        if (bonus.Equals("0"))
        {
            //bonusTxt隐藏
            bonusDis.gameObject.SetActive(false);
        }
        else
        {
            //bonusTxt显示
            bonusDis.gameObject.SetActive(true);
            //bounusChanged
            bonusDis.text = LanguageManager.Instance.localLanguageDict[bonus][LanguageManager.languageKind];
        }
        buyPrice.text = price;
        GoodKind = itemKind;
        // Clearing first keeps a re-initialized card from firing several purchases per click.
        buyBtn.onClick.RemoveAllListeners();
        buyBtn.onClick.AddListener(() => BuyGoods());
    }

    void Awake()
    {
        chargePanel = GameObject.Find("ChargePanel").GetComponent<ChargePanel>();
    }
    //買う
    private void BuyGoods()
    {
        RefreshCostUI.ItemKind = GoodKind;
        RefreshCostUI.ItemNum = GoodNum;
        RefreshCostUI.productId = itemID;
        // The amount comes from the price table, at the level the shop data lists for this product
        // id.
        RefreshCostUI.productAmount = PriceLvManager.Instance.getPrice(ShopDataManager.Instance.GetLVbyIdNormal(itemID));
        IAPdata.iapBase.IAPBuy("com.dranonex.lovestory.gp." + itemID, 0);

    }

    private void refreshUi()
    {
        chargePanel.ChangeNum(GoodKind, GoodNum);
    }
}
