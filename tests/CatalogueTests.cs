/*
 * Loads shop and reward catalogues from the test server and checks how they are parsed, replaced
 * on reload, kept after a failure and used for purchases. Each test edits or reads the server's
 * JSON state. It then runs engine time until a callback or a server count shows the result,
 * because loads and purchases complete only through those callbacks.
 */
using System.Linq;
using System.Text.Json.Nodes;
using IXDETIX;
using IXDETIX.Network;
using Xunit;

namespace Game.Tests
{
    public class CatalogueTests : ServerTest
    {
        /// <summary>
        /// Starts the load and runs the engine until its callback arrives; the result is null on
        /// success and the ErrorResponse otherwise.
        /// </summary>
        private ErrorResponse Load<T, R>(StaticData<T, R> data) where T : UnityEngine.Component where R : StaticDataResponse
        {
            ErrorResponse result = null;
            bool done = false;
            data.LoadStaticData(e => { result = e; done = true; });
            RunUntil(() => done);
            return result;
        }

        /// <summary>
        /// Replaces the JSON the server returns for one static-data method, so the next load parses
        /// it.
        /// </summary>
        private void SetCatalogue(string method, string json) => server.State.Data["static"][method] = JsonNode.Parse(json);

        [Fact]
        public void ShopCatalogueLoadCastsPricesKeepsTitlesAndReplacesOnReload()
        {
            SetCatalogue("GetWeaponShopData", @"{""items"":[
                {""id"":7,""title"":null,""price"":10.7,""moneyType"":0,""rewards"":[{""entityType"":""Weapon"",""entityId"":4,""entityCount"":1}]},
                {""id"":8,""title"":""Saw"",""price"":3,""moneyType"":1,""rewards"":[{""entityType"":""Skin"",""entityId"":5,""entityCount"":1}]}]}");
            Assert.Null(Load(WeaponShopData.Instance));
            ShopItem first = WeaponShopData.Instance.GetShopItem(7);
            // A price of 10.7 becomes 10, truncated rather than rounded. A null title becomes an
            // empty string, and only one of the two entries lands in ShopItems.
            Assert.Equal(10f, first.Price);
            Assert.Equal(string.Empty, first.title);
            Assert.Single(WeaponShopData.Instance.ShopItems);
            // GetSufficientShopItem finds item 7, whose reward is weapon 4, and gives null for an
            // id that no item rewards.
            Assert.Same(first, WeaponShopData.Instance.GetSufficientShopItem(4));
            Assert.Null(WeaponShopData.Instance.GetSufficientShopItem(9));

            SetCatalogue("GetWeaponShopData", "{}");
            // An object without items is a ParsingError, and the earlier catalogue stays.
            Assert.Equal(ERestErrorCodes.ParsingError, Load(WeaponShopData.Instance).code);
            Assert.NotNull(WeaponShopData.Instance.GetShopItem(7));

            SetCatalogue("GetWeaponShopData", @"{""items"":[{""id"":9,""title"":""Axe"",""price"":1,""moneyType"":0,""rewards"":[]}]}");
            Assert.Null(Load(WeaponShopData.Instance));
            // A good reload replaces the catalogue as a whole, so item 7 is gone.
            Assert.Null(WeaponShopData.Instance.GetShopItem(7));
            Assert.Equal("Axe", WeaponShopData.Instance.GetShopItem(9).title);
        }

        [Fact]
        public void PurchaseWithEnoughMoneyTakesThePriceAndAddsTheItemsWithoutItIsRefused()
        {
            Assert.Null(Load(PerkShopData.Instance));
            ShopItem pack = PerkShopData.Instance.GetShopItem(502);
            int soft = UserData.Instance.GetMoneyCount(EMoneyType.Soft), perks = InventoryData.Instance.GetItemByTypeAndId(EEntityType.Perk, 3).GetEntityCount();

            bool bought = false;
            // Purchase(2) on pack 502 takes 240 soft currency and adds 10 of perk 3.
            pack.Purchase(2, () => bought = true);
            RunUntil(() => bought);
            Assert.Equal(soft - 240, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.Equal(perks + 10, InventoryData.Instance.GetItemByTypeAndId(EEntityType.Perk, 3).GetEntityCount());

            int before = server.State.Count("Money", 0);
            // Purchase(100) cannot be paid for. The server still gets a second PurchaseItem call,
            // but neither money count changes and the callback never sets bought back to false.
            pack.Purchase(100, () => bought = false);
            Run(0.5f);
            RunUntil(() => server.Calls.Count(c => c == "PurchaseItem") == 2);
            Run(0.5f);
            Assert.True(bought);
            Assert.Equal(before, server.State.Count("Money", 0));
            Assert.Equal(soft - 240, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
        }

        [Fact]
        public void UserDataPurchaseAppliesAtOnceAndTheServerAgrees()
        {
            Assert.Null(Load(SkinShopData.Instance));
            ShopItem skin = SkinShopData.Instance.GetShopItem(201);
            Assert.True(UserData.Instance.HasEnoughMoneyFor(skin));
            Assert.False(UserData.Instance.HasEnoughMoneyFor(999999, EMoneyType.Soft));
            // The local balance and inventory change at once; the server's counts follow only
            // after its reply, hence the RunUntil.
            UserData.Instance.Purchase(skin);
            Assert.Equal(700, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.True(InventoryData.Instance.HasItemByTypeAndId(EEntityType.Skin, 2));
            RunUntil(() => server.State.Count("Skin", 2) == 1);
            Assert.Equal(700, server.State.Count("Money", 0));
        }

        [Fact]
        public void CatalogueLoadThatFailsReportsTheErrorAndKeepsTheData()
        {
            Assert.Null(Load(RewardsData.Instance));
            server.Dispose();
            // With the server gone, the reload fails with CannotConnectHost, and reward 1 keeps
            // the 250 loaded earlier.
            Assert.Equal(ERestErrorCodes.CannotConnectHost, Load(RewardsData.Instance).code);
            Assert.Equal(250, RewardsData.Instance.GetReward(1).GetEntityCount());
        }
    }
}
