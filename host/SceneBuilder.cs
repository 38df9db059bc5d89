// Builds the game's scene as the engine's scene file would: Root with ScreensManager (fade widget, camera), one child a
// screen for each screen class in the build, and the scene objects that the screens use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class SceneBuilder
    {
        // The screen classes in the build, each under the name ScreensManager switches to: the class name without
        // "Manager" (MainLobbyUIManager is "MainLobbyUI").
        public static IEnumerable<Type> ScreenTypes() =>
            typeof(ScreensManager).Assembly.GetTypes()
                .Where(t => typeof(ScreenUIManager).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("UIManager"))
                .OrderBy(t => t.Name, StringComparer.Ordinal);

        public static string ScreenName(Type screenType) => screenType.Name.Substring(0, screenType.Name.Length - "Manager".Length);

        public static void Build(string sceneName)
        {
            var root = new GameObject("Root");
            root.SetActive(false);

            new GameObject(typeof(MonobehaviourManager).Name).AddComponent<MonobehaviourManager>();
            new GameObject(typeof(MoneyModalWindowUIManager).Name).AddComponent<MoneyModalWindowUIManager>();

            var screensManager = root.AddComponent<ScreensManager>();
            var fadeCamera = new GameObject("FadeCamera").AddComponent<Camera>();
            fadeCamera.transform.SetParent(root.transform, false);
            var fade = new GameObject("FadeWidget", typeof(RectTransform)).AddComponent<Image>();
            fade.transform.SetParent(fadeCamera.transform, false);
            Assign(screensManager, "fadeWidget", fade);

            var screens = new List<GameObject>();
            foreach (Type type in ScreenTypes())
            {
                var screen = new GameObject(ScreenName(type));
                screen.transform.SetParent(root.transform, false);
                screen.AddComponent(type);
                screens.Add(screen);
            }
            screensManager.screens = screens.ToArray();

            GameObject start = screens.FirstOrDefault(s => s.name == ScreensManager.INIT_SCREEN_UI_SCREEN_NAME)
                ?? screens.FirstOrDefault(s => s.name == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
            Assign(screensManager, "startScreen", start);

            root.SetActive(true);
        }

        // Sets a serialized field as the scene file would, dropping the object that the engine stand-in made for it.
        private static void Assign(Component component, string field, object value)
        {
            FieldInfo f = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object old = f.GetValue(component);
            GameObject made = old as GameObject ?? (old as Component)?.gameObject;
            if (made != null && made.transform.parent == component.transform && made.name == field) UnityEngine.Object.DestroyImmediate(made);
            f.SetValue(component, value);
        }
    }
}
