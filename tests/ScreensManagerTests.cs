/*
 * Tests ScreensManager's stack of screens in a scene built in code. The root is kept inactive
 * while the manager, a camera, a fade image, four recording screens, the money window and a
 * MonobehaviourManager are attached, and is then activated so the manager starts on the lobby.
 * RecordingScreen logs the switch-on and switch-off calls and the parameters it received. Tests
 * push and pop, advance time with Run, and then check the active screen, the fade's alpha and
 * those records.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Records what ScreensManager tells the screen as it switches.
    public class RecordingScreen : ScreenUIManager
    {
        public readonly List<string> messages = new List<string>();
        public Dictionary<string, object> passed;

        /// <summary>
        /// Being private, it can only be reached by name, not through an override; it keeps the
        /// current description's PassedParams for the pop tests to read.
        /// </summary>
        private void OnScreenWasSwitchOn()
        {
            messages.Add("on");
            passed = ScreensManager.Instance.CurrentScreenDescription.PassedParams;
        }

        private void OnScreenWillSwitchOff() => messages.Add("off");

        /// <summary>
        /// Returning true after PopScreen is what lets BackKeyPopsTheActiveScreen return to the
        /// lobby.
        /// </summary>
        protected override bool OnAndroidBackButton()
        {
            ScreensManager.Instance.PopScreen();
            return true;
        }
    }

    public class ScreensManagerTests : EngineTest
    {
        private readonly ScreensManager manager;
        private readonly Image fade;

        public ScreensManagerTests()
        {
            var root = new GameObject("Root");
            // Unity calls Awake on an inactive object's components only once it is activated, so
            // the manager wakes up with its screens, fade and startScreen already set.
            root.SetActive(false);
            manager = root.AddComponent<ScreensManager>();
            new GameObject("Camera").AddComponent<Camera>().transform.SetParent(root.transform);
            fade = new GameObject("Fade").AddComponent<Image>();
            manager.fadeWidget = fade;
            manager.screens = new[] { ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, "A", "B", "C" }.Select(n =>
            {
                var s = new GameObject(n);
                s.transform.SetParent(root.transform);
                s.AddComponent<RecordingScreen>();
                return s;
            }).ToArray();
            manager.startScreen = manager.screens[0];
            new GameObject("MoneyModalWindow").AddComponent<MoneyModalWindowUIManager>().transform.SetParent(root.transform);
            new GameObject("Manager").AddComponent<MonobehaviourManager>();
            root.SetActive(true);
            // 1.5 seconds let the start screen's fade-in finish; the first test checks that the
            // fade ends clear and no longer catches raycasts.
            Run(1.5f);
        }

        private string Active => manager.ActiveScreen.name;

        private RecordingScreen ScreenNamed(string name) => manager.screens.First(s => s.name == name).GetComponent<RecordingScreen>();

        [Fact]
        public void StartScreenFadesInAndTheFadeEndsClear()
        {
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, Active);
            Assert.True(fade.color.a < 0.1f);
            Assert.False(fade.raycastTarget);
            Assert.False(UILoadingIndicatorFactory.IsShown);
        }

        [Fact]
        public void FadeOutReachesFullAlphaBeforeTheSwitch()
        {
            manager.PushScreen("A");
            // At 0.25 seconds the lobby is still active and the fade is about half-opaque; by 0.55
            // A is active with alpha above 0.85, and a second later the fade is clear.
            Run(0.25f);
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, Active);
            Assert.InRange(fade.color.a, 0.3f, 0.7f);
            Run(0.3f);
            Assert.Equal("A", Active);
            Assert.True(fade.color.a > 0.85f);
            Run(1f);
            Assert.True(fade.color.a < 0.1f);
        }

        [Fact]
        public void PopHandsPopParamsToTheScreenBelow()
        {
            manager.PushScreen("A", new Dictionary<string, object> { { "k", 1 } });
            Run(1.5f);
            // The third argument holds B's pop params: when B is popped, A receives k = 2, not the
            // 1 it was pushed with.
            manager.PushScreen("B", null, new Dictionary<string, object> { { "k", 2 } });
            Run(1.5f);
            Assert.Equal("B", Active);
            Assert.Equal("A", manager.PreviousScreenName);

            manager.PopScreen();
            Run(1.5f);
            Assert.Equal("A", Active);
            Assert.Equal("B", manager.PreviousScreenName);
            Assert.Equal(2, ScreenNamed("A").passed["k"]);
            Assert.Contains("off", ScreenNamed("B").messages);
        }

        [Fact]
        public void PopToAScreenBelowDropsTheScreensAbove()
        {
            manager.PushScreen("A");
            manager.PushScreen("B");
            manager.PushScreen("C", null, new Dictionary<string, object> { { "from", "C" } });
            Run(2f);
            // Popping back to A drops B and C together: A receives C's pop params, C becomes the
            // previous screen, and one more pop reaches the lobby.
            manager.PopToScreen("A");
            Run(2f);
            Assert.Equal("A", Active);
            Assert.Equal("C", manager.PreviousScreenName);
            Assert.Equal("C", ScreenNamed("A").passed["from"]);
            manager.PopScreen();
            Run(2f);
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, Active);
        }

        [Fact]
        public void PopToAScreenNotOnTheStackReplacesTheTop()
        {
            manager.PushScreen("A", null, new Dictionary<string, object> { { "p", 7 } });
            Run(2f);
            // C is not on the stack, so it replaces A: it receives A's pop params (p = 7), and a
            // pop leads straight to the lobby.
            manager.PopToScreen("C");
            Run(2f);
            Assert.Equal("C", Active);
            Assert.Equal(7, ScreenNamed("C").passed["p"]);
            manager.PopScreen();
            Run(2f);
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, Active);
        }

        [Fact]
        public void ALaterPushCancelsADelayedOne()
        {
            // The fifth argument delays the push by 1 second; B, pushed at 0.5 seconds, cancels
            // it, so A never gets a switch call.
            manager.PushScreen("A", null, null, null, 1f);
            Run(0.5f);
            manager.PushScreen("B");
            Run(3f);
            Assert.Equal("B", Active);
            Assert.Empty(ScreenNamed("A").messages);
        }
    
        [Fact]
        public void BackKeyPopsTheActiveScreen()
        {
            manager.PushScreen("A");
            Run(1.5f);
            StandInHost.PressKey(KeyCode.Escape);
            Run(1.5f);
            Assert.Equal(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, Active);
        }

        [Fact]
        public void NotEnoughMoneyOpensTheMoneyWindowAndAScreenChangeClosesIt()
        {
            int closed = 0;
            MoneyModalWindowUIManager.Instance.onProductsClosedDelegates += () => closed++;
            ScreenNamed(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME).ResolveNotEnoughMoney(100, EMoneyType.Soft);
            Assert.True(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            manager.PushScreen("A");
            // Checked right after PushScreen, with no Run in between: the push itself closes the
            // money window, and the closed delegate fires exactly once.
            Assert.False(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void CloneChildrensLeavesExactlyTheCountCopiedFromTheFirstChild()
        {
            var grid = new GameObject("Grid").transform;
            var template = new GameObject("Cell");
            template.AddComponent<RecordingScreen>();
            template.transform.SetParent(grid);
            // From a single child, a count of 3 gives three children, of which the first is the
            // template itself and the copies keep its name and components. A count of 1 returns
            // only the template, and a parent without children gives an empty list.
            List<GameObject> cells = UIManager.CloneChildrens(grid, 3);
            Assert.Equal(3, grid.childCount);
            Assert.Same(template, cells[0]);
            Assert.All(cells, c => Assert.Equal("Cell", c.name));
            Assert.NotNull(cells[2].GetComponent<RecordingScreen>());
            Assert.Equal(new[] { template }, UIManager.CloneChildrens(grid, 1));
            Assert.Empty(UIManager.CloneChildrens(new GameObject("Empty").transform, 2));
        }
    }
}
