/*
 * Runs a countdown that shows each number from the given start down to 1, one animated step at a
 * time. StartCountdown sets the label text, stores a callback and fires the "show" trigger. Each
 * later call to OnShowCountDownNumberFinished runs that stored callback, which either starts the
 * next lower number or, after 1, calls the finish delegate.
 */
using Extensions;
using TMPro;
using UnityEngine;

/// <summary>
/// UICountdownLabel, makes countdown animation text.
/// </summary>
public class UICountdownLabel : MonoBehaviour
{

    #region delegates
    public delegate bool CanContinueDelegate();
    public delegate void FinishDelegate();
    #endregion delegates

    #region serialize fields and properties

    [SerializeField]
    protected UnityEngine.UI.Text countdownText;

    [SerializeField]
    protected Animator animator;

    #endregion serialize fields and properties

    #region private fields

    /// <summary>
    /// Holds only the current step's callback; each StartCountdown call replaces it.
    /// </summary>
    private EventDelegate onFinishedEventDelegate; 
    #endregion private fields

    #region public methods

    public void Pause() { }


    public void Resume() { }


    /// <summary>
    /// Show a countdown
    /// </summary>
    public void StartCountdown(int number, float duration, CanContinueDelegate canContinueDelegate, FinishDelegate finishDelegate)
    {

        countdownText.InitializeLabelWithTextSafely(number.ToString());

        // For example, starting at 3 shows 3, then 2, then 1, and only the callback stored at 1
        // reaches finishDelegate.
        if (number == 1)
        {
            onFinishedEventDelegate = new EventDelegate(delegate ()
            {
                // Finishing is skipped if the component was disabled in the meantime.
                if (this.enabled && finishDelegate != null)
                    finishDelegate();
            });
        }
        else
        {
            onFinishedEventDelegate = new EventDelegate(delegate ()
            {
                // A null check lets the countdown continue; a false result stops it without ever
                // calling finishDelegate.
                if (canContinueDelegate != null && !canContinueDelegate())
                    return;

                StartCountdown(number - 1, duration, canContinueDelegate, finishDelegate);
            });
        }

        animator.SetTriggerSafe("show");

    }


    /// <summary>
    /// On show countdown number
    /// </summary>
    public void OnShowCountDownNumberFinished()
    {
        // Does nothing before the first StartCountdown call.
        if (this.onFinishedEventDelegate != null)
            onFinishedEventDelegate.Execute();
    }

    #endregion public methods

}
