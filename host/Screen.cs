// What the host's "show" prints and where "tap" and "type" look: the visible texts, buttons and input fields of the
// active screen, then of any other active object at the scene's root (pop-ups, modal windows), indented by hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Screen
    {
        // ScreensManager.Instance looks for the object "Root", which a test's scene may not have.
        private static GameObject ActiveScreen =>
            GameObject.Find("Root") != null && ScreensManager.Instance != null ? ScreensManager.Instance.ActiveScreen : null;

        // The active screen first, then the other active objects beside the screens under Root (modal windows), then
        // the other active roots of the scene.
        private static IEnumerable<GameObject> Areas()
        {
            GameObject active = ActiveScreen;
            if (active != null && active.activeInHierarchy) yield return active;
            Transform screensRoot = GameObject.Find("Root")?.transform;
            if (screensRoot != null)
                foreach (Transform t in screensRoot)
                    if (t.gameObject.activeInHierarchy && !ScreensManager.Instance.screens.Contains(t.gameObject)) yield return t.gameObject;
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.parent == null && t != screensRoot && t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public static string Describe()
        {
            var text = new StringBuilder();
            GameObject active = ActiveScreen;
            if (active == null || !active.activeInHierarchy) text.AppendLine("screen: (none)");
            foreach (GameObject area in Areas())
            {
                var lines = new StringBuilder();
                foreach (Transform child in area.transform) Append(lines, child, 1);
                if (area == active) text.AppendLine("screen: " + area.name).Append(lines);
                else if (lines.Length > 0) text.AppendLine("also: " + area.name).Append(lines);
            }
            return text.ToString();
        }

        // A button is "[Name] label", a text "\"text\"", an input field "<Name> \"text\"", a progress bar "(Parent/Name) 80%",
        // a minimap's player "minimap friend at 50,25", a control point "point A at 50,50 held: none, capture: 40% yours", a trigger
        // zone's pointer "pointer EvacuationPointer at 0,480 (off screen)", an ability's button "ability Mine charging 40%" (or
        // "ready", "cooldown 60%", "locked"), an active perk "perk perk_game_icon_3"; what lies inside a printed element is indented
        // one step further.
        private static void Append(StringBuilder lines, Transform t, int depth, Component skip = null)
        {
            if (!t.gameObject.activeSelf) return;
            GameObject go = t.gameObject;
            string line = null;
            Component label = null;
            bool inside = true;
            if (IsButton(go))
            {
                label = FirstText(t);
                line = "[" + go.name + "]" + (label != null ? " " + TextOf(label) : "") + (IsEnabled(go) ? "" : " (disabled)");
            }
            else if (go.GetComponent<InputField>() is InputField field && field.enabled)
            {
                line = "<" + go.name + "> \"" + Escape(field.text) + "\"";
                inside = false;
            }
            else if (VisibleText(go) is Component text && text != skip)
            {
                line = "\"" + TextOf(text) + "\"";
            }
            else if (go.GetComponent<UIProgressBar>() is UIProgressBar bar && bar.enabled)
            {
                line = "(" + t.parent.name + "/" + go.name + ") " + Mathf.RoundToInt(bar.value * 100f) + "%";
                // A player's bar shows where on the screen it stands.
                if (t.parent.GetComponent<PlayerStatsUIController>() != null)
                    line += " at " + Mathf.RoundToInt(t.parent.localPosition.x) + "," + Mathf.RoundToInt(t.parent.localPosition.y);
            }
            else if (go.GetComponent<MinimapPlayerUIController>() != null)
            {
                // A player on the minimap: the local player, a friend or an enemy, where it stands from the map's corner.
                line = "minimap " + t.Find("bgImage").GetComponent<Image>().sprite.name.Replace("PointSprite", "") + " at " + At(t);
            }
            else if (go.GetComponent<ControlPointUIController>() != null)
            {
                // A control point: its letter, who holds it and how far a capture has gone, by whose side.
                Image capturing = t.Find("capturingImage").GetComponent<Image>();
                line = "point " + t.Find("markText").GetComponent<Text>().text + " at " + At(t) + " held: " + Side(t.Find("scoringImage").GetComponent<Image>().color)
                    + (capturing.fillAmount > 0f ? ", capture: " + Mathf.RoundToInt(capturing.fillAmount * 100f) + "% " + Side(capturing.color) : "");
                inside = false;
            }
            else if (go.GetComponent<UIPointer>() != null)
            {
                line = "pointer " + go.name.Replace("(Clone)", "") + " at " + At(t) + (t.Find("arrowTransform").gameObject.activeSelf ? " (off screen)" : "");
            }
            else if (go.GetComponent<UIAbilityButtonWidget>() != null)
            {
                // An ability's button, by the group its state shows: charging with its energy, ready (its button inside),
                // cooling down with its progress, locked.
                line = "ability " + go.name + " " + (Shown(t, "lockGroupTransform") ? "locked"
                    : Shown(t, "activeGroupTransform") ? "ready"
                    : Shown(t, "cooldownGroupTransform") ? "cooldown " + Percent(t.Find("cooldownGroupTransform/cooldownActiveUISprite"))
                    : "charging " + Percent(t.Find("noactiveGroupTransform/energyNoanimationUISprite")));
            }
            else if (go.GetComponent<HumanPlayerPerkCellUIController>() != null)
            {
                line = "perk " + t.Find("perkIconUISprite").GetComponent<UISprite>().spriteName;
            }
            if (line != null) lines.Append(' ', depth * 2).AppendLine(line);
            if (!inside) return;
            foreach (Transform child in t) Append(lines, child, line != null ? depth + 1 : depth, label ?? skip);
        }

        private static bool Shown(Transform t, string child) => t.Find(child).gameObject.activeSelf;

        private static string Percent(Transform sprite) => Mathf.RoundToInt(sprite.GetComponent<UISprite>().fillAmount * 100f) + "%";

        private static string At(Transform t) => Mathf.RoundToInt(t.localPosition.x) + "," + Mathf.RoundToInt(t.localPosition.y);

        // A control point's colour as the side it stands for.
        private static string Side(Color color) =>
            color == ControlPointsUIWidget.Instance.UserTeamColor ? "yours" : color == ControlPointsUIWidget.Instance.OpponentTeamColor ? "theirs" : "none";

        private static bool IsButton(GameObject go) =>
            go.GetComponent<Button>() is Button b && b.enabled || go.GetComponent<UIButton>() != null;

        private static bool IsEnabled(GameObject go) =>
            go.GetComponent<Button>() is Button b && b.enabled ? b.interactable : go.GetComponent<UIButton>().isEnabled;

        // A shown text on the object: an enabled NGUI label, Unity UI text or TextMeshPro text that is not empty.
        private static Component VisibleText(GameObject go)
        {
            foreach (Component c in go.GetComponents<Behaviour>())
                if (((Behaviour)c).enabled && RawText(c) is string s && s.Length > 0) return c;
            return null;
        }

        private static string RawText(Component c) =>
            c is UILabel l ? l.text : c is Text t ? t.text : c is TMPro.TMP_Text m ? m.text : null;

        private static Component FirstText(Transform t) =>
            t.gameObject.GetComponentsInChildren<Transform>().Select(x => VisibleText(x.gameObject)).FirstOrDefault(c => c != null);

        private static string TextOf(Component c) => Escape(RawText(c));

        private static string Escape(string s) => s.Replace("\r", "").Replace("\n", "\\n");

        private static IEnumerable<GameObject> Visible() =>
            Areas().SelectMany(a => a.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);

        private static bool Matches(string name, string wanted) => string.Equals(name?.Trim(), wanted.Trim(), StringComparison.OrdinalIgnoreCase);

        // The visible button named so, or else the one whose label reads so, or else the one at the path.
        public static GameObject FindButton(string name)
        {
            List<GameObject> buttons = Visible().Where(IsButton).ToList();
            return buttons.FirstOrDefault(b => Matches(b.name, name))
                ?? buttons.FirstOrDefault(b => FirstText(b.transform) is Component l && Matches(RawText(l), name))
                ?? buttons.FirstOrDefault(b => OnPath(b.transform, name));
        }

        // A path "Parent/Child": the object's name preceded by as many of its ancestors' names as needed.
        private static bool OnPath(Transform t, string path)
        {
            string[] names = path.Split('/');
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || !Matches(t.name, names[i])) return false;
            return names.Length > 1;
        }

        public static bool IsButtonEnabled(GameObject button) => IsEnabled(button);

        // The visible object named so, or at the path.
        public static GameObject FindObject(string name) =>
            Visible().FirstOrDefault(g => g.activeInHierarchy && (Matches(g.name, name) || OnPath(g.transform, name)));

        public static InputField FindInputField(string name) =>
            Visible().Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.enabled && (Matches(f.name, name) || OnPath(f.transform, name)));
    }
}
