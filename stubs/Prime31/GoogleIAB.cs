// Stand-in for Prime31's Google In-App Billing plugin (Prime31: GoogleIAB, GoogleIABManager's events, GooglePurchase,
// GoogleSkuInfo, the dictionaryFromJson string extension). The store lists the in-app products of the stand-in server's
// data file at their prices there. Billing starts whatever the key (nothing is signed, so there is nothing to verify);
// an inventory query answers the listed products asked for and the purchases held. A purchase answers unpaid (the
// player cancelled): only a test's call to GoogleIAB.AnswerNextPurchasePaid() makes the next one answer paid. Each
// answer comes a frame later through GoogleIABManager's events; the store's state lives on its object, so it starts
// afresh with the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId, title, price, priceCurrencyCode;
        public long priceAmountMicros;
    }

    public class GooglePurchase
    {
        public string productId, orderId, purchaseToken, originalJson, signature = string.Empty;

        public GooglePurchase(Dictionary<string, object> data)
        {
            productId = data.GetValueOrDefault("productId") as string;
            orderId = data.GetValueOrDefault("orderId") as string;
            purchaseToken = data.GetValueOrDefault("purchaseToken") as string;
            originalJson = JsonSerializer.Serialize(data);
        }
    }

    public static class JsonExtensions
    {
        // A JSON object's members: strings as strings, other values as their JSON text.
        public static Dictionary<string, object> dictionaryFromJson(this string json) =>
            JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json)
                .ToDictionary(p => p.Key, p => (object)(p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText()));
    }

    public static class GoogleIAB
    {
        public static void init(string publicKey) => GoogleIABManager.Store.Init();

        public static void setAutoVerifySignatures(bool shouldVerify) { }

        public static void queryInventory(string[] skus) => GoogleIABManager.Store.QueryInventory(skus);

        public static void purchaseProduct(string sku) => GoogleIABManager.Store.Purchase(sku);

        public static void consumeProduct(string sku) => GoogleIABManager.Store.Consume(sku);

        internal static void AnswerNextPurchasePaid() => GoogleIABManager.Store.nextPurchasePaid = true;
    }

    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        // Google Play's response codes for a cancelled purchase and an unknown product.
        private const int UserCanceled = 1, ItemUnavailable = 4;

        private static GoogleIABManager store;
        private readonly Queue<Action> answers = new Queue<Action>();
        private readonly List<GooglePurchase> held = new List<GooglePurchase>();
        internal bool nextPurchasePaid;
        private int orders;

        internal static GoogleIABManager Store
        {
            get
            {
                if (store == null)
                {
                    var go = new GameObject("GoogleIABManager");
                    DontDestroyOnLoad(go);
                    store = go.AddComponent<GoogleIABManager>();
                }
                return store;
            }
        }

        private void Update()
        {
            while (answers.Count > 0) answers.Dequeue()();
        }

        internal void Init() => answers.Enqueue(() => billingSupportedEvent?.Invoke());

        internal void QueryInventory(string[] skus)
        {
            List<GoogleSkuInfo> listed = skus.Select(Listed).Where(s => s != null).ToList();
            var purchases = new List<GooglePurchase>(held);
            answers.Enqueue(() => queryInventorySucceededEvent?.Invoke(purchases, listed));
        }

        internal void Purchase(string sku)
        {
            bool paid = nextPurchasePaid;
            nextPurchasePaid = false;
            if (Listed(sku) == null)
            {
                answers.Enqueue(() => purchaseFailedEvent?.Invoke("Item unavailable: " + sku, ItemUnavailable));
            }
            else if (!paid)
            {
                answers.Enqueue(() => purchaseFailedEvent?.Invoke("User canceled", UserCanceled));
            }
            else
            {
                var data = new Dictionary<string, object>
                {
                    ["orderId"] = "GPA.STANDIN-" + ++orders,
                    ["productId"] = sku,
                    ["purchaseToken"] = Guid.NewGuid().ToString("N"),
                };
                var purchase = new GooglePurchase(data);
                held.Add(purchase);
                answers.Enqueue(() => purchaseCompleteAwaitingVerificationEvent?.Invoke(purchase.originalJson, purchase.signature));
            }
        }

        internal void Consume(string sku)
        {
            GooglePurchase purchase = held.FirstOrDefault(p => p.productId == sku);
            held.Remove(purchase);
            answers.Enqueue(() =>
            {
                if (purchase != null) consumePurchaseSucceededEvent?.Invoke(purchase);
                else consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
            });
        }

        // The store's listing of a product: the in-app product of the server's data file with this Android id.
        private static GoogleSkuInfo Listed(string sku)
        {
            JsonNode product = JsonNode.Parse(File.ReadAllText(GameServer.StandInServer.DefaultDataPath))["static"]?["GetInAppPurchaseData"]?["inAppPurchaseProducts"]?
                .AsArray().FirstOrDefault(p => (string)p["androidStoreProductId"] == sku);
            return product == null ? null : new GoogleSkuInfo
            {
                productId = sku,
                title = (string)product["storeTitle"],
                price = (string)product["storePriceLabel"],
                priceCurrencyCode = (string)product["storeCurrencyCode"],
                priceAmountMicros = (long)Math.Round((double)product["storePrice"] * 1000000),
            };
        }
    }
}
