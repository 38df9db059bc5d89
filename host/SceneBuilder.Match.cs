// The match screens' scene set-up: the game screen's toasts, banners and missions, the end screen's tabs, medals,
// leaderboards and listeners, and the level-up screen's reward cell and claim button.
using System.Collections.Generic;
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
                // A toast list a kind of message, its prefab a toast of that kind.
                Get<GameObject>(Get<GamePopupMessagesUIManager>(game, "textPopupMessages"), "messagePrefab").AddComponent<TextGamePopupMessageUIController>();
                Get<GameObject>(Get<GamePopupMessagesUIManager>(game, "moneyPopupMessages"), "messagePrefab").AddComponent<EarnMoneyGamePopupMessageUIController>();
                Get<GameObject>(Get<GamePopupMessagesUIManager>(game, "medalPopupMessages"), "messagePrefab").AddComponent<AchievementGamePopupMessageUIController>();
                Get<GameObject>(Get<GamePopupMessagesUIManager>(game, "taskPopupMessages"), "messagePrefab").AddComponent<TaskGamePopupMessageUIController>();
                Get<GameObject>(Get<UITasksWidget>(game, "tasksWidget"), "taskUIPrefab").AddComponent<TaskUIController>();
                // The banners by the server's number: one kill, combo, kill strike, any other.
                var messages = Get<AchievementsMessagesUIManager>(game, "achievementsMessages");
                var banners = Get<List<BaseAchievementMessageUIManager>>(game, "achievementBanners");
                Banner<OneKillMessageUIAnimatorController>(messages, banners);
                Banner<ComboMessageUIAnimatorController>(messages, banners);
                Banner<KillStrikeMessageUIAnimatorController>(messages, banners);
                Banner<DefaultMessageUIAnimatorController>(messages, banners);
                Assign(messages, "achievmentMessageUIManagers", banners);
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
