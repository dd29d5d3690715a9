using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the shop rows of IAP_recharge: type 1 rows in shopItemList, type 2 (month card) rows in
/// activityItemList. Filled by SqliteDataManager.ReadShopData; it sits on LandStManager/Text beside the
/// other table managers.
/// </summary>
public class ShopDataManager : MonoBehaviour
{
    private static ShopDataManager _instance;

    public List<ShopItem> shopItemList = new List<ShopItem>();
    public List<ActivityItem> activityItemList = new List<ActivityItem>();

    public static ShopDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("LandStManager/Text").GetComponent<ShopDataManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    #region 根据商品ID获取价格等级

    /// <summary>
    /// Price level of the shop item with this Google Play id; an unknown id returns 0.
    /// </summary>
    public int GetLVbyIdNormal(string id)
    {
        for (int i = 0; i < shopItemList.Count; i++)
        {
            if (shopItemList[i].GplayId.Equals(id))
            {
                return shopItemList[i].PriceLv;
            }
        }
        return 0;
    }

    public int GetLvByIdActivity(string id)
    {
        for (int i = 0; i < activityItemList.Count; i++)
        {
            if (activityItemList[i].GplayId.Equals(id))
            {
                return activityItemList[i].PriceLv;
            }
        }
        return 0;
    }

    #endregion
}

/// <summary>
/// One diamond or coffee pack (IAP_recharge columns 1,2,4-13). ItemKind 1 is diamonds, 2 coffee.
/// </summary>
public class ShopItem
{
    public int PriceLv;
    public int ItemKind;
    public string IconImgPath;
    public string ItemName;
    public int GetDiamonds;
    public int GetCoffee;
    public string GplayId;
    public int IsShowFlag;
    public string FlagContent;
    public string Discount;

    public ShopItem(int priceLv, int itemKind, string iconImgPath, string itemName, int getDiamonds, int getCoffee, string description, string gplayId, int isShowFlag, string flagContent, string discount, int moreDiamond)
    {
        PriceLv = priceLv;
        ItemKind = itemKind;
        IconImgPath = iconImgPath;
        ItemName = itemName;
        GetDiamonds = getDiamonds;
        GetCoffee = getCoffee;
        GplayId = gplayId;
        IsShowFlag = isShowFlag;
        FlagContent = flagContent;
        Discount = discount;
    }
}

/// <summary>
/// The month card (IAP_recharge rows of type 2); ActId is the IPA_30Dcard id that ActivityManager holds.
/// </summary>
public class ActivityItem
{
    public string ActId;
    public int PriceLv;
    public int GetDiamonds;
    public string GplayId;

    public ActivityItem(string actId, int priceLv, int itemKind, string iconImgPath, string itemName, int getDiamonds, int getCoffee, string gplayId, int moreDiamond)
    {
        ActId = actId;
        PriceLv = priceLv;
        GetDiamonds = getDiamonds;
        GplayId = gplayId;
    }
}
