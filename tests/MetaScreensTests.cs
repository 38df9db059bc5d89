// The meta screens of the first commit (ratings, achievements) in the host's scene against the stand-in server, and the
// in-battle achievement banners.
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MetaScreensTests : ServerTest
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;

        public MetaScreensTests()
        {
            commands = new Commands(output);
            StartGame();
        }

        /// <summary>
        /// The buffer is cleared before each print, so RunUntil's repeated calls test only the
        /// latest screen and not text left over from earlier prints.
        /// </summary>
        private string Show()
        {
            output.GetStringBuilder().Clear();
            commands.Run("show");
            return output.ToString();
        }

        [Fact]
        public void RatingsShowTheDailyTiersThenTheWeeklyAndGlobalTablesByTab()
        {
            ScreensManager.Instance.PushRatingsScreen();
            RunUntil(() => Show().Contains("\"Ends in\""));
            string daily = Show();
            // Carriage returns are stripped so the multi-line expectation, with two-space indents,
            // matches whatever line ending the writer uses; it checks these labels appear in this
            // order.
            Assert.Contains("\"Gift\"\n  \"x1000\"\n  \"x60\"\n  \"1\"\n  \"Viper\"", daily.Replace("\r", ""));
            Assert.Contains("[weeklyTab] Weekly", daily);
            // The weekly tab's button is listed while the daily one is not.
            Assert.DoesNotContain("[dailyTab]", daily);

            commands.Run("tap Weekly");
            RunUntil(() => Show().Contains("\"Past leader\""));
            Assert.Contains("\"Ghost\"", Show());
            Assert.DoesNotContain("\"Gift\"", Show());
            commands.Run("tap Global");
            RunUntil(() => Show().Contains("\"Top 100 players\""));
            Assert.Contains("\"40210\"", Show());

            // A refused request lets go of the loading indicator.
            server.State.Data["ratings"].AsObject().Remove("weekly");
            // The assert runs before any frame has passed, so the indicator must already be up as
            // the tap is handled, and must come down once the refusal arrives.
            commands.Run("tap Weekly");
            Assert.True(UILoadingIndicatorFactory.IsShown);
            RunUntil(() => !UILoadingIndicatorFactory.IsShown);
        }

        [Fact]
        public void RatingsMakeRoomForTheBottomBannerAndHideItOnLeaving()
        {
            ScreensManager.Instance.PushRatingsScreen();
            RunUntil(() => AdvertiseManager.Instance.HasBottomBanner);
            // The active screen's content is scaled to 0.85 while the banner is up, checked to
            // three decimal places.
            Assert.Equal(0.85f, ScreensManager.Instance.ActiveScreen.transform.Find("contentGroupTransform").localScale.x, 3);
            // A second of frames lets the screen close before the banner is checked again.
            commands.Run("key Escape");
            Run(1f);
            Assert.False(AdvertiseManager.Instance.HasBottomBanner);
        }

        [Fact]
        public void AFinishedDailyShowsThePlaceAndItsRewardsAndGettingThemLeavesTheTable()
        {
            server.State.Data["ratings"]["daily"]["countdownInSeconds"] = 0;
            // Taken before the claim, so the final check sees exactly the 250 shown as "x250".
            int soft = UserData.Instance.GetMoneyCount(EMoneyType.Soft);
            ScreensManager.Instance.PushRatingsScreen();
            RunUntil(() => Show().Contains("[getRewardUIButtonExt] Get reward"));
            Assert.Contains("\"You reached\"", Show());
            Assert.Contains("\"x250\"", Show());

            // A refused claim lets go of the loading indicator and keeps the reward to get.
            server.State.Data["ratings"]["daily"]["countdownInSeconds"] = 100;
            // The countdown was moved back to 100, so this claim is refused. The test waits until
            // the server has recorded the call, then runs a second for the reply to be handled.
            commands.Run("tap Get reward");
            RunUntil(() => server.Calls.Contains("FinishRating"));
            Run(1f);
            Assert.False(UILoadingIndicatorFactory.IsShown);
            // Back at 0, the second claim goes through and the table gives way to the invitation
            // to play.
            server.State.Data["ratings"]["daily"]["countdownInSeconds"] = 0;
            commands.Run("tap Get reward");
            RunUntil(() => Show().Contains("\"Play a battle to join the rating\""));
            Assert.DoesNotContain("Get reward", Show());
            Assert.Equal(soft + 250, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
        }

        [Fact]
        public void AchievementsListInTheirOrderWithTheirProgress()
        {
            ScreensManager.Instance.PushAchievementsScreen();
            RunUntil(() => Show().Contains("\"Collector\""));
            // The expected order is Survivor with 25 and 2 steps, then Killer with 10 and 1 step,
            // then Collector.
            Assert.Contains("\"Survivor\"\n  \"25\"\n  \"Steps done: 2\"\n  \"Killer\"\n  \"10\"\n  \"Steps done: 1\"\n  \"Collector\"", Show().Replace("\r", ""));
            Assert.Contains("also: TopBar", Show());
            commands.Run("tap backButton");
            // Given 1.5 seconds for the screen to close and the lobby to return.
            Run(1.5f);
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, ScreensManager.Instance.CurrentScreenName);
        }
    }

    /// <summary>
    /// No server here: the banners and their manager are built by hand, and their private fields
    /// are set by reflection.
    /// </summary>
    public class AchievementBannersTests : EngineTest
    {
        /// <summary>
        /// GetField returns null for a misspelt field name, so a wrong name fails here with a
        /// NullReferenceException.
        /// </summary>
        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

        // A banner kind as a scene holds it, with its animator.
        private static BaseAchievementMessageUIManager Banner<T>(Transform parent, bool mustBeTheOnly) where T : BaseAchievmentUIAnimatorController
        {
            var banner = new GameObject(typeof(T).Name).AddComponent<BaseAchievementMessageUIManager>();
            banner.transform.SetParent(parent);
            // The child is named "Animator" because the test later finds it by that name.
            var animator = new GameObject("Animator").AddComponent<T>();
            animator.transform.SetParent(banner.transform);
            animator.gameObject.SetActive(false);
            Set(banner, "achievmentUIAnimatorController", animator);
            Set(banner, "mustBeTheOnly", mustBeTheOnly);
            return banner;
        }

        [Fact]
        public void ABannerShowsItsTextThenGoesAndOneThatMustBeAloneIsDroppedAfterAnother()
        {
            var holder = new GameObject("AchievementsMessages");
            // The holder stays inactive until its banner list is set and both messages are queued;
            // it is switched on at the activation step below.
            holder.SetActive(false);
            var messages = holder.AddComponent<AchievementsMessagesUIManager>();
            BaseAchievementMessageUIManager kill = Banner<OneKillMessageUIAnimatorController>(holder.transform, false);
            BaseAchievementMessageUIManager combo = Banner<DefaultMessageUIAnimatorController>(holder.transform, true);
            Set(messages, "achievmentMessageUIManagers", new System.Collections.Generic.List<BaseAchievementMessageUIManager> { kill, combo });
            kill.AchievmentCompleted("Killed Bob");
            combo.AchievmentCompleted("Combo x3");

            holder.SetActive(true);
            // Half a second in, the first banner is showing its own text.
            Run(0.5f);
            GameObject killBanner = kill.transform.Find("Animator").gameObject;
            Assert.True(killBanner.activeSelf);
            Assert.Equal("Killed Bob", killBanner.GetComponentInChildren<UILabel>().text);
            // Three seconds in, it has closed and holds no message.
            Run(2.5f);
            Assert.False(killBanner.activeSelf);
            Assert.False(kill.HasAchievementMessage());
            // 4.5 seconds in, the banner that must be alone holds no message either, and its
            // animator is still inactive.
            Run(1.5f);
            Assert.False(combo.HasAchievementMessage());
            Assert.False(combo.transform.Find("Animator").gameObject.activeSelf);
        }
    }
}
