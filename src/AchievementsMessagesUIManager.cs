/*
 * Shows pending achievement messages one at a time, using a list of message managers set in the
 * inspector. Enabling starts a coroutine that loops until stopped and scans the list in order.
 * When a manager has a pending message, every shown message is hidden first, and the loop then
 * waits for that manager's show coroutine to finish. A manager whose MustBeTheOnly returns true is
 * marked complete without being shown if another message already appeared earlier in the same
 * scan. Disabling stops the loop and hides all messages without animation, and destroying the
 * object also stops the loop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

public class AchievementsMessagesUIManager : UIManager 
{
    [SerializeField]
    protected List<BaseAchievementMessageUIManager> achievmentMessageUIManagers = new List<BaseAchievementMessageUIManager>();

    /// <summary>
    /// Handle of the running scan loop, kept so that disable and destroy can stop it.
    /// </summary>
    private Coroutine checkAchievementsCoroutine;
    /// <summary>
    /// Passed as the delay argument to every show coroutine, 1 second.
    /// </summary>
    private float betweenMessagesDelay = 1f; 

    protected override void DoOnEnable()
    {
        base.DoOnEnable();

        checkAchievementsCoroutine = StartCoroutine(CheckAchievementsCoroutine());
    }

    protected override void DoOnDisable()
    {
        base.DoOnDisable();

        if (checkAchievementsCoroutine != null)
        {
            StopCoroutine(checkAchievementsCoroutine);
        }

        // Hides without animation so that no message stays visible while the manager is off.
        HidePrevAchievmentMessage(false);
    }

    void OnDestroy()
    {
        if (checkAchievementsCoroutine != null)
        {
            StopCoroutine(checkAchievementsCoroutine);
        }
    }

    #region Private methods ==============

    private IEnumerator CheckAchievementsCoroutine()
    {        
        // Each pass walks every manager in list order.
        while (true)
        {
            // Set once a message is shown in this pass. Any later manager that must be the only
            // message is then skipped for this pass.
            bool appearedAchievementMessage = false;

            for (int i = 0; i < achievmentMessageUIManagers.Count; i++)
            {
                BaseAchievementMessageUIManager achievmentMessageUIManager = achievmentMessageUIManagers [i];

                if (achievmentMessageUIManager)
                {
                    if (achievmentMessageUIManager.HasAchievementMessage())
                    {
                        if (achievmentMessageUIManager.MustBeTheOnly() && appearedAchievementMessage)
                        {
                            //уже был появившийся достижении требующий что он был одним. Так что сбрасываем и переходим дальше
                            achievmentMessageUIManager.AchievementShowingComplete();
                        }
                        else
                        {
                            appearedAchievementMessage = true;

                            // Hides the message of every manager in the list, with animation,
                            // before this one starts.
                            HidePrevAchievmentMessage(true);

                            // Waits for the whole show coroutine, so one message finishes before
                            // the next manager is checked.
                            yield return achievmentMessageUIManager.ShowAchievementMessageCoroutine(betweenMessagesDelay);
                        }
                    }
                }
                else
                {
                    // Null entries are logged and skipped, and the scan goes on with the next
                    // entry.
                    LogWraper.LogError("ERROR: AchievementsMessagesUIManager: achievmentMessageUIManager is NULL!");
                }
            }

            //Пауза если не была выведена нужная информация, дабы не затратить рессурсы
            if (appearedAchievementMessage == false)
            {
                // Without this yield, a pass with nothing shown, such as an empty list, would loop
                // again in the same frame and never return control.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Asks every manager in the list to hide its message, with or without animation. Null entries
    /// are logged and skipped.
    /// </summary>
    public void HidePrevAchievmentMessage(bool isAnimated)
    {
        for (int i = 0; i < achievmentMessageUIManagers.Count; i++)
        {
            BaseAchievementMessageUIManager achievmentMessageUIManager = achievmentMessageUIManagers [i];

            if (achievmentMessageUIManager)
            {
                achievmentMessageUIManager.HideAchievementMessage(isAnimated);
            }
            else
            {
                LogWraper.LogError("ERROR: AchievementsMessagesUIManager: achievmentMessageUIManager is NULL!");
            }
        }
    }

    #endregion 
}
