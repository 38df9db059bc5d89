// The shop screens' scene set-up: their template cells, the 3D previews beside them and the listeners set in the editor.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        private static void SetUpShop(Component screen)
        {
            if (screen is WeaponsShopUIManager weapons)
            {
                screen.gameObject.AddComponent<UIRoot>();
                GameObject cells = Get<GameObject>(weapons, "weapons2dGridsParent");
                cells.AddComponent<BoxCollider>();
                // One column a weapon class: its cells, their 3D previews and their info overlays.
                for (int i = 0; i < 3; i++)
                {
                    var grid = Cell<UIGridExt>(cells.transform, "Column" + i);
                    Get<List<UIGridExt>>(weapons, "weapons2dGrids").Add(grid);
                    var cell = Cell<UIWeaponProductCell>(grid.transform, "WeaponCell");
                    Clicks(cell, "OnCellClick");
                    Into(cell, "countUILabel", "countGroup");
                    Into(cell, "priceWidget", "priceGroup");
                    Into(cell, "requiredLvlTitleUILabel", "requiredLevelGroup");
                    Into(cell, "noAdsTitleUILabel", "noAdsGroup");
                    Into(cell, "notAvailableUILabel", "notAvailableGroup");
                    Transform icons = Child(Get<GameObject>(weapons, "weapons3dGridsParent").transform, "Column" + i).transform;
                    Get<List<Transform>>(weapons, "weapons3dGrids").Add(icons);
                    var icon = Cell<UIWeaponProduct3DIcon>(icons, "Icon3d");
                    icon.gameObject.AddComponent<UIAnchor>();
                    Cell<PrefabInstance>(icon.transform, "Model");
                    Transform infos = Child(Get<GameObject>(weapons, "weapons2dFrontGridsParent").transform, "Column" + i).transform;
                    Get<List<Transform>>(weapons, "weapons2dFrontGrids").Add(infos);
                    Cell<UIAnchor>(infos, "Info").gameObject.AddComponent<UIWeaponProductCellInfoUI>();
                    Transform characteristics = Get<GameObject>(weapons, "characteristicParent").transform;
                    Get<List<UILabel>>(weapons, "characteristicTitle").Add(Cell<UILabel>(characteristics, "Title" + i));
                    Get<List<UIProgressBar>>(weapons, "characteristicBar").Add(Cell<UIProgressBar>(characteristics, "Bar" + i));
                }
                EventDelegate.Set(Get<UIButtonExt>(weapons, "buyButton").onClick, weapons.OnBuyButtonClick);
                EventDelegate.Set(Get<UIButtonExt>(weapons, "selectButton").onClick, weapons.OnSelectButtonClick);
                EventDelegate.Set(Get<UIButtonExt>(weapons, "backUIButtonExt").onClick, weapons.OnBackClick);
            }
            else if (screen is SkinsShopUIManager skins)
            {
                Cell<UISkinShopProductCell>(skins.skinsGrid.transform, "SkinCell");
                Cell<PrefabInstance>(Cell<UIAnchor>(skins.skins3dGroup.transform, "Skin3d").transform, "Model");
                EventDelegate.Set(skins.playButton.onClick, skins.OnPlayButton);
                EventDelegate.Set(skins.purchaseButton.onClick, skins.OnPurchaseButton);
                Into(skins, "noAdsTitleUILabel", "noAdsGroupTransform");
            }
            else if (screen is GameFestShopUIManager fest)
            {
                Transform content = Get<RectTransform>(fest, "contentRectTransform");
                TabCell<UIWeaponShopCell>(Get<ShopTabData>(fest, "weaponsTabElement"), content, "WeaponsTab");
                Stars(Get<UILevelCounterWidget>(TabCell<UISkinShopCell>(Get<ShopTabData>(fest, "skinsTabElement"), content, "SkinsTab"), "uILevelCounterWidget"));
            }
            else if (screen is GameFestLandPageUIManager)
            {
                foreach (string button in new[] { "shop", "continue", "back" }) Into(screen, button + "Label", button + "Button");
            }
            else if (screen is SkinLevelUpUIManager || screen is WeaponLevelUpUIManager)
            {
                Into(screen, "continueButtonLabel", "continueButton");
                if (screen is SkinLevelUpUIManager) Stars(Get<UILevelCounterWidget>(screen, "uiLevelCounterWidget"));
            }
        }

        // A festival shop tab's template cell, a button itself, in place of the one the engine stand-in made.
        private static T TabCell<T>(ShopTabData tab, Transform content, string name) where T : UIBaseShopCell
        {
            tab.Button.name = name;
            Object.DestroyImmediate(tab.BaseCell.gameObject);
            var cell = new GameObject(name + "Cell", typeof(RectTransform));
            cell.transform.SetParent(content, false);
            var shopCell = cell.AddComponent<T>();
            Assign(tab.BaseCell = shopCell, "buttons", new[] { cell.AddComponent<Button>() });
            return shopCell;
        }

        // A skin level's row of stars, its first the template.
        private static void Stars(UILevelCounterWidget widget)
        {
            var row = new GameObject("Stars", typeof(RectTransform)).AddComponent<HorizontalLayoutGroup>();
            row.transform.SetParent(widget.transform, false);
            new GameObject("Star", typeof(RectTransform)).AddComponent<UILevelImageController>().transform.SetParent(row.transform, false);
            Assign(widget, "levelIconsLayoutGroup", row);
        }

        // Moves the object of one field under that of another, as the prefab has it.
        private static void Into(object owner, string field, string group)
        {
            object item = Get<object>(owner, field), parent = Get<object>(owner, group);
            ((item as Component)?.transform ?? ((GameObject)item).transform).SetParent((parent as Component)?.transform ?? ((GameObject)parent).transform, false);
        }

        // An NGUI button on the cell whose click calls the cell's method, as the listener set in its prefab does.
        private static void Clicks(Component cell, string method)
        {
            cell.gameObject.AddComponent<UIButton>();
            Listen(cell.gameObject, cell, method);
        }

        // The cell's button (a field of the cell) whose click calls the cell's method.
        private static void Clicks(Component cell, string button, string method) => Listen(Get<Component>(cell, button).gameObject, cell, method);

        private static void Listen(GameObject button, Component cell, string method)
        {
            var listener = button.AddComponent<ClickListener>();
            listener.method = method;
            Assign(listener, "target", cell);
        }
    }

    // A listener set in a prefab: a click calls the named method of the cell's scripts, so a copy calls its own.
    public class ClickListener : MonoBehaviour
    {
        public string method;
        public Component target;

        private void OnClick() => target.SendMessage(method);
    }
}
