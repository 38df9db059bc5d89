// First-commit NGUI alerts shown through UIAlertViewFactory: the buttons, the callbacks and the fade away.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The handlers are private and are reached only through the method names the tests pass as
    /// strings, "OnAlert" and "OnAnswer"; calls records each one in arrival order.
    /// </summary>
    public class AlertTarget : MonoBehaviour
    {
        public readonly List<string> calls = new List<string>();

        private void OnAlert(int index) => calls.Add("button " + index);

        private void OnAnswer(int answer) => calls.Add("answer " + answer);
    }

    public class AlertsTests : EngineTest
    {
        private readonly AlertTarget target;
        /// <summary>
        /// Collects everything Commands writes. It is never cleared, so each Contains check
        /// searches all output of the test so far.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;

        // The engine is reset in the base constructor, so the target is made after it.
        public AlertsTests()
        {
            target = new GameObject("Target").AddComponent<AlertTarget>();
            commands = new Commands(output);
        }

        /// <summary>
        /// Gives the first component of type T under the alert factory, or null once the alert has
        /// gone; the fade-away checks rely on that null.
        /// </summary>
        private static T Shown<T>() where T : Component => UIAlertViewFactory.Instance.GetComponentInChildren<T>();

        [Fact]
        public void SuggestBoostPutsCancelFirstAndConfirmationLastAndFadesAwayOnATap()
        {
            UISuggestBoostAlertViewController.ShowSugestVideoAlert("Boost", "boost_speed", "ads_icon", "No", target.gameObject, "OnAlert");
            // The listing must name the factory object and show the cancel button as Button1 with
            // its label.
            commands.Run("show");
            Assert.Contains("also: UIAlertViewFactory", output.ToString());
            Assert.Contains("[Button1] No", output.ToString());
            Assert.Contains(Shown<UISuggestBoostAlertViewController>().GetComponentsInChildren<UISprite>(), s => s.name == "boostSprite" && s.spriteName == "boost_speed");
            // The alert is still there right after the tap and is removed only after half a second
            // of fading.
            commands.Run("tap No");
            Assert.NotNull(Shown<UISuggestBoostAlertViewController>());
            Run(0.5f);
            Assert.Null(Shown<UISuggestBoostAlertViewController>());

            UISuggestBoostAlertViewController.ShowSugestVideoAlert("Boost", "boost_speed", "ads_icon", "No", target.gameObject, "OnAlert");
            commands.Run("tap confirmationButton");
            // Cancel reported 0 on the first alert and the confirmation reported 1 on the second,
            // so cancel comes first in the button order.
            Assert.Equal(new[] { "button 0", "button 1" }, target.calls);
        }

        [Fact]
        public void ImageListShowsASpriteACellAndCountsTheOtherButtonsAfterConfirmation()
        {
            UIImageListAlertViewController.ShowAlert("Items", "Take them", new[] { "medkit", "armor", "grenade" }, "OK", new[] { "Later" }, target.gameObject, "OnAlert");
            // The grid holds one sprite per name, in the order given.
            Transform grid = Shown<UIGridExt>().transform;
            Assert.Equal(new[] { "medkit", "armor", "grenade" }, grid.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
            commands.Run("show");
            Assert.Contains("\"Take them\"", output.ToString());
            commands.Run("tap Later");
            // The extra button reports 1, so the other buttons are counted after the confirmation
            // at 0.
            Assert.Equal(new[] { "button 1" }, target.calls);
        }

        [Fact]
        public void LevelUpRankRewardsAndSubscriptionAlertsShowTheirPartsAndCallBack()
        {
            UILevelUpAlertView.ShowAlert(4, 3, 10, target.gameObject, "OnAlert");
            // Three seconds of engine time pass before the listing is taken. Half a second after
            // each tap lets the alert fade before the next one is shown.
            Run(3f);
            commands.Run("show");
            // Carriage returns are stripped so the expected multi-line listing matches whatever
            // line endings the writer used.
            Assert.Contains("\"4\"\n  \"Level up!\"\n  [confirmationButton] Claim\n  \"x10\"", output.ToString().Replace("\r", ""));
            commands.Run("tap Claim");
            Run(0.5f);
            UIRankRewardsAlertView.ShowAlert(3, 2, 5, new List<int>(), target.gameObject, "OnAlert");
            Run(4f);
            commands.Run("show");
            Assert.Contains("\"The season ends in 5 d\"\n  \"New rank\"\n  [confirmationButton] Claim", output.ToString().Replace("\r", ""));
            commands.Run("tap Claim");
            Run(0.5f);
            UISuggestionSubscriptionAlertViewController.ShowAlert(new ShopItem(), true, target.gameObject, "OnAlert");
            commands.Run("show");
            Assert.Contains("[confirmationButton] Start now", output.ToString());
            commands.Run("tap Start now");
            // Each of the three alerts reports its confirmation as button 0.
            Assert.Equal(new[] { "button 0", "button 0", "button 0" }, target.calls);
        }

        [Fact]
        public void QuestionnaireConfirmsOnlyAfterAnAnswerAndSendsItCountedFromOne()
        {
            UIQuestionnaireAlertViewController.ShowAlert("Age", "How old are you?", new[] { "under 18", "18 to 30", "over 30" }, new KeyValuePair<string, string>("OK", string.Empty), target.gameObject, "OnAlert", "OnAnswer");
            commands.Run("show");
            // Until an answer is picked, the confirmation button is listed as disabled and tapping
            // it calls nothing.
            Assert.Contains("[confirmationButton] OK (disabled)", output.ToString());
            commands.Run("tap OK");
            Assert.Empty(target.calls);
            commands.Run("tap 18 to 30");
            commands.Run("tap OK");
            // Picking the second option reports answer 2, and OnAlert arrives before OnAnswer.
            Assert.Equal(new[] { "button 0", "answer 2" }, target.calls);
        }
    }
}
