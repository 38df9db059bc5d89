// Rules of first-commit files that joined the build with the game's widgets.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ScrollBarPoolTests : EngineTest
    {
        private readonly ScrollBarPool pool;
        private readonly List<ScrollableCell> cells = new List<ScrollableCell>();
        private readonly RectTransform viewport;
        private readonly Transform list;

        // A view from y -50 to 50 over ten cells 40 high, cell i from 10 - 40 i to 50 - 40 i: cells 0 to 2 are in view.
        public ScrollBarPoolTests()
        {
            pool = new GameObject("Pool").AddComponent<ScrollBarPool>();
            viewport = (RectTransform)new GameObject("Viewport", typeof(RectTransform)).transform;
            list = new GameObject("List", typeof(RectTransform)).transform;
            viewport.sizeDelta = new Vector2(100f, 100f);
            for (int i = 0; i < 10; i++)
            {
                var cell = new GameObject("Cell" + i, typeof(RectTransform)).AddComponent<ScrollableCell>();
                cell.transform.SetParent(list, false);
                ((RectTransform)cell.transform).sizeDelta = new Vector2(100f, 40f);
                // Centres at 30 - 40 i with a height of 40.
                cell.transform.localPosition = new Vector3(0f, 30f - 40f * i, 0f);
                cells.Add(cell);
            }
        }

        /// <summary>
        /// Lists the indices of cells whose "content" child is active, for example "0,1,2".
        /// </summary>
        private string Enabled() => string.Join(",", cells.Select((c, i) => c.transform.Find("content").gameObject.activeSelf ? i.ToString() : null).Where(s => s != null));

        [Fact]
        public void TheWindowStartsOnAndCellsOutOfViewAtItsEdgesGoOff()
        {
            // The window 0 to 3 is switched on at once, including cell 3, which spans -110 to -70
            // and is out of view.
            pool.SetupCellsVisibility(cells, viewport, 0, 3);
            Assert.Equal("0,1,2,3", Enabled());
            Run(0.3f);
            // After 0.3 s, cell 3 at the edge has been switched off.
            Assert.Equal("0,1,2", Enabled());
        }

        [Fact]
        public void TheWindowFollowsTheScrollOneCellAFrame()
        {
            pool.SetupCellsVisibility(cells, viewport, 0, 2);
            // Moving the list up by 90 puts cell i from 100 - 40 i to 140 - 40 i, so cells 2 to 4
            // are now in view.
            list.localPosition = new Vector3(0f, 90f, 0f);
            StandInHost.Step(Frame);
            // After a single frame only cell 0 has dropped out.
            Assert.Equal("1,2", Enabled());
            Run(0.3f);
            // After 0.3 s, cell 1 is off and cells 3 and 4 are on.
            Assert.Equal("2,3,4", Enabled());
        }

        [Fact]
        public void ACollapsedWindowIsRebuiltFromTheFirstCellInView()
        {
            // A window of just cell 6, which spans -230 to -190 and is far out of view.
            pool.SetupCellsVisibility(cells, viewport, 6, 6);
            Assert.Equal("6", Enabled());
            Run(0.3f);
            // The window is rebuilt from cell 0, the first cell in view.
            Assert.Equal("0,1,2", Enabled());
        }
    }

    public class WidgetCallersTests : EngineTest
    {
        [Fact]
        public void TickGroupTitlesTheButtonAndShowsTheTickByStateSkippingWhatIsUnset()
        {
            var group = new UITickGroup { tickUIButtonExt = new GameObject("Tick").AddComponent<UIButtonExt>(), tickUISprite = new GameObject("Mark").AddComponent<UISprite>() };
            // The string key resolves to "Play" for the button's title.
            group.Setup(GameStrings.Common_Play, true);
            Assert.Equal("Play", group.tickUIButtonExt.titleLabel.text);
            Assert.True(group.tickUISprite.gameObject.activeSelf);
            // The tick follows the state passed in each time.
            group.UpdateTick(false);
            Assert.False(group.tickUISprite.gameObject.activeSelf);
            // Both fields are unset here; the test only requires that Setup does not throw.
            new UITickGroup().Setup("x", true);
        }

        [Fact]
        public void TaskPopupShowsQueuedMessagesInTurnAndFadesOutAfterTheLast()
        {
            var popup = new GameObject("Popup").AddComponent<UITaskPopup>();
            UILabel label = popup.GetComponentInChildren<UILabel>();
            // The label starts fully transparent.
            Assert.Equal(0f, label.alpha);
            popup.ShowMessage("first");
            popup.ShowMessage("second");
            Run(0.6f);
            // Messages queued together are shown one after another: the first at 0.6 s, the second
            // at 1.2 s.
            Assert.Equal(("first", 1f), (label.text, label.alpha));
            Run(0.6f);
            Assert.Equal(("second", 1f), (label.text, label.alpha));
            Run(1.5f);
            // After the last message, the label has faded out by 2.7 s.
            Assert.Equal(0f, label.alpha);
        }

        [Fact]
        public void AlertElementsTakeTheTargetsAlphaTimesTheirOwnAndColourTagsFollow()
        {
            var go = new GameObject("Alert");
            go.SetActive(false);
            var elements = go.AddComponent<UGUIAlertAnimatedElements>();
            var image = new GameObject("Icon").AddComponent<Image>();
            image.color = new Color(1f, 1f, 1f, 0.5f);
            var text = new GameObject("Message").AddComponent<Text>();
            text.text = "<color=#FF0000>red</color>";
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The private arrays are filled by reflection while the object is inactive, so they
            // are in place before activation.
            typeof(UGUIAlertAnimatedElements).GetField("animatedImages", flags).SetValue(elements, new[] { image });
            typeof(UGUIAlertAnimatedElements).GetField("animatedText", flags).SetValue(elements, new[] { text });
            go.SetActive(true);
            go.transform.Find("targetImage").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
            go.transform.Find("targetText").GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.2f);

            elements.ShowElements();
            Run(0.1f);
            // The target image's alpha 0.4 times the image's own 0.5 gives 0.2.
            Assert.Equal(0.2f, image.color.a, 3);
            Assert.Equal(0.2f, text.color.a, 3);
            // The text gets 0.2 x 1 = 0.2, and the colour tag gains the matching alpha: 0.2 x 255
            // = 51, which is 33 in hex.
            Assert.Equal("<color=#FF000033>red</color>", text.text);
        }
    }
}
