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
            // Root starts inactive so that no component added beneath it wakes before the whole
            // scene is wired; the activation at the end of Build wakes them together.
            root.SetActive(false);
            root.AddComponent<UIRoot>();

            // MonobehaviourManager and the tutorial overlay sit at the scene's root, outside Root,
            // and are active at once.
            Add<MonobehaviourManager>(null, true);
            // The tutorial overlay's mentor (its text in it), finger and arrow lie in its content group.
            var tutorial = Add<TutorialUIManager>(null, true);
            Into(tutorial, "mentorLabel", "mentorWidget");
            foreach (string part in new[] { "mentorWidget", "fingerTouchSprite", "arrowSprite" }) Into(tutorial, part, "contentGroup");
            // The top bar's parts lie in its content group, which is off until a screen shows the bar; the XP and league
            // bars' parts in their groups. It is a uGUI canvas's part, so it and the parts made under it have a RectTransform.
            var topBar = new GameObject("TopBar", typeof(RectTransform)).AddComponent<TopBarUIManager>();
            // Read through reflection because the field is not public; it is the group that the
            // top bar's other children move under below.
            var bar = Get<GameObject>(topBar, "contentGroup");
            foreach (string part in new[] { "expUIProgressBar", "expUICounter", "levelUICounter", "newAchievementsIndicator" }) Into(topBar.ExpBar, part, "expUIGameObject");
            foreach (string part in new[] { "cupsUIProgressBar", "cupsUICounter", "rankUICounter", "leagueIcon" }) Into(topBar.LeaguesBar, part, "leaguesUIGameObject");
            // The children are copied with ToList before any move, because reparenting while
            // enumerating the transform would change what is being enumerated; every direct child
            // except the group itself goes into the group.
            foreach (Transform part in topBar.transform.Cast<Transform>().ToList()) if (part.gameObject != bar) part.SetParent(bar.transform, false);
            // Turned off only after the moves, so every part of the bar starts hidden along with
            // it.
            bar.SetActive(false);

            // ScreensManager is added while Root is inactive, so its Awake waits until Root is
            // activated, after its screens, fade widget and start screen are set.
            var screensManager = root.AddComponent<ScreensManager>();
            var fadeCamera = new GameObject("FadeCamera").AddComponent<Camera>();
            fadeCamera.transform.SetParent(root.transform, false);
            // A UI camera: it shows the screen's pixels around its centre.
            fadeCamera.orthographic = true;
            // An orthographic size is half the view's height in world units, so dividing the pixel
            // height by two makes one unit one pixel; a 1080-pixel-high screen gives 540.
            fadeCamera.orthographicSize = UnityEngine.Screen.height / 2f;
            // The top bar wakes before the scene has a camera; it takes the one the screens find.
            topBar.mCamera = fadeCamera;
            var fade = new GameObject("FadeWidget", typeof(RectTransform)).AddComponent<Image>();
            fade.transform.SetParent(fadeCamera.transform, false);
            // The field's previous object is destroyed only when it is a child of the
            // ScreensManager's object named "fadeWidget"; the new Image then takes its place.
            Assign(screensManager, "fadeWidget", fade);

            var screens = new List<GameObject>();
            // Screens are built in ScreenTypes' ordinal order, each under Root and named by
            // ScreenName.
            foreach (Type type in ScreenTypes())
            {
                var screen = new GameObject(ScreenName(type));
                screen.transform.SetParent(root.transform, false);
                // Under the inactive Root the screen's Awake is deferred, so SetUp wires its
                // template cells and listeners before the screen wakes.
                SetUp(screen.AddComponent(type));
                screens.Add(screen);
            }
            // The array follows the same ordinal order; the modal windows added next sit under
            // Root but are not in it.
            screensManager.screens = screens.ToArray();
            // These windows are made inactive on their own objects, so they stay hidden even after
            // Root is activated.
            Add<MoneyModalWindowUIManager>(root.transform, false);
            Add<CardsModalWindowUIManager>(root.transform, false);
            Add<ExperienceModalWindowUIManager>(root.transform, false);

            // Starts on the init screen when one was built, else on the main lobby; when neither
            // exists, start is null and null is assigned.
            GameObject start = screens.FirstOrDefault(s => s.name == ScreensManager.INIT_SCREEN_UI_SCREEN_NAME)
                ?? screens.FirstOrDefault(s => s.name == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
            Assign(screensManager, "startScreen", start);

            // Activating Root wakes every component beneath it whose own object is active.
            root.SetActive(true);
        }

        // What a screen's scene file holds beyond the wiring: each list's template cell (UIManager.CloneChildrens copies
        // the first child), the lists of parts, and the listeners set in the editor.
        private static void SetUp(Component screen)
        {
            // At most one branch runs for a screen, and every screen then goes through SetUpShop
            // and SetUpMatch at the end.
            if (screen is MainLobbyUIManager lobby)
            {
                var ratings = Get<RatingsUIButton>(lobby, "ratingsButton");
                // A plain UIButton on the ratings button's object and its existing UIButtonExt
                // both send clicks to the same handler; EventDelegate.Set replaces a list's
                // delegates rather than adding to them.
                EventDelegate.Set(ratings.gameObject.AddComponent<UIButton>().onClick, ratings.OnBtnClicked);
                EventDelegate.Set(Get<UIButtonExt>(ratings, "uiButtonExt").onClick, ratings.OnBtnClicked);
                var offers = Get<OffersUIWidget>(lobby, "offersWidget");
                Assign(offers, "offersSells", new[] { Cell<OfferSuggestCellUIController>(offers.transform, "Offer1"), Cell<OfferSuggestCellUIController>(offers.transform, "Offer2") });
                var offer = Get<UIOfferWidget>(lobby, "offerWidget");
                Get<UILabel>(offer, "lastChanceLabel").transform.SetParent(Get<GameObject>(offer, "lastChanceGroup").transform, false);
                var perks = Get<UIPerksLobbyWidget>(lobby, "perksWidget");
                // The slot made here is the slots grid's first child, the template cell from which
                // the grid's other cells are copied.
                var slot = Cell<UIPerkSlotController>(Get<UIGridExt>(perks, "perksSlotsUIGridExt").transform, "PerkSlot");
                Clicks(slot, "slotContentUIButtonExt", "OnCellBtnClick");
                Clicks(slot, "plusCellUIButtonExt", "OnPlusBtnClick");
                Clicks(slot, "minusCellUIButtonExt", "OnMinusBtnClick");
                Into(slot, "perkCellIconUISprite", "perkCellGroupTransform");
                Into(slot, "perkCellCountUILabel", "perkCellGroupTransform");
                var perk = Cell<UIPerkTableCellController>(Get<UIGridExt>(perks, "perksTableUIGridExt").transform, "PerkCell");
                Clicks(perk, "cellContentUIButtonExt", "OnCellClick");
                Clicks(perk, "plusUIButtonExt", "OnPlusBtnClick");
                foreach (string part in new[] { "perksTableGroupTitleUILabel", "perksTableUIScrollView", "perksTableUIGridExt" }) Into(perks, part, "perksTableGroupTransform");
            }
            else if (screen is GameModesUIManager gameModes)
            {
                var grid = Get<UIGridExt>(gameModes, "grid");
                grid.gameObject.AddComponent<BoxCollider>();
                var modeCell = Cell<UIGameModeCell>(grid.transform, "GameModeCell");
                Clicks(modeCell, "OnCellClick");
                Into(modeCell, "timerLabel", "timerGroup");
                Into(gameModes, "infoTimerLabel", "infoTimerGroup");
                // The mode cell's bonus grid and the info panel's bonus grid each get their own
                // template cell named "BonusCell".
                Cell<UIGameModeBonusCell>(Get<UIGrid>(modeCell, "gameBonusUIGrid").transform, "BonusCell");
                Cell<UIGameModeBonusCell>(Get<UIGrid>(gameModes, "infoGameBonusUIGrid").transform, "BonusCell");
                EventDelegate.Set(Get<UIButtonExt>(gameModes, "playButton").onClick, gameModes.OnPlayButtonClick);
                EventDelegate.Set(Get<UIButtonExt>(gameModes, "refreshButton").onClick, gameModes.OnRefreshButtonClick);
            }
            else if (screen is FreeGiftUIManager freeGift)
            {
                EventDelegate.Set(freeGift.continueButton.onClick, freeGift.OnContinueButton);
                EventDelegate.Set(freeGift.doubleButton.onClick, freeGift.OnDoubleButtonClick);
            }
            else if (screen is SlotMachineUIManager slotMachine)
            {
                // The wheel turns with its cells on it; the speed is the scene's, in degrees a second.
                Transform wheel = Child(slotMachine.transform, "Wheel").transform;
                // Under "Wheel" the base cell turns whenever the wheel transform is rotated.
                Get<SlotMachineCellController>(slotMachine, "baseWheelCell").transform.SetParent(wheel, false);
                Assign(slotMachine, "wheelTransforms", new[] { wheel });
                // 720 degrees a second is two full turns a second.
                Assign(slotMachine, "rotationSpeed", 720f);
                foreach (string button in new[] { "rotate", "break", "exit" }) Into(slotMachine, button + "ButtonText", button + "Button");
                Into(slotMachine, "rotatePriceText", "rotatePriceContainer");
                // The price text went into this container on the line before, so moving the
                // container under the rotate button carries the text along.
                Into(slotMachine, "rotatePriceContainer", "rotateButton");
                Into(slotMachine, "rotateAdsContainer", "rotateButton");
            }
            else if (screen is GameLoadingUIManager loading)
            {
                var search = Get<SearchGameUIWidget>(loading, "searchGameUIWidget");
                // The cancel button is made under the search widget, with a child "Label" that
                // shows the localized Cancel string.
                var cancel = Cell<UIButton>(search.transform, "cancelSearchButton");
                Cell<UILabel>(cancel.transform, "Label").text = GameStrings.GetLocalizedString(GameStrings.Common_Cancel);
                EventDelegate.Set(cancel.onClick, search.OnCancelSearchBtnClicked);
                // The tips of each tutorial lie in its content group.
                var tips = Get<TutorialGameLoadingTipsUIWidget>(loading, "loadingTipsWidget");
                foreach (string part in new[] { "moveJoystickTipText", "shootButtonTipText", "abilitiesTipText", "menuBtnTitleText", "tutor1BgImage" }) Into(tips, part, "contentTutorial1Transform");
                foreach (string part in new[] { "settingsTipText", "autoshootingTipText", "settingsTitleText", "settingsAutoshootTitleText", "settingsTabControlsText", "settingsTabSettingsText", "tutor2BgImage" }) Into(tips, part, "contentTutorial2Transform");
            }
            else if (screen is AchievementsUIManager) Cell<AchievementCellUIController>(Get<UIGridExt>(screen, "achievementsUIGridExt").transform);
            else if (screen is RatingsUIManager ratingsScreen) SetUpRatings(ratingsScreen);
            // Runs for every screen, whether one of the branches above matched or none did.
            SetUpShop(screen);
            SetUpMatch(screen);
        }

        private static void SetUpRatings(RatingsUIManager screen)
        {
            // Each rating type's content controller goes under this transform, while its tab
            // headers go directly under the screen.
            Transform content = Get<Transform>(screen, "contentGroupTransform");
            var tabs = new List<RatingsContentTab>();
            // The order daily, weekly, global matters: the code after the loop reads the tabs by
            // index 0, 1 and 2 and casts them to these controller types.
            foreach (var (type, controllerType) in new[] { (ERatingType.daily, typeof(UIDailyRatingsContentController)),
                (ERatingType.weekly, typeof(UIWeeklyRatingsContentController)), (ERatingType.global, typeof(UIGlobalRatingsContentController)) })
            {
                // Child names come from the enum value's text, so ERatingType.daily gives
                // "dailyContent", "dailyTab" and "dailyActiveTab".
                var controller = (UIRatingsContentController)Child(content, type + "Content").AddComponent(controllerType);
                Assign(controller, "ratingsUIManager", screen);
                var header = Child(screen.transform, type + "Tab").AddComponent<UIButton>();
                // Each foreach iteration has its own variable, so each header's lambda activates
                // its own tab rather than the last one.
                EventDelegate.Set(header.onClick, () => screen.ActivateTab(type));
                var tab = new RatingsContentTab { ratingType = type, uiRatingsContentController = controller, noActiveTabTransform = header.transform };
                tab.noActiveTabTitleUILabel = Child(header.transform, "Title").AddComponent<UILabel>();
                tab.activeTabTransform = Child(screen.transform, type + "ActiveTab").transform;
                tab.activeTabTitleUILabel = Child(tab.activeTabTransform, "Title").AddComponent<UILabel>();
                tabs.Add(tab);
                // Every non-public instance field whose name ends with "ContentData" is taken as
                // state data; Group needs each such object to have a public "groupTransform"
                // field.
                foreach (FieldInfo f in controllerType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if (f.Name.EndsWith("ContentData")) Group(f.GetValue(controller));
            }
            Assign(screen, "ratingsContentTabs", tabs.ToArray());

            // These casts hold only because of the order of the type list above.
            var daily = (UIDailyRatingsContentController)tabs[0].uiRatingsContentController;
            var started = Get<StartedStateDailyRatingsContentData>(daily, "startedStateDailyRatingsContentData");
            var part = Cell<UIRatingsDailyLeaderboardPartController>(started.leaderboardPartsGroupTransform);
            Cell<RatingsDailyLeaderboardPartRewardCellUIController>(Get<UIGridExt>(part, "rewardsUIGridExt").transform);
            Cell<UIRatingsLeaderboardRowController>(Get<UIGridExt>(part, "leaderboardUIGridExt").transform);
            var finished = Get<FinishedStateDailyRatingsContentData>(daily, "finishedStateDailyRatingsContentData");
            Cell<RatingsDailyResultRewardCellUIController>(finished.receivedRewardsUIGridExt.transform);
            EventDelegate.Set(finished.getRewardUIButtonExt.onClick, daily.OnGetRewardBtnClicked);
            EventDelegate.Set(Get<NoStartedStateDailyRatingsContentData>(daily, "noStartedStateDailyRatingsContentData").startGameUIButtonExt.onClick, daily.OnStartGameButton);
            Cell<UIRatingsLeaderboardRowController>(Get<StartedStateWeeklyRatingsContentData>(tabs[1].uiRatingsContentController, "startedStateWeeklyRatingsContentData").leaderboardUIGridExt.transform);
            Cell<UIRatingsLeaderboardRowController>(((UIGlobalRatingsContentController)tabs[2].uiRatingsContentController).leaderboardUIGridExt.transform);
        }

        // A state's parts go under its group, so that they show and hide with it.
        private static void Group(object stateData)
        {
            // GetField without binding flags finds public fields only, so the state type must
            // declare groupTransform as public.
            var group = (Transform)stateData.GetType().GetField("groupTransform").GetValue(stateData);
            // Only public fields are walked; each one holding a Component moves under the group,
            // except the group itself, which would otherwise be parented under itself.
            foreach (FieldInfo f in stateData.GetType().GetFields())
                if (f.GetValue(stateData) is Component part && part.transform != group) part.transform.SetParent(group, false);
        }

        private static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        // A list's template cell, or a fixed cell by name.
        private static T Cell<T>(Transform list) where T : Component => Cell<T>(list, typeof(T).Name);

        /// <summary>
        /// Every cell is a new child object with a fresh component of T; the one-argument overload
        /// names it after T, for example "AchievementCellUIController".
        /// </summary>
        private static T Cell<T>(Transform parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        /// <summary>
        /// Looks up public and non-public instance fields on the runtime type; a private field
        /// declared on a base class is not found, so GetField returns null and the call throws.
        /// </summary>
        private static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        // Sets a serialized field as the scene file would, dropping the object that the engine stand-in made for it.
        private static void Assign(Component component, string field, object value)
        {
            // Uses the same lookup as Get, so the field must be reachable on the component's
            // runtime type.
            FieldInfo f = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object old = f.GetValue(component);
            // The old value counts as an object made for the field when it is a GameObject, or
            // when it is a Component, in which case its GameObject is used.
            GameObject made = old as GameObject ?? (old as Component)?.gameObject;
            // It is destroyed only when it is a direct child of the component's object named
            // exactly like the field, so shared objects are left alone; DestroyImmediate removes
            // it before Root wakes.
            if (made != null && made.transform.parent == component.transform && made.name == field) UnityEngine.Object.DestroyImmediate(made);
            // An array or a number, as in the offer cells or the wheel's speed, is simply stored
            // here, because nothing above treats it as an object to remove.
            f.SetValue(component, value);
        }
    }
}
