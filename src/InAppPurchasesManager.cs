/*
 * Keeps a single persistent purchase manager on its own GameObject and exposes static entry points
 * for product lists, purchases and restores. CreateInstance attaches the Android subclass and
 * calls its Init, and the resulting mInitDone flag gates every static operation; without it they
 * report INIT_ERROR through the same completion methods used for real results. Network-bound
 * operations first check connectivity through SmartFoxConnection, then call a virtual step
 * (UpdateProductsStoreData, PurchaseProduct, RestoreCompletedTransactions) for the subclass to
 * carry out. The protected Complete methods hide the loading indicator, reset the in-flight flags,
 * show an alert and raise the public delegate events.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using SyvaNix.Common;


using UnityEngine;

public class InAppPurchasesManager : MonoBehaviour
{
    public delegate void OnProductsListReloadedEvent(string error);
    public delegate void OnRestoreFailedEvent();
    public delegate void OnPurchaseComplete(InAppPurchaseProduct purchaseProduct);
    public delegate void OnPurchaseFailedEvent();
    public delegate void OnPurchaseCanceled();

    /// <summary>
    /// Error codes passed to CompleteProductsListReloading, CompleteFailedPurchase and
    /// CompleteFailedRestoreTransactions; productsListReloadedEvent subscribers receive them, and
    /// an empty string there means success.
    /// </summary>
    public static string INIT_ERROR = "INIT_ERROR";
    public static string NO_INTERNET_ERROR = "NO_INTERNET_ERROR";

    private static InAppPurchasesManager mInstance;
    /// <summary>
    /// Set only by CreateInstance from the subclass Init result and cleared by DestroyInstance;
    /// every public operation checks it before touching the store.
    /// </summary>
    private static bool mInitDone;

    /// <summary>
    /// Does nothing when an instance already exists or outside play mode, so repeated calls are
    /// cheap. The component added is always the Android subclass; if its Init returns false the
    /// instance stays but mInitDone is false, so later calls report INIT_ERROR instead of reaching
    /// the store.
    /// </summary>
    public static void CreateInstance()
    {
        if (mInstance != null)
            return;

        if (!Application.isPlaying)
            return;

        GameObject iapGO = new GameObject("InAppPurchasesManager");
        // Keeps the manager and its state across scene loads.
        DontDestroyOnLoad(iapGO);
        mInstance = iapGO.AddComponent(typeof(AndroidInAppPurchasesManager)) as AndroidInAppPurchasesManager;

        if (mInstance != null)
        {
            // A successful Init immediately starts a product list reload, which fetches store data
            // because _shouldUpdateStoreData starts true.
            mInitDone = mInstance.Init();
            if (!mInitDone)
                LogWraper.LogError("ERROR: InAppPurchasesManager: CreateInstance: Instance Init failed");
            else
                ReloadProductList();
        }
        else
            LogWraper.LogError("ERROR: InAppPurchasesManager: CreateInstance: Instance is null");
    }

    #region Public API
    /// <summary>
    /// Lets the subclass release its resources through PrepareForDestroy before the object is
    /// destroyed, then clears both statics so the next Instance access builds and initializes a
    /// fresh manager.
    /// </summary>
    public static void DestroyInstance()
    {
        if (mInstance != null)
        {
            mInstance.PrepareForDestroy();
            Destroy(mInstance.gameObject);
            mInstance = null;
            mInitDone = false;
        }
    }

    /// <summary>
    /// Creates the manager on first access; outside play mode with no existing instance it returns
    /// null.
    /// </summary>
    public static InAppPurchasesManager Instance
    {
        get
        {
            CreateInstance();
            return mInstance;
        }
    }

    /// <summary>
    /// Returns the instance's own list object, not a copy, so Clear() or edits through this
    /// property change the shared product list. A missing list is replaced with an empty one first;
    /// when init failed but a list exists, a new empty list is returned instead.
    /// </summary>
    public static List<InAppPurchaseProduct> ProductsList
    {
        get
        {
            List<InAppPurchaseProduct> productsList = new List<InAppPurchaseProduct>();
            if (mInitDone || mInstance._products == null)
            {
                if (mInstance._products == null)
                    ProductsList = new List<InAppPurchaseProduct>();

                productsList = mInstance._products;
            }

            return productsList;
        }
        set
        {
            mInstance._products = value;
        }
    }

    /// <summary>
    /// Shows the indicator, then returns early if a reload is already running, so overlapping calls
    /// share one reload. Store data is refetched only when _shouldUpdateStoreData is set or the
    /// configured shop products differ from the loaded ones; otherwise the reload completes at once
    /// with success.
    /// </summary>
    public static void ReloadProductList()
    {
        if (mInitDone)
        {
            UILoadingIndicatorFactory.ShowInAppIndicator();

            if (mInstance._productsListReloading)
                return;

            mInstance._productsListReloading = true;

            List<InAppPurchaseProduct> newProductList = new List<InAppPurchaseProduct>();
            newProductList.AddRange(GameObjectSingletone<InAppPurchaseShopData>.Instance.InAppPurchaseProducts);
            
            // A different count, or any configured id missing from the loaded ids, forces a
            // refetch. For example, 3 loaded and 3 configured products where one configured id is
            // new sets the flag, while the same 3 ids in another order do not.
            if (!mInstance._shouldUpdateStoreData)
            {
                var products = ProductsList.Select(p => p.StoreProductId).ToList();

                if (newProductList.Count == ProductsList.Count)
                {
                    foreach (InAppPurchaseProduct product in newProductList)
                    {
                        if (!products.Contains(product.StoreProductId))
                        {
                            mInstance._shouldUpdateStoreData = true;
                            break;
                        }
                    }
                }
                else
                    mInstance._shouldUpdateStoreData = true;
            }

            if (mInstance._shouldUpdateStoreData)
            {
                // With a connection the old list object is emptied in place before the configured
                // list replaces it, so anyone holding the old reference sees it empty, and then
                // the subclass fetches store data. Without one the reload ends with
                // NO_INTERNET_ERROR, which also clears the product list.
                SmartFoxConnection.CheckForInternetConnection(() =>
                {
                    ProductsList.Clear();
                    ProductsList = newProductList;
                    mInstance.UpdateProductsStoreData();
                }, () =>
                {
                    mInstance.CompleteProductsListReloading(NO_INTERNET_ERROR);
                });
            }
            else
                mInstance.CompleteProductsListReloading(string.Empty);
        }
        else
        {
            if (mInstance != null)
                mInstance.CompleteProductsListReloading(INIT_ERROR);
        }
    }

    /// <summary>
    /// Purchases go through PerformPurchaseProduct, which queues the id while another purchase is
    /// in flight. Without a connection the purchase fails with NO_INTERNET_ERROR, which also
    /// empties that queue.
    /// </summary>
    public static void PurchaseProductById(string productId, int count = 1)
    {
        if (mInitDone)
        {
            UILoadingIndicatorFactory.ShowInAppIndicator();
            SmartFoxConnection.CheckForInternetConnection(() =>
            {
                mInstance.PerformPurchaseProduct(productId);
            }, () =>
            {
                mInstance.CompleteFailedPurchase(NO_INTERNET_ERROR);
            });
        }
        else
        {
            if (mInstance != null)
                mInstance.CompleteFailedPurchase(INIT_ERROR);
        }
    }

    /// <summary>
    /// Finds the cheapest product covering every requested id of the given reward type. Products
    /// holding any reward other than that type or skins are dropped first; a product then qualifies
    /// when its count of matching rewards (same type, same id, at least rewardsCount) equals the
    /// number of requested ids. For example, with Weapon and ids [3, 7], a product giving weapons 3
    /// and 7 scores 2 and qualifies, while one giving only weapon 3 scores 1 and does not. Returns
    /// the lowest storePrice match, or null when nothing matches or init is not done.
    /// </summary>
    public static InAppPurchaseProduct GetSufficientProduct(EEntityType rewardType, List<int> rewardsIds, int rewardsCount = 0)
    {
        List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();
        if (mInitDone)
        {
            var productsWithoutUnnecessaryRewards = ProductsList
                .Where(p => p.RewardsProfit
                    .Where(r => r.RewardType != rewardType && r.RewardType != EEntityType.Skin).Count() == 0).ToList();

            foreach (var product in productsWithoutUnnecessaryRewards)
            {
                int rewardMatchesCount = 0;
                foreach (var rewardId in rewardsIds)
                {
                    foreach (var reward in product.RewardsProfit)
                    {
                        if (reward.RewardType == rewardType && rewardId == reward.rewardEntityType && reward.RewardEntityCount >= rewardsCount)
                            rewardMatchesCount++;
                    }
                }

                if (rewardMatchesCount == rewardsIds.Count)
                    products.Add(product);
            }

            products = new List<InAppPurchaseProduct>(products.OrderBy(product => product.storePrice).ToList());
        }

        return products.Count > 0 ? products[0] : null;
    }

    /// <summary>
    /// Maps skin requests to Skin and every other reward type to Weapon before delegating.
    /// </summary>
    public static InAppPurchaseProduct GetSufficientProduct(ERewardType rewardType, List<int> rewardsIds, int rewardsCount = 0)
    {
        return GetSufficientProduct(rewardType == ERewardType.SKIN ? EEntityType.Skin : EEntityType.Weapon, rewardsIds, rewardsCount);
    }

    /// <summary>
    /// Single-id variant: after the same filtering by reward type, a product qualifies when any
    /// reward of that type and id has at least rewardCount units; the cheapest by storePrice is
    /// returned, or null.
    /// </summary>
    public static InAppPurchaseProduct GetSufficientProduct(EEntityType rewardType, int rewardId, int rewardCount)
    {
        List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();
        if (mInitDone)
        {
            products = ProductsList.Where(p => p.RewardsProfit
                .Where(r => r.RewardType != rewardType && r.RewardType != EEntityType.Skin).Count() == 0).ToList();

            products = products.Where(p => p.RewardsProfit.
                Where(r => r.RewardType == rewardType && r.rewardEntityType == rewardId && r.RewardEntityCount >= rewardCount).Count() > 0).ToList();

            products = new List<InAppPurchaseProduct>(products.OrderBy(product => product.storePrice).ToList());
        }

        return products.Count > 0 ? products[0] : null;
    }

    /// <summary>
    /// Looks for the cheapest money product covering the gap between price and the player's balance
    /// in that currency; for price 500 with 120 owned it asks for at least 380 units. The money
    /// type's numeric value serves as the reward id.
    /// </summary>
    public static InAppPurchaseProduct GetSufficientProduct(int price, EMoneyType moneyType)
    {
        return GetSufficientProduct(EEntityType.Money, (int)moneyType, (price - UserData.Instance.GetMoneyCount(moneyType)));
    }

    /// <summary>
    /// Linear search by store id; returns null when nothing matches or init is not done.
    /// </summary>
    public static InAppPurchaseProduct GetProduct(string storeProductId)
    {
        if(mInitDone)
        {
            foreach(InAppPurchaseProduct p in ProductsList)
            {
                if (p.StoreProductId == storeProductId)
                    return p;
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps only products whose every reward is money, ordered by total reward amount, smallest
    /// first; returns an empty list when not initialized or no list is loaded. A product with no
    /// rewards passes All and sorts with a total of zero.
    /// </summary>
    public static List<InAppPurchaseProduct> GetSortedMoneyProductsList()
    {
        List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();
        if(mInitDone && mInstance != null && mInstance._products != null)
        {
            products = mInstance._products
                .Where(p => p.RewardsProfit.All(r => (r.RewardType == EEntityType.Money)))
                .OrderBy(p => p.RewardsProfit.Sum(r_ => r_.RewardEntityCount))
                .ToList();
        }
        return products;
    }

    /// <summary>
    /// Like the overload above, but every reward must be money of the given type, so a product
    /// mixing two currencies is excluded.
    /// </summary>
    public static List<InAppPurchaseProduct> GetSortedMoneyProductsList(EMoneyType type)
    {
        List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();
        if (mInitDone && mInstance != null && mInstance._products != null)
        {
            products = mInstance._products
                .Where(p => p.RewardsProfit.All(r => (r.RewardType == EEntityType.Money && r.rewardEntityType == (int)type)))
                .OrderBy(p => p.RewardsProfit.Sum(r_ => r_.RewardEntityCount))
                .ToList();
        }
        return products;
    }

    /// <summary>
    /// Restoring starts only with a connection; without one, or before init, the failed-restore
    /// alert is shown with the matching error code.
    /// </summary>
    public static void RestorePurchases()
    {
        if (mInitDone)
        {
            SmartFoxConnection.CheckForInternetConnection(() =>
            {
                mInstance.RestoreCompletedTransactions();
            }, () =>
            {
                mInstance.CompleteFailedRestoreTransactions(NO_INTERNET_ERROR);
            });
        }
        else
        {
            if (mInstance != null)
                mInstance.CompleteFailedRestoreTransactions(INIT_ERROR);
        }
    }
    #endregion //Public API

    #region protected properties

    /// <summary>
    /// Loaded products, shared by reference through ProductsList.
    /// </summary>
    protected List<InAppPurchaseProduct> _products;

    /// <summary>
    /// Set while a reload runs and cleared in CompleteProductsListReloading; ReloadProductList
    /// returns early while it is true.
    /// </summary>
    protected bool _productsListReloading;

    /// <summary>
    /// True while a store purchase is in flight; PerformPurchaseProduct queues further ids instead
    /// of starting them.
    /// </summary>
    protected bool _purchasing;

    /// <summary>
    /// Starts true so the first reload always fetches store data; set again when the app resumes
    /// and cleared whenever a reload completes, even with an error.
    /// </summary>
    protected bool _shouldUpdateStoreData = true;

    #endregion

    #region public properties

    /// <summary>
    /// Receives the error code passed to CompleteProductsListReloading, empty on success.
    /// </summary>
    public OnProductsListReloadedEvent productsListReloadedEvent;

    /// <summary>
    /// Raised with the purchased product from OnPurchaseCompletedEventAlertView, not directly from
    /// CompleteSuccessfulPurchase.
    /// </summary>
    public OnPurchaseComplete purchaseCompletedEvent;

    public OnPurchaseFailedEvent purchaseFailedEvent;

    public OnPurchaseCanceled purchaseCanceledEvent;

    /// <summary>
    /// Uses the purchase-failed delegate type and is raised from OnRestoreFailedEventAlertView.
    /// </summary>
    public OnPurchaseFailedEvent restoreFailedEvent;
    #endregion

    #region private properties

    protected string _purchasingProductId = string.Empty;

    /// <summary>
    /// Product found for the last successful purchase, held until the completion alert handler
    /// passes it to purchaseCompletedEvent; null when the id is not in the loaded list.
    /// </summary>
    private InAppPurchaseProduct lastPurchaseProduct;

    /// <summary>
    /// Product ids requested while another purchase was in flight; CompleteSuccessfulPurchase
    /// starts them one at a time, and failure or cancel clears them.
    /// </summary>
    private Queue<string> purchasesQueue = new Queue<string>();

    #endregion

    /// <summary>
    /// The base returns false, so a manager without an overriding subclass never becomes
    /// initialized.
    /// </summary>
    protected virtual bool Init()
    {
        return false;
    }

    protected virtual void PrepareForDestroy()
    {
    }

    /// <summary>
    /// The base only shows the indicator; by the time this runs, ReloadProductList has already
    /// replaced the list with the configured products.
    /// </summary>
    protected virtual void UpdateProductsStoreData()
    {
        UILoadingIndicatorFactory.ShowInAppIndicator();
    }

    /// <summary>
    /// Serializes purchases: only one reaches PurchaseProduct at a time, and the rest wait in
    /// purchasesQueue.
    /// </summary>
    protected void PerformPurchaseProduct(string productId)
    {
        if (this._purchasing)
        {
            purchasesQueue.Enqueue(productId);
        }
        else
            PurchaseProduct(productId);
    }

    /// <summary>
    /// Records the id and marks a purchase in flight; the completion methods reset these flags.
    /// </summary>
    protected virtual void PurchaseProduct(string productId)
    {
        _purchasingProductId = productId;
        _purchasing = true;
        UILoadingIndicatorFactory.ShowInAppIndicator();
    }

    /// <summary>
    /// Resets purchase state and drops any queued purchases, then shows the failure alert with
    /// OnPurchaseFailedEventAlertView named as its handler, which is where purchaseFailedEvent is
    /// raised.
    /// </summary>
    protected virtual void CompleteFailedPurchase(string error)
    {
        LogWraper.LogError("ERROR: InAppPurchasesManager: purchase failed with error: " + error);

        _purchasingProductId = string.Empty;
        _purchasing = false;
        purchasesQueue.Clear();

        UILoadingIndicatorFactory.HideInAppIndicator();

        string title = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseFailedNotificationAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage);
        string cancelButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
        string textureName = ResourcesStrings.AV_commonError_TexurePath;

        UIImageAlertViewController.ShowTextButtonsAlert(textureName, title, message, false, cancelButtonTitle, null, null, this.gameObject, "OnPurchaseFailedEventAlertView", null, null);
    }

    /// <summary>
    /// Resets state and the queue like a failure, but logs nothing, shows an alert without a
    /// handler and raises purchaseCanceledEvent at once.
    /// </summary>
    protected virtual void CompleteCanceledPurchase(string error)
    {
        _purchasingProductId = string.Empty;
        _purchasing = false;
        purchasesQueue.Clear();

        UILoadingIndicatorFactory.HideInAppIndicator();

        string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_AbortPurchase);
        string cancelButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Ok);
        string textureName = ResourcesStrings.AV_commonError_TexurePath;

        UIImageAlertViewController.ShowTextButtonsAlert(textureName, title, message, false, cancelButtonTitle, null, null, null, null, null, null);

        if (purchaseCanceledEvent != null)
            purchaseCanceledEvent.Invoke();
    }

    /// <summary>
    /// Looks up the product in the loaded list and shows a completion alert only when the id
    /// belongs to the configured shop products. The payment is tracked and the alert names the
    /// product only when its storeTitle is set, so products without loaded store data get the
    /// default message and no tracking. Afterwards the next queued purchase starts, or the
    /// in-flight state clears when the queue is empty.
    /// </summary>
    protected virtual void CompleteSuccessfulPurchase(string productId, string transactionId)
    {
        UILoadingIndicatorFactory.HideInAppIndicator();

        lastPurchaseProduct = ProductsList.Find(p => (p.StoreProductId == productId));

        if (GameObjectSingletone<InAppPurchaseShopData>.Instance.InAppPurchaseProducts.Any(p => p.StoreProductId == productId))
        {
            var title = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_Title);
            var message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage);
            var ok = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

            foreach (var product in ProductsList)
            {
                if (product.StoreProductId.Equals(productId))
                {
                    if (!string.IsNullOrEmpty(product.storeTitle))
                    {
                        StatisticsManager.Instance.TrackPayment(transactionId, productId, product.storePrice.ToString(), product.storeCurrencyCode, StatisticFlags.ALL);

                        string itemBought = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage);
                        message = string.Format(itemBought, product.storeTitle);
                    }
                    break;
                }
            }

            UIMessageAlertViewController.ShowTextButtonsAlert(title, message, ok, null, gameObject, "OnPurchaseCompletedEventAlertView", null, false, null);
        }

        if (purchasesQueue.Count == 0)
        {
            _purchasingProductId = string.Empty;
            _purchasing = false;
        }
        else
            PurchaseProduct(purchasesQueue.Dequeue());
    }

    /// <summary>
    /// Finishes a reload: a non-empty error is logged and empties the product list. Both flags
    /// reset first, so another reload can start, and store data is not refetched until the app
    /// resumes or the configured products change.
    /// </summary>
    protected void CompleteProductsListReloading(string error)
    {
        UILoadingIndicatorFactory.HideInAppIndicator();

        _productsListReloading = false;
        _shouldUpdateStoreData = false;

        if (!string.IsNullOrEmpty(error))
        {
            LogWraper.LogError("ERROR: InAppPurchasesManager: productListRequestFailed: " + error);
            ProductsList.Clear();
        }

        if (productsListReloadedEvent != null)
            productsListReloadedEvent.Invoke(error);
    }

    protected virtual void RestoreCompletedTransactions()
    {
        UILoadingIndicatorFactory.ShowInAppIndicator();
    }

    protected void CompleteSuccessRestoreTransactions()
    {
        UILoadingIndicatorFactory.HideInAppIndicator();
        var title = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_RestoreSuccessNotificationAV_Title);
        var message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_RestoreSuccessNotificationAV_DefaultMessage);
        var ok = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
        string textureName = ResourcesStrings.AV_restorePurchasesSuccess_TexurePath;
        UIImageAlertViewController.ShowTextButtonsAlert(textureName, title, message, false, ok, null, null, this.gameObject);
    }

    /// <summary>
    /// Logs the error and shows the restore failure alert with OnRestoreFailedEventAlertView as its
    /// handler, which raises restoreFailedEvent.
    /// </summary>
    protected void CompleteFailedRestoreTransactions(string error)
    {
        LogWraper.LogError("ERROR: InAppPurchasesManager: restore failed with error: " + error);

        UILoadingIndicatorFactory.HideInAppIndicator();

        string title = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_RestoreFailedNotificationAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_RestoreFailedNotificationAV_DefaultMessage);
        string cancelButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

        string textureName = ResourcesStrings.AV_commonError_TexurePath;
        UIImageAlertViewController.ShowTextButtonsAlert(textureName, title, message, false, cancelButtonTitle, null, null, this.gameObject, "OnRestoreFailedEventAlertView", null, null);
    }

    private void OnPurchaseCompletedEventAlertView(int buttonIndex)
    {
        if(purchaseCompletedEvent != null)
        {
            purchaseCompletedEvent.Invoke(lastPurchaseProduct);
        }
    }

    private void OnPurchaseFailedEventAlertView(int buttonIndex)
    {
        if(purchaseFailedEvent != null)
        {
            purchaseFailedEvent.Invoke();
        }
    }

    private void OnRestoreFailedEventAlertView(int buttonIndex)
    {
        if(restoreFailedEvent != null)
        {
            restoreFailedEvent.Invoke();
        }
    }

    #region Unity

    /// <summary>
    /// Unity calls this with false when the app resumes, so the next reload refetches store data.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if(!paused)
            _shouldUpdateStoreData = true;
    }

    #endregion //Unity
}
