/*
 * Shows one reward from an offer. It picks the atlas, sprite and label by reward type, then
 * resizes and re-tints the icon. ShowAppearanceAnimation makes the icon pop past full size and
 * settle back, while the label fades in slightly later.
 */
using Extensions;
using UnityEngine;

public class OfferRewardCellUIController : MonoBehaviour
{
    #region Variables

    [SerializeField] protected Transform iconGroupTransform;
    [SerializeField] protected UISprite iconUISprite;
    [SerializeField] protected UILabel textUILabel;
    [SerializeField] protected Vector2 defaultIconSize = Vector2.zero;

    #endregion


    #region Public Methods

    public void Setup(RewardItem rewardItem)
    {
        // rewardEntityType is cast to the enum that matches the category. A reward type not listed
        // leaves the icon's atlas and sprite and the label as they were.
        switch (rewardItem.RewardType)
        {
            case EEntityType.Money:
                // Money shows its amount as "+N".
                textUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", rewardItem.RewardEntityCount));
                iconUISprite.atlas = AtlasData.Instance.RenderedItemsAtlas;
                iconUISprite.spriteName = ResourcesStrings.GetRenderedMoneySpriteName((EMoneyType) rewardItem.rewardEntityType);
                break;
            case EEntityType.Gun:
                textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedWeaponTitle((EWeaponType)rewardItem.rewardEntityType));
                iconUISprite.atlas = AtlasData.Instance.RenderedItemsAtlas;
                iconUISprite.spriteName = ResourcesStrings.GetRenderedWeaponSpriteName((EWeaponType) rewardItem.rewardEntityType);
                break;
            case EEntityType.Skin:
                textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedSkinTitle((ESkinType)rewardItem.rewardEntityType));
                iconUISprite.atlas = AtlasData.Instance.RenderedItemsAtlas;
                iconUISprite.spriteName = ResourcesStrings.GetRenderedSkinSpriteName((ESkinType)rewardItem.rewardEntityType);
                break;
            case EEntityType.Perk:
                // The count is truncated to int. A single perk leaves the label as it was; only
                // more than one shows "+N".
                if ((int)rewardItem.RewardEntityCount > 1)
                {
                    textUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", rewardItem.RewardEntityCount));
                }
                // Perk icons come from a different atlas than every other case.
                iconUISprite.atlas = AtlasData.Instance.Common2Atlas;
                iconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName((EPerkType)rewardItem.rewardEntityType);
                break;
            case EEntityType.NoAdsReward:
                textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));
                iconUISprite.atlas = AtlasData.Instance.RenderedItemsAtlas;
                iconUISprite.spriteName = ResourcesStrings.NoAdsRewardItem;
                break;
        }

        // The size is reset before ScaleToFit, so scaling starts from the default size rather than
        // the previous sprite's size. Fractions are dropped.
        iconUISprite.width = Mathf.FloorToInt(defaultIconSize.x);
        iconUISprite.height = Mathf.FloorToInt(defaultIconSize.y);
        iconUISprite.ScaleToFit();
        
        // Resets the tint so an earlier color does not carry over.
        iconUISprite.color = Color.white;
    }

    public void ShowAppearanceAnimation(float duration, float delay)
    {
        // First phase: the icon scales from 0 to 1.2 over duration after the delay.
        var iconGroupTweenScale = UITweener.Begin<TweenScale>(iconGroupTransform.gameObject, duration);
        iconGroupTweenScale.delay = delay;
        iconGroupTweenScale.from = Vector3.zero;
        iconGroupTweenScale.to = Vector3.one * 1.2f;
        iconGroupTweenScale.method = UITweener.Method.EaseIn;
        iconGroupTweenScale.style = UITweener.Style.Once;
        // The finish callback reuses the same tweener for a second phase that runs four times
        // longer from the current scale back to 1 with no delay. For example, a duration of 0.2
        // gives a 0.2 s pop and a 0.8 s settle.
        var onFinishedDelegate = new EventDelegate(() =>
        {
            iconGroupTweenScale.duration = duration * 4;
            iconGroupTweenScale.delay = 0.0f;
            iconGroupTweenScale.from = iconGroupTweenScale.value;
            iconGroupTweenScale.to = Vector3.one;
            iconGroupTweenScale.method = UITweener.Method.EaseOut;
            iconGroupTweenScale.style = UITweener.Style.Once;
            iconGroupTweenScale.PlayForward();
        });
        // One-shot, so the callback is dropped after its first run and the second phase's finish
        // does not start it again.
        onFinishedDelegate.oneShot = true;
        iconGroupTweenScale.SetOnFinished(onFinishedDelegate);
        // Applies scale 0 at once, so the icon is hidden while the delay runs.
        iconGroupTweenScale.Sample(0.0f, false);

        // The label starts at 1.5 × delay and lasts duration - 0.5 × delay, so it ends with the
        // icon's first phase at delay + duration whenever delay is at most twice duration. For
        // example, duration 0.4 and delay 0.2 fade in from 0.3 to 0.6.
        var textDelayOffset = delay * 0.5f;
        var textTweenAlpha = UITweener.Begin<TweenAlpha>(textUILabel.cachedGameObject, Mathf.Clamp(duration - textDelayOffset, 0, duration));
        textTweenAlpha.delay = delay + textDelayOffset;
        textTweenAlpha.from = 0.0f;
        textTweenAlpha.to = 1.0f;
        textTweenAlpha.method = UITweener.Method.EaseIn;
        textTweenAlpha.style = UITweener.Style.Once;
        textTweenAlpha.Sample(0.0f, false);
    }
    
    #endregion
}
