/*
 * Fills a grid of shop-item cells from a list of boost items and turns cell clicks into purchase
 * requests that carry the clicked item. UpdateWithData rebuilds the cell list, points each cell's
 * click delegate at OnCellClick, and rearranges the grid. GetCell later finds a cell by the item
 * it was set up with.
 */
using System.Collections.Generic;
using System.Linq;
using Extensions;
using UnityEngine;

public class BoostsUIController : MonoBehaviour
{
    #region Variables

    public OnPurchaseButtonClickDelegate onPurchaseButtonClickDelegates;
    
    [SerializeField] protected UIGridExt grid;
    [SerializeField] protected UILabel titleUILabel;
    
    /// <summary>
    /// Cleared at the start of every UpdateWithData, so GetCell only sees cells from the latest
    /// call.
    /// </summary>
    private List<UIShopItemCell> cells = new List<UIShopItemCell>();
    
    #endregion
    
    
    #region Public Methods
    
    public void UpdateWithData(List<ShopItem> boostsShopData)
    {
        if (boostsShopData == null)
        {
            return;
        }

        cells.Clear();
        
        // Inactive children stay counted while cloning. hideInactive is switched back on before
        // Reposition, so only that final layout skips inactive children.
        grid.hideInactive = false;

        titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Death_BoostsTitle));
        // The title is shown only when there is at least one boost.
        NGUITools.SetActive(titleUILabel.cachedGameObject, boostsShopData.Count > 0); 
        
        var clonedGameObjects = UIManager.CloneChildrens(grid.transform, boostsShopData.Count);
        // The loop is bounded by the clone count but indexes boostsShopData with the same i, so
        // the clone list must not be longer than the data list.
        for (var i = 0; i < clonedGameObjects.Count; i++)
        {
            var shopItem = boostsShopData[i];
            
            var cell = clonedGameObjects[i].GetComponent<UIShopItemCell>();
            cell.Setup(shopItem);
            cell.onCellClickDelegates = OnCellClick;
            
            cells.Add(cell);
        }
        
        grid.hideInactive = true;
        grid.Reposition();
    }

    public UIShopItemCell GetCell(ShopItem shopItem)
    {
        // Returns the first cell whose shopItem equals the argument, or null when none matches.
        return cells.FirstOrDefault(cell => cell.shopItem == shopItem);
    }
    
    #endregion
    
    
    #region Private Methods
    
    private void OnCellClick(UIShopItemCell sender)
    {
        // With no subscriber the click is ignored.
        if (onPurchaseButtonClickDelegates != null)
        {
            onPurchaseButtonClickDelegates(sender.shopItem);
        }
    }
    
    #endregion


    #region Events Declarations
    
    public delegate void OnPurchaseButtonClickDelegate(ShopItem shopItem);
    
    #endregion
}
