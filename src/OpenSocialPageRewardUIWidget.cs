/*
 * Shows the first reward's amount and money icon when that reward is money, and otherwise leaves
 * the widget hidden.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class OpenSocialPageRewardUIWidget : CachedMonoBehaviour
{
    #region Inspector - Variables
    
    [SerializeField]
    protected Text rewardCountTextLabel;
    [SerializeField]
    protected Image rewardIconImage;
    
    #endregion // Inspector - Variables
    
    public void Setup(IEntityItem[] rewardsData)
    {
        // Hidden first, so null, empty or non-money rewards leave it hidden.
        gameObject.SetActive(false);
        
        if (rewardsData != null && rewardsData.Length > 0)
        {
	        var rewardData = rewardsData[0];
	        if (rewardData == null)
	        {
		        return;
	        }
	        var type = rewardData.GetEntityType();
	        if (type == EEntityType.Money)
            {
                gameObject.SetActive(true);
                rewardCountTextLabel.InitializeLabelWithTextSafely(rewardData.GetEntityCount().ToString());
                // The entity subtype is cast to EMoneyType to choose the icon sprite.
                rewardIconImage.sprite = SpritesData.Instance.GetSpriteByName(ResourcesStrings.GetMoneyIconSpriteName((EMoneyType)rewardData.GetEntitySubtype()));
            }
        }
    }
}
