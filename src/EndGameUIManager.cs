/*
 * Runs the end-of-round results screen. On enable it either goes straight back through
 * LoadMainLobby (when the round was interrupted, or when a tutorial game is not yet completed), or
 * it resets the widgets, shows the result tab and refreshes account data before SetupEndGame
 * builds the background, medals, result title and profit counters. Profit totals are rebuilt from
 * the round statistics, plus any ad bonus in AdditionalProfitValues, each time they are read.
 * Continue leads to a level-up screen, a rewarded-video offer or LoadMainLobby. A finished video
 * that is claimed raises the bonus and refreshes the counters before leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using Extensions;
using IXDETIX;
using IXDETIX.Network;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Screen controller built on ScreenUIManager; it overrides the enable hook and the rewarded-video
/// hooks of its base.
/// </summary>
public class EndGameUIManager : ScreenUIManager
{
    #region Inspector
    [SerializeField] protected Image bgImage;
    [SerializeField] protected Button continueButton;
    [SerializeField] protected Text continueText;
    [SerializeField] protected UIGameRoundResultWidget uiGameRoundResultWidget;
    /// <summary>
    /// Each entry ties a result type to a background sprite and group. SetupEndGame shows the group
    /// of every entry whose type equals RoundResult and hides the rest. If several entries match,
    /// bgImage keeps the last match's sprite.
    /// </summary>
    [SerializeField] protected EndGameBgUIData[] endGameBgUIDatas;
    /// <summary>
    /// Handed to the level-up screen by CheckLevelUp. OnLevelUpClaim unsubscribes itself first, so
    /// a single claim runs it once.
    /// </summary>
    Action LevelUpClaimAction;

    [SerializeField] protected EndGameContentTab ResultContentTab;
    [SerializeField] protected UnityUIAligment2D ProfitAligmentY;
    [SerializeField] protected UnityUICounter expProfitCounter;
    [SerializeField] protected UnityUICounter moneySoftProfitCounter;
    [SerializeField] protected UnityUICounter lootboxesProfitCounter;
    [SerializeField] protected UnityUICounter cupsProfitCounter;
    [SerializeField] protected GridLayoutGroup medalsGridLayoutGroup;
    [SerializeField] protected Text medalsTitleText;
    [SerializeField] protected MedalCellTooltipGUIController tooltipGUIController;
    [SerializeField] protected Text gameResultRewardsTitleText;
    [SerializeField] protected EndGameContentTab ScoreContentTab;
    [SerializeField] protected LeaderboardGridUIController singleLeaderboardGridUIController;
    [SerializeField] protected LeaderboardGridUIController userTeamLeaderboardGridUIController;
    [SerializeField] protected LeaderboardGridUIController opponentsTeamLeaderboardGridUIController;

    [SerializeField] protected Transform tutorialGroupTransform;
    [SerializeField] protected Button tutorialOpenLootboxButton;
    [SerializeField] protected Text tutorialOpenLootboxButtonText;
    [SerializeField] protected Image tutorialLootboxIconImage;
    #endregion
    /// <summary>
    /// Cleared on every enable and set only when a rewarded video closes as finished.
    /// </summary>
    private bool isRewardedVideoFinished = false;
    private int lastMaxHealth;
    /// <summary>
    /// Player level captured before the account refresh. CheckLevelUp compares it with the
    /// refreshed level, for example 4 before and 5 after means a level-up was earned in the round.
    /// </summary>
    private int lastUserLevel;
    /// <summary>
    /// Statistic types that form the profit set. DestroyedTanksCount takes part in the totals and
    /// in the "any profit" check, but has no counter of its own.
    /// </summary>
    private EGameRoundStatisticType[] profitGameRoundStatisticTypes = new[] {EGameRoundStatisticType.ScoreExpPoints, EGameRoundStatisticType.ScoreRatingPoints, EGameRoundStatisticType.ScoreMoneySoft, EGameRoundStatisticType.DestroyedTanksCount};
    /// <summary>
    /// Rebuilt on every read by copying the current round statistics for each profit type, so it
    /// always reflects GameStatisticsData at the moment of access.
    /// </summary>
    Dictionary<EGameRoundStatisticType, int> DefaultProfitValues
    {
        get
        {
            var dictionary = new Dictionary<EGameRoundStatisticType, int>();
            for (int i = 0; i < profitGameRoundStatisticTypes.Length; i++)
            {
                dictionary[profitGameRoundStatisticTypes[i]] = GameStatisticsData.Instance.RoundStatistics[profitGameRoundStatisticTypes[i]];
            }
            return dictionary;
        }
    }
    /// <summary>
    /// Stays null until a rewarded ad is claimed; it then holds twice the default money and
    /// experience.
    /// </summary>
    Dictionary<EGameRoundStatisticType, int> AdditionalProfitValues { get; set; }
    /// <summary>
    /// Per type, the default value plus the additional value when one exists. For example, money
    /// 100 with an additional 200 gives 300, so a claimed ad triples the shown amount. Each read
    /// rebuilds the dictionary, so the loops below that read it per iteration recompute it every
    /// time.
    /// </summary>
    Dictionary<EGameRoundStatisticType, int> TotalProfitValues
    {
        get
        {
            var dictionary = new Dictionary<EGameRoundStatisticType, int>();
            var keys = DefaultProfitValues.Keys.ToList();
            for (int i = 0, l = keys.Count; i < l; i++)
            {
                dictionary[keys[i]] = DefaultProfitValues[keys[i]];
                if (AdditionalProfitValues != null && AdditionalProfitValues.ContainsKey(keys[i])) dictionary[keys[i]] += AdditionalProfitValues[keys[i]];
            }
            return dictionary;
        }
    }
    protected override void DoOnEnable()
    {
        // safety-check for editor
        if (!Application.isPlaying) return;
            
        isRewardedVideoFinished = false;
        base.DoOnEnable();
        // && binds tighter than ||, so the tutorial check applies only when the last mode was the
        // tutorial. Either case skips the results entirely.
        if (GameLogic.Instance.RoundInterruptedByUser || GameStatisticsData.Instance.LastGameMode == EGameModeType.TutorialGame && !GameObjectSingletone<TutorialData>.Instance.IsTrainingGameCompleted)
        {
            LoadMainLobby();
            return;
        }
        TopBarUIManager.Instance.Hide();

        ScreensManager.Instance.FadeOut(.5f, 0);
        // setup global labels
        continueText.InitializeLabelWithTextSafely(GameStrings.Common_Continue);
        gameResultRewardsTitleText.InitializeLabelWithTextSafely(GameStrings.EndGame_TabRewardsTitle);


        ResultContentTab.otherContentButtonText.InitializeLabelWithTextSafely(GameStrings.EndGame_TabStatsTitle);
        // The stats tab is not offered after a tutorial game.
        ResultContentTab.otherContentButton.gameObject.SetActive(GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame);

        ScoreContentTab.otherContentButtonText.InitializeLabelWithTextSafely(GameStrings.EndGame_TabRewardTitle);

        // Counters start hidden; SetupProfitGroup shows only those with a nonzero total.
        expProfitCounter.CachedGameObject.SetActive(false);
        moneySoftProfitCounter.CachedGameObject.SetActive(false);
        lootboxesProfitCounter.CachedGameObject.SetActive(false);
        cupsProfitCounter.CachedGameObject.SetActive(false);

        tutorialGroupTransform.gameObject.SetActive(false);

        // Resets to the result tab, which also sets the tab buttons for the current mode. The
        // leaderboard flag below can then hide the score tab's button again.
        ShowResultTabContent();
        // Bit test: with no LeaderBoard bit in the last game's show flags, the score tab keeps no
        // way back.
        if ((int)(GameStatisticsData.Instance.LastGameUIShowFlags & UIShowFlags.LeaderBoard) == 0)
        {
            ScoreContentTab.otherContentButton.gameObject.SetActive(false);
        }
        TutorialUIManager.Instance.Hide();
        // Snapshots are taken before UpdateAccountData, so the refreshed values can later be
        // compared against them.
        lastUserLevel = UserData.Instance.Level;
        lastMaxHealth = UserData.Instance.MaxHP;

        // The indicator stays up until SetupEndGame hides it at its end, on both the success and
        // the error path.
        UILoadingIndicatorFactory.Show();
        // SetupEndGame runs after the account refresh. On an error the error is logged and the
        // result content is still built from the round statistics.
        UserAccountManager.Instance.UpdateAccountData("battle", this, (error) =>
        {
            if (error == ERestErrorCodes.None)
            {
                SetupEndGame();
            }
            else
            {
                LogWraper.LogError($"ERROR: EndGameUIManager: DoOnEnable: error on update account - " + error);
                SetupEndGame();
            }
        });
    }

    /// <summary>
    /// Builds the result content once account data has been requested. The medal reveal runs as a
    /// coroutine, while the title and profit setup run at once in the same frame.
    /// </summary>
    void SetupEndGame()
    {
        if (endGameBgUIDatas != null)
        {
            for (int i = 0; i < endGameBgUIDatas.Length; i++)
            {
                if (GameStatisticsData.Instance.RoundResult == endGameBgUIDatas[i].gameResultType)
                {
                    bgImage.sprite = SpritesData.Instance.GetEndGameBgSprite(endGameBgUIDatas[i].spriteName);
                    endGameBgUIDatas[i].bgGroupTransform.gameObject.SetActive(true);
                }
                else
                {
                    endGameBgUIDatas[i].bgGroupTransform.gameObject.SetActive(false);
                }
            }
        }
        // Stops any reveal still running from an earlier enable, so two coroutines never fill the
        // same grid.
        this.StopCoroutineSafely(setupMedalsCoroutine);
        setupMedalsCoroutine = StartCoroutine(SetupMedals());
        SetupGameResultTitle();
        SetupProfitGroup();
        UILoadingIndicatorFactory.Hide();
    }
        
    Coroutine setupMedalsCoroutine;
    /// <summary>
    /// Picks the round's medals with a count above zero from the two known lists and orders them by
    /// count, highest first. It sizes the grid to them and hides the cells. After 1.5 s it reveals
    /// one cell every 0.5 s. With three medals, the cells appear at 1.5, 2.0 and 2.5 s.
    /// </summary>
    IEnumerator SetupMedals()
    {
        medalsTitleText.InitializeLabelWithTextSafely(GameStrings.EndGame_MedalsTitle);

        // Medals whose cells show text; a type in neither list is never displayed.
        var medalsWithText = new List<EGameMedalsType>
        {
            EGameMedalsType.RevengeMedal,
            EGameMedalsType.NoDamageMedal,
            EGameMedalsType.TripleTankKillMedal,
            EGameMedalsType.DoubleTankKillMedal,
            EGameMedalsType.HalfHealthMedal,
            EGameMedalsType.NoShootsMedal,
            EGameMedalsType.MostKillerMedal,
            EGameMedalsType.MostDamageDonesMedal,
            EGameMedalsType.AllBonusesCollectedMedal,
            EGameMedalsType.PowerfulUpgrade,
            EGameMedalsType.FastestMedal,
            EGameMedalsType.BestWeaponSkillMedal,
            EGameMedalsType.BestJetmanSkillMedal,
            EGameMedalsType.AvengerMedal,
            EGameMedalsType.QuickMO,
            EGameMedalsType.LongMO,
            EGameMedalsType.PlayingDoneByMO
        };
        // Medals whose cells show a count.
        var medalsWithCount = new List<EGameMedalsType>
        {
            EGameMedalsType.ConsecutiveKillsInGameCount,
            EGameMedalsType.ConsecutiveKillsInRowCount
        };

        Dictionary<EGameMedalsType, int> noZeroRoundMedals = new Dictionary<EGameMedalsType, int>();
        // select all medals except medal with count 0, it will determine distribution of medals grid cells
        List<EGameMedalsType> medalsTypes = GameStatisticsData.Instance.RoundMedals.Keys.ToList();
        for (int i = 0, l = medalsTypes.Count; i < l; i++)
        {
            // skip medals without texts on cells
            if (!medalsWithText.Contains(medalsTypes[i]) &&
                !medalsWithCount.Contains(medalsTypes[i])) continue;

            if (GameStatisticsData.Instance.RoundMedals[medalsTypes[i]] > 0)
                noZeroRoundMedals[medalsTypes[i]] = GameStatisticsData.Instance.RoundMedals[medalsTypes[i]];
        }

        // Without any qualifying medal the whole grid is hidden.
        if (Application.isPlaying && noZeroRoundMedals != null && noZeroRoundMedals.Count > 0)
        {
            medalsGridLayoutGroup.gameObject.SetActive(true);
            List<EGameMedalsType> keys = noZeroRoundMedals.Keys.ToList();
            // Sorts by count, descending; the comparison returns 0 only when both keys are None.
            // For counts {A:1, B:3} the order is B, A.
            keys.Sort((x, y) => { return y == EGameMedalsType.None && x == EGameMedalsType.None ? 0 : noZeroRoundMedals[y].CompareTo(noZeroRoundMedals[x]); });
            // The grid is cloned to one cell per medal. The reveal loop reads keys by cell index,
            // so it expects no more cells than keys.
            UIManager.CloneChildrens(medalsGridLayoutGroup.transform, keys.Count);
            Transform[] cells = medalsGridLayoutGroup.GetCellsTransform().ToArray();
            for (int i = 0, l = cells.Length; i < l; i++)
            {
                Transform cell = cells[i];
                cell.gameObject.SetActive(false);
                var medalCellUIController = cell.GetComponent<MedalCellGUIController>();
                // Controllers are appended to the shared list that the tooltip controller uses and
                // that OnContinueButton later clears from it.
                if (medalCellUIController)
                    currentMedalsCells.Add(medalCellUIController);
            }
            tooltipGUIController.SetupTooltipController(currentMedalsCells);

            // One wait object is reused for every cell delay.
            WaitForSeconds medalAppeardelay = new WaitForSeconds(.5f);
            yield return new WaitForSeconds(1.5f);
            for (int i = 0, l = cells.Length; i < l; i++)
            {
                EGameMedalsType medalType = keys[i];
                Transform gameStatisticCellTransform = cells[i];
                gameStatisticCellTransform.gameObject.SetActive(true);
                var gameStatisticCellUIController = gameStatisticCellTransform.GetComponent<MedalCellGUIController>();
                if (gameStatisticCellUIController)
                {
                    Sprite sprite = SpritesData.Instance.GetMedalsSprite(medalType);
                    gameStatisticCellUIController.SetupCell(medalType, sprite, noZeroRoundMedals[medalType]);
                }
                yield return medalAppeardelay;
            }
        }
        else
        {
            medalsGridLayoutGroup.gameObject.SetActive(false);
        }
    }
    List<MedalCellGUIController> currentMedalsCells = new List<MedalCellGUIController>();

    /// <summary>
    /// A tutorial game swaps Continue for a claim button and a mentor hint. Any other mode shows an
    /// animated counter per nonzero profit, plus one for a granted lootbox, and then realigns the
    /// group.
    /// </summary>
    void SetupProfitGroup()
    {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TutorialGame)
        {
            tutorialGroupTransform.gameObject.SetActive(true);
            tutorialOpenLootboxButtonText.InitializeLabelWithTextSafely(GameStrings.Common_Claim);
            tutorialOpenLootboxButton.gameObject.SetActive(true);
            continueButton.gameObject.SetActive(false);
            TutorialUIManager.Instance.Setup();
            // From here the flow continues only through OnLootboxOpenClicked, because Continue is
            // hidden.
            TutorialUIManager.Instance.ShowMentorWithTutorialAnchor(GameStrings.Tutor_MentorMessage_Chest, EPivot.Bottom, TutorialUIManager.Instance.mentorBottom);
        }
        else
        {
            // Passed to every counter as its start delay and increasing-speed arguments.
            var startDelay = 1f;
            var increasingSpeed = .7f;
            expProfitCounter.CachedGameObject.SetActive(false);
            moneySoftProfitCounter.CachedGameObject.SetActive(false);
            lootboxesProfitCounter.CachedGameObject.SetActive(false);
            cupsProfitCounter.CachedGameObject.SetActive(false);

            tutorialGroupTransform.gameObject.SetActive(false);

            // money soft and experience points from Game+Multiplier medals
            var keys = TotalProfitValues.Keys.ToList();
            var keysCount = keys.Count;

            bool isExtraProfit = false;
            AudioClip roundResultProfitClip = Resources.Load<AudioClip>(ResourcesStrings.sfx_RoundResultProfit);
            for (int i = 0; i < keysCount; i++)
            {
                // Any nonzero total counts, negative ones included.
                if (TotalProfitValues[keys[i]] != 0)
                {
                    switch (keys[i])
                    {
                        case EGameRoundStatisticType.ScoreExpPoints:
                            expProfitCounter.CachedGameObject.SetActive(true);
                            expProfitCounter.SetIconSprite(ResourcesStrings.ExpPointIconSpriteName);
                            // Set to 0 with no delay before the animated call with the real total.
                            expProfitCounter.SetCount(0, 0, 0);
                            expProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed, roundResultProfitClip);
                            break;
                        case EGameRoundStatisticType.ScoreMoneySoft:
                            moneySoftProfitCounter.CachedGameObject.SetActive(true);
                            moneySoftProfitCounter.SetIconSprite(ResourcesStrings.IngameSoftCurrencyIcnSpriteName);
                            moneySoftProfitCounter.SetCount(0, 0, 0);
                            moneySoftProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed, roundResultProfitClip);
                            break;
                        case EGameRoundStatisticType.ScoreRatingPoints:
                            cupsProfitCounter.CachedGameObject.SetActive(true);
                            cupsProfitCounter.SetIconSprite(ResourcesStrings.RatingPointIconSpriteName);
                            cupsProfitCounter.SetCount(0, 0, 0);
                            // Rating points animate without the profit sound clip.
                            cupsProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed);
                            break;
                    }

                    // Raised for any nonzero total, including types with no counter, and it
                    // triggers the single profit sound below.
                    isExtraProfit = true;
                }
            }

            // lootbox claim
            if (GameStatisticsData.Instance.LootboxId > 0)
            {
                lootboxesProfitCounter.CachedGameObject.SetActive(true);
                lootboxesProfitCounter.SetIconSprite(ResourcesStrings.GetLootboxSpriteName(GameStatisticsData.Instance.LootboxId));
                lootboxesProfitCounter.SetCount(0, 0, 0);
                lootboxesProfitCounter.SetCount(1, startDelay, increasingSpeed);
            }

            if (isExtraProfit) AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_RoundResultProfit);

            // Realigns the profit row after the counters' visibility has changed.
            ProfitAligmentY.UpdateObject();
        }
    }

    /// <summary>
    /// Hides the claim button and shows the lootbox cards. Outside the tutorial, Continue comes
    /// back. In the tutorial, the step is tracked and the lobby loads when the cards window closes.
    /// The cards use the round's lootbox id, or the council gift box in the tutorial, together with
    /// every lootbox item in the inventory.
    /// </summary>
    public void OnLootboxOpenClicked()
    {
        tutorialOpenLootboxButton.gameObject.SetActive(false);
        if (GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame)
            continueButton.gameObject.SetActive(true);
        else
        {
            StatisticsManager.Instance.TrackTutorialStep(StatisticsEventsNames.Tutorial_OpenLootbox);
            // Continue stays hidden in the tutorial: the lobby loads once the cards window is closed.
            CardsModalWindowUIManager.Instance.onCardsClosed += LoadMainLobby;
        }
        InventoryItem[] itemsArray = GameObjectSingletone<InventoryData>.Instance.GetItemsByType(EEntityType.Lootbox).ToArray();
        CardsModalWindowUIManager.Instance.ShowCards(GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame ? GameStatisticsData.Instance.LootboxId : (int)entLootboxes.lb_council_gift, itemsArray, true);
    }

    /// <summary>
    /// Re-sets the visible counters to the new totals with a 1 s delay and a speed of 0, after an
    /// ad bonus. Counters are not shown or hidden here, and a type whose total is 0 stays
    /// untouched.
    /// </summary>
    void UpdateProfitGroup()
    {
        var startDelay = 1f;
        var increasingSpeed = 0;

        var keys = TotalProfitValues.Keys.ToList();
        var keysCount = keys.Count;
        for (int i = 0; i < keysCount; i++)
        {
            if (TotalProfitValues[keys[i]] != 0)
            {
                switch (keys[i])
                {
                    case EGameRoundStatisticType.ScoreExpPoints:
                        expProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed);
                        break;
                    case EGameRoundStatisticType.ScoreMoneySoft:
                        moneySoftProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed);
                        break;
                    case EGameRoundStatisticType.ScoreRatingPoints:
                        cupsProfitCounter.SetCount(TotalProfitValues[keys[i]], startDelay, increasingSpeed);
                        break;
                }
            }
        }
        ProfitAligmentY.UpdateObject();
    }

    /// <summary>
    /// One board fills the single grid. Two boards fill the user team grid and the grid for the
    /// first opponent team, or team id -1 when no opponents are returned. Any other count hides all
    /// three grids.
    /// </summary>
    void SetupLeaderboards()
    {
        int boardsCount = GameLogic.Instance.LeaderBoardManager.BoardsCount;
        // Exactly one layout is visible for a count of 1 or 2.
        userTeamLeaderboardGridUIController.CachedGameObject.SetActive(boardsCount == 2);
        opponentsTeamLeaderboardGridUIController.CachedGameObject.SetActive(boardsCount == 2);
        singleLeaderboardGridUIController.CachedGameObject.SetActive(boardsCount == 1);

        if (boardsCount == 1)
        {
            singleLeaderboardGridUIController.UpdateWithData(GameStrings.Game_LeaderboardTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData());
        }
        if (boardsCount == 2)
        {
            int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.LocalPlayerUserId);
            userTeamLeaderboardGridUIController.UpdateWithData(GameStrings.Game_LeaderboardUserTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(userTeamId));
            userTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(userTeamId));

            List<int> opponentsTeamsIds = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds(userTeamId);
            var opponentsTeamId = opponentsTeamsIds != null && opponentsTeamsIds.Count > 0 ? opponentsTeamsIds[0] : -1;
            opponentsTeamLeaderboardGridUIController.UpdateWithData(GameStrings.Game_LeaderboardOpponentsTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(opponentsTeamId), false);
            opponentsTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(opponentsTeamId));
        }
    }
        
    /// <summary>
    /// With one board holding more than one record, the result animation is skipped whenever the
    /// local player appears among those records. The result sound plays only when the previous
    /// screen was not the game UI screen.
    /// </summary>
    void SetupGameResultTitle()
    {
        bool noWinMedalNecessary = false;
        if (GameLogic.Instance.LeaderBoardManager.BoardsCount == 1)
        {
            var boards = GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData();
            if (boards.Count > 1)
            {
                List<GameUsersLeaderBoardRecord> records = boards.Values.ToList();
                int recordsCount = records.Count();
                for (int i = 0; i < recordsCount; i++)
                {
                    if (records[i].userId == GameLogic.Instance.LocalPlayerUserId)
                    {
                        noWinMedalNecessary = true;
                        break;
                    }
                }
            }
        }
                
        if (!noWinMedalNecessary) uiGameRoundResultWidget.ShowGameResultAnimation(GameStatisticsData.Instance.RoundResult);

        if (ScreensManager.Instance.PreviousScreenName != ScreensManager.GAME_UI_SCREEN_NAME)
        {
            // Stays empty for result types other than Lose, Draw and Win, and that empty name is
            // what gets played.
            string sfxName = string.Empty;

            switch (GameStatisticsData.Instance.RoundResult)
            {
                case EGameResultType.Lose:
                    sfxName = ResourcesStrings.sfx_RoundResultDefeat;
                    break;
                case EGameResultType.Draw:
                    sfxName = ResourcesStrings.sfx_RoundResultDraw;
                    break;
                case EGameResultType.Win:
                    sfxName = ResourcesStrings.sfx_RoundResultWin;
                    break;
            }
            AudioManager.PlaySfx2dClip(sfxName);
        }
    }

    /// <summary>
    /// Runs when the level-up screen is claimed. It looks up the experience item for the new level
    /// and opens that item's box, showing the cards and loading the lobby once they close. With no
    /// item, no box id or a failed open, it loads the lobby right away.
    /// </summary>
    void OnLevelUpClaim()
    {
        LevelUpClaimAction -= OnLevelUpClaim;

        var item = GameObjectSingletone<ExperienceData>.Instance.GetExperienceItem(UserData.Instance.Level);

        var boxId = item != null ? item.BoxId : -1;

        if (boxId != -1)
        {
            UILoadingIndicatorFactory.Show();
            GameObjectSingletone<LootboxesData>.Instance.Open((ELootboxType)boxId, (success, claimedRewards) =>
            {
                UILoadingIndicatorFactory.Hide();

                if (success)
                {
                    // More than one reward is passed as the multiple-card flag.
                    CardsModalWindowUIManager.Instance.ShowCards(boxId, claimedRewards.ToArray(), claimedRewards.Count > 1);
                    CardsModalWindowUIManager.Instance.onCardsClosed += LoadMainLobby;
                    AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LootboxOpen);
                }
                else
                {
                    LoadMainLobby();
                }
            });
        }
        else LoadMainLobby();
    }

    #region UI Methods

    /// <summary>
    /// Index 0 is the result tab.
    /// </summary>
    public void ShowResultTabContent()
    {
        ActivateTab(0);
    }

    /// <summary>
    /// The leaderboards are rebuilt every time the score tab is shown.
    /// </summary>
    public void ShowScoreTabContent()
    {
        ActivateTab(1);
        SetupLeaderboards();
    }

    /// <summary>
    /// Index 0 shows the result content and any other index shows the score content. Each tab's
    /// button leads to the other tab, so only the button on the active tab is visible, and neither
    /// is visible after a tutorial game.
    /// </summary>
    void ActivateTab(int index)
    {
        ResultContentTab.otherContentButton.gameObject.SetActive(index == 0 && GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame);
        ScoreContentTab.otherContentButton.gameObject.SetActive(index != 0 && GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame);
        (index == 0 ? ScoreContentTab.uiTabContentController : ResultContentTab.uiTabContentController).Hide();
        (index != 0 ? ScoreContentTab.uiTabContentController : ResultContentTab.uiTabContentController).Show();
    }

    /// <summary>
    /// Clears the medal tooltips, then decides how to leave. A rewarded-video offer is made only
    /// outside the tutorial, with money or experience above zero, with subscription data present
    /// and with no active notAd subscription. Otherwise the method goes to the level-up screen or
    /// to the lobby at once.
    /// </summary>
    public void OnContinueButton()
    {
        if (tooltipGUIController)
        {
            tooltipGUIController.ClearTooltipController(currentMedalsCells);
        }
        // Becomes false only when the asynchronous ad path below takes over navigation.
        bool leaveWithoutAdOffer = true;
        if (GameStatisticsData.Instance != null &&
            GameStatisticsData.Instance.LastGameMode != EGameModeType.TutorialGame &&
            GameObjectSingletone<AdsData>.Instance != null &&
            TotalProfitValues != null &&
            (TotalProfitValues.ContainsKey(EGameRoundStatisticType.ScoreMoneySoft) && TotalProfitValues[EGameRoundStatisticType.ScoreMoneySoft] > 0 ||
             TotalProfitValues.ContainsKey(EGameRoundStatisticType.ScoreExpPoints) && TotalProfitValues[EGameRoundStatisticType.ScoreExpPoints] > 0))
        {
            // When the subscription data or its dictionary is null, no offer is made and the flag
            // still leads out directly.
            if (GameObjectSingletone<SubscriptionsData>.Instance != null && GameObjectSingletone<SubscriptionsData>.Instance.SubscriptionDictionary != null)
            {
                if (!GameObjectSingletone<SubscriptionsData>.Instance.SubscriptionDictionary.ContainsKey(ESubscriptionType.notAd) || 
                    GameObjectSingletone<SubscriptionsData>.Instance.SubscriptionDictionary[ESubscriptionType.notAd] == null ||
                    !GameObjectSingletone<SubscriptionsData>.Instance.SubscriptionDictionary[ESubscriptionType.notAd].active)
                {
                    leaveWithoutAdOffer = false;
                    GameObjectSingletone<AdsData>.Instance.GetAdState(EAdType.RewardedVideo, adsState =>
                    {
                        // The callback can arrive after the object is gone, so both this and
                        // CachedGameObject are checked by Unity's object truth test. If no ad is
                        // available, it falls back to level-up or the lobby.
                        if (adsState != null && adsState.state && this && CachedGameObject)
                        {
                            var moneySoft = TotalProfitValues.ContainsKey(EGameRoundStatisticType.ScoreMoneySoft) ? TotalProfitValues[EGameRoundStatisticType.ScoreMoneySoft] : 0;
                            var expPoints = TotalProfitValues.ContainsKey(EGameRoundStatisticType.ScoreExpPoints) ? TotalProfitValues[EGameRoundStatisticType.ScoreExpPoints] : 0;
                            // The handler name passed here matches OnUIRoundResultIncreaseADAlert
                            // below, which receives the chosen button index.
                            UIRoundResultIncreaseADAlertViewController.ShowAlert(moneySoft, expPoints, 3, CachedGameObject, "OnUIRoundResultIncreaseADAlert");
                        }
                        else
                        {
                            if (!CheckLevelUp())
                                LoadMainLobby();
                        }
                    });
                }
            } 
        }
        if (leaveWithoutAdOffer)
        {
            if (!CheckLevelUp())
                LoadMainLobby();        
        }
    }

    /// <summary>
    /// Button 0 registers the video callbacks and requests a rewarded video. Button 1 leaves
    /// through level-up or the lobby. Any other index does nothing.
    /// </summary>
    void OnUIRoundResultIncreaseADAlert(int keyIndex)
    {
        if (keyIndex == 0)
        {
            SetRewardableVideoCallbacks();
            AdvertiseManager.Instance.TryToLoadRewardableVideoAd(EAdType.RewardedVideo.ToString());
        }
        else if (keyIndex == 1)
        {
            if (!CheckLevelUp())
                LoadMainLobby();
        }
    }

    /// <summary>
    /// Common exit of every path: clears weapon upgrade markers, disconnects from the game server,
    /// destroys open alerts and reloads the scene.
    /// </summary>
    void LoadMainLobby()
    {
        RedPointManager.ClearUpgradeWeapons();
        SmartFoxConnection.Disconnect();
        UIAlertViewFactory.Destroy();
        ScreensManager.Instance.ReloadScene();
    }

    /// <summary>
    /// Returns true when the level rose since enable and hands navigation to the level-up screen.
    /// For example, with the snapshot at 4 and the level at 5, it pushes (5, 4) and OnLevelUpClaim
    /// continues from there. A false result leaves the caller to load the lobby.
    /// </summary>
    bool CheckLevelUp()
    {
        if (UserData.Instance && ScreensManager.Instance && lastUserLevel < UserData.Instance.Level)
        {
            LevelUpClaimAction += OnLevelUpClaim;
            ScreensManager.Instance.PushLevelUpScreen(UserData.Instance.Level, lastUserLevel, LevelUpClaimAction);
            return true;
        }
        return false;
    }

    protected override void OnRewardableVideoAdLoaded()
    {
        base.OnRewardableVideoAdLoaded();
        // A loaded video is shown at once.
        AdvertiseManager.Instance.ShowRewardableVideoAd();
    }

    /// <summary>
    /// Without a video, the indicator and callbacks are cleared and a not-available alert is shown,
    /// and any button on that alert leads to the lobby.
    /// </summary>
    protected override void OnRewardableVideoAdNotLoaded()
    {
        base.OnRewardableVideoAdNotLoaded();
        UILoadingIndicatorFactory.Hide();
        RemoveRewardableVideoCallbacks();
        ShowRewardAdNotAvailableAlert();
    }

    protected override void OnRewardAdNotAvailableAlertView(int indexButton)
    {
        LoadMainLobby();
    }

    /// <summary>
    /// Only a finished video is claimed. When the claim answers, the money and experience bonuses
    /// are set to twice their defaults, the counters update, the watch is tracked, and navigation
    /// moves on to level-up or the lobby. The callback does not check its error argument. An
    /// unfinished video only hides the indicator and leaves the screen as it is.
    /// </summary>
    protected override void OnRewardableVideoAdClosed()
    {
        if (AdvertiseManager.Instance.RewardableVideoAdFinished)
        {
            isRewardedVideoFinished = true;

            // claim ad reward
            GameObjectSingletone<RewardsData>.Instance.ClaimAdsReward(EAdType.RewardedVideo, this, (meResponse, errorResponse) =>
            {
                // Hide loading indicator
                UILoadingIndicatorFactory.Hide();

                #region Ad Complete

                if (AdditionalProfitValues == null)
                    AdditionalProfitValues = new Dictionary<EGameRoundStatisticType, int>();
                // Twice the default on top of the default: 50 money becomes an additional 100 and
                // a total of 150.
                AdditionalProfitValues[EGameRoundStatisticType.ScoreMoneySoft] = DefaultProfitValues[EGameRoundStatisticType.ScoreMoneySoft]*2;
                AdditionalProfitValues[EGameRoundStatisticType.ScoreExpPoints] = DefaultProfitValues[EGameRoundStatisticType.ScoreExpPoints] * 2;
                UpdateProfitGroup();
                StatisticsManager.Instance.TrackEvent(StatisticsEventsNames.ADS_WATCH_AFTER_BATTLE, null, StatisticFlags.DEVTODEV);

                if (!CheckLevelUp())
                    LoadMainLobby();
                // The base close handling and the callback removal run only on the finished path,
                // after navigation has already started.
                base.OnRewardableVideoAdClosed();
                RemoveRewardableVideoCallbacks();
                ProfitAligmentY.UpdateObject();

                #endregion
            });
        }

        // Runs immediately, before the claim answers; the claim callback hides the indicator
        // again.
        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Rewarded-video callbacks are dropped along with the base listeners.
    /// </summary>
    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        RemoveRewardableVideoCallbacks();
    }
    #endregion
}
