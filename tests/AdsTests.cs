/*
 * Checks how ad shows are limited and how a rewarded video runs end to end. Three show-limit
 * controllers are called directly. Per-day counts must survive into new controller instances
 * through PlayerPrefsManager. The rewarded video goes through AdsData, AdvertiseManager, Appodeal
 * and RewardsData against the test server. The video test chains the manager's events: a load
 * triggers the show, and a close triggers the server claim. Engine time has to be run before each
 * asynchronous step can land.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using IXDETIX.Network;
using Xunit;

namespace Game.Tests
{
    // Ad show limits (the first commit's controllers).
    public class AdsShowControllersTests : EngineTest
    {
        private static AdsShowSettings Settings(int timesPerDay = 0, int frequency = 0) =>
            new AdsShowSettings { Type = EAdType.RewardedVideo, timesPerDay = timesPerDay, frequency = frequency };

        [Fact]
        public void PerDayAllowsTimesPerDayShowsThenWaitsForAnotherDay()
        {
            var controller = new AdsShowControllerPerDay(Settings(timesPerDay: 2), 0);
            Assert.True(controller.CanShowAd());
            controller.IncrementViews();
            controller.IncrementViews();
            Assert.False(controller.CanShowAd());
            // A fresh controller with the same settings and index 0 is still refused, so the two
            // views were stored outside the instance; index 1 keeps a count of its own.
            Assert.False(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 0).CanShowAd());
            Assert.True(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 1).CanShowAd());

            // Yesterday's date, written as DateTime.ToBinary text under this key, makes a new
            // index-0 controller allowed again, so the day stored there decides whether today's
            // views still count.
            PlayerPrefsManager.SetString(AdsShowControllerPerDay.LastDayShowedPrefsKey + "10", DateTime.Today.AddDays(-1).ToBinary().ToString(), false, true);
            Assert.True(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 0).CanShowAd());
        }

        [Fact]
        public void FrequencyLastAllowsTheLastChanceOfEachCycle()
        {
            var controller = new AdsShowControllerWithFrequencyLast(Settings(frequency: 3), 0);
            // No views are recorded, so each CanShowAd call itself counts as a chance. With
            // frequency 3 the third call of a cycle returns true and the fourth starts a new
            // cycle. Select is lazy, so the calls happen while Assert.Equal walks the sequence.
            Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => controller.CanShowAd()));
        }

        [Fact]
        public void FrequencyFirstAllowsTheFirstChanceOfEachCycle()
        {
            var controller = new AdsShowControllerWithFrequencyFirst(Settings(frequency: 3), 0);
            // The counting is the same, but the allowed chance opens each cycle, so calls one and
            // four return true.
            Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => controller.CanShowAd()));
        }
    }

    // Rewarded videos through AdsData and AdvertiseManager, as the screens use them.
    public class RewardedVideoTests : ServerTest
    {
        [Fact]
        public void VideoWatchedToTheEndHasItsRewardClaimedOnTheServer()
        {
            bool? canShow = null;
            AdsData.Instance.GetAdState(EAdType.RewardedVideo, (bool offered) => canShow = offered);
            RunUntil(() => canShow != null);
            Assert.True(canShow);

            AdvertiseManager ads = AdvertiseManager.Instance;
            int soft = UserData.Instance.GetMoneyCount(EMoneyType.Soft), reward = 0;
            MeResponse account = null;
            // The load handler shows the video, and the close handler claims the reward only if
            // the video played to the end; the claim reply landing in account marks the whole
            // chain as done.
            ads.onRewardableVideoAdLoaded += () => ads.ShowRewardableVideoAd();
            ads.onRewardedVideoFinished += (amount, name) => reward = amount;
            ads.onRewardableVideoAdClosed += () =>
            {
                if (ads.RewardableVideoAdFinished)
                    RewardsData.Instance.ClaimAdsReward(EAdType.RewardedVideo, null, (reply, error) => account = reply);
            };
            ads.TryToLoadRewardableVideoAd(EAdType.RewardedVideo.ToString());
            // Engine time covering the load and the full video, plus a margin, must pass before
            // the close fires; the claim then still waits on the server.
            Run(Appodeal.LoadSeconds + Appodeal.VideoSeconds + 0.5f);
            RunUntil(() => account != null);

            Assert.Equal(Appodeal.RewardAmount, reward);
            // The 100 soft currency is checked both locally and in the server's Money count for id
            // 0.
            Assert.Equal(soft + 100, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.Equal(soft + 100, server.State.Count("Money", 0));
            AdsState state = null;
            AdsData.Instance.GetAdState(EAdType.RewardedVideo, (AdsState s) => state = s);
            RunUntil(() => state != null);
            // After the single claim, one request is used out of a maximum of 10.
            Assert.Equal(1, state.requests);
            Assert.Equal(10, state.maxRequests);
        }
    }

    public class RewardedVideoNotLoadedTests : EngineTest
    {
        [Fact]
        public void VideoThatFailsToLoadIsToldAsNotLoaded()
        {
            bool loaded = false, notLoaded = false;
            AdvertiseManager.Instance.onRewardableVideoAdLoaded += () => loaded = true;
            AdvertiseManager.Instance.onRewardableVideoAdNotLoaded += () => notLoaded = true;
            // The next load is made to fail, so after the load time only
            // onRewardableVideoAdNotLoaded should have fired.
            Appodeal.FailNextLoad();
            AdvertiseManager.Instance.TryToLoadRewardableVideoAd(EAdType.DailyGift.ToString());
            Run(Appodeal.LoadSeconds + 0.5f);
            Assert.True(notLoaded);
            Assert.False(loaded);
        }
    }
}
