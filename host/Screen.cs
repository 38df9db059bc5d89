// What the host's "show" prints: the active screen and the active objects under it, indented by hierarchy.
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Screen
    {
        public static string Describe()
        {
            var text = new StringBuilder();
            ScreensManager manager = ScreensManager.Instance;
            GameObject active = manager != null ? manager.ActiveScreen : null;
            if (active == null || !active.activeInHierarchy)
            {
                text.AppendLine("screen: (none)");
                return text.ToString();
            }
            text.AppendLine("screen: " + active.name);
            foreach (Transform child in active.transform) Append(text, child, 1);
            return text.ToString();
        }

        private static void Append(StringBuilder text, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            text.Append(' ', depth * 2).AppendLine(t.name);
            foreach (Transform child in t) Append(text, child, depth + 1);
        }
    }
}
