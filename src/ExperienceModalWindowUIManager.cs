/*
 * Modal window showing the player's level and progress toward the next level, read from UserData.
 * ShowExperienceData activates the window, reads the level and the experience thresholds, and
 * passes them to UpdateLevel and UpdateExperience. Both of those disable any tween on their widget
 * and set the values directly. Instance is found lazily under the object named Root, including
 * inactive children, and is cleared on disable so that the next access searches again.
 */
using UnityEngine;

public class ExperienceModalWindowUIManager : ModalWindowUIManager
{
    private static ExperienceModalWindowUIManager instance = null;

    public static ExperienceModalWindowUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("Root").GetComponentInChildren<ExperienceModalWindowUIManager>(true); 
            }

            return instance;
        }
    }

    [SerializeField]
    protected UICounter levelUICounter;

    [SerializeField]
    protected UIProgressBar expUIProgressBar;

    [SerializeField]
    protected UICounter expUICounter;

    public UIPanel mainPanel;

    protected override void DoOnEnable()
    {
        base.DoOnEnable();

         // Reapplies the localized level template and redraws the counter's current target on
         // every enable.
         levelUICounter.stringFormat = GameStrings.GetLocalizedString(GameStrings.ExpModalWindow_LevelTitleTemplate);
        levelUICounter.SetCount(levelUICounter.targetValue, 0, 0);
    }

    protected override void DoOnDisable()
    {
        base.DoOnDisable();

        instance = null;
    }

    public void ShowExperienceData()
    {
        if (!NGUITools.GetActive(gameObject))
        {
            NGUITools.SetActive(gameObject, true);
        }
        
        int level = UserData.Instance.Level;
        int exp = UserData.Instance.Experience;
        int currentLvlExp = UserData.Instance.CurrentLevelExperience;
        int nextLvlExp = UserData.Instance.NextLevelExperience;

        UpdateLevel(level);
        UpdateExperience(exp, currentLvlExp, nextLvlExp);
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void UpdateExperience(int exp, int currentLvlExp, int nextLvlExp)
    {
        if (expUIProgressBar == null)
        {
            return;
        }

        // Progress within the current level. For example, exp 150 with thresholds 100 and 200
        // gives 50.
        int expToShow = (exp - currentLvlExp);
        // The fraction of the level span: 50/(200-100) = 0.5. If the next threshold is 0 or less,
        // the bar is full when any experience exists and empty otherwise.
        float expBarValue = nextLvlExp > 0 ? (float)expToShow / (nextLvlExp - currentLvlExp) : (exp > 0 ? 1 : 0);

        // The counter reads as progress over the level span, for example "{0}/100".
        expUICounter.stringFormat = "{0}/" + (nextLvlExp - currentLvlExp);
        
        // Disables any value tween on the bar so the value below is set without animation.
        UIProgressBarValueTween expUIProgressBarValueTween = expUIProgressBar.gameObject.GetComponent<UIProgressBarValueTween>();
        if (expUIProgressBarValueTween != null)
        {
            expUIProgressBarValueTween.enabled = false;
        }

        expUIProgressBar.Start();
        expUIProgressBar.value = expBarValue;

        expUICounter.SetCount(expToShow, 0, 0);
    }

    public void UpdateLevel(int level)
    {
        // Returns early when the counter's target already equals UserData's current level.
        if (levelUICounter == null || levelUICounter.targetValue == UserData.Instance.Level)
        {
            return;
        }

        Transform levelTransform = levelUICounter.transform;
        Vector3 levelDefaultScale = Vector3.one;

        // Disables any scale tween and restores unit scale so the label is not left at a mid-tween
        // size.
        TweenScale levelTweenScale = levelTransform.gameObject.GetComponent<TweenScale>();
        if (levelTweenScale != null)
        {
            levelTweenScale.enabled = false;
        }

        levelTransform.localScale = levelDefaultScale;

        levelUICounter.SetCount(level, 0, 0);
    }
}
