/*
 * Fades a set of images and texts by copying the alpha of a target image and a target text onto
 * them, scaled by each element's starting alpha. It also fires Show or Hide triggers on button
 * animators. Awake records the starting alphas; ShowElements and HideElements each stop any
 * running fade before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertAnimatedElements : MonoBehaviour
{
    #region GraphicalElements

    [Header("Animated Images")]
    [SerializeField]
    private Image targetImage;

    [SerializeField]
    private Image[] animatedImages;

    [Header("Animated Text")]
    [SerializeField]
    private Text targetText;

    [SerializeField]
    private Text[] animatedText;

    [Header("Buttons")]
    [SerializeField]
    Animator[] buttonAnimators;

    #endregion

    #region Animation Settings

    [Header("Main Settings")]
    [SerializeField]
    private float showDelay = 0.01f;

    [SerializeField]
    private float showTime = 0.55f;

    [SerializeField]
    private float hideDelay = 0.01f;

    [SerializeField]
    private float hideTime = 0.55f;

    #endregion

    #region PrivateData
    /// <summary>
    /// Starting alpha of each element, captured in Awake and used as a multiplier on the target's
    /// alpha.
    /// </summary>
    private Dictionary<Image, float> imagesAlpha = new Dictionary<Image, float>();
    private Dictionary<Text, float> textAlpha = new Dictionary<Text, float>();

    private void Awake()
    {
        foreach (var item in animatedImages)
        {
            imagesAlpha[item] = item.color.a;
        }

        foreach (var item in animatedText)
        {
            SetupInnerColorComponent(item);
            textAlpha[item] = item.color.a;
        }
    }

    public void ShowElements()
    {
        StopAllCoroutines();
        StartCoroutine(AnimateElementsAlpha(showDelay, showTime));
        // Animators whose objects are inactive get no trigger.
        foreach (var anim in buttonAnimators)
            if (anim.gameObject.activeSelf)
                anim.SetTrigger("Show");
    }

    public void HideElements()
    {
        StopAllCoroutines();
        StartCoroutine(AnimateElementsAlpha(hideDelay, hideTime));
        foreach (var anim in buttonAnimators)
            if (anim.gameObject.activeSelf)
                anim.SetTrigger("Hide");
    }

    /// <summary>
    /// Copies rather than interpolates: after the delay, each frame sets every element's alpha from
    /// the targets until time runs out. Any visible fade therefore comes from whatever animates
    /// targetImage and targetText; show and hide differ only in delay and time.
    /// </summary>
    private IEnumerator AnimateElementsAlpha(float delay, float time)
    {
        yield return new WaitForSeconds(delay);
        var imageColor = Color.clear;
        var textColor = Color.clear;

        while (time > 0)
        {
            SetupColors(imageColor, textColor);

            time -= Time.deltaTime;

            yield return null;
        }
    }

    private void SetupColors(Color imageColor, Color textColor)
    {
        if (targetImage)
        {
            foreach (var item in imagesAlpha)
            {
                imageColor = item.Key.color;
                // For example, target alpha 0.4 and a stored alpha of 0.5 give 0.2, and the
                // element keeps its RGB.
                imageColor.a = targetImage.color.a * item.Value;
                item.Key.color = imageColor;
            }
        }

        if (targetText)
        {
            foreach (var item in textAlpha)
            {
                textColor = item.Key.color;
                textColor.a = targetText.color.a * item.Value;
                item.Key.color = textColor;
            }
        }
    }

    /// <summary>
    /// Adds CopyAlphaToInnerColorText when the text's content calls for it; this runs before the
    /// text's alpha is recorded.
    /// </summary>
    private void SetupInnerColorComponent(Text text)
    {
        if (CopyAlphaToInnerColorText.IsTargetNeedToBeColored(text.text))
        {
            text.gameObject.AddComponent<CopyAlphaToInnerColorText>();
        }
    }

    #endregion
}
