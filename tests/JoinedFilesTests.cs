/*
 * Exercises three UI components on their own: a countdown label advanced by hand, a label copier
 * updated through MonobehaviourManager, and a popup manager that queues messages. The Set helper
 * writes a serialized field by reflection, so a prefab can be handed to the manager in code.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Rules of first-commit files that joined the build with the game's base classes.
    public class JoinedFilesTests : EngineTest
    {
        /// <summary>
        /// Looks the field up on the runtime type among instance fields of any access. GetField
        /// returns null for an unknown name, so a misspelt field throws here.
        /// </summary>
        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

        [Fact]
        public void CountdownLabelStepsDownToOneThenFinishesUnlessTheGateStopsIt()
        {
            var countdown = new GameObject("Countdown").AddComponent<UICountdownLabel>();
            Text text = countdown.GetComponentInChildren<Text>();
            int finished = 0;
            // Trace: StartCountdown(3, …) shows "3" at once. Each OnShowCountDownNumberFinished
            // call ends one number's display, so two calls reach "1" and the third calls the
            // finish callback once.
            countdown.StartCountdown(3, 1f, null, () => finished++);
            Assert.Equal("3", text.text);
            countdown.OnShowCountDownNumberFinished();
            countdown.OnShowCountDownNumberFinished();
            Assert.Equal("1", text.text);
            countdown.OnShowCountDownNumberFinished();
            Assert.Equal(1, finished);

            // The third argument gates the steps. Because it returns false, the step after "2"
            // neither changes the text nor finishes, so finished stays 1.
            countdown.StartCountdown(2, 1f, () => false, () => finished++);
            countdown.OnShowCountDownNumberFinished();
            Assert.Equal("2", text.text);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void LabelCopyRunsThroughTheManagerOnlyWhileEnabled()
        {
            // The manager is created first because the copier is expected to be updated through
            // it.
            new GameObject("Manager").AddComponent<MonobehaviourManager>();
            var copy = new GameObject("Copy").AddComponent<UILabelCopyTextPositionSize>();
            UILabel[] labels = copy.GetComponentsInChildren<UILabel>();
            UILabel target = labels.First(l => l.name == "targetUILabel"), current = labels.First(l => l.name == "currentUILabel");
            target.text = "42";
            target.SetDimensions(300, 40);
            target.transform.position = new Vector3(5f, 6f, 0f);

            // One host frame copies the target's text, width and world position onto the current
            // label.
            StandInHost.Step(Frame);
            Assert.Equal("42", current.text);
            Assert.Equal(300, current.width);
            Assert.Equal(new Vector3(5f, 6f, 0f), current.transform.position);

            // Once disabled, the copier is skipped, so "43" never reaches current.
            copy.enabled = false;
            target.text = "43";
            StandInHost.Step(Frame);
            Assert.Equal("42", current.text);
        }

        [Fact]
        public void PopupMessagesShowOneAtATimeAndQueueTheRest()
        {
            var prefab = new GameObject("MessagePrefab");
            prefab.AddComponent<TextGamePopupMessageUIController>();
            var manager = new GameObject("Popups").AddComponent<GamePopupMessagesUIManager>();
            // messagePrefab is not settable from code, hence Set. The prefab carries the text
            // popup controller that each message is built from.
            Set(manager, "messagePrefab", prefab);

            for (int i = 0; i < 3; i++) manager.ShowMessage(new TextGamePopupMessageData { text = "m" + i });
            // Joins the text of every UILabel under the manager in hierarchy order, which shows
            // which messages are on screen.
            string Shown() => string.Join(",", manager.GetComponentsInChildren<UILabel>().Select(l => l.text));
            Assert.Equal("m0", Shown());
            // Trace: m0 shows at once and each 1.1 seconds brings in the next queued message, so
            // the three messages appear at about 0, 1.1 and 2.2 seconds.
            Run(1.1f);
            Assert.Equal("m0,m1", Shown());
            Run(1.1f);
            Assert.Equal("m0,m1,m2", Shown());
        }
    }
}
