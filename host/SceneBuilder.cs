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
    public static partial class SceneBuilder
    {
        // The screen classes in the build, each under the name ScreensManager switches to: the class name without
        // "Manager" (MainLobbyUIManager is "MainLobbyUI"). A screen is a ScreenUIManager, or a UIManager whose name is
        // one of ScreensManager's screen names.
        public static IEnumerable<Type> ScreenTypes()
        {
            var names = typeof(ScreensManager).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string)).Select(f => (string)f.GetValue(null)).ToList();
            return typeof(ScreensManager).Assembly.GetTypes()
                .Where(t => typeof(UIManager).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("UIManager")
                            && (typeof(ScreenUIManager).IsAssignableFrom(t) || names.Contains(ScreenName(t))))
                .OrderBy(t => t.Name, StringComparer.Ordinal);
        }

        // A scene object: a new GameObject named after the component, under the parent, active or not.
        private static T Add<T>(Transform parent, bool active) where T : Component
        {
            var go = new GameObject(typeof(T).Name.Replace("UIManager", string.Empty));
            go.SetActive(active);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public static string ScreenName(Type screenType) => screenType.Name.Substring(0, screenType.Name.Length - "Manager".Length);

        public static void Build(string sceneName)
        {
            var root = new GameObject("Root");
            root.SetActive(false);

            Add<MonobehaviourManager>(null, true);
            Add<TutorialUIManager>(null, true);
            Add<TopBarUIManager>(null, true);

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
                SetUp(screen.AddComponent(type));
                screens.Add(screen);
            }
            screensManager.screens = screens.ToArray();
            Add<MoneyModalWindowUIManager>(root.transform, false);
            Add<CardsModalWindowUIManager>(root.transform, false);
            Add<ExperienceModalWindowUIManager>(root.transform, false);

            GameObject start = screens.FirstOrDefault(s => s.name == ScreensManager.INIT_SCREEN_UI_SCREEN_NAME)
                ?? screens.FirstOrDefault(s => s.name == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
            Assign(screensManager, "startScreen", start);

            root.SetActive(true);
        }

        // What a screen's scene sets up beyond its fields: the template cell of each list (UIManager.CloneChildrens
        // copies a grid's first child), fixed cells, and listeners set in the editor.
        private static void SetUp(Component screen)
        {
            if (screen is MainLobbyUIManager lobby)
            {
                var ratings = Field<RatingsUIButton>(lobby, "ratingsButton");
                EventDelegate.Set(ratings.gameObject.AddComponent<UIButton>().onClick, ratings.OnBtnClicked);
                var offers = Field<OffersUIWidget>(lobby, "offersWidget");
                Set(offers, "offersSells", new[] { Cell<OfferSuggestCellUIController>(offers.transform, "Offer1"), Cell<OfferSuggestCellUIController>(offers.transform, "Offer2") });
                var offer = Field<UIOfferWidget>(lobby, "offerWidget");
                Field<UILabel>(offer, "lastChanceLabel").transform.SetParent(Field<GameObject>(offer, "lastChanceGroup").transform, false);
                var perks = Field<UIPerksLobbyWidget>(lobby, "perksWidget");
                Cell<UIPerkSlotController>(Field<UIGridExt>(perks, "perksSlotsUIGridExt").transform, "PerkSlot");
                Cell<UIPerkTableCellController>(Field<UIGridExt>(perks, "perksTableUIGridExt").transform, "PerkCell");
            }
            SetUpShop(screen);
        }

        private static T Field<T>(object owner, string field) =>
            (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

        private static void Set(object owner, string field, object value) =>
            owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);

        // A child cell of the component's type under the parent.
        private static T Cell<T>(Transform parent, string name) where T : Component
        {
            var cell = new GameObject(name);
            cell.transform.SetParent(parent, false);
            return cell.AddComponent<T>();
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
