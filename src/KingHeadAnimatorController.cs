/*
 * Shows and hides a king head through Animator triggers. Show moves the head onto its parent's
 * layer, turns its renderer on, and fires either the animated appearance trigger or the plain show
 * trigger.
 */
using UnityEngine;

/// <summary>
/// These strings must match the trigger parameter names in the king head's Animator.
/// </summary>
public class KingHeadAnimatorConstants
{
    public static string ShowAppearanceVariableKey = "showAppearance";
    public static string ShowVariableKey = "show";
    public static string ResetVariableKey = "reset";
}

public class KingHeadAnimatorController : CachedMonoBehaviour
{
    [SerializeField]
    protected Animator kingHeadAnimator;
    [SerializeField]
    protected Renderer kingHeadRenderer;

    public void Show(bool isAnimation)
    {
        if (kingHeadAnimator)
        {
            if (CachedTransform.parent)
            {
                // NGUITools.SetLayer also moves child objects, so the whole head renders on the
                // parent's layer.
                NGUITools.SetLayer(CachedGameObject, CachedTransform.parent.gameObject.layer);
            }

            if (kingHeadRenderer)
            {
                kingHeadRenderer.enabled = true;
            }

            if (isAnimation)
            {
                kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ShowAppearanceVariableKey);
            }
            else
            {
                kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ShowVariableKey);
            }
        }
    }

    /// <summary>
    /// Only fires the reset trigger; the renderer is left enabled.
    /// </summary>
    public void Hide()
    {
        if (kingHeadAnimator)
        {
            kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ResetVariableKey);
        }
    }
}
