/*
 * Wraps Google Play billing through Prime31's GoogleIAB plugin and reports outcomes through
 * BuyResult as PurchaseResult values. InitAndroid starts the plugin and subscribes the handlers.
 * IAPBuy buys at once when the sku is known from an earlier query; otherwise it stores buySkuId
 * and buyPackageId and queries first, and queryInventorySucceededEvent continues the buy. Only one
 * pending buy is held at a time; query success, query failure and purchase failure clear it.
 * Successful purchases are consumed and their receipt is sent through RefreshCostUI.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using System;


public class IAPBase
{
    /// <summary>
    /// An empty or null value means no buy is waiting on a query. The handlers reset it to null,
    /// which IsNullOrEmpty treats the same as empty.
    /// </summary>
    private string buySkuId = string.Empty;
    private int buyPackageId = 0;
    private List<GooglePurchase> queryPurchases;
    private List<GoogleSkuInfo> querySkus;

    /// <summary>
    /// Failure results and the already-owned case carry only productId and packageId. Purchases and
    /// owned items from a query also carry orderId, originalJson and signature.
    /// </summary>
    public Action<PurchaseResult> BuyResult { get; set; }

    public class PurchaseResult
    {
        public string productId;
        public int packageId;
        public string orderId;
        public string originalJson;
        public string signature;

        public override string ToString()
        {
            return string.Format("[PurchaseResult] : productId = {0} , packageId = {1} , orderId = {2} , originalJson = {3} , signature = {4}",
                productId, packageId, orderId, originalJson, signature);
        }
    }

    public void InitAndroid(string androidPublicKey)
    {
        GoogleIAB.init(androidPublicKey);

        // Each call adds the handlers again, so a second call would deliver every event twice.
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    public void InitIOS()
    {

    }

    /// <summary>
    /// 恢复商品
    /// 用于应用恢复时
    /// </summary>
    public void Restore(List<string> skus)
    {
        // A null or empty list sends no query.
        if (skus != null && skus.Count > 0)
        {
            GoogleIAB.queryInventory(skus.ToArray());
        }
    }
    /// <summary>
    /// 商品购买
    /// </summary>
    public bool IAPBuy(string id, int packageId)
    {
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.coffee010");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.coffee020");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.coffee030");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.diamond010");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.diamond020");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.diamond030");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.diamond040");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.diamond050");
        GoogleIAB.consumeProduct("com.dranonex.lovestory.gp.package010");
        // Returns false while an earlier query-backed buy is pending; the new request is not
        // queued.
        if (!string.IsNullOrEmpty(buySkuId))
            return false;

        GoogleSkuInfo info = null;
        if (querySkus != null)
            info = querySkus.Find(e => e.productId == id);

        if (info != null)
        {
            Debug.LogFormat("GoogleIAB.purchaseProduct( {0} ) , GoogleSkuInfo:{1}", id, info);
            // The package id travels as the developer payload string and is read back with
            // int.TryParse, which gives 0 for non-numeric payloads.
            GoogleIAB.purchaseProduct(id, packageId.ToString());
        }
        else
        {
            // The buy resumes in queryInventorySucceededEvent, or fails in
            // queryInventoryFailedEvent.
            buySkuId = id;
            buyPackageId = packageId;
            Debug.LogFormat("GoogleIAB.queryInventory ( {0} )", buySkuId);
            GoogleIAB.queryInventory(new string[] { buySkuId });
        }

        // true means a request was started, not that the purchase succeeded.
        return true;
    }

    /// <summary>
    /// 商品消耗
    /// </summary>
    public bool IAPConsume(string id)
    {
        // A null or empty id returns false without calling the plugin.
        if (string.IsNullOrEmpty(id))
            return false;

        Debug.LogFormat("IAPConsume( {0} ) ", id);

        GoogleIAB.consumeProduct(id);

        return true;
    }

    /// <summary>
    /// 获取单个商品价格
    /// </summary>
    public string GetProductPrice(string id)
    {
        if (querySkus != null)
        {
            GoogleSkuInfo ggsInfo = querySkus.Find(e => e.productId == id);
            if (ggsInfo != null)
            {
                // Also caches the price string in IAPdata.iapDict. The method returns null before
                // any query or for an id the last query did not return.
                IAPdata.iapDict[id] = ggsInfo.price;
                return ggsInfo.price;
            }

        }

        return null;
    }

    /// <summary>
    /// 获取货币种类
    /// </summary>
    public string GetProductPriceCurrencyCode(string id)
    {
        if (querySkus != null && querySkus.Count > 0)
        {
            var ggsInfo = querySkus.Find(e => e.productId == id);

            // An unknown id falls back to the first queried sku's currency code, so a code comes
            // back whenever any sku is cached.
            if (ggsInfo == null)
                ggsInfo = querySkus[0];

            if (ggsInfo != null)
                return ggsInfo.priceCurrencyCode;
        }

        return null;
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.LogFormat("queryInventoryFailedEvent ( {0} , {1} )", buySkuId, buyPackageId);

        //如果出错则返回失败
        string productId = buySkuId;
        int packageId = buyPackageId;
        buySkuId = null;
        buyPackageId = 0;

        Helper.InvokeAction(BuyResult, new PurchaseResult()
        {
            productId = productId,
            packageId = packageId
        });
    }

    // 查询成功事件
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.LogFormat("queryInventorySucceededEvent ( {0} , {1} )", purchases.Count, skus.Count);

        // Replaces the cache with only this query's results, so a single-sku query from IAPBuy
        // leaves just that sku cached.
        querySkus = skus;
        queryPurchases = purchases;

        string skuId = buySkuId;
        int packageId = buyPackageId;
        buySkuId = null;
        buyPackageId = 0;
        //用户正在购买商品请求的情况下
        if (!string.IsNullOrEmpty(skuId))
        {
            // An already-owned sku is reported here without order data, then reported again with
            // it by the loop below, so a handler sees two results.
            GooglePurchase purchaseTemp = purchases.Find(e => e.productId == skuId);
            //如果没购买的情况下，购买商品
            if (purchaseTemp == null)
            {
                GoogleSkuInfo skuTemp = skus.Find(e => e.productId == skuId);
                if (skuTemp != null)
                {
                    Debug.Log("GoogleIAB.purchaseProduct( " + skuTemp + " )");
                    GoogleIAB.purchaseProduct(skuId, packageId.ToString());
                }
                else
                {
                    Debug.Log("Not Find " + skuId + " Info");
                    //如果出错则返回失败
                    Helper.InvokeAction(BuyResult, new PurchaseResult()
                    {
                        productId = skuId,
                        packageId = packageId
                    });
                }

            }
            else
            {
                Debug.Log(skuId + " purchased !");
                Helper.InvokeAction(BuyResult, new PurchaseResult()
                {
                    productId = skuId,
                    packageId = packageId
                });
            }
        }
        //遍历查出来的商品列表
        foreach (GooglePurchase i in purchases)
        {
            int packageIdTemp = 0;
            int.TryParse(i.developerPayload, out packageIdTemp);

            Helper.InvokeAction(BuyResult, new PurchaseResult()
            {
                productId = i.productId,
                packageId = packageIdTemp,
                orderId = i.orderId,
                originalJson = i.originalJson,
                signature = i.signature
            });
        }
    }

    private void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);

        string productId = buySkuId;
        int packageId = buyPackageId;
        buySkuId = null;
        buyPackageId = 0;
        Helper.InvokeAction(BuyResult, new PurchaseResult()
        {
            productId = productId,
            packageId = packageId
        });
    }
    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        //自动消耗商品
        GoogleIAB.consumeProduct(purchase.productId);

        int packageId = 0;
        int.TryParse(purchase.developerPayload, out packageId);

        // queryPurchases is set only by a successful query, so this Add needs one to have
        // completed first.
        queryPurchases.Add(purchase);
        RefreshCostUI.recipts = purchase.originalJson;
        // The currency is looked up by the product id stored on RefreshCostUI, not by
        // purchase.productId.
        RefreshCostUI.currencyCode = GetProductPriceCurrencyCode(RefreshCostUI.productId);
        RefreshCostUI.signature = purchase.signature;

        // Sends the receipt, currency and signature assigned just above, so those assignments must
        // come first.
        RefreshCostUI.SendRAS2Server();

        Helper.InvokeAction(BuyResult, new PurchaseResult()
        {
            productId = purchase.productId,
            packageId = packageId,
            orderId = purchase.orderId,
            originalJson = purchase.originalJson,
            signature = purchase.signature
        });
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }
    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);

        // Removes every cached purchase with that product id, not just one entry.
        queryPurchases.RemoveAll(e => e.productId == purchase.productId);
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }
}
