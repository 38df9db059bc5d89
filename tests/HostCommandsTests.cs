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
            int nguiClicks = 0, uguiClicks = 0;
            EventDelegate.Add(button.onClick, () => nguiClicks++);
            var label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.SetParent(ok.transform);
            label.text = "OK";
            var close = new GameObject("Close", typeof(RectTransform)).AddComponent<Button>();
            close.transform.SetParent(popup.transform);
            close.onClick.AddListener(() => uguiClicks++);
            var output = new StringWriter();
            var commands = new Commands(output);

            commands.Run("show");
            Assert.Contains("[OkButton] OK", output.ToString());
            commands.Run("tap ok");
            commands.Run("tap Close");
            Assert.Equal(1, nguiClicks);
            Assert.Equal(1, uguiClicks);
            close.gameObject.SetActive(false);
            commands.Run("tap Close");
            Assert.Equal(1, uguiClicks);
            Assert.Contains("nothing to tap: Close", output.ToString());
        }
    }
}
