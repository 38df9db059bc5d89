// The boosts list: a shop item cell for each boost, cloned from the grid's template (kept when the list is emptied), and the tapped cell's item passed on.
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cell template is parented under the grid found among the controller's own children, so
    /// it sits where the controller clones its cells from. The list is filled twice, first empty
    /// and then with two items, so the second fill still needs that template. The host's show and
    /// tap commands then check what the list prints and which item a tap reports.
    /// </summary>
    public class BoostsUIControllerTests : EngineTest
    {
        [Fact]
        public void BoostsListShowsACellForEachBoostAndPassesTheTappedOnesItemOn()
        {
            var boosts = new GameObject("Boosts").AddComponent<BoostsUIController>();
            var template = new GameObject("Cell", typeof(UIButton), typeof(UIShopItemCell));
            template.transform.SetParent(boosts.GetComponentInChildren<UIGridExt>().transform, false);
            var items = new List<ShopItem> { new ShopItem(401, 30, "Speed", EMoneyType.Soft), new ShopItem(12, 5, "Armor", EMoneyType.Hard) };
            ShopItem tapped = null;
            // Records whichever item the tapped cell hands on; Assert.Same later checks it is that
            // exact instance, not an equal copy.
            boosts.onPurchaseButtonClickDelegates = item => tapped = item;
            boosts.UpdateWithData(new List<ShopItem>());
            boosts.UpdateWithData(items);

            var output = new StringWriter();
            var commands = new Commands(output);
            commands.Run("show");
            Assert.Contains("\"Boosts\"", output.ToString());
            Assert.Contains("[Cell] Flamethrower boost", output.ToString());
            // The second item was built with 12 as its first argument, and its cell's sprite is
            // expected to carry that number.
            Assert.Equal("shop_item_12", boosts.GetCell(items[1]).GetComponentInChildren<UISprite>().spriteName);
            // The cell is tapped by its title's object name, which carries the same number as the
            // sprite.
            commands.Run("tap ShopItem_12_Title");
            Assert.Same(items[1], tapped);
        }
    }
}
