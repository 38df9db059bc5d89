/*
 * Checks the ratings, offers, leagues, game-data and experience-bar singletons against the server
 * that ServerTest starts. Each test edits the server's JSON in server.State.Data, then asks the
 * client for data, then checks what the client reads back. Replies arrive only while frames run,
 * so every request is followed by RunUntil on its callback, result code or message count. The
 * reflection helper Get lets the tests inspect private labels, bars and indicators. Lobby builds a
 * small ScreensManager hierarchy for the one test that needs screen changes.
 */
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using IXDETIX;
using IXDETIX.Network;
using SyvaNix.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Holds an ExpBarController field and nothing else. The tests call methods on bar right after
    /// AddComponent, so they rely on it being filled in by then; nothing in this class sets it.
    /// </summary>
    public class ExpBarHolder : MonoBehaviour
    {
        public ExpBarController bar;
    }

    // The group A data singletons against the stand-in server, and the rules of the first-commit files that read them.
    public class DataSingletonsTests : ServerTest
    {
        /// <summary>
        /// Finds an instance field by name, public or private, on the runtime type and casts its
        /// value to T. A misspelled name makes GetField return null and the call throw. A private
        /// field declared on a base class is not found this way.
        /// </summary>
        private static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        /// <summary>
        /// Starts a static-data load and runs frames until its callback fires. A non-null error
        /// fails the assertion inside the callback.
        /// </summary>
        private void Load<T, R>(StaticData<T, R> data) where T : Component where R : StaticDataResponse
        {
            bool done = false;
            data.LoadStaticData(e => { Assert.Null(e); done = true; });
            RunUntil(() => done);
        }

        /// <summary>
        /// Undefined marks a request that has not been answered yet. RunUntil stops at the first
        /// code the callback reports, and only None passes.
        /// </summary>
        private static void Rating(ERatingType type, bool onlyMine)
        {
            ERestErrorCodes code = ERestErrorCodes.Undefined;
            RatingsData.Instance.GetRating(type, onlyMine, c => code = c);
            RunUntil(() => code != ERestErrorCodes.Undefined);
            Assert.Equal(ERestErrorCodes.None, code);
        }

        /// <summary>
        /// The daily-rating node of the server's JSON state. The tests change it before the client
        /// asks, so the next reply carries the change.
        /// </summary>
        private JsonNode Daily => server.State.Data["ratings"]["daily"];

        // Runs frames for a short while of real time, for replies that may come.
        private static void Settle()
        {
            // Waits on wall-clock time rather than a frame count, because replies come in real
            // time. RunUntil sleeps between frames, so about 300 ms passes however many frames
            // that takes.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            RunUntil(() => clock.ElapsedMilliseconds > 300);
        }

        private static void Lobby()
        {
            var root = new GameObject("Root");
            // While the root is inactive, ScreensManager does not start, so its fields can all be
            // assigned first.
            root.SetActive(false);
            var manager = root.AddComponent<ScreensManager>();
            new GameObject("Camera").AddComponent<Camera>().transform.SetParent(root.transform);
            manager.fadeWidget = new GameObject("Fade").AddComponent<Image>();
            // Two screens, the main lobby first and then AchievementsUI, each with a
            // RecordingScreen. The first becomes the start screen.
            manager.screens = new[] { ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, "AchievementsUI" }.Select(n =>
            {
                var screen = new GameObject(n);
                screen.transform.SetParent(root.transform);
                screen.AddComponent<RecordingScreen>();
                return screen;
            }).ToArray();
            manager.startScreen = manager.screens[0];
            // Activating the root is what starts the manager. Half a second of frames lets the
            // start screen come up.
            root.SetActive(true);
            Run(0.5f);
        }

        [Fact]
        public void RewardTierHoldsItsPlacesInclusiveAndAnUnsetTierHoldsNone()
        {
            // The added tier has rewardsIds but no place bounds. The nulls at 11 and -1 show it
            // matches no place, while places 1, 3 and 10 fall in tiers already in the data, ends
            // included.
            Daily["ratingRewardsData"].AsArray().Add(JsonNode.Parse(@"{""rewardsIds"":[6]}"));
            Rating(ERatingType.daily, false);
            RatingsData data = RatingsData.Instance;
            Assert.Equal(new[] { 3, 4 }, data.GetRatingRewardData(ERatingType.daily, 1).rewardsIds);
            Assert.Equal(new[] { 3 }, data.GetRatingRewardData(ERatingType.daily, 3).rewardsIds);
            Assert.Equal(new[] { 1, 2 }, data.GetRatingRewardData(ERatingType.daily, 10).rewardsIds);
            Assert.Null(data.GetRatingRewardData(ERatingType.daily, 11));
            Assert.Null(data.GetRatingRewardData(ERatingType.daily, -1));
            // Global was never requested, so its countdown reads -1.
            Assert.Equal(5, data.GetUserRatingItem(ERatingType.daily).position);
            Assert.Equal(-1f, data.GetCountSecondsLeft(ERatingType.global));
        }

        [Fact]
        public void LobbyButtonShowsTheDailyPlaceAndCountdownThenAsksAgainWhenItEnds()
        {
            // A one-second countdown ends the daily rating during the test, well inside the
            // five-second wait for the end text.
            Daily["countdownInSeconds"] = 1;
            var button = new GameObject("Ratings").AddComponent<RatingsUIButton>();
            UILabel position = Get<UILabel>(button, "userPositionUILabel"), status = Get<UILabel>(button, "statusUILabel");
            RunUntil(() => position.text == "5");
            Assert.True(Get<Transform>(button, "positionGroupTransform").gameObject.activeSelf);
            // No Rating call precedes this, so the button fetched the daily list itself, and the
            // singleton now holds its one entry.
            Assert.Single(RatingsData.Instance.GetRatingItems(ERatingType.daily));
            RunUntil(() => status.text == "Get rewards", 5f);
            Assert.True(Get<UISprite>(button, "notificationSprite").gameObject.activeSelf);
        }

        [Fact]
        public void ClaimingAFinishedDailyGivesItsRewardsAndTheButtonShowsNoPlace()
        {
            // Zero seconds left means the daily rating is already over, ready to be claimed.
            Daily["countdownInSeconds"] = 0;
            // Balances are read before the claim, so the rewards are checked as differences (+250
            // soft, +10 hard) whatever the account starts with.
            int soft = UserData.Instance.GetMoneyCount(EMoneyType.Soft), hard = UserData.Instance.GetMoneyCount(EMoneyType.Hard);
            ERestErrorCodes code = ERestErrorCodes.Undefined;
            RatingsData.Instance.FinishRating(ERatingType.daily, c => code = c);
            RunUntil(() => code != ERestErrorCodes.Undefined);
            Assert.Equal(ERestErrorCodes.None, code);
            Assert.Equal(soft + 250, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.Equal(hard + 10, UserData.Instance.GetMoneyCount(EMoneyType.Hard));

            // A button made after the claim is expected to hide the place group and show the
            // no-place group.
            var button = new GameObject("Ratings").AddComponent<RatingsUIButton>();
            GameObject place = Get<Transform>(button, "positionGroupTransform").gameObject;
            RunUntil(() => !place.activeSelf);
            Assert.True(Get<Transform>(button, "noPositionGroupTransform").gameObject.activeSelf);
        }

        [Fact]
        public void ActiveOffersCountDownAndTakingOrRunningOutRemovesThem()
        {
            // Both catalogues are loaded before active offers are asked for, because the check
            // below reads a store product id through OffersInAppsProducts.
            Load(InAppPurchaseShopData.Instance);
            Load(PackOfferData.Instance);
            PackOfferData offers = PackOfferData.Instance;
            int messages = 0;
            // Each refresh or finish sends one OnActiveOffersReceivedMessage, so the test waits on
            // this count. The delegate is kept in a variable so that same instance can be detached
            // in finally, even if an assertion fails.
            System.Action<OnActiveOffersReceivedMessage> listener = m => messages++;
            MessageSystem.AttachListener(listener);
            try
            {
                offers.UpdateActiveOffers(null);
                RunUntil(() => messages == 1);
                Assert.Equal(new[] { 1, 2 }, offers.ActiveOffers.Select(o => o.id));
                Assert.Equal("offer_starter", offers.OffersInAppsProducts[offers.CurrentShowOffer.Type].StoreProductId);
                Assert.Equal(50, offers.GetActiveOfferItem(1).discount);
                // offer_monsters counts as a dynamic active offer, yet GetActivePackOfferItem
                // gives null for it, so the two lookups answer different questions.
                Assert.True(offers.IsDynamicActivePackOfferItem("offer_monsters"));
                Assert.Null(offers.GetActivePackOfferItem("offer_monsters"));
                Run(3f);
                // A range rather than one value, since time passing in the earlier waits and in
                // the three seconds run here both move the timer.
                Assert.InRange(offers.GetOfferTimerTimeSpan(2).TotalSeconds, 7190, 7197);

                // Finishing the shown offer removes offer 1 and sends the second message.
                offers.FinishCurrentOffer();
                RunUntil(() => messages == 2);
                Assert.Equal(new[] { 2 }, offers.ActiveOffers.Select(o => o.id));

                // The server's first active offer is cut to one second. The refreshed list is then
                // expected to empty within five seconds, after which offer 2's timer reads zero.
                server.State.Data["activeOffers"][0]["secondsLeft"] = 1;
                offers.UpdateActiveOffers(null);
                RunUntil(() => offers.ActiveOffers.Length == 0, 5f);
                Assert.Equal(System.TimeSpan.Zero, offers.GetOfferTimerTimeSpan(2));
            }
            finally
            {
                MessageSystem.DetachListener(listener);
            }
        }

        [Fact]
        public void RankCoversItsPointsFromItsStartUpToTheNextAndTheTopRankHasNoEnd()
        {
            Load(LeaguesData.Instance);
            LeaguesData leagues = LeaguesData.Instance;
            // 199 and 200 straddle a rank start: a rank covers its start value up to one below the
            // next rank's start.
            Assert.Equal(3, leagues.GetRankFromRankPoints(199).id);
            Assert.Equal(4, leagues.GetRankFromRankPoints(200).id);
            Assert.Equal(2, leagues.GetLeagueFromRank(leagues.GetRankFromRankPoints(UserData.Instance.RankPoints)).id);
            // Far above every start the top rank still matches, since it has no upper end. Points
            // below the lowest start match no rank.
            Assert.Equal(0, leagues.GetRankFromRankPoints(5000).ordinalNumber);
            Assert.Null(leagues.GetRankFromRankPoints(-5));
        }

        [Fact]
        public void LevelUpRewardsAreThoseOfTheLevelsAboveTheLastUpToTheNew()
        {
            Load(RewardsData.Instance);
            Load(GameData.Instance);
            // Going from level 3 to 5 gathers the rewards of levels 4 and 5 in order, repeats
            // kept. Equal levels give an empty list.
            Assert.Equal(new[] { 3, 3, 4 }, GameData.Instance.GetLevelUpRewardsForLevels(5, 3).Select(r => r.id));
            Assert.Empty(GameData.Instance.GetLevelUpRewardsForLevels(3, 3));
        }

        [Fact]
        public void ExpBarFillsWithTheLevelsShareAndFullWithoutANextLevel()
        {
            ExpBarController bar = new GameObject("Bar").AddComponent<ExpBarHolder>().bar;
            // 150 experience in a level spanning 100 to 300: (150-100)/(300-100) = 50/200 = 0.25,
            // and the counter's format shows the level's width, 200.
            bar.UpdateExperience(150, 100, 300);
            Assert.Equal(0.25f, Get<UIProgressBar>(bar, "expUIProgressBar").value, 3);
            Assert.Equal("{0}/200", Get<UICounter>(bar, "expUICounter").stringFormat);
            // A next-level value of 0 means there is no next level, and the bar shows full.
            bar.UpdateExperience(5, 0, 0);
            Assert.Equal(1f, Get<UIProgressBar>(bar, "expUIProgressBar").value);
        }

        [Fact]
        public void ExpBarMarksNewAchievementsOnlyWithAnUnclaimedStepAndNotOnTheirScreen()
        {
            Lobby();
            ExpBarController bar = new GameObject("Bar").AddComponent<ExpBarHolder>().bar;
            GameObject indicator = Get<GameObject>(bar, "newAchievementsIndicator");
            bar.ShowExperienceUI();
            // The server's achievement data has an unclaimed step, so the indicator turns on.
            RunUntil(() => indicator.activeSelf);

            // With stepsClaimed raised to 2, the second achievement state is expected to have no
            // unclaimed step left.
            server.State.Data["static"]["GetAchievmentProgress"]["states"][1]["stepsClaimed"] = 2;
            bar.ShowExperienceUI();
            // Waiting for the second call to reach the server, then settling, gives its reply time
            // to be applied before the indicator is checked.
            RunUntil(() => server.Calls.Count(c => c == "GetAchievmentProgress") == 2);
            Settle();
            Assert.False(indicator.activeSelf);

            // An unclaimed step exists again, but the bar is now shown on the achievements screen.
            // The call count stays at 2, so the bar does not ask the server there and the
            // indicator stays off.
            server.State.Data["static"]["GetAchievmentProgress"]["states"][1]["stepsClaimed"] = 1;
            ScreensManager.Instance.PushAchievementsScreen();
            // Lets the screen change finish before CurrentScreenName is read.
            Run(1.5f);
            Assert.Equal("AchievementsUI", ScreensManager.Instance.CurrentScreenName);
            bar.ShowExperienceUI();
            Settle();
            Assert.False(indicator.activeSelf);
            Assert.Equal(2, server.Calls.Count(c => c == "GetAchievmentProgress"));
        }
    }
}
