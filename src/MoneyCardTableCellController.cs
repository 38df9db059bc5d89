/*
 * Shows a money card with a soft or hard currency icon and an amount, and plays a glare tween
 * again at random intervals of 5 to 10 seconds. Setup starts the glare loop, and StartGlareEffect
 * stops any running loop first, so only one runs at a time.
 */
using System.Collections;
using Extensions;
using UnityEngine;

public class MoneyCardTableCellController : CachedMonoBehaviour
{
    #region Inspector variables

    [SerializeField]
    protected UISprite iconUISprite;

    [SerializeField]
    protected UILabel countUILabel;

    [SerializeField]
    protected UITweener glareUITweener;

    [SerializeField]
    protected string softMoneySpriteName = "shop_item_6";

    [SerializeField]
    protected string hardMoneySpriteName = "shop_item_1";

    [SerializeField]
    protected Vector2 iconUISpriteDefaultSize = new Vector2(148f, 226f);
    #endregion // Inspector variables

    private Coroutine startGlareEffectCoroutine;

    public void Setup(EMoneyType moneyType, int moneyCount)
    {
        // Any money type other than Soft gets the hard money sprite.
        iconUISprite.spriteName = moneyType == EMoneyType.Soft ? softMoneySpriteName : hardMoneySpriteName;
        // Resets the sprite to its default size before fitting, so repeated Setup calls start from
        // the same dimensions.
        iconUISprite.SetDimensions(Mathf.CeilToInt(iconUISpriteDefaultSize.x), Mathf.CeilToInt(iconUISpriteDefaultSize.y));
        iconUISprite.ScaleToFit(true);
        countUILabel.text = moneyCount.ToString();
        StartGlareEffect();
    }

    public void StartGlareEffect()
    {
        // Unity cannot start a coroutine on an inactive object, so the glare is skipped then.
        if (glareUITweener && CachedGameObject.activeSelf)
        {
            StopGlareEffect();
            startGlareEffectCoroutine = StartCoroutine(StartGlareEffectCoroutine());
        }
    }

    public void StopGlareEffect()
    {
        if (glareUITweener)
        {
            if (startGlareEffectCoroutine != null)
            {
                StopCoroutine(startGlareEffectCoroutine);
            }
            glareUITweener.gameObject.SetActive(false);
        }
    }

    private IEnumerator StartGlareEffectCoroutine()
    {
        glareUITweener.gameObject.SetActive(true);
        // Loops until StopGlareEffect stops it or the object is disabled.
        while (true)
        {
            var seconds = Random.Range(5f, 10f);
            yield return new WaitForSeconds(seconds);
            glareUITweener.ResetToBeginning();
            glareUITweener.PlayForward();
        }
    }
}
