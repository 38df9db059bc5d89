/*
 * Checks how the game's service wrappers behave. StatisticsManager sends an event to just the
 * analytics libraries its flags name, each writing the event in its own format. A refused Facebook
 * login leaves SocialManager signed out. ShakeManager vibrates according to the haptic setting,
 * apart from the shake after a game is found.
 */
using mixpanel;
using Xunit;

namespace Game.Tests
{
    // The game's services over the SDK stand-ins.
    public class ServicesTests : EngineTest
    {
        [Fact]
        public void EventReachesOnlyTheCoresItsFlagsName()
        {
            StatisticsManager manager = StatisticsManager.Instance;
            // These recorded-event lists are static and are compared exactly below, so anything an
            // earlier test left in them would break the checks.
            AppsFlyer.TrackedEvents.Clear();
            AppMetrica.ReportedEvents.Clear();
            Mixpanel.TrackedEvents.Clear();

            // The two flags are OR-ed together and Mixpanel is not among them. AppsFlyer records
            // the step as "TUTORIAL_STEP 5", while AppMetrica records it with a parameter,
            // "TUTORIAL_STEP {value=5}".
            manager.TrackTutorialStep(5, StatisticFlags.APPS_FLYER | StatisticFlags.APP_METRICA);

            Assert.Equal(new[] { "TUTORIAL_STEP 5" }, AppsFlyer.TrackedEvents);
            Assert.Equal(new[] { "TUTORIAL_STEP {value=5}" }, AppMetrica.ReportedEvents);
            Assert.Empty(Mixpanel.TrackedEvents);
        }

        [Fact]
        public void RefusedFacebookSignInLeavesTheUserSignedOut()
        {
            string error = null;
            SocialManager.Init();
            // Only the message is kept; the target argument is ignored.
            SocialManager.Instance.onLoginDelegates += (message, target) => error = message;

            SocialManager.Login(ESocialTarget.Facebook);

            Assert.False(string.IsNullOrEmpty(error));
            Assert.False(SocialManager.IsLoggedIn(ESocialTarget.Facebook));
            Assert.False(SocialManager.IsConnectedTo(ESocialTarget.Facebook));
            // The user id is expected to be the empty string, not null.
            Assert.Equal(string.Empty, SocialManager.Instance.CurrentSocialUserId);
        }

        [Fact]
        public void HapticsVibrateOnlyWhileTheSettingIsOnSaveAfterAGameIsFound()
        {
            // The vibration counter is static and keeps growing across tests, so the checks
            // compare against this starting value.
            int vibrations = UnityEngine.Handheld.vibrations;
            ShakeManager.StartHeavyShake();
            Assert.Equal(vibrations + 1, UnityEngine.Handheld.vibrations);

            PlayerPrefsManager.SetInt(SettingsDataPrefsKeys.HapticFeedback, 0, false, true);
            ShakeManager.StartLightShake();
            Assert.Equal(vibrations + 1, UnityEngine.Handheld.vibrations);
            // With the setting off, this shake still vibrates, so the count goes from baseline + 1
            // to baseline + 2.
            ShakeManager.StartHeavyShakeAfterSearchGame();
            Assert.Equal(vibrations + 2, UnityEngine.Handheld.vibrations);
        }
    }
}
