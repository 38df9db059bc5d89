/*
 * Drives an experience panel made of a level counter, a progress bar with a "progress/needed"
 * counter, and a new-achievements indicator. Init sets the level counter's text format.
 * ShowExperienceUI activates the panel and reads level and experience from UserData. It passes
 * them through UpdateLevel and UpdateExperience, which stop any running tweens and set the values
 * at once.
 */
using System;
using UnityEngine;

[Serializable]
public class ExpBarController
{
    #region Variables

    [SerializeField]
    protected GameObject expUIGameObject;

    [SerializeField]
    protected UIProgressBar expUIProgressBar;

    [SerializeField]
    protected UICounter expUICounter;

    [SerializeField]
    protected UICounter levelUICounter;

    [SerializeField]
    protected GameObject newAchievementsIndicator;

    #endregion

    #region Base Methods 

    public void Init()
    {
        levelUICounter.stringFormat = GameStrings.GetLocalizedString(GameStrings.ExpModalWindow_LevelTitleTemplate);
        // Re-applies the counter's current target so the new format shows straight away.
        levelUICounter.SetCount(levelUICounter.targetValue, 0, 0);
    }

    #endregion

    #region Public Methods

    public void ShowExperienceUI()
    {
        NGUITools.SetActive(expUIGameObject, true);
        UpdateExperienceUI();
        
        // The indicator is hidden first and only switched back on by the callback, and the
        // callback is only requested when the current screen is not the achievements screen.
        NGUITools.SetActive(newAchievementsIndicator, false);
        // check if user is on AchievementsUI. If true, do nothing      
        if (ScreensManager.Instance.CurrentScreenName != ScreensManager.ACHIEVEMENTS_UI_SCREEN_NAME)
        {
            GameObjectSingletone<AchievementsData>.Instance.IsThereAnyNewAchievementUnlocked(() => NGUITools.SetActive(newAchievementsIndicator, true));
        }
    }

    public void UpdateExperienceUI()
    {
        var level = UserData.Instance.Level;
        var experience = UserData.Instance.Experience;
        var currentLevelExperience = UserData.Instance.CurrentLevelExperience;
        var nextLevelExperience = UserData.Instance.NextLevelExperience;
        UpdateLevel(level);
        UpdateExperience(experience, currentLevelExperience, nextLevelExperience);
    }

    public void HideExperienceUI()
    {
        NGUITools.SetActive(expUIGameObject, false);
    }

    public void UpdateExperience(int exp, int currentLvlExp, int nextLvlExp)
    {
        // Progress is counted from the start of the current level, e.g. exp 150, current 100, next
        // 200 gives 50 and a fill of 50 / 100 = 0.5. When nextLvlExp is zero or less the bar is
        // full if there is any experience and empty otherwise.
        var lvlProgress = exp - currentLvlExp;
        var barFillAmount = nextLvlExp > 0 ? (float) lvlProgress / (nextLvlExp - currentLvlExp) : (exp > 0 ? 1 : 0);
        // With the numbers above the counter reads "50/100".
        expUICounter.stringFormat = "{0}/" + (nextLvlExp - currentLvlExp);
        var valueTween = expUIProgressBar.gameObject.GetComponent<UIProgressBarValueTween>();
        // A running value tween is disabled so it cannot overwrite the value set just below.
        if (valueTween != null)
        {
            valueTween.enabled = false;
        }
        expUIProgressBar.Start();
        expUIProgressBar.value = barFillAmount;
        expUICounter.SetCount(lvlProgress, 0, 0);
    }

    public void UpdateLevel(int level)
    {
        // The check is against UserData.Instance.Level, not the level argument: if the counter
        // already targets the user's level, nothing changes.
        if (levelUICounter.targetValue == UserData.Instance.Level)
        {
            return;
        }
        
        var levelTransformRef = levelUICounter.transform;
        var originalScaleValue = Vector3.one;

        var tweenScale = levelTransformRef.gameObject.GetComponent<TweenScale>();
        // Stops any scale animation and resets the scale to one, so the counter is not left
        // half-scaled.
        if (tweenScale != null)
        {
            tweenScale.enabled = false;
        }

        levelTransformRef.localScale = originalScaleValue;
        
        levelUICounter.SetCount(level, 0f, 0f);
    }

    #endregion
}
