// The match screens' scene set-up: the game screen's toasts, banners and missions, the end screen's tabs, medals,
// leaderboards and listeners, and the level-up screen's reward cell and claim button.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        private static void SetUpMatch(Component screen)
        {
            if (screen is GameUIManager game)
            {
                // A toast list a kind of message, its prefab a toast of that kind that fades out in two seconds.
                Toast<TextGamePopupMessageUIController>(game, "textPopupMessages");
                Toast<EarnMoneyGamePopupMessageUIController>(game, "moneyPopupMessages");
                Toast<AchievementGamePopupMessageUIController>(game, "medalPopupMessages");
                Toast<TaskGamePopupMessageUIController>(game, "taskPopupMessages");
                Get<GameObject>(Get<UITasksWidget>(game, "tasksWidget"), "taskUIPrefab").AddComponent<TaskUIController>();
                // The banners by the server's number: one kill, combo, kill strike, any other.
                var messages = Get<AchievementsMessagesUIManager>(game, "achievementsMessages");
                var banners = Get<List<BaseAchievementMessageUIManager>>(game, "achievementBanners");
                Banner<OneKillMessageUIAnimatorController>(messages, banners);
                Banner<ComboMessageUIAnimatorController>(messages, banners);
                Banner<KillStrikeMessageUIAnimatorController>(messages, banners);
                Banner<DefaultMessageUIAnimatorController>(messages, banners);
                Assign(messages, "achievmentMessageUIManagers", banners);
                SetUpControlls(Get<InputControllsManager>(game, "inputControllsManager"));
                SetUpMinimap(Get<MinimapUIWidget>(game, "minimapUIWidget"));
                // A pointer a kind of trigger zone, off in the scene as the widget keeps it.
                var pointers = Get<TriggerZonesPointersUIWidget>(game, "triggerZonesPointersUIWidget");
                Assign(pointers, "triggerZonePointerDatas", System.Enum.GetValues(typeof(ETriggerZoneType)).Cast<ETriggerZoneType>().Select(type =>
                {
                    var pointer = Cell<UIPointer>(pointers.transform, type + "Pointer");
                    pointer.gameObject.SetActive(false);
                    return new TriggerZonePointerData { triggerZoneType = type, triggerZonesPointerPrefab = pointer };
                }).ToArray());
                Cell<ControlPointsUIWidget>(game.transform);
                SetUpControllsTutorials(game, Get<List<GameControlls>>(Get<InputControllsManager>(game, "inputControllsManager"), "gameControlls"));
                SetUpAbilities(game);
            }
            else if (screen is EndGameUIManager endGame)
            {
                foreach (string name in new[] { "ResultContentTab", "ScoreContentTab" })
                {
                    var tab = Get<EndGameContentTab>(endGame, name);
                    foreach (Component made in new Component[] { tab.uiTabContentController, tab.otherContentButton, tab.otherContentButtonText })
                        if (made != null) Object.DestroyImmediate(made.gameObject);
                    tab.uiTabContentController = Cell<UITabContentController>(endGame.transform, name + "Content");
                    tab.otherContentButton = Cell<Button>(endGame.transform, name + "Button");
                    tab.otherContentButtonText = Cell<Text>(tab.otherContentButton.transform, "Label");
                }
                var result = Get<EndGameContentTab>(endGame, "ResultContentTab");
                var score = Get<EndGameContentTab>(endGame, "ScoreContentTab");
                result.otherContentButton.onClick.AddListener(endGame.ShowScoreTabContent);
                score.otherContentButton.onClick.AddListener(endGame.ShowResultTabContent);
                // The result tab holds the result, the counters and the medals; the score tab the leaderboards.
                foreach (string part in new[] { "uiGameRoundResultWidget", "ProfitAligmentY", "expProfitCounter", "moneySoftProfitCounter", "lootboxesProfitCounter",
                    "cupsProfitCounter", "medalsGridLayoutGroup", "medalsTitleText", "tooltipGUIController", "gameResultRewardsTitleText" })
                    Get<Component>(endGame, part).transform.SetParent(result.uiTabContentController.transform, false);
                foreach (string part in new[] { "singleLeaderboardGridUIController", "userTeamLeaderboardGridUIController", "opponentsTeamLeaderboardGridUIController" })
                {
                    var board = Get<LeaderboardGridUIController>(endGame, part);
                    board.transform.SetParent(score.uiTabContentController.transform, false);
                    Cell<Text>(Get<GridLayoutGroup>(board, "rowsGridLayoutGroup").transform, "Row");
                }
                // The grid's cells are laid out by rect transform.
                new GameObject("MedalCell", typeof(RectTransform), typeof(MedalCellGUIController)).transform.SetParent(Get<GridLayoutGroup>(endGame, "medalsGridLayoutGroup").transform, false);
                Get<Button>(endGame, "continueButton").onClick.AddListener(endGame.OnContinueButton);
                Get<Button>(endGame, "tutorialOpenLootboxButton").onClick.AddListener(endGame.OnLootboxOpenClicked);
                Into(endGame, "continueText", "continueButton");
                Into(endGame, "tutorialOpenLootboxButtonText", "tutorialOpenLootboxButton");
                foreach (string part in new[] { "tutorialOpenLootboxButton", "tutorialLootboxIconImage" }) Into(endGame, part, "tutorialGroupTransform");
            }
            else if (screen is LevelUpUIManager levelUp)
            {
                Cell<LevelUpRewardCellUIController>(Get<UIGridExt>(levelUp, "rewardsUIGridExt").transform);
                Into(levelUp, "claimButtonLabel", "claimButton");
                EventDelegate.Set(Get<UIButton>(levelUp, "claimButton").onClick, levelUp.OnClaimButtonClick);
            }
        }

        // The minimap: its content under its mask, the map and its borders under it, and the markers' groups, whose origin
        // is the borders' lower left corner, as the map's is (the world's map runs from its corner at the origin); the
        // players' and points' templates lie off in their groups, which the widget empties but for them.
        private static void SetUpMinimap(MinimapUIWidget minimap)
        {
            Into(minimap, "minimapMask", "widgetContentTransform");
            Into(minimap, "minimapContentTransform", "minimapMask");
            var borders = Get<Image>(minimap, "mapBordersImage");
            foreach (string part in new[] { "minimapImage", "mapBordersImage", "controlPointsContentTransform", "playerContentTransform", "spawnerMedkitContentTransform" })
            {
                Into(minimap, part, "minimapContentTransform");
                if (part.EndsWith("ContentTransform")) Get<Transform>(minimap, part).localPosition = -borders.rectTransform.sizeDelta / 2f;
            }
            Template<MinimapPlayerUIController>(minimap, "playerMinimapPrefab", "playerContentTransform");
            Template<ControlPointUIController>(minimap, "controlPointsCellPrefab", "controlPointsContentTransform");
        }

        private static void Template<T>(MinimapUIWidget minimap, string template, string group) where T : Component
        {
            var cell = Cell<T>(Get<Transform>(minimap, group), typeof(T).Name);
            cell.gameObject.SetActive(false);
            Assign(minimap, template, cell.gameObject);
        }

        // The control schemes by EGameControllsType, under one camera that shows the screen's pixels around its centre: twin
        // sticks, a stick and a touch field, two touch fields over the whole screen, a stick and the shoot button. A stick
        // stands low in its half, a field fills its half.
        private static void SetUpControlls(InputControllsManager manager)
        {
            var camera = manager.gameObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = UnityEngine.Screen.height / 2f;
            var schemes = Get<List<GameControlls>>(manager, "gameControlls");
            schemes.Add(Scheme<JoysticksGameControlls, UIJoystick, UIJoystick>(manager, camera, false));
            schemes.Add(Scheme<JoystickTouchGameControlls, UIJoystick, UITouch>(manager, camera, false));
            schemes.Add(Scheme<TouchTouchGameControlls, UITouch, UITouch>(manager, camera, true));
            // A stick and the shoot button, low on the right, which is the aim control's field; the widgets' positions.
            var joystickButton = Scheme<JoystickButtonGameControlls, UIJoystick, GameInputControll>(manager, camera, false);
            var shoot = Get<Button>(joystickButton, "shootButton").GetComponent<RectTransform>();
            var aimField = Get<List<GameInputControllTapBounds>>(joystickButton, "gameInputControllsTapBounds")[1].tapFieldImage.rectTransform;
            foreach (RectTransform part in new[] { shoot, aimField, (RectTransform)joystickButton.AimGameInputControll.transform })
            {
                part.localPosition = new Vector3(UnityEngine.Screen.width * 0.35f, -UnityEngine.Screen.height * 0.25f, 0f);
                part.sizeDelta = new Vector2(UnityEngine.Screen.height * 0.2f, UnityEngine.Screen.height * 0.2f);
            }
            schemes.Add(joystickButton);
            manager.gameObject.AddComponent<WidgetsPositionSetuper>();
        }

        // The schemes' tutorials on the game screen, off until it shows the one of the scheme in use, each given its
        // scheme: their fingers' sprites with their animations, in their groups; the abilities' widget that they hide.
        private static void SetUpControllsTutorials(GameUIManager game, List<GameControlls> schemes)
        {
            var tutorials = Get<List<GameControllsTutorialUIManager>>(game, "controllsTutorials");
            var joysticks = Add<JoysticksTutorialUIManager>(game.transform, false);
            foreach (string finger in new[] { "AimFinger", "MoveFinger" })
            {
                Get<UISprite>(joysticks, finger + "TutorialSprite").gameObject.AddComponent<Animation>();
                Into(joysticks, finger + "TutorialSprite", finger + "TutorialTweenerObject");
            }
            var joystickTouch = Add<JoystickTouchTutorialUIManager>(game.transform, false);
            Get<UISprite>(joystickTouch, "MoveFingerTutorialSprite").gameObject.AddComponent<Animation>();
            Into(joystickTouch, "MoveFingerTutorialSprite", "MoveFingerTutorialTweenerObject");
            var touchTouch = Add<TouchTouchTutorialUIManager>(game.transform, false);
            var joystickButton = Add<JoystickButtonTutorialUIManager>(game.transform, false);
            Assign(joystickButton, "aimShootButton", Get<Button>(schemes[3], "shootButton"));
            tutorials.AddRange(new GameControllsTutorialUIManager[] { joysticks, joystickTouch, touchTouch, joystickButton });
            for (int i = 0; i < tutorials.Count; i++) Assign(tutorials[i], "GameControlls", schemes[i]);
        }

        // The abilities' widget with the controls, under their camera, low on the right; its grids off until the local
        // player's abilities and perks are known. An ability's cell: its state's groups with their parts, the touch button
        // on the cell (its cast area a 200 by 200 image); a perk's cell. The weapon's reload widget, which abilities hide.
        private static void SetUpAbilities(GameUIManager game)
        {
            var abilities = Get<AbilitiesUIWidget>(game, "abilitiesUIWidget");
            abilities.transform.SetParent(Get<InputControllsManager>(game, "inputControllsManager").transform, false);
            abilities.transform.localPosition = new Vector3(UnityEngine.Screen.width * 0.15f, -UnityEngine.Screen.height * 0.4f, 0f);
            var grid = Get<UIGrid>(abilities, "abilitiesGrid");
            var cell = Cell<UIAbilityButtonWidget>(grid.transform);
            foreach (string part in new[] { "energyNoanimationUISprite", "energyAnimationUISprite", "abilityIconNoactiveUISprite" }) Into(cell, part, "noactiveGroupTransform");
            foreach (string part in new[] { "abilityIconActiveUIButtonExt", "abilityIconActiveUISprite" }) Into(cell, part, "activeGroupTransform");
            Into(cell, "cooldownActiveUISprite", "cooldownGroupTransform");
            foreach (string part in new[] { "lockNoacitionTransform", "lockAcitionTransform", "lockCooldownTransform" }) Into(cell, part, "lockGroupTransform");
            var button = cell.gameObject.AddComponent<UIAbilityButton>();
            var castArea = new GameObject("castAreaGroup", typeof(RectTransform)).AddComponent<Image>();
            castArea.transform.SetParent(cell.transform, false);
            castArea.rectTransform.sizeDelta = new Vector2(200f, 200f);
            Assign(button, "castAreaGroup", castArea.gameObject);
            grid.gameObject.SetActive(false);
            var perks = Get<UIGrid>(abilities, "perksGrid");
            Cell<HumanPlayerPerkCellUIController>(perks.transform);
            perks.gameObject.SetActive(false);
            Add<WeaponReloadUIWidget>(game.transform, true);
        }

        private static GameControlls Scheme<TScheme, TMove, TAim>(InputControllsManager manager, Camera camera, bool fullScreen)
            where TScheme : GameControlls where TMove : GameInputControll where TAim : GameInputControll
        {
            var scheme = Cell<TScheme>(manager.transform, typeof(TScheme).Name);
            Assign(scheme, "GameControllsCamera", camera);
            float width = UnityEngine.Screen.width, height = UnityEngine.Screen.height;
            var fields = Get<List<GameInputControllTapBounds>>(scheme, "gameInputControllsTapBounds");
            foreach (var (field, side, type) in new[] { ("MovementGameInputControll", -1f, typeof(TMove)), ("AimGameInputControll", 1f, typeof(TAim)) })
            {
                var controll = (GameInputControll)new GameObject(field, typeof(RectTransform)).AddComponent(type);
                controll.transform.SetParent(scheme.transform, false);
                controll.transform.localPosition = new Vector3(side * (type == typeof(UIJoystick) ? width * 0.35f : width * 0.25f), type == typeof(UIJoystick) ? -height * 0.25f : 0f, 0f);
                Assign(scheme, field, controll);
                var tapField = new GameObject(field.Replace("GameInputControll", "Field"), typeof(RectTransform)).AddComponent<Image>();
                tapField.transform.SetParent(scheme.transform, false);
                tapField.rectTransform.sizeDelta = new Vector2(fullScreen ? width : width / 2f, height);
                tapField.transform.localPosition = new Vector3(fullScreen ? 0f : side * width / 4f, 0f, 0f);
                fields.Add(new GameInputControllTapBounds { gameInputControll = controll, tapFieldImage = tapField });
            }
            return scheme;
        }

        private static void Toast<T>(GameUIManager game, string messages) where T : BaseGamePopupMessageUIController
        {
            var toast = Get<GameObject>(Get<GamePopupMessagesUIManager>(game, messages), "messagePrefab").AddComponent<T>();
            var fade = toast.gameObject.AddComponent<TweenAlpha>();
            fade.from = 1f;
            fade.to = 0f;
            fade.duration = 2f;
            toast.tweeners.Add(fade);
        }

        // An in-battle banner: its animator starts off, and AchievementsMessagesUIManager shows it.
        private static void Banner<T>(AchievementsMessagesUIManager messages, List<BaseAchievementMessageUIManager> banners) where T : BaseAchievmentUIAnimatorController
        {
            var banner = Cell<BaseAchievementMessageUIManager>(messages.transform, typeof(T).Name.Replace("UIAnimatorController", string.Empty));
            var animator = Cell<T>(banner.transform, "Animator");
            animator.gameObject.SetActive(false);
            Assign(banner, "achievmentUIAnimatorController", animator);
            banners.Add(banner);
        }
    }
}
