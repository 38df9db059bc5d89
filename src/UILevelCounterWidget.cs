/*
 * Shows a skin's level as a row or column of icons, colored up to the current level and grey after
 * it, and offsets each icon along a curve. Setup clones icon cells up to the skin's level count,
 * greys the cells above the current level and queues them in order, so that ColoredNextStar can
 * color and animate the next one. RepositionLevelIcons also runs on enable and in edit mode. It
 * restores remembered cell positions, rebuilds the layout once and then disables the layout group,
 * so the per-cell offsets it writes are not overwritten.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILevelCounterWidget : MonoBehaviour
{
    //------------------------------------------------------------------------
    [SerializeField] protected LayoutGroup levelIconsLayoutGroup = null;
    [SerializeField] protected AnimationCurve positionOffsetCurve = null;
	[SerializeField] protected Vector2 positionOffset = Vector2.zero;
    
    /// <summary>
    /// Grey icons in ascending level order; each ColoredNextStar call takes the lowest one.
    /// </summary>
    private Queue<UILevelImageController> grayIconsControllersQueue = new Queue<UILevelImageController>();
	/// <summary>
	/// Keyed by cell index. Remembered positions are reused only while the cell count matches;
	/// otherwise they are recaptured from the current positions.
	/// </summary>
	private Dictionary<int,Vector3> cellsDefaultPositions = new Dictionary<int,Vector3>();

	//------------------------------------------------------------------------
	public void Setup(SkinItem skinItem) {
		int currentLevel = (int) skinItem.SkinLevel;
		int maxLevel = GameObjectSingletone<SkinData>.Instance.SortedSkinItems[skinItem.HeroType][skinItem.Id].Length;

		//Setup icons.
		UIManager.CloneChildrens(this.levelIconsLayoutGroup.transform, maxLevel);
		RectTransform[] cells = this.levelIconsLayoutGroup.GetCellsTransform().ToArray();
		
		this.grayIconsControllersQueue.Clear();
		
		for(int i = 0,childLength = cells.Length; i < childLength; i++) {
			UILevelImageController iconsController = cells[i].GetComponent<UILevelImageController>();
			// Example: at level 2 of 5, cells 0 and 1 are colored and cells 2, 3 and 4 are greyed
			// and queued.
			if(i + 1 > currentLevel) {
				iconsController.SetGrayscale(true);
				this.grayIconsControllersQueue.Enqueue(iconsController);
			} else {
				iconsController.SetGrayscale(false);
			}
		}
		
		this.RepositionLevelIcons();
	}
	
	private void OnEnable() {
		this.RepositionLevelIcons();
	}
	
	public void ColoredNextStar() {
		if(this.grayIconsControllersQueue.Count > 0) {
			UILevelImageController iconsController = this.grayIconsControllersQueue.Dequeue();
			iconsController.SetGrayscale(false);
			iconsController.PlayShowFX();
		}
	}
	
	private void RepositionLevelIcons() {
		// Collect all children Transform (buttons).
		RectTransform[] cells = this.levelIconsLayoutGroup.GetCellsTransform().ToArray();
		
		// Restoring the default positions first keeps offsets from adding up when the method runs
		// again.
		if(this.cellsDefaultPositions.Count == cells.Length) {
			for(int i = 0, childLength = cells.Length; i < childLength; i++) {
				cells[i].localPosition = this.cellsDefaultPositions[i];
			}
		} else {
			this.cellsDefaultPositions.Clear();
			
			for(int i = 0, childLength = cells.Length; i < childLength; i++) {
				this.cellsDefaultPositions[i] = cells[i].localPosition;
			}
		}
		
		RectTransform holderRectTransform = this.levelIconsLayoutGroup.GetComponent<RectTransform>();
		// The group is enabled only for one forced rebuild, then disabled so the offset positions
		// set below stay in place.
		this.levelIconsLayoutGroup.enabled = true;
		LayoutRebuilder.ForceRebuildLayoutImmediate(holderRectTransform);
		this.levelIconsLayoutGroup.enabled = false;
		
		Bounds totalBounds = holderRectTransform.GetBounds();
		for(int i = 0, childLength = cells.Length; i < childLength; i++) {
			RectTransform childRectTransform = cells[i].GetComponent<RectTransform>();
			Bounds cellBounds = childRectTransform.GetBounds();
			
			// In a vertical group the x position lerps between positionOffset.x and
			// positionOffset.y by the curve at (cell center y + half height) / height. Example:
			// height 200 and cell center 50 give 0.75. A zero-height group uses 0.
			if(this.levelIconsLayoutGroup is VerticalLayoutGroup) {
				cells[i].localPosition = new Vector3(
					Mathf.Lerp(
						this.positionOffset.x,
						this.positionOffset.y,
						this.positionOffsetCurve.Evaluate(
							Mathf.Approximately(totalBounds.size.y, 0.0f) ?
							0.0f :
							(cellBounds.center.y + totalBounds.extents.y) / totalBounds.size.y
							)
						),
					cells[i].localPosition.y, 
					cells[i].localPosition.z
					);
			} else if(this.levelIconsLayoutGroup is HorizontalLayoutGroup) {
				// Horizontal groups map along x the same way, but clamp both the input and the
				// curve's output to 0..1 before lerping the y position. A zero-width group uses 0.
				float normalizedValue = Mathf.Approximately(totalBounds.size.x, 0.0f) ?
					                              0.0f :
					                              (cellBounds.center.x + totalBounds.extents.x) / totalBounds.size.x;
				normalizedValue = Mathf.Clamp01(normalizedValue);
				float t = Mathf.Clamp01(this.positionOffsetCurve.Evaluate(normalizedValue));
				cells[i].localPosition = new Vector3(
					cells[i].localPosition.x, 
					Mathf.Lerp(
						this.positionOffset.x,
						this.positionOffset.y,
						t
					),
					cells[i].localPosition.z
				);
			}
		}
	}
}
