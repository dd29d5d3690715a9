/*
 * Static store-purchase state. InitIAP creates the billing helper, fills the product ID list if it
 * is missing or empty, restores those products, and reads one price per product into a parallel
 * list before setting isInit. A price at index i belongs to the product at index i of the product
 * list. InitIAP must run before the price methods, since they use iapBase and skuList.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class IAPdata  {
  



    public static Dictionary<string, string> iapDict = new Dictionary<string, string>();


    private static List<string> skuList;
    private static List<string> priceList;

    public static IAPBase iapBase;

    public static bool isInit = false;
    public static void InitSkuList()
    {
        // The list is built locally and assigned at the end, so skuList is replaced whole; it
        // holds nine product IDs.
        List<string> skuListSib = new List<string>();

        skuListSib.Add("com.dranonex.lovestory.gp.diamond010");
        skuListSib.Add("com.dranonex.lovestory.gp.diamond020");
        skuListSib.Add("com.dranonex.lovestory.gp.diamond030");
        skuListSib.Add("com.dranonex.lovestory.gp.diamond040");
        skuListSib.Add("com.dranonex.lovestory.gp.diamond050");
        skuListSib.Add("com.dranonex.lovestory.gp.coffee010");
        skuListSib.Add("com.dranonex.lovestory.gp.coffee020");
        skuListSib.Add("com.dranonex.lovestory.gp.coffee030");
        skuListSib.Add("com.dranonex.lovestory.gp.package010");

        skuList = skuListSib;
    }
    public static void InitIAP()
    {
        iapBase = new IAPBase();
        iapBase.InitAndroid("YOUR_GOOGLE_PLAY_LICENSE_KEY");
        // An empty list is treated like a missing one and rebuilt.
        if (skuList == null || skuList.Count == 0)
        {
           InitSkuList();
        }
        GetGoodsList();
        GetPriceList();
        isInit = true;
    }


    public static void GetGoodsList()
    {
        iapBase.Restore(skuList);
    }

    public static void GetPriceList()
    {
        // Cleared and refilled on each call, so its order and length match skuList.
        if (priceList == null) { priceList = new List<string>(); }
        priceList.Clear();

        for (int i = 0; i < skuList.Count; i++)
        {
            priceList.Add(iapBase.GetProductPrice(skuList[i]));
        }
    }
    public static string GetPrice(int index)
    {
 
        // Refreshes every price before indexing, so index must lie between 0 and skuList.Count -
        // 1; with nine products, 8 is the last valid index.
        GetPriceList();
        return priceList[index];
    }
}
