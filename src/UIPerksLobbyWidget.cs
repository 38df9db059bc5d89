/*
 * Builds a perk lobby panel made of a grid of slot cells, taken from PerkData.Instance.PerkSlots,
 * and a pop-up table of perks. Setup activates the object, hides the table and clones one slot
 * cell per slot, wiring the cell delegates back to this widget. Clicking a slot or its plus button
 * records selectedSlotId and opens the table, which is rebuilt from PerkData each time. Clicks on
 * table cells are passed outward through the public table delegates. Hiding the table refreshes
 * the selected slot without animation and resets the selection to -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the component run in edit mode as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class UIPerksLobbyWidget : CachedMonoBehaviour
{
    #region Prefab Sath 'n' Logic Vars

    /// <summary>
    /// Full list title label
    /// </summary>
	[SerializeField]
	protected UILabel perksTableGroupTitleUILabel;

    /// <summary>
    /// Full list object folder transform and widget
    /// </summary>
	[SerializeField]
	protected Transform perksTableGroupTransform;

	/// <summary>
	/// Scroll view around the table grid; its position is reset after every rebuild.
	/// </summary>
	[SerializeField]
	protected UIScrollView perksTableUIScrollView;

    [SerializeField]
    protected UIGridExt perksTableUIGridExt;

    /// <summary>
    /// Slot list title label
    /// </summary>
	[SerializeField]
	protected UILabel slotsGroupTitleUILabel;

    /// <summary>
    /// Slot list object folder transform and widget
    /// </summary>
	[SerializeField]
	protected UIScrollView perksSlotsUIScrollView;

    /// <summary>
    /// Grid whose children are cloned to give one cell per perk slot.
    /// </summary>
    [SerializeField]
    protected UIGridExt perksSlotsUIGridExt;

	#endregion

	#region Event Delegates

	/// <summary>
	/// Table cell clicks are passed on with the perk type and slot id, and only when a handler is
	/// assigned.
	/// </summary>
	public delegate void OnTableCellClicked(EPerkType perkType, int slotId);
	
    public OnTableCellClicked onTableCellClickedDelegates;

	public delegate void OnTableCellPlusBtnClicked(EPerkType perkType);
	
    public OnTableCellPlusBtnClicked onTableCellPlusBtnClickedDelegates;

	#endregion

    /// <summary>
    /// Keyed by PerkSlot.Id and filled in ShowPerksSlots; UpdateSlot(int, bool) indexes it
    /// directly, so that id must already have been shown.
    /// </summary>
    private Dictionary<int, UIPerkSlotController> slotsControllers = new Dictionary<int, UIPerkSlotController>();

    /// <summary>
    /// When set, Setup disables the slots scroll view after building the slots.
    /// </summary>
    [SerializeField]
    protected bool turnOffSlotsSrcollViewOnSetup = false;

    /// <summary>
    /// Cleared and refilled by SetupGrid, so it holds only the cells of the last table build.
    /// </summary>
    private Dictionary<EPerkType, UIPerkTableCellController> tablePerksControllers = new Dictionary<EPerkType, UIPerkTableCellController>();
    
    public int SelectedSlotId
    {
        get { return this.selectedSlotId; }
    }

    /// <summary>
    /// -1 means no slot is selected; HidePerksTable sets it back to -1.
    /// </summary>
    private int selectedSlotId = -1;

	/// <summary>
	/// A click on the screen outside the cells closes the table.
	/// </summary>
	public void OnScreenClicked()
	{
		this.HidePerksTable();
	}

	private void OnTableCellClick(EPerkType perkType, int slotId)
	{
		if (this.onTableCellClickedDelegates != null)
		{
		    this.onTableCellClickedDelegates(perkType, slotId);
		}
	}
	
	private void OnTableCellPlusBtnClick(EPerkType perkType)
	{
		if (this.onTableCellPlusBtnClickedDelegates != null)
		{
		    this.onTableCellPlusBtnClickedDelegates(perkType);
		}
	}
	
	/// <summary>
	/// A slot click and its plus button behave the same: they select the slot and open the table.
	/// </summary>
	private void OnSlotBtnClicked(int slotId)
	{
        this.selectedSlotId = slotId;
	    this.ShowPerksTable();
	}
	
	private void OnPlusBtnClicked(int slotId)
	{
	    this.selectedSlotId = slotId;
        this.ShowPerksTable();
	}
	
	/// <summary>
	/// The perk is deactivated in PerkData first; the cell view is cleared only if this slot id was
	/// built.
	/// </summary>
	private void OnMinusBtnClicked(int slotId)
	{
		PerkData.Instance.DeactivatePerk(slotId);
        if (this.slotsControllers.ContainsKey(slotId))
        {
            this.slotsControllers[slotId].ClearPerkCell();
        }
    }
	
	/// <summary>
	/// Pushes the given data with animation and skips unknown ids; unlike the other overloads, it
	/// does not reposition the grid.
	/// </summary>
	public void UpdateSlot(int slotId, EPerkType perkType, int perksCount)
	{
		if (this.slotsControllers.ContainsKey(slotId))
		{
			this.slotsControllers[slotId].UpdatePerkData(slotId, perkType, perksCount);
		}
	}
	
	/// <summary>
	/// Activation comes first; then HideUnstableElements closes the table before the slot cells are
	/// built.
	/// </summary>
	public void Setup()
	{
        NGUITools.SetActive(this.CachedGameObject, true);
		this.HideUnstableElements();
		this.ShowPerksSlots();
	    if (this.turnOffSlotsSrcollViewOnSetup)
	    {
            perksSlotsUIScrollView.enabled = false;
	    }
    }
	
	#region Slots
	
	private void ShowPerksSlots()
	{
		this.slotsGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotsTitle));
        // The cloned cells are paired with PerkSlots by index, so cell i shows slot i.
        List<GameObject> cells = UIManager.CloneChildrens(perksSlotsUIGridExt.transform, PerkData.Instance.PerkSlots.Count);
		for (int i = 0; i < cells.Count; i++)
		{
            GameObject cloneGameObject = cells[i];
			UIPerkSlotController perkSlotController = cloneGameObject.GetComponent<UIPerkSlotController>();
			// A clone without the controller is skipped, but the index still advances, so the
			// pairing holds.
			if (perkSlotController)
			{
			    PerkSlot slot = PerkData.Instance.PerkSlots[i];
				perkSlotController.onCellBtnClickedDelegates = this.OnSlotBtnClicked;
				perkSlotController.onPlusBtnClickedDelegates = this.OnPlusBtnClicked;
				perkSlotController.onMinusBtnClickedDelegates = this.OnMinusBtnClicked;
                perkSlotController.ShowPerkData(slot.Id, slot.CurrentPerkType, PerkData.Instance.GetPerksCount(slot.CurrentPerkType));
                // A repeated Setup overwrites the entry for the same slot id.
                this.slotsControllers[slot.Id] = perkSlotController;
			}
		}

        this.perksSlotsUIGridExt.Reposition();
        this.perksSlotsUIScrollView.ResetPosition();
	}

    #endregion

    #region Table Perks

    /// <summary>
    /// Opens the table for the slot already in selectedSlotId.
    /// </summary>
    private void ShowPerksTable()
	{
		NGUITools.SetActive(this.perksTableGroupTransform.gameObject, true);
		this.perksTableGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkTableTitle));
		this.SetupGrid();
	}

	/// <summary>
	/// Same as the private overload, but it sets the selected slot from the caller first.
	/// </summary>
	public void ShowPerksTable(int slotId)
	{
		this.selectedSlotId = slotId;
		NGUITools.SetActive(this.perksTableGroupTransform.gameObject, true);
		this.perksTableGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkTableTitle));
		this.SetupGrid();
	}

    /// <summary>
    /// Returns null when the perk type was left out of the last table build.
    /// </summary>
    public UIPerkTableCellController GetTableCellController(EPerkType perkType)
    {
        if (this.tablePerksControllers.ContainsKey(perkType))
        {
            return this.tablePerksControllers[perkType];
        }

        return null;
    }

    public void UpdatePerksTable()
    {
        this.SetupGrid();
    }

    /// <summary>
    /// The slot is refreshed before the selection is cleared, because UpdateSlot reads
    /// selectedSlotId.
    /// </summary>
    public void HidePerksTable()
	{
        this.UpdateSlot(this.selectedSlotId, false);
        this.selectedSlotId = -1;
		NGUITools.SetActive(this.perksTableGroupTransform.gameObject, false);
	}
	
	#endregion

	#region Prefab Functions

    /// <summary>
    /// Empty slots and perks with no PerkItem leave the cell as it is, but the grid is repositioned
    /// either way.
    /// </summary>
    public void UpdateSlot(int slotId, bool isAnimate = true)
	{
        PerkSlot perkSlot = PerkData.Instance.GetPerkSlot(slotId);
        if (perkSlot != null && perkSlot.CurrentPerkType != EPerkType.Undefined)
	    {
	        PerkItem perkItem = PerkData.Instance.GetPerk(perkSlot.CurrentPerkType);
            if (perkItem != null)
	        {
                this.slotsControllers[slotId].UpdatePerkData(slotId, perkSlot.CurrentPerkType, perkItem.Count, isAnimate);
            }
	    }

        this.perksSlotsUIGridExt.Reposition();
        this.perksSlotsUIScrollView.ResetPosition();
	}

    /// <summary>
    /// Same as the overload above, applied to the selected slot.
    /// </summary>
    public void UpdateSlot(bool isAnimate = true)
    {
        PerkSlot perkSlot = PerkData.Instance.GetPerkSlot(this.SelectedSlotId);
        if (perkSlot != null && perkSlot.CurrentPerkType != EPerkType.Undefined)
        {
            PerkItem perkItem = PerkData.Instance.GetPerk(perkSlot.CurrentPerkType);
            if (perkItem != null)
            {
                this.slotsControllers[SelectedSlotId].UpdatePerkData(this.selectedSlotId, perkSlot.CurrentPerkType, perkItem.Count, isAnimate);
            }
        }

        this.perksSlotsUIGridExt.Reposition();
        this.perksSlotsUIScrollView.ResetPosition();
    }

	private void SetupGrid()
	{
        // Works on a copy, so RemoveAll leaves PerkData's list untouched; only items whose
        // TranslateToPerkType is Undefined stay in the table.
        List<PerkItem> copyPerkItems = new List<PerkItem>(PerkData.Instance.PerkItems);
        copyPerkItems.RemoveAll(pi => pi.TranslateToPerkType != EPerkType.Undefined);
	    List<GameObject> cells = UIManager.CloneChildrens(perksTableUIGridExt.transform, copyPerkItems.Count);
        this.tablePerksControllers.Clear();
		for (int i = 0; i < cells.Count; i++)
		{
            GameObject cloneGameObject = cells[i];
			UIPerkTableCellController perkTableCellController = cloneGameObject.GetComponent<UIPerkTableCellController>();
			if (perkTableCellController)
			{
				PerkItem perk = copyPerkItems[i];
                perkTableCellController.onCellClickedDelegates = this.OnTableCellClick;
                perkTableCellController.onPlusBtnClickedDelegates = this.OnTableCellPlusBtnClick;
                // Each cell receives the selected slot id, the perk's count and whether the
                // player's level allows it.
                perkTableCellController.Setup(this.selectedSlotId, perk.PerkType, perk.Count, perk.IsAvailableByRequiredLevel);
                // Keyed by perk type; a repeated type overwrites the earlier cell.
                this.tablePerksControllers[perk.PerkType] = perkTableCellController;
			}
		}

        this.perksTableUIGridExt.Reposition();
        this.perksTableUIScrollView.ResetPosition();
	}
	
    /// <summary>
    /// The perk table is the only element this widget hides on setup.
    /// </summary>
    private void HideUnstableElements()
	{
		this.HidePerksTable();
	}

    #endregion
}
