/*
 * Runs the in-round leaderboard strip: round timer, team scores with a crown over the leader, the
 * user's position, a waiting notice, a final-seconds countdown and the end-of-round result text.
 * Awake attaches handlers for game-ended and round-started messages, leaderboard updates and timer
 * ticks, and OnDestroy detaches them. Show resets the visible state and lays out counters for the
 * game mode read from GameStatisticsData; the public Update methods refresh counters from
 * GameLogic's leaderboard manager. The countdown coroutine handle is shared by Show, the timer
 * handler and OnGameEnded.
 */
using System.Collections;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

public class UILeaderboardTimerWidget : CachedMonoBehaviour 
{
    [SerializeField] protected UIAlignemt2D firstRowUIAlignemt2D;
    [SerializeField] protected UIRoundTimerWidget uiRoundTimerWidget;
    [SerializeField] protected UICounter userTeamUICounter;
    [SerializeField] protected UICounter opponentTeamUICounter;
    [SerializeField] protected UICounter userPositionUICounter;
    [SerializeField] protected UILabel waitingForОpponentUILabel;
    [SerializeField] protected UILabel lastLeftSecondsUILabel;
    [SerializeField] protected UILabel resultRoundUILabel;
    [SerializeField] protected UIAnchor2D crownUIAnchor2D;
	
	/// <summary>
	/// Local offsets for the position counter: the team one applies after Show reparents it under
	/// this widget in TDM, the single one after it moves under the first row in FFA and KING.
	/// </summary>
	[SerializeField] protected Vector3 userPositionUICounterTeamPosition      = Vector3.zero;
	[SerializeField] protected Vector3 userPositionUICounterSinglePosition    = Vector3.zero;
	
    /// <summary>
    /// Ticks from 1 up to this value start the countdown; a value below 1 means none ever does.
    /// </summary>
    [SerializeField] protected int lastLeftSecondsCount = 5; // number of last seconds of round to show animation
    /// <summary>
    /// Result label colors, chosen in OnGameEnded by game mode and, for TDM, by the round result.
    /// </summary>
    [SerializeField] protected Color resultRoundTDMWinColor = Color.white;     
    [SerializeField] protected Color resultRoundTDMDefeatColor = Color.white;     
    [SerializeField] protected Color resultRoundTDMDrawColor = Color.white;     
    [SerializeField] protected Color resultRoundFFAColor = Color.white;     
    [SerializeField] protected Color resultRoundKINGColor = Color.white;     
    /// <summary>
    /// Non-null blocks OnRoundTimerUpdated from starting another countdown; it is set to null only
    /// in Show, so once a countdown has started, later ticks start none until Show runs again.
    /// </summary>
    private Coroutine showLastSecondsAnimationCoroutine;

    #region UI Events
    /// <summary>
    /// Reads GameLogic, GameStatisticsData and the leaderboard manager without null checks, so it
    /// must run once those exist.
    /// </summary>
    public void Show()
    {
        NGUITools.SetActive(CachedGameObject, true);
        showLastSecondsAnimationCoroutine = null;
        // Hidden first, then shown again only when the round is timed and its timer has not
        // started yet.
        HideWaitingForOpponent();
        if (!GameLogic.Instance.IsInfinityRound)
        {
            uiRoundTimerWidget.Show();
            if (!GameLogic.Instance.RoundTimerStarted)
            {
                ShowWaitingForOpponent();
            }
        }
        else
        {
            // An infinity round has no timer, so neither the timer nor the waiting notice is
            // shown.
            uiRoundTimerWidget.Hide();
        }

        HideLastSeconds();
        resultRoundUILabel.text = string.Empty;
        NGUITools.SetActive(crownUIAnchor2D.gameObject, false);

        // Modes other than these three leave the counters' visibility and parenting as they were.
        switch (GameStatisticsData.Instance.LastGameMode)
        {
            case EGameModeType.GAME_MODE_TDM:
                NGUITools.SetActive(userTeamUICounter.gameObject, true);
                NGUITools.SetActive(opponentTeamUICounter.gameObject, true);
                // Setting parent keeps the world position, so localPosition is set next to place
                // the counter relative to its new parent.
                userPositionUICounter.CachedTransform.parent = CachedTransform;
                userPositionUICounter.CachedTransform.localPosition = userPositionUICounterTeamPosition;
                UpdateTeamsScoresCounters();
                break;
            case EGameModeType.GAME_MODE_FFA:
            case EGameModeType.GAME_MODE_KING:
                NGUITools.SetActive(userTeamUICounter.gameObject, false);
                NGUITools.SetActive(opponentTeamUICounter.gameObject, false);
                userPositionUICounter.CachedTransform.parent = firstRowUIAlignemt2D.CachedTransform;
                userPositionUICounter.CachedTransform.localPosition = userPositionUICounterSinglePosition;
                break;
        }
        UpdateUserPositionCounter();

        firstRowUIAlignemt2D.enabled = true;
    }
    #endregion

