/*
 * Checks in-app purchase handling against the test server through the static InAppPurchasesManager
 * API. The constructor waits until the reward and shop catalogues have loaded and the product list
 * has reloaded without error, so each test starts with known products. Dispose destroys the
 * manager's singleton, so the next test builds a fresh one. The tests cover an unpaid purchase, a
 * paid purchase and the choice of the cheapest product that covers a need.
 */
using System.Collections.Generic;
using Prime31;
using Xunit;

namespace Game.Tests
{
    // In-app billing through InAppPurchasesManager over the Prime31 stand-in, with the catalogues loaded.
    public class InAppPurchaseTests : ServerTest
    {
        public InAppPurchaseTests()
        {
            int loaded = 0;
            // Shop data loads only inside the callback of the rewards load, and loaded counts that
            // inner callback, so the wait ends only after both loads have finished.
            RewardsData.Instance.LoadStaticData(e => InAppPurchaseShopData.Instance.LoadStaticData(e2 => loaded++));
            RunUntil(() => loaded == 1);
            bool reloaded = false;
            // reloaded becomes true only when the event's error is null or empty. A reload that
            // reports an error keeps RunUntil waiting.
            InAppPurchasesManager.Instance.productsListReloadedEvent += error => reloaded = string.IsNullOrEmpty(error);
            RunUntil(() => reloaded);
        }

        public override void Dispose()
        {
            InAppPurchasesManager.DestroyInstance();
            base.Dispose();
        }

        [Fact]
        public void UnpaidPurchaseLeavesMoneyAndInventoryAsTheyWere()
        {
            int gems = UserData.Instance.GetMoneyCount(EMoneyType.Hard);
            // With no paid answer queued, the billing purchase does not complete as paid, so no
            // commit call reaches the server.
            InAppPurchasesManager.PurchaseProductById("pack_small");
            Run(0.5f);
            Assert.DoesNotContain("CommitAndroidInAppPurchase", server.Calls);
            Assert.Equal(gems, UserData.Instance.GetMoneyCount(EMoneyType.Hard));
            // The server's money record is compared with the client's starting hard count, so both
            // sides are shown to be unchanged.
            Assert.Equal(gems, server.State.Count("Money", 1));
        }

        [Fact]
        public void PaidPurchaseIsCommittedToTheServerAndTheAccountUpdated()
        {
            int gems = UserData.Instance.GetMoneyCount(EMoneyType.Hard);
            // Queues a paid answer for the next billing purchase, so pack_small goes through to
            // the server commit.
            GoogleIAB.AnswerNextPurchasePaid();
            InAppPurchasesManager.PurchaseProductById("pack_small");
            // pack_small is expected to add 10 hard currency. The wait ends when the client shows
            // gems + 10, and only then is the server's record checked.
            RunUntil(() => UserData.Instance.GetMoneyCount(EMoneyType.Hard) == gems + 10);
            Assert.Equal(gems + 10, server.State.Count("Money", 1));
        }

        [Fact]
        public void SufficientProductIsTheCheapestPackThatCoversTheNeed()
        {
            int gems = UserData.Instance.GetMoneyCount(EMoneyType.Hard);
            // Trace: a need 5 above the current gems gives pack_small, 30 above gives
            // offer_starter, and 100 above gives null because no pack covers it.
            Assert.Equal("pack_small", InAppPurchasesManager.GetSufficientProduct(gems + 5, EMoneyType.Hard).StoreProductId);
            Assert.Equal("offer_starter", InAppPurchasesManager.GetSufficientProduct(gems + 30, EMoneyType.Hard).StoreProductId);
            Assert.Null(InAppPurchasesManager.GetSufficientProduct(gems + 100, EMoneyType.Hard));
            // The reward overload matches by reward type and ids: weapon id 4 gives weapon_pack,
            // while a skin with the same id gives nothing.
            Assert.Equal("weapon_pack", InAppPurchasesManager.GetSufficientProduct(ERewardType.Weapon, new List<int> { 4 }).StoreProductId);
            Assert.Null(InAppPurchasesManager.GetSufficientProduct(ERewardType.SKIN, new List<int> { 4 }));
        }
    }
}
