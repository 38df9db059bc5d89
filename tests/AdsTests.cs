using System;
using System.Linq;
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
            Assert.False(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 0).CanShowAd());
            Assert.True(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 1).CanShowAd());

            PlayerPrefsManager.SetString(AdsShowControllerPerDay.LastDayShowedPrefsKey + "10", DateTime.Today.AddDays(-1).ToBinary().ToString(), false, true);
            Assert.True(new AdsShowControllerPerDay(Settings(timesPerDay: 2), 0).CanShowAd());
        }

        [Fact]
        public void FrequencyLastAllowsTheLastChanceOfEachCycle()
        {
            var controller = new AdsShowControllerWithFrequencyLast(Settings(frequency: 3), 0);
            Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => controller.CanShowAd()));
        }

        [Fact]
        public void FrequencyFirstAllowsTheFirstChanceOfEachCycle()
        {
            var controller = new AdsShowControllerWithFrequencyFirst(Settings(frequency: 3), 0);
            Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => controller.CanShowAd()));
        }
    }
}
