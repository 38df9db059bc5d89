/*
 * Drives the host's text command interpreter, Commands, against objects built in the scene, and
 * checks both what it writes to a StringWriter and which click handlers it fires. Both NGUI-style
 * UIButton objects and uGUI Button objects are built, so each command is checked on both kinds.
 * The tests expect "show" to list each button, "tap" to find a button by its name, its label or a
 * slash-separated path of ancestor names, and "type" to find an input field by the same path form.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HostCommandsTests : EngineTest
    {
        [Fact]
        public void TapClicksAVisibleButtonByNameOrLabel()
        {
            var popup = new GameObject("Popup");
            var ok = new GameObject("OkButton");
            ok.transform.SetParent(popup.transform);
            var button = ok.AddComponent<UIButton>();
            // One counter for each UI system, so each tap can be traced to the button it reached.
            int nguiClicks = 0, uguiClicks = 0;
            EventDelegate.Add(button.onClick, () => nguiClicks++);
            var label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.SetParent(ok.transform);
            // The label reads "OK", unlike the object name OkButton and the "ok" typed later, so
            // the tap below reaches this button through its label.
            label.text = "OK";
            // A uGUI object needs a RectTransform, so it is created with one. This Button has no
            // label, so it can be tapped only by its name.
            var close = new GameObject("Close", typeof(RectTransform)).AddComponent<Button>();
            close.transform.SetParent(popup.transform);
            close.onClick.AddListener(() => uguiClicks++);
            var output = new StringWriter();
            var commands = new Commands(output);

            commands.Run("show");
            // The show listing prints the object name in brackets, followed by the label text.
            Assert.Contains("[OkButton] OK", output.ToString());
            commands.Run("tap ok");
            commands.Run("tap Close");
            Assert.Equal(1, nguiClicks);
            Assert.Equal(1, uguiClicks);
            // An inactive button no longer counts as visible, so this tap fires nothing, leaves
            // the count at 1 and writes a "nothing to tap" line instead.
            close.gameObject.SetActive(false);
            commands.Run("tap Close");
            Assert.Equal(1, uguiClicks);
            Assert.Contains("nothing to tap: Close", output.ToString());
        }

        [Fact]
        public void TapAndTypeTakeAPathOfAncestorsNamesToTellLikeNamedObjectsApart()
        {
            var list = new GameObject("List");
            var clicks = new List<string>();
            // Each cell holds a child named Buy, so the bare name Buy is ambiguous. Each handler
            // records the name of its own cell.
            foreach (string cellName in new[] { "Cell1", "Cell2" })
            {
                var cell = new GameObject(cellName);
                cell.transform.SetParent(list.transform);
                var buy = new GameObject("Buy");
                buy.transform.SetParent(cell.transform);
                // Since C# 5, foreach gives each iteration a fresh cellName, so each lambda
                // records its own cell.
                EventDelegate.Add(buy.AddComponent<UIButton>().onClick, () => clicks.Add(cellName));
            }
            var form = new GameObject("Form", typeof(RectTransform));
            var field = new GameObject("Name", typeof(RectTransform)).AddComponent<InputField>();
            field.transform.SetParent(form.transform);
            var output = new StringWriter();
            var commands = new Commands(output);

            // Trace: "Buy" alone reaches Cell1's button, the first one. "Cell2/Buy" reaches the
            // second and "List/Cell1/Buy" the first again. "Cell3/Buy" names no existing parent,
            // and "List/Buy" skips the Cell level, so neither taps anything. The clicks are
            // therefore Cell1, Cell2, Cell1.
            foreach (string name in new[] { "Buy", "Cell2/Buy", "List/Cell1/Buy", "Cell3/Buy", "List/Buy" }) commands.Run("tap " + name);
            Assert.Equal(new[] { "Cell1", "Cell2", "Cell1" }, clicks);
            Assert.Contains("nothing to tap: Cell3/Buy", output.ToString());
            Assert.Contains("nothing to tap: List/Buy", output.ToString());
            // "type" takes the same path form for its target, and the rest of the line is the text
            // that goes into the field.
            commands.Run("type Form/Name Bob");
            Assert.Equal("Bob", field.text);
        }
    }
}
