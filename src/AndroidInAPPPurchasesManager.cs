using IXDETIX.Network;
using Prime31;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if UNITY_ANDROID
public class AndroidInAppPurchasesManager : InAppPurchasesManager
{
    bool isInited;
    bool canMakePayments;

    List<GooglePurchase> purchased = new List<GooglePurchase>();

    public AndroidInAppPurchasesManager() : base() {}

    protected override bool Init()
    {
        GoogleIABManager.billingSupportedEvent += OnGIABillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += OnGIABillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += OnGIAQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += OnGIAQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnGIAPurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent += OnGIAPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += OnGIAConsumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += OnGIAConsumeFailedEvent;

        GoogleIAB.setAutoVerifySignatures(false);

        return true;
    }

    protected override void PrepareForDestroy()
    {
        GoogleIABManager.billingSupportedEvent -= OnGIABillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= OnGIABillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= OnGIAQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= OnGIAQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnGIAPurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent -= OnGIAPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= OnGIAConsumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= OnGIAConsumeFailedEvent;

        base.PrepareForDestroy();
    }

    void OnGIABillingSupportedEvent()
    {
        isInited = true;
        canMakePayments = true;

        UpdateProductsStoreData();
    }

    void OnGIABillingNotSupportedEvent(string error)
    {
        SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: BillingNotSupportedEvent: " + error);

        isInited = true;
        canMakePayments = false;

        CompleteProductsListReloading(InAppPurchasesManager.INIT_ERROR);
    }

    void OnGIAQueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        purchased.Clear();
        foreach (var purchase in purchases)
        {
            purchased.Add(purchase);
        }

        if (skus != null)
        {
            var updatedProductsList = new List<InAppPurchaseProduct>();

            foreach (var sku in skus)
            {
                for (int i = 0; i < ProductsList.Count; i++)
                {
                    if (ProductsList[i].StoreProductId == sku.productId)
                    {
                        var productItem = ProductsList[i];

                        productItem.storePrice = sku.priceAmountMicros / 1000000f;
                        productItem.storePriceLabel = sku.price;
                        productItem.storeCurrencyString = sku.price;
                        productItem.storeCurrencyCode = sku.priceCurrencyCode;
                        productItem.storeTitle = sku.title.Replace("(Pixel Arena)", string.Empty);

                        updatedProductsList.Add(productItem);
                        break;
                    }
                }
            }

            ProductsList = updatedProductsList;
            CompleteProductsListReloading(string.Empty);
        }
        else
        {
            SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: QueryInventorySucceededEvent. Failed to reload products list: no products received");
            CompleteProductsListReloading("UNKNOWN_ERROR");
        }
    }

    void OnGIAQueryInventoryFailedEvent(string error)
    {
        SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: QueryInventoryFailedEvent: " + error);
        CompleteProductsListReloading(error);
    }

    void OnGIAPurchaseAwaitingVerificationEvent(string purchaseDataJson, string signature)
    {
        CommitPurchaseOnServer(purchaseDataJson, signature);
    }

    void OnGIAPurchaseFailedEvent(string error, int response)
    {
        SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: PurchaseFailedEvent: " + error);
        CompleteFailedPurchase(error);
    }

    void OnGIAConsumeSucceededEvent(GooglePurchase purchase)
    {
        purchased.RemoveAll((purchase_) => purchase.productId == purchase_.productId);
        CompleteSuccessfulPurchase(purchase.productId, purchase.orderId);
    }

    void OnGIAConsumeFailedEvent(string error)
    {
        SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: ConsumeFailedEvent: " + error);
        CompleteFailedPurchase(error);
    }

    protected override void UpdateProductsStoreData()
    {
        base.UpdateProductsStoreData();

        if (isInited)
        {
            if (canMakePayments)
            {
                string[] productsNames = ProductsList.Select(product => product.StoreProductId).ToArray();
                GoogleIAB.queryInventory(productsNames);
            }
            else
            {
                SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: Query inventory failed: canMakePayments is FALSE");
                CompleteProductsListReloading(InAppPurchasesManager.INIT_ERROR);
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                GoogleIAB.init(GameConstants.androidInAppKey);
            }
            else
            {
                OnGIABillingNotSupportedEvent("Non android platform");
            }
        }
    }

    protected override void PurchaseProduct(string productId)
    {
        base.PurchaseProduct(productId);

        var productItem = GetProduct(productId);
        if (productItem != null)
        {
            var purchase = purchased.FirstOrDefault((purchase_) => purchase_.productId == productId);
            if (purchase != null)
            {
                CommitPurchaseOnServer(purchase.originalJson, purchase.signature);
            }
            else
            {
                GoogleIAB.purchaseProduct(productId);
            }
        }
        else
        {
            SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: PurchaseProduct failed: can not find InAppPurchaseProduct with productId: " + productId);
            CompleteFailedPurchase("UNKNOWN_ERROR");
        }
    }

    protected override void RestoreCompletedTransactions()
    {
        if (canMakePayments)
        {
            base.RestoreCompletedTransactions();
            UILoadingIndicatorFactory.HideInAppIndicator();

            foreach (var purchase in purchased)
            {
                PerformPurchaseProduct(purchase.productId);
            }
        }
        else
        {
            SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: RestoreCompletedTransactions failed: canMakePayments is FALSE");
            CompleteFailedRestoreTransactions(InAppPurchasesManager.INIT_ERROR);
        }
    }

    protected void CommitPurchaseOnServer(string purchaseDataJson, string signature)
    {
        var googlePurchase = new GooglePurchase((Dictionary<string, object>)purchaseDataJson.dictionaryFromJson());
        var product = GetProduct(googlePurchase.productId);

        RestAPICore.CommitAndroidInAppPurchase(googlePurchase.productId, googlePurchase.purchaseToken, googlePurchase.orderId,
            this, (response, errorResponse) =>
            {
                UserData.Instance.UpdateAllWithMeResponse("payment", response, true);

                if (errorResponse == null && response != null && product != null)
                {
                    if (product.consumable)
                    {
                        GoogleIAB.consumeProduct(googlePurchase.productId);
                    }
                    else
                    {
                        purchased.Add(googlePurchase);
                        CompleteSuccessfulPurchase(googlePurchase.productId, googlePurchase.orderId);
                    }
                }
                else
                {
                    var error = "UNKNOWN_ERROR";

                    if (errorResponse != null)
                    {
                        error = errorResponse.message;
                    }

                    SyvaNix.Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: CommitPurchaseOnServer failed: " + error);
                    CompleteFailedPurchase(error);
                }
            });
    }
}
#endif
