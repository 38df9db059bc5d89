/*
 * Shows one slot machine reward and keeps its visual upright while the reel turns. SetupCell
 * stores the entity and picks a sprite by entity type, clearing the sprite for unhandled types.
 * StartRotation sets a flag and runs a coroutine that resets the cell transform's up vector each
 * frame until StopRotation clears the flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SlotMachineCellController : MonoBehaviour
{
	[SerializeField] private Transform cellTransform = null;
	[SerializeField] private Image rewardImage = null;

    private Coroutine LookUpCoroutine;

    private bool isRotate = false;
	
	public IEntityItem EntityItem { get; private set; }

    private  void Start()
    {
        SetUpOrientation();
    }

    public void SetupCell(IEntityItem entity)
	{
		this.EntityItem = entity;

		switch (entity.GetEntityType())
		{
			case EEntityType.MONEY:
				{
					this.rewardImage.sprite = SpritesData.Instance.GetMoneyIconSprite((EMoneyType) entity.GetEntitySubtype());
					break;
				}
			case EEntityType.PREMIUM:
				{
					this.rewardImage.sprite = SpritesData.Instance.GetSpriteByName(ResourcesStrings.PremiumIcon);
					break;
				}
			case EEntityType.LOOTBOX:
				{
					this.rewardImage.sprite = SpritesData.Instance.GetLootboxSprite(ResourcesStrings.GetLootboxSpriteName(entity.GetEntitySubtype()));
					break;
				}
			default:
				{
					this.rewardImage.sprite = null;
					break;
				}
		}
	}

    public Sprite GetSprite()
    {
        return rewardImage.sprite;
    }

    public void StartRotation()
    {
        this.isRotate = true;
        
        // Restarting replaces a running loop, so only one coroutine writes the orientation.
        if (LookUpCoroutine != null)
        {
            StopCoroutine(LookUpCoroutine);
        }
        LookUpCoroutine = StartCoroutine(LookUp());
    }

    public void StopRotation()
    {
        this.isRotate = false;
    }
    
    public void SetUpOrientation()
    {
        cellTransform.up = Vector3.up;
    }

    private IEnumerator LookUp()
    {
        while (isRotate)
        {
            SetUpOrientation();
            yield return null;
        }

        // Cleared when the loop ends, so a later StartRotation does not try to stop a finished
        // coroutine.
        LookUpCoroutine = null;
    }
}
