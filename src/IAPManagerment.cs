/*
 * Keeps the instance set in Awake as a global access point. On InitGPlay it creates the Android
 * billing helper and asks it to restore a fixed product list. The product list is static and built
 * lazily, so it is shared by every instance and filled once. The price list is only created empty
 * here.
 */
using UnityEngine;
using System.Collections.Generic;
public class IAPManagerment : MonoBehaviour
{
    public IAPBase iapBase;
    public static IAPManagerment _instance;
    public static IAPManagerment Instance
    {
        get { return _instance; }
    }
    public static List<string> skuList;
    public static List<string> priceList;
    public void Awake()
    {
        _instance = this;
    }
    public static void InitSkuList()
    {
        // Each call replaces the list, so earlier entries are discarded rather than duplicated.
        skuList = new List<string>();
        skuList.Add("com.dranonex.lovestory.gp.diamond010");
        skuList.Add("com.dranonex.lovestory.gp.diamond020");
        skuList.Add("com.dranonex.lovestory.gp.diamond030");
        skuList.Add("com.dranonex.lovestory.gp.diamond040");
        skuList.Add("com.dranonex.lovestory.gp.diamond050");
        skuList.Add("com.dranonex.lovestory.gp.coffee010");
        skuList.Add("com.dranonex.lovestory.gp.coffee020");
        skuList.Add("com.dranonex.lovestory.gp.coffee030");

    }
    public static void InitPriceList()
    {
        priceList = new List<string>();
    }

    public void InitGPlay()
    {
        iapBase = new IAPBase();
        iapBase.InitAndroid("YOUR_GOOGLE_PLAY_LICENSE_KEY");
        // The list is built only on first use; a list already set is kept as it is.
        if (skuList == null)
        {
            InitSkuList();
        }
        iapBase.Restore(skuList);
    }
}
