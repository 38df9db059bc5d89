/*
 * Drives a perk shop cell. Setup shows the perk's background and icon, colors or greys every child
 * Image by whether the inventory holds the perk, and records that as IsAvailablePerk. Clicks are
 * forwarded through the onCellClicked delegate with the cell as sender. While the perk is
 * available and the object is active, a coroutine fires the animator's glare trigger at random 5
 * to 10 second intervals until it is stopped or the flag turns false. Two more methods set the
 * drag-and-drop waiting bool on the same animator.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class PerkShopTableCellItemUIController : CachedMonoBehaviour
{
	[SerializeField] protected Image bgImage;
	[SerializeField] protected Image iconImage;
	/// <summary>
	/// The icon size is reset to this box before ScaleToFit, so each Setup fits the new sprite from
	/// the same starting size.
	/// </summary>
	[SerializeField] protected Vector2 iconUISpriteDefaultSize = new Vector2(148, 226);
	
	public PerkDataItem PerkDataItem
	{
		get
		{
			return this.perkDataItem;
		}
	}
	
	[SerializeField] protected PerkDataItem perkDataItem;
	
	public delegate void OnCellClickDelegate(PerkShopTableCellItemUIController sender);
	
	/// <summary>
	/// Filled lazily from all child Images on first use and refilled only while empty, so Images
	/// added after caching are not included.
	/// </summary>
	private Image[] allImages;
	protected Image[] AllImages 
	{
		get
		{
			if (this.allImages == null || this.allImages.Length == 0)
			{
				this.allImages = CachedTransform.GetComponentsInChildren<Image>();
			}
			return this.allImages;
		}
	}
	
	[SerializeField] protected Animator animator;
	
	private bool isAvailablePerk = false;
	
	public bool IsAvailablePerk
	{
		get
		{
			return this.isAvailablePerk;
		}
	}
	
	public void Setup(PerkDataItem perkDataItem, bool forceColorVariant = false)
	{
		this.perkDataItem = perkDataItem;

		// A null item is still stored, but the visuals and the availability flag keep their
		// previous state.
		if (perkDataItem != null)
		{
			this.bgImage.sprite = SpritesData.Instance.GetPerkBg2Sprite(perkDataItem.Rarity);
			SpritesData.Instance.SetupColored(this.iconImage);
			this.iconImage.sprite = SpritesData.Instance.GetPerkIconSprite(perkDataItem.id);
			this.iconImage.rectTransform.sizeDelta = new Vector2(Mathf.CeilToInt(this.iconUISpriteDefaultSize.x), Mathf.CeilToInt(this.iconUISpriteDefaultSize.y)); 

			this.iconImage.ScaleToFit(true);

			this.isAvailablePerk = GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(EEntityType.PERK, perkDataItem.id);

			// forceColorVariant shows colors for a perk not in the inventory without marking it
			// available, so StartGlareEffect still does nothing for it.
			if (this.isAvailablePerk || forceColorVariant)
			{
				this.SetupColoredAtlasForSprites();
			}
			else
			{
				this.SetupGreyscaleAtlasForSprites();
				this.StopGlareEffect();
			}
		}
	}
	
	//Event handlers.
	public void OnCellClick() {
		if(this.onCellClicked != null) {
			this.onCellClicked(this);
		}
	}

	public OnCellClickDelegate onCellClicked = null;

	private Coroutine startGlareEffectCoroutine = null;
	
	public void StartGlareEffect() {
		// Stopping any previous loop first keeps at most one glare coroutine per cell.
		if (this.animator && this.isAvailablePerk && this.CachedGameObject.activeSelf) {
			this.StopGlareEffect();
			this.startGlareEffectCoroutine = this.StartCoroutine(this.StartGlareEffectCoroutine());
		}
	}

	private void SetupColoredAtlasForSprites() {
		if (this.AllImages != null && this.AllImages.Length > 0) {
			for (int i = 0, allImagesLength = this.AllImages.Length; i < allImagesLength; i++) {
				SpritesData.Instance.SetupColored(this.AllImages[i]);
			}
		}
	}

	private void SetupGreyscaleAtlasForSprites() {
		if (this.AllImages != null && this.AllImages.Length > 0) {
			for (int i = 0, allImagesLength = this.AllImages.Length; i < allImagesLength; i++) {
				SpritesData.Instance.SetupGrayscale(this.AllImages[i]);
			}
		}
	}
	
	public void StopGlareEffect() {
		if (this.animator && this.startGlareEffectCoroutine != null) {
			this.StopCoroutine(this.startGlareEffectCoroutine);
		}
	}
	
	private IEnumerator StartGlareEffectCoroutine() {
		if (this.animator) {
			// The wait comes before each trigger, so the first glare appears 5 to 10 seconds after
			// start. The loop ends once isAvailablePerk is false at a check.
			while(this.isAvailablePerk) {
				float seconds = Random.Range(5.0f, 10.0f);
				yield return new WaitForSeconds(seconds);

				this.animator.SetTriggerSafe("glare");
			}
		}
	}
	
	public void ShowDragDropWaitingAnimation() {
		if (this.animator) {
			this.animator.SetBoolSafe("isWaitingDragDrop", true);
		}
	}
	
	public void HideDragDropWaitingAnimation() {
		if (this.animator) {
			this.animator.SetBoolSafe("isWaitingDragDrop", false);
		}
	}
}