    #region Message bus
    /// <summary>
    /// Leaderboard and timer handlers are attached only if GameLogic.Instance and its manager
    /// already exist here, so a widget awakened earlier never gets those updates. An override
    /// should stay paired with RemoveAllEventsListener.
    /// </summary>
    protected virtual void SetupAllEventsListener()
    {
        MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.AttachListener<OnRoundStartedMessage>(OnRoundStarted);

        if (GameLogic.Instance)
        {
            if (GameLogic.Instance.LeaderBoardManager != null)
            {
                GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated += OnUsersLeaderBoardUpdated;
            }
            if (uiRoundTimerWidget)
            {
                uiRoundTimerWidget.onRoundTimerUpdatedDelegates += OnRoundTimerUpdated;
            }
        }
    }

    /// <summary>
    /// Uses the same checks as setup, so if GameLogic is gone by OnDestroy the delegates added to
    /// the manager and the timer widget are not removed.
    /// </summary>
    protected virtual void RemoveAllEventsListener()
    {
        MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.DetachListener<OnRoundStartedMessage>(OnRoundStarted);

        if (GameLogic.Instance)
        {
            if (GameLogic.Instance.LeaderBoardManager != null)
            {
                GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated -= OnUsersLeaderBoardUpdated;
            }

            if (uiRoundTimerWidget)
            {
                uiRoundTimerWidget.onRoundTimerUpdatedDelegates -= OnRoundTimerUpdated;
            }
        }
    }
    #endregion

    #region Unity & IEnumenators
    /// <summary>
    /// Unity calls Awake on the first activation of the GameObject, so a widget that starts
    /// inactive subscribes when first shown.
    /// </summary>
    void Awake()
    {
        SetupAllEventsListener();
    }

    void OnDestroy()
    {
        RemoveAllEventsListener();
    }

    /// <summary>
    /// Starts the countdown from whichever tick first falls in 1..lastLeftSecondsCount; with 5, a
    /// tick of 5 starts it and ticks 4 to 1 are ignored, since the coroutine counts down on its
    /// own.
    /// </summary>
    void OnRoundTimerUpdated(int seconds)
    {
        if (seconds >= 1 && seconds <= lastLeftSecondsCount && showLastSecondsAnimationCoroutine == null)
        {
            showLastSecondsAnimationCoroutine = StartCoroutine(ShowLastSecondsAnimationCoroutine(seconds));
        }
    }

    /// <summary>
    /// The do-while shows each number before its one-second wait, so starting at 3 shows 3, 2, 1
    /// and ends about three seconds later; the label stays visible until HideLastSeconds.
    /// </summary>
    IEnumerator ShowLastSecondsAnimationCoroutine(int seconds)
    {
        do
        {
            ShowLastSecondsAnimation(seconds);
            --seconds;
            yield return new WaitForSeconds(1);
        }
        while (seconds > 0);
    }
    #endregion

    #region Showing 
    /// <summary>
    /// Does nothing if the user interrupted the round; otherwise clears the countdown and waiting
    /// notice, then shows the mode's result text while UserData.Instance exists. A TDM result other
    /// than draw, win or defeat leaves the label empty.
    /// </summary>
    void OnGameEnded(OnGameEndedMessage message)
    {
        if (!GameLogic.Instance.RoundInterruptedByUser)
        {
            if (showLastSecondsAnimationCoroutine != null)
            {
                // The handle is not cleared here, so the timer handler stays blocked until the
                // next Show.
                StopCoroutine(showLastSecondsAnimationCoroutine);
            }
            HideLastSeconds();
            HideWaitingForOpponent();

            if (UserData.Instance)
            {
                switch (GameStatisticsData.Instance.LastGameMode)
                {
                    case EGameModeType.GAME_MODE_TDM:
                        switch (GameStatisticsData.Instance.RoundResult)
                        {
                            case EGameResultType.RESULT_DRAW:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Draw), resultRoundTDMDrawColor);
                                break;
                            case EGameResultType.RESULT_WIN:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Win), resultRoundTDMWinColor);
                                break;
                            case EGameResultType.RESULT_DEFEAT:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Defeat), resultRoundTDMDefeatColor);
                                break;
                        }
                        break;
                    case EGameModeType.GAME_MODE_FFA:
                        ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_FFA), resultRoundFFAColor);
                        break;
                    case EGameModeType.GAME_MODE_KING:
                        ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_KING), resultRoundKINGColor);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Each call restarts a 0.5 s scale tween from zero to full size so every number pops in;
    /// Sample(0) applies the zero scale at once, before the tween's first update.
    /// </summary>
    private void ShowLastSecondsAnimation(int seconds)
    {
        if (!NGUITools.GetActive(lastLeftSecondsUILabel .cachedGameObject))
        {
            NGUITools.SetActive(lastLeftSecondsUILabel .cachedGameObject, true);
        }
        lastLeftSecondsUILabel.InitializeLabelWithTextSafely(seconds.ToString());
        TweenScale tween = UITweener.Begin<TweenScale>(lastLeftSecondsUILabel.cachedGameObject, 0.5f);
        tween.delay = 0f;
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.method = UITweener.Method.EaseOut;
        tween.style = UITweener.Style.Once;
        tween.Sample(0, false);
    }

    private void HideLastSeconds()
    {
        if (NGUITools.GetActive(lastLeftSecondsUILabel.cachedGameObject))
        {
            NGUITools.SetActive(lastLeftSecondsUILabel.cachedGameObject, false);
        }
    }

    /// <summary>
    /// Same pop-in as the countdown; this class never deactivates the label, since Show only clears
    /// its text.
    /// </summary>
    private void ShowResultRoundAnimation(string resultText, Color color)
    {
        resultRoundUILabel.color = color;
        resultRoundUILabel.InitializeLabelWithTextSafely(resultText);
        TweenScale tween = UITweener.Begin<TweenScale>(resultRoundUILabel.cachedGameObject, 0.5f);
        tween.delay = 0f;
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.method = UITweener.Method.EaseOut;
        tween.style = UITweener.Style.Once;
        tween.Sample(0, false);
    }
    #endregion

    #region Leaderboard updates
    /// <summary>
    /// TDM only: the waiting notice stays while no team other than the user's has any leaderboard
    /// entry, e.g. teams [1, 2] with the user in 1 and team 2 empty keep it shown, and one entry in
    /// team 2 hides it. Counters are not refreshed here.
    /// </summary>
    private void OnUsersLeaderBoardUpdated()
    {        
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.GAME_MODE_TDM)
        {
            var userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.UserId);
            // Stays true for a null or empty team list, which shows the waiting notice.
            var isWaitingForOpponent = true;
            if (GameLogic.Instance.LeaderBoardManager.TeamsIds != null && GameLogic.Instance.LeaderBoardManager.TeamsIds.Count > 0)
            {
                for (int i = 0; i < GameLogic.Instance.LeaderBoardManager.TeamsIds.Count; i++)
                {
                    var teamId = GameLogic.Instance.LeaderBoardManager.TeamsIds[i];
                    if (teamId != userTeamId)
                    {
                        var usersLeaderboardTeamData = GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(teamId);
                        if (usersLeaderboardTeamData != null && usersLeaderboardTeamData.Count > 0)
                        {
                            isWaitingForOpponent = false;
                            break;
                        }
                    }
                }
            }
            if (isWaitingForOpponent)
            {
                ShowWaitingForOpponent();
            }
            else
            {
                HideWaitingForOpponent();
            }
        }
    }
    #endregion

    #region Round logic
    void OnRoundStarted(OnRoundStartedMessage message)
    {
        HideWaitingForOpponent();
    }

    /// <summary>
    /// Null-checked because the label is optional; TDM shows the waiting-for-opponent text, every
    /// other mode the waiting-for-round-start text.
    /// </summary>
    void ShowWaitingForOpponent()
    {
        if (waitingForОpponentUILabel)
        {
            NGUITools.SetActive(waitingForОpponentUILabel.cachedGameObject, true);
            waitingForОpponentUILabel.InitializeLabelWithTextSafely(GameStatisticsData.Instance.LastGameMode == EGameModeType.GAME_MODE_TDM ? GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardWaitingForОpponent) : GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardWaitingForRoundStart));
        }
    }

    void HideWaitingForOpponent()
    {
        if (waitingForОpponentUILabel)
        {
            NGUITools.SetActive(waitingForОpponentUILabel.cachedGameObject, false);
        }
    }
    #endregion

    /// <summary>
    /// Only deactivates the object; the subscriptions made in Awake stay attached.
    /// </summary>
    public void Hide()
    {
        NGUITools.SetActive(CachedGameObject, false);
    }

    /// <summary>
    /// TDM only: compares the user's team with the first opponent team. The crown anchors to the
    /// counter with the higher score, e.g. 7 against 4 puts it on the user's, and 4 against 4 hides
    /// it.
    /// </summary>
    public void UpdateTeamsScoresCounters()
    {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.GAME_MODE_TDM)
        {
            var userUserId = GameLogic.Instance.CachedUserPlayerController.userId;
            var userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(userUserId);

            var opponentsTeamsIds = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds(userTeamId);
            // Only the first opponent team is shown; with no opponent teams, -1 is passed as the
            // team id for the opponent score.
            var opponentTeamId = opponentsTeamsIds != null && opponentsTeamsIds.Count > 0 ? opponentsTeamsIds[0] : -1;
            var userTeamScore = GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(userTeamId);
            userTeamUICounter.SetCount(userTeamScore);
            var opponentTeamScore = GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(opponentTeamId);
            opponentTeamUICounter.SetCount(opponentTeamScore);
            if (userTeamScore != opponentTeamScore)
            {
                NGUITools.SetActive(crownUIAnchor2D.gameObject, true);
                crownUIAnchor2D.container = userTeamScore > opponentTeamScore ? userTeamUICounter.CachedGameObject : opponentTeamUICounter.CachedGameObject;
            }
            else
            {
                NGUITools.SetActive(crownUIAnchor2D.gameObject, false);
            }
        }
    }

    /// <summary>
    /// A position of -1 shows an ellipsis. Otherwise the format becomes position over total, the
    /// total being the user's team size in TDM or MaxUsersPosition in FFA and KING, e.g. 8 gives
    /// the format {0}/8. Other modes leave the counter unchanged.
    /// </summary>
    public void UpdateUserPositionCounter()
    {
        var userUserId = GameLogic.Instance.CachedUserPlayerController.userId;
        var userPosition = GameLogic.Instance.LeaderBoardManager.GetUserLeaderBoardPosition(userUserId);
        if (userPosition != -1)
        {
            switch (GameStatisticsData.Instance.LastGameMode)
            {
                case EGameModeType.GAME_MODE_TDM:
                    var userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(userUserId);
                    // The format is set before SetCount so this count is drawn with the new total.
                    userPositionUICounter.stringFormat = "{0}/" + GameLogic.Instance.LeaderBoardManager.GetTeamUsersCount(userTeamId);
                    userPositionUICounter.SetCount(userPosition);
                    break;
                case EGameModeType.GAME_MODE_FFA:
                case EGameModeType.GAME_MODE_KING:
                    userPositionUICounter.stringFormat = "{0}/" + GameLogic.Instance.LeaderBoardManager.MaxUsersPosition;
                    userPositionUICounter.SetCount(userPosition);
                    break;
            }
        }
        else
        {
            userPositionUICounter.mLabel.InitializeLabelWithTextSafely("...");
        }
    }
}
