/*
 * Runs a weapons shop screen. On enable it shows the money and experience windows, localizes
 * labels, hides the grids and reloads the in-app product list. The reload callback builds three
 * class columns of weapon cells; each 2D cell has a 3D icon and a front info overlay anchored to
 * it. Clicking a cell selects it, refreshes the buy and select buttons, swaps the weapon on the
 * human model and animates three stat bars. Purchases use a game-currency shop item or fall back
 * to a store product, and both routes end in ProcessWeaponPurchaseCompleted. A gameplay tutorial
 * runs through these steps with arrows and highlights, and the methods share lastSelected,
 * usedItem and weaponTypeCells.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponsShopUIManager : ScreenUIManager
{
    [SerializeField]
    protected UIButtonExt buyButton;

    [SerializeField]
    protected UIButtonExt selectButton;

    [SerializeField]
    protected UILabel selectedLabel;

    [SerializeField]
    protected List<UIGridExt> weapons2dGrids;

    [SerializeField]
    protected List<Transform> weapons3dGrids;

    [SerializeField]
    protected List<Transform> weapons2dFrontGrids;

    [SerializeField]
    protected GameObject weapons2dGridsParent;

    [SerializeField]
    protected GameObject weapons3dGridsParent;

    [SerializeField]
    protected GameObject weapons2dFrontGridsParent;

    [SerializeField]
    protected UIScrollView scroll;

    [SerializeField]
    protected UISprite scrollBgUISprite;

    [SerializeField]
    protected Camera camera3D;

    [SerializeField]
    protected PrefabInstance humanModel;

    [SerializeField]
    protected GameObject circleBehindHuman;

    [Header("Characteristics")]
    [SerializeField]
    protected GameObject characteristicParent;

    [SerializeField]
    protected List<UILabel> characteristicTitle;

    [SerializeField]
    protected List<UIProgressBar> characteristicBar;

    /// <summary>
    /// One list per class column, in the same index order as weapons2dGrids and WeaponBgColor;
    /// UpdateWeaponsGrids replaces it each time it builds the grids.
    /// </summary>
    protected List<List<UIWeaponProductCell>> cells = new List<List<UIWeaponProductCell>>();

    /// <summary>
    /// Highlighted cell whose weapon is shown on the model and the stat bars; UpdateButtons and the
    /// buy action read from it.
    /// </summary>
    protected UIWeaponProductCell lastSelected;
    /// <summary>
    /// Cell of the equipped weapon (the one written to WeaponData.CurrentWeapon); it is the only
    /// cell SelectWeapon keeps marked IsUsed.
    /// </summary>
    protected UIWeaponProductCell usedItem;
    /// <summary>
    /// Side length of one grid cell in UI units, used for both the drag collider size and the
    /// scroll-position math.
    /// </summary>
    private float cellSide = 412;

    /// <summary>
    /// Length of the longest class column, which sets the scrollable content height as cellSide *
    /// maxCellCount.
    /// </summary>
    private int maxCellCount;

    /// <summary>
    /// Maps each shown weapon type to its 2D cell for connection lines, tutorial targets and
    /// refresh loops; if a type appeared twice, the later cell would replace the earlier one.
    /// </summary>
    private Dictionary<EWeaponType, UIWeaponProductCell> weaponTypeCells = new Dictionary<EWeaponType, UIWeaponProductCell>();

    [SerializeField]
    protected UIButtonExt backUIButtonExt;

    [SerializeField]
    protected GameObject weaponsCellsConnectionPrefab;

    /// <summary>
    /// Indexed by column index, so it needs an entry for each of the three class columns built in
    /// UpdateWeaponsGrids.
    /// </summary>
    public static List<Color> WeaponBgColor = new List<Color>
    {
        new Color(0.11f, 0.64f, 0.92f),
        new Color(0.09f, 0.56f, 0.89f),
        new Color(0.08f, 0.51f, 0.82f)
    };

    public static Color DefaultColor = Color.white;
    public static Color PremiumBGtColor = new Color(1f, 0.753f, 0);
    public static Color PremiumFrametColor = new Color(1, 1, 0);
    /// <summary>
    /// Kept so a new selection can stop a running bar animation before starting its own, which
    /// keeps two coroutines from writing the same bars.
    /// </summary>
    protected Coroutine ChangeBarsValuesCoroutine;

    protected override void DoOnEnable()
    {
        base.DoOnEnable();

        // While the gameplay tutorial is started, the add-money and back buttons stay hidden so
        // the player stays on this screen until the tutorial finishes it.
        MoneyModalWindowUIManager.Instance.Show();
        if (TutorialData.Instance.GetTutorialState(ETutorialType.Gameplay) != ETutorialState.Started)
        {
            MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
            NGUITools.SetActive(backUIButtonExt.gameObject, true);
        }
        else
        {
            MoneyModalWindowUIManager.Instance.HideAddMoneyButton();
            NGUITools.SetActive(backUIButtonExt.gameObject, false);
        }
        MoneyModalWindowUIManager.Instance.UpdateMoneyCount(false);
        ExperienceModalWindowUIManager.Instance.ShowExperienceData();
        TutorialUIManager.Instance.Hide();

        buyButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Buy));
        selectButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Select));
        selectedLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Selected));

        characteristicTitle[0].InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_DamageChar));
        characteristicTitle[1].InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_RateChar));
        characteristicTitle[2].InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_SpeedChar));

        // Buttons, model and grids all start hidden; they only appear once UpdateWeaponsGrids runs
        // after the product list reload.
        NGUITools.SetActive(buyButton.gameObject, false);
        NGUITools.SetActive(selectButton.gameObject, false);
        NGUITools.SetActive(selectedLabel.gameObject, false);

        NGUITools.SetActive(circleBehindHuman, false);
        NGUITools.SetActive(humanModel.gameObject, false);
        NGUITools.SetActive(weapons2dGridsParent, false);
        NGUITools.SetActive(weapons3dGridsParent, false);
        NGUITools.SetActive(weapons2dFrontGridsParent, false);
        NGUITools.SetActive(characteristicParent, false);

        // Removing before adding keeps repeated enables from registering the handler twice; the
        // handler also unsubscribes itself after one call.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
        InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;

        // Grid building waits on this reload: the handler calls UpdateWeaponsGrids(true) whether
        // the reload failed or not.
        InAppPurchasesManager.ReloadProductList();

        Setup3DCamera();
    }

    /// <summary>
    /// Fits the 3D camera to the scroll background. Example: a 1080-high sprite on a 1440 root
    /// gives ratio 0.75, which sets the orthographic size to 0.75 and the viewport height to 0.75.
    /// It also moves the camera down by 1440 * 0.25 * 0.5 = 180 units.
    /// </summary>
    private void Setup3DCamera()
    {
        float camOrthoSizeRatio = (float)scrollBgUISprite.height / mRoot.activeHeight;
        camera3D.orthographicSize = camOrthoSizeRatio;
        camera3D.rect = new Rect(camera3D.rect.x, camera3D.rect.y, camera3D.rect.width, camOrthoSizeRatio);
        camera3D.transform.localPosition = new Vector3(camera3D.transform.localPosition.x, -mRoot.activeHeight * (1 - camOrthoSizeRatio) * 0.5f, camera3D.transform.localPosition.z);
    }

    protected override void RemoveAllEventListners()
    {
        base.RemoveAllEventListners();

        // Drops the reload handler in case the screen is torn down before the reload answers.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
    }

    // The money and experience windows shown on enable belong to the shop: they go when it is left.
    protected override void DoOnDisable()
    {
        MoneyModalWindowUIManager.Instance.Close();
        ExperienceModalWindowUIManager.Instance.Hide();
        base.DoOnDisable();
    }

    /// <summary>
    /// Rebuilds every cell from data: it filters and groups weapons, clones cell objects, sets each
    /// cell's price or lock state, marks the equipped one, then draws connections, updates buttons
    /// and dresses the model.
    /// </summary>
    protected void UpdateWeaponsGrids(bool onStart = false)
    {
        NGUITools.SetActive(circleBehindHuman, true);
        NGUITools.SetActive(humanModel.gameObject, true);
        NGUITools.SetActive(weapons2dGridsParent, true);
        NGUITools.SetActive(weapons3dGridsParent, true);
        NGUITools.SetActive(weapons2dFrontGridsParent, true);

        // Weapons that are rewards of start-boost shop items are left out of this shop.
        var boostWeaponsTypes = ShopData<StartBoostShopData>.Instance.ShopItems.Select(shopItem => (EWeaponType)shopItem.reward.rewardEntityType).ToList();
        var weaponsList = WeaponData.Instance.WeaponItems.FindAll(item => !boostWeaponsTypes.Contains(item.WeaponType));

        cells = new List<List<UIWeaponProductCell>>
        {
            new List<UIWeaponProductCell>(),
            new List<UIWeaponProductCell>(),
            new List<UIWeaponProductCell>()
        };

        // The order Light, Heavy, Armor sets column index i, which must match the order of the
        // three grid lists and WeaponBgColor.
        var productsListByClass = new List<List<WeaponItem>>();
        productsListByClass.Add(weaponsList.FindAll(
                item => item.WeaponClassType == EWeaponClassType.Light
            )
        );
        productsListByClass.Add(weaponsList.FindAll(
                item => item.WeaponClassType == EWeaponClassType.Heavy
            )
        );
        productsListByClass.Add(weaponsList.FindAll(
                item => item.WeaponClassType == EWeaponClassType.Armor
            )
        );

        BoxCollider scrollViewCollider = weapons2dGrids[0].transform.parent.GetComponent<BoxCollider>();

        weaponTypeCells.Clear();

        // Only ever raises maxCellCount, up to the length of the longest column.
        foreach (var itemsList in productsListByClass)
        {
            if (itemsList.Count > maxCellCount)
            {
                maxCellCount = itemsList.Count;
            }
        }

        // Example: a longest column of 5 gives size 2060. The collider is 1236 wide with centre x
        // 412, spanning -206..1030 across three columns. Its centre y is -1030 + 206 = -824, so
        // its top edge sits at y 206, half a cell above the first row.
        float size = cellSide * maxCellCount;
        scrollViewCollider.size = new Vector3(cellSide * 3, size, 0);
        scrollViewCollider.center = new Vector3(cellSide, -size / 2 + cellSide / 2, 1);

        for (int i = 0; i < weapons2dGrids.Count; i++)
        {
            weapons2dGrids[i].hideInactive = false;
            // The 3D and front grids are cloned to the 2D count, so index j pairs a 2D cell with
            // its 3D icon and overlay.
            var cells2d = UIManager.CloneChildrens(weapons2dGrids[i].transform, productsListByClass[i].Count);
            var cells3d = UIManager.CloneChildrens(weapons3dGrids[i].transform, cells2d.Count);
            var cells2dFront = UIManager.CloneChildrens(weapons2dFrontGrids[i].transform, cells2d.Count);

            for (int j = 0; j < cells2d.Count; j++)
            {
                EWeaponType weaponType = productsListByClass[i][j].WeaponType;
                GameObject cloned2d = cells2d[j];
                UIWeaponProductCell cell = cloned2d.GetComponent<UIWeaponProductCell>();
                weaponTypeCells[weaponType] = cell;

                GameObject cloned3d = cells3d[j].gameObject;
                UIAnchor parent3d = cloned3d.GetComponent<UIAnchor>();
                // Anchoring to the 2D cell makes the 3D icon follow that cell as the grid
                // repositions and scrolls; the front overlay below uses the same anchoring.
                parent3d.container = cloned2d;
                PrefabInstance cloned3dPrefab = cloned3d.GetComponentInChildren<PrefabInstance>();
                cloned3dPrefab.PrefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath(weaponType);
                cell.icon3d = cloned3d.GetComponent<UIWeaponProduct3DIcon>();

                GameObject cloned2dFront = cells2dFront[j].gameObject;
                UIAnchor parent2dFront = cloned2dFront.GetComponent<UIAnchor>();
                parent2dFront.container = cloned2d;
                cell.infoUI = cloned2dFront.GetComponent<UIWeaponProductCellInfoUI>();


                cell.Setup(productsListByClass[i][j], WeaponBgColor[i]);

                cell.onCellClickDelegates = sender => OnCellClick((UIWeaponProductCell)sender);

                // Shop icons must not rotate on drag; passing true also finds the component on
                // inactive children.
                TouchDragRotation touchDrag = cloned3dPrefab.GetComponentInChildren<TouchDragRotation>(true);
                if (touchDrag != null)
                {
                    touchDrag.IsEnabled = false;
                }

                if (cell.WeaponInfo.IsPremium)
                {
                    cell.SetPremium();
                }

                // Установка доступности покупки оружия
                // Применение поставленной цены
                if (!WeaponData.Instance.IsWeaponUnlocked(weaponType))
                {
                    // Available but not unlocked: a game-currency shop item sets the price first,
                    // then a store product, and with neither the cell is locked.
                    if (WeaponData.Instance.IsWeaponAvailable(weaponType))
                    {
                        var shopItem = ShopData<WeaponShopData>.Instance.ShopItems.Find(item => (EWeaponType)item.reward.rewardEntityType == weaponType);
                        if (shopItem != null)
                        {
                            cell.SetPriceWithGameCurrency(shopItem.moneyType, shopItem.price);
                        }
                        else
                        {
                            var weaponIAP = InAppPurchasesManager.GetSufficientProduct(ERewardType.Weapon, new List<int>() {(int)weaponType});
                            if (weaponIAP != null)
                            {
                                cell.SetPriceWithReal(weaponIAP);
                            }
                            else
                            {
                                cell.IsUnlocked = false;
                            }
                        }
                    }
                    else
                    {
                        // Not available: the cell shows the required level only if the player is
                        // below it; otherwise it is simply locked.
                        int requiredLevel = WeaponData.Instance.GetRequiredLevel(weaponType);
                        bool isRequiredLevelMore = requiredLevel > UserData.Instance.Level;
                        if (isRequiredLevelMore)
                        {
                            cell.ShowRequiredLevel();
                        }
                        else
                        {
                            cell.IsUnlocked = false;
                        }
                    }
                }
                // An available and unlocked weapon always ends unlocked, whatever the branches
                // above set.
                if (WeaponData.Instance.IsWeaponAvailable(weaponType) && WeaponData.Instance.IsWeaponUnlocked(weaponType))
                {
                    cell.IsUnlocked = true;
                }

                // Выделение активного в данный момент оружия
                if (weaponType == WeaponData.Instance.CurrentWeapon)
                {
                    // Clicking the equipped cell makes it the initial selection, so the buttons,
                    // model and bars open on the current weapon.
                    usedItem = cell;
                    OnCellClick(usedItem);
                    cell.IsUsed = true;
                }

                // Puts cells in sibling order following the class list before the grid is
                // repositioned.
                cell.transform.SetAsLastSibling();
                cells[i].Add(cell);
            }
            // Re-enabled just before Reposition so the layout skips inactive children.
            weapons2dGrids[i].hideInactive = true;
            weapons2dGrids[i].Reposition();
        }

        // Connections read world positions, so they are added only after every column has been
        // repositioned.
        AddWeaponCellsWithConnections();
        UpdateButtons();

        string modelPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.Player, SkinData.Instance.CurrentSkin);
        humanModel.PrefabPath = modelPath;
        // Shows lastSelected's weapon on the freshly assigned skin model.
        ChangeWeaponOnModel();

        // Only the start-up build scrolls to the equipped weapon.
        if (onStart && usedItem != null)
        {
            ScrollingToCell(usedItem);
        }

        if (TutorialData.Instance.GetTutorialState(ETutorialType.Gameplay) == ETutorialState.Started)
        {
            ShowSelectWeaponTutorialHint();
        }
    }

    /// <summary>
    /// Scrolls to the tutorial's target weapon, points an arrow at it and highlights the cell, its
    /// info overlay and its 3D icon, since these are three separate objects. It does nothing if the
    /// target has no cell.
    /// </summary>
    private void ShowSelectWeaponTutorialHint()
    {
        if (weaponTypeCells != null && weaponTypeCells.ContainsKey(TutorialData.Instance.BuyWeaponType))
        {
            UIWeaponProductCell targetUIWeaponProductCell = weaponTypeCells[TutorialData.Instance.BuyWeaponType];
            if (targetUIWeaponProductCell)
            {
                ScrollingToCell(targetUIWeaponProductCell);

                TutorialUIManager.Instance.Setup();
                TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(targetUIWeaponProductCell.CachedTransform.position), UIWidget.Pivot.Left, new Vector2(-50, 0));

                TutorialUIManager.Instance.SelectUIElements(new Transform[]
                {
                    targetUIWeaponProductCell.CachedTransform,
                    targetUIWeaponProductCell.infoUI.transform,
                    targetUIWeaponProductCell.icon3d.transform
                });
            }
        }
    }

    private void ShowBuyWeaponBtnClickTutorialHint()
    {
        TutorialUIManager.Instance.Setup();
        TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(buyButton.transform.position), UIWidget.Pivot.Right, new Vector2(250, 0));

        // Highlights the select button if the tutorial weapon is already unlocked, otherwise the
        // buy button.
        TutorialUIManager.Instance.SelectUIElements(new Transform[]
        {
            WeaponData.Instance.CurrentUnlockedWeapons.Contains(TutorialData.Instance.BuyWeaponType) ? selectButton.transform : buyButton.transform
        });
    }

    private void ShowBackBtnClickTutorialHint()
    {
        TutorialUIManager.Instance.Setup();
        TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(backUIButtonExt.transform.position), UIWidget.Pivot.BottomRight, new Vector2(50, -50));

        TutorialUIManager.Instance.SelectUIElements(new Transform[]
        {
            backUIButtonExt.transform
        });
    }

    /// <summary>
    /// Scrolls so the cell's row is visible; its row index is local y over -cellSide using integer
    /// division. Rows 0 keep value 0 (top), and rows with fewer than 3 rows below them go to value
    /// 1 (bottom).
    /// </summary>
    private void ScrollingToCell(UIWeaponProductCell targetUIWeaponProductCell)
    {
        if (targetUIWeaponProductCell)
        {
            float size = cellSide * maxCellCount;
            int cellpos = (int)targetUIWeaponProductCell.transform.localPosition.y / (-(int)cellSide);

            scroll.verticalScrollBar.value = 0f;

            if (cellpos > 0)
            {
                if (maxCellCount - cellpos < 3)
                {
                    scroll.verticalScrollBar.value = 1f;
                }
                else
                {
                    UIRoot activeRoot = gameObject.GetComponentInChildren<UIRoot>();
                    // Example: 8 rows (size 3296), a 1440 root and row 3 at y -1236. Then pos =
                    // 1236 - 720 + 206 = 722, and the value is 722 / (3296 - 1440) ≈ 0.389.
                    float pos = -targetUIWeaponProductCell.transform.localPosition.y;
                    pos = pos - activeRoot.activeHeight / 2 + cellSide / 2;

                    scroll.verticalScrollBar.value = pos / (size - activeRoot.activeHeight);
                }
            }
        }
    }

    // Создание связей между оружием по требуемому оружию
    private void AddWeaponCellsWithConnections()
    {
        // A weapon listing itself as required is skipped. Every other required type must have a
        // cell, because the dictionary indexer throws on a missing key.
        var weaponTypes = weaponTypeCells.Keys.ToList();
        for (int i = 0; i < weaponTypes.Count; i++)
        {
            EWeaponType weaponType = weaponTypes[i];
            var requiredWeaponTypes = WeaponData.Instance.GetRequiredWeaponTypes(weaponType);
            if (requiredWeaponTypes != null && requiredWeaponTypes.Count > 0)
            {
                for (int j = 0; j < requiredWeaponTypes.Count; j++)
                {
                    EWeaponType requiredWeaponType = requiredWeaponTypes[j];
                    if(requiredWeaponType != weaponType)
                    {
                        var requiredWeaponCell = weaponTypeCells[requiredWeaponType];
                        var weaponCell = weaponTypeCells[weaponType];
                        AddWeaponsCellsConnection(weaponCell, requiredWeaponCell);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-reads price and lock state with the same rules as the grid build, but only for weapons
    /// that have required weapons. It is called from UpdateButtons, so these cells refresh after
    /// every selection and purchase.
    /// </summary>
    private void UpdateCellsWithConnections()
    {
        var weaponTypes = weaponTypeCells.Keys.ToList();
        for (int i = 0; i < weaponTypes.Count; i++)
        {
            EWeaponType weaponType = weaponTypes[i];
            var requiredWeaponTypes = WeaponData.Instance.GetRequiredWeaponTypes(weaponType);
            if (requiredWeaponTypes != null && requiredWeaponTypes.Count > 0)
            {
                var weaponCell = weaponTypeCells[weaponType];
                if (!WeaponData.Instance.IsWeaponUnlocked(weaponType))
                {
                    if (WeaponData.Instance.IsWeaponAvailable(weaponType))
                    {
                        var shopItem = ShopData<WeaponShopData>.Instance.ShopItems.Find(item => (EWeaponType)item.reward.rewardEntityType == weaponType);
                        if (shopItem != null)
                        {
                            weaponCell.SetPriceWithGameCurrency(shopItem.moneyType, shopItem.price);
                        }
                        else
                        {
                            var weaponIAP = InAppPurchasesManager.GetSufficientProduct(ERewardType.Weapon, new List<int>() { (int)weaponType });
                            if (weaponIAP != null)
                            {
                                weaponCell.SetPriceWithReal(weaponIAP);
                            }
                            else
                            {
                                weaponCell.IsUnlocked = false;
                            }
                        }
                    }
                    else
                    {
                        int requiredLevel = WeaponData.Instance.GetRequiredLevel(weaponType);
                        bool isRequiredLevelMore = requiredLevel > UserData.Instance.Level;
                        if (isRequiredLevelMore)
                        {
                            weaponCell.ShowRequiredLevel();
                        }
                        else
                        {
                            weaponCell.IsUnlocked = false;
                        }
                    }
                }
                if (WeaponData.Instance.IsWeaponAvailable(weaponType) && WeaponData.Instance.IsWeaponUnlocked(weaponType))
                {
                    weaponCell.IsUnlocked = true;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the no-ads display on each cell, skipping cells Unity has destroyed.
    /// </summary>
    private void UpdateNoAdsGroups()
    {
        var weaponTypes = weaponTypeCells.Keys.ToList();
        for (int i = 0; i < weaponTypes.Count; i++)
        {
            EWeaponType weaponType = weaponTypes[i];
            UIWeaponProductCell weaponCell = weaponTypeCells[weaponType];
            if (weaponCell)
            {
                weaponCell.UpdateCurrentNoAdsUI();
            }
        }
    }
    
    /// <summary>
    /// Draws a line sprite from startCell toward finishCell. It is created at the start cell, then
    /// reparented to the cell's grandparent, which keeps its world position. Scale is reset, the x
    /// axis is pointed at the finish cell, and the width is set to the distance in grandparent
    /// space, rounded up. Nothing happens without a prefab.
    /// </summary>
    private void AddWeaponsCellsConnection(UIWeaponProductCell startCell, UIWeaponProductCell finishCell)
    {
        if (weaponsCellsConnectionPrefab)
        {
            GameObject connection = Instantiate(weaponsCellsConnectionPrefab);
            NGUITools.SetActive(connection.gameObject, true);

            Transform connectionTransform = connection.transform;
            connectionTransform.parent = startCell.CachedTransform;
            connectionTransform.localPosition = Vector3.zero;
            connectionTransform.parent = startCell.CachedTransform.parent.parent;
            connectionTransform.localScale = Vector3.one;

            Vector3 rightVec = finishCell.CachedTransform.position - startCell.CachedTransform.position;
            connectionTransform.right = rightVec.normalized;

            var connectionSprite = connection.GetComponent<UISprite>();
            if (connectionSprite)
            {
                connectionSprite.width = Mathf.CeilToInt(startCell.CachedTransform.parent.parent.InverseTransformVector(rightVec).magnitude);
            }
        }
    }

    public void OnBuyButtonClick()
    {
        // Does nothing when no cell is selected.
        if (lastSelected != null)
        {
            TryPurchase(lastSelected.WeaponInfo.WeaponType);
        }
    }

    public void OnSelectButtonClick()
    {
        SelectWeapon();
    }

    /// <summary>
    /// Moves the selection to cell, refreshes buttons and the model, and restarts the bar animation
    /// from the bars' current values. In the tutorial, choosing the target weapon moves the hint to
    /// buy/select, while any other cell brings back the select hint.
    /// </summary>
    public void OnCellClick(UIWeaponProductCell cell)
    {
        if (lastSelected != null && lastSelected != cell)
        {
            lastSelected.IsSelected = false;
        }

        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
        cell.IsSelected = true;
        lastSelected = cell;

        UpdateButtons();
        ChangeWeaponOnModel();

        NGUITools.SetActive(characteristicParent, true);

        if (ChangeBarsValuesCoroutine != null)
        {
            StopCoroutine(ChangeBarsValuesCoroutine);
        }
        ChangeBarsValuesCoroutine = StartCoroutine(ChangeBarsValues(cell.WeaponInfo));

        if (TutorialData.Instance.GetTutorialState(ETutorialType.Gameplay) == ETutorialState.Started)
        {
            if (lastSelected.WeaponInfo.WeaponType == TutorialData.Instance.BuyWeaponType)
            {
                TutorialUIManager.Instance.UnselectCurrentUIElements();
                ShowBuyWeaponBtnClickTutorialHint();
            }
            else
            {
                ShowSelectWeaponTutorialHint();
            }
        }
    }

    public void OnBackClick()
    {
        // Clears the start-boost tutorial arrow and highlight before leaving the screen.
        if(TutorialData.Instance.GetTutorialState(ETutorialType.StartBoost) == ETutorialState.Started)
        {
            TutorialUIManager.Instance.HideArrow();
            TutorialUIManager.Instance.UnselectCurrentUIElements();    
        }

        ScreensManager.Instance.PopScreen();
    }

    /// <summary>
    /// Moves the IsUsed mark from the equipped cell to lastSelected and saves that type as
    /// CurrentWeapon. It needs usedItem or lastSelected to be set, because usedItem is read
    /// afterwards.
    /// </summary>
    private void SelectWeapon()
    {
        if (usedItem != null)
        {
            usedItem.IsUsed = false;
        }

        if (lastSelected != null)
        {
            usedItem = lastSelected;
            usedItem.IsUsed = true;
        }

        UpdateButtons();

        WeaponData.Instance.CurrentWeapon = usedItem.WeaponInfo.WeaponType;

        if(TutorialData.Instance.GetTutorialState(ETutorialType.Gameplay) == ETutorialState.Started)
        {
            // Equipping the tutorial weapon completes the gameplay tutorial and shows the back
            // button again, which was hidden on enable.
            if (WeaponData.Instance.CurrentWeapon == TutorialData.Instance.BuyWeaponType)
            {
                TutorialUIManager.Instance.UnselectCurrentUIElements();

                TutorialData.Instance.CompleteTutorial(ETutorialType.Gameplay);
                NGUITools.SetActive(backUIButtonExt.gameObject, true);

                ShowBackBtnClickTutorialHint();
            }
        }
    }

    /// <summary>
    /// Buys with game currency when a shop item exists. If the player lacks money, a retry of this
    /// same purchase is stored and a currency purchase is suggested for that price. Otherwise it
    /// starts a store purchase, whose result the screen handles in OnInAppPurchaseCompleted. With
    /// neither source it does nothing.
    /// </summary>
    public void TryPurchase(EWeaponType weapon)
    {
        var shopItem = ShopData<WeaponShopData>.Instance.GetSufficientShopItem((int)weapon);
        if (shopItem != null)
        {
            if (UserData.Instance.HasEnoughMoneyFor(shopItem))
            {
                UserData.Instance.Purchase(shopItem);
                ProcessWeaponPurchaseCompleted();
            }
            else
            {
                OnInAppPurchasedAction = () => { TryPurchase(weapon); };
                SuggestInAppPurchase(shopItem.price, shopItem.moneyType);
            }
        }
        else
        {
            var weaponIAP = InAppPurchasesManager.GetSufficientProduct(ERewardType.Weapon, new List<int>() { (int)weapon });
            if (weaponIAP != null)
            {
                InAppPurchasesManager.PurchaseProductById(weaponIAP.StoreProductId);
            }
        }
    }

    /// <summary>
    /// Reads the unlock state back from WeaponData instead of assuming the purchase worked; only an
    /// unlocked weapon gets equipped through SelectWeapon. The tutorial can also complete here for
    /// the target weapon.
    /// </summary>
    protected void ProcessWeaponPurchaseCompleted()
    {
        if (lastSelected != null)
        {
            lastSelected.IsUnlocked = WeaponData.Instance.IsWeaponUnlocked(lastSelected.WeaponInfo.WeaponType);
            if (lastSelected.IsUnlocked)
            {
                SelectWeapon();
            }
                
            if (TutorialData.Instance.GetTutorialState(ETutorialType.Gameplay) == ETutorialState.Started)
            {
                if (lastSelected.WeaponInfo.WeaponType == TutorialData.Instance.BuyWeaponType)
                {
                    TutorialUIManager.Instance.UnselectCurrentUIElements();

                    TutorialData.Instance.CompleteTutorial(ETutorialType.Gameplay);
                    NGUITools.SetActive(backUIButtonExt.gameObject, true);

                    ShowBackBtnClickTutorialHint();
                }
            } 
        }

        MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true);
        // The current weapon changes only when a selected weapon was actually granted.
        if (lastSelected != null && lastSelected.IsUnlocked)
        {
            WeaponData.Instance.CurrentWeapon = lastSelected.WeaponInfo.WeaponType;
        }
        UpdateButtons();

        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buySkin);
    }

    protected override void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
    {
        base.OnInAppPurchaseCompleted(purchaseProduct);

        // Only purchases whose rewards include a weapon update the shop.
        if (purchaseProduct.RewardsProfit.Any(r => r.RewardType == EEntityType.Weapon))
        {
            ProcessWeaponPurchaseCompleted();
        }
    }

    /// <summary>
    /// One-shot handler. On error it shows an alert on the active screen, with a separate message
    /// for the init error. The grids are built either way, with onStart true so the view scrolls to
    /// the equipped weapon.
    /// </summary>
    private void OnInAppPurchasesProductsListReloaded(string error)
    {
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
        if (!string.IsNullOrEmpty(error))
        {
            string errorText = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);
            if (error == InAppPurchasesManager.INIT_ERROR)
            {
                errorText = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);
            }

            ScreenUIManager activeScreenUIManager = ScreensManager.Instance.ActiveScreen.GetComponent<ScreenUIManager>();
            activeScreenUIManager.ShowInAppPurchasesNotAvailableAlertView(errorText);
        }

        UpdateWeaponsGrids(true);
    }

    /// <summary>
    /// Shows lastSelected's weapon in the model's hands and moves the weapon onto the model's layer
    /// so it renders with the model.
    /// </summary>
    protected void ChangeWeaponOnModel()
    {
        if (lastSelected != null)
        {
            HumanAnimatorController humanAnimatorController = humanModel.GetComponentInChildren<HumanAnimatorController>(true);
            if (humanAnimatorController)
            {
                humanAnimatorController.ShowWeapon(lastSelected.WeaponInfo.WeaponType);
                NGUITools.SetLayer(humanAnimatorController.currentWeaponController.CachedGameObject, humanModel.CachedGameObject.layer);
                BoxCollider box = humanAnimatorController.GetComponent<BoxCollider>();
                box.enabled = true;
                // For a weapon that is not a hand weapon, the model's collider is moved to the
                // weapon collider's centre in model space and sized to that collider scaled by its
                // parent's local scale.
                if (!humanAnimatorController.currentWeaponController.IsHandWeapon)
                {
                    BoxCollider weaponBox = humanAnimatorController.currentWeaponController.GetComponentInChildren<BoxCollider>();
                    box.center = box.transform.InverseTransformPoint(weaponBox.transform.TransformPoint(weaponBox.center));
                    Vector3 newSize =  weaponBox.size;
                    newSize.Scale(weaponBox.transform.parent.localScale);
                    box.size = newSize;
                }
                // Weapon particle effects are switched off for the shop preview, including
                // inactive ones.
                foreach (var particlesSystem in humanAnimatorController.currentWeaponController.GetComponentsInChildren<ParticleSystem>(true))
                {
                    particlesSystem.gameObject.SetActive(false);
                }
                humanAnimatorController.PlayStay();
            }
        }
    }

    /// <summary>
    /// Select shows for an unlocked weapon that is not equipped. Buy shows for a locked but
    /// available weapon that has a shop item or a store product, and the price comes from the shop
    /// item first. A price of 0 titles the button with the common "get" string instead of "buy".
    /// Each fade ends by reapplying the visible state.
    /// </summary>
    private void UpdateButtons()
    {
        if (lastSelected != null)
        {
            bool showSelectButton = lastSelected.IsUnlocked && !lastSelected.IsUsed ? true : false;
            NGUITools.SetActive(selectButton.gameObject, showSelectButton);
            FadeGameObject(selectButton.gameObject, !showSelectButton, false, true, 0.1f, 0f, new EventDelegate(() => { NGUITools.SetActive(selectButton.gameObject, showSelectButton); }));

            bool showBuyButton = false;
            float buyPrice = 0f;
            if (!lastSelected.IsUnlocked && WeaponData.Instance.IsWeaponAvailable(lastSelected.WeaponInfo.WeaponType))
            {
                var shopItem = ShopData<WeaponShopData>.Instance.ShopItems.Find(item => (EWeaponType)item.reward.rewardEntityType == lastSelected.WeaponInfo.WeaponType);
                var weaponIAP = InAppPurchasesManager.GetSufficientProduct(ERewardType.Weapon, new List<int>() { (int)lastSelected.WeaponInfo.WeaponType });

                if (shopItem != null || weaponIAP != null)
                {
                    showBuyButton = true;
                    buyPrice = shopItem != null ? shopItem.price : weaponIAP.storePrice;
                }
            }
            buyButton.InitializeWidgetWithTitleSafely(buyPrice > 0 ? GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Buy) : GameStrings.GetLocalizedString(GameStrings.Common_Get));
            NGUITools.SetActive(buyButton.gameObject, showBuyButton ? true : false);
            FadeGameObject(buyButton.gameObject, !showBuyButton, false, true, 0.1f, 0f, new EventDelegate(() => { NGUITools.SetActive(buyButton.gameObject, showBuyButton); }));

            NGUITools.SetActive(selectedLabel.gameObject, lastSelected.IsUsed);

            UpdateCellsWithConnections();
            UpdateNoAdsGroups();
        }
    }

    /// <summary>
    /// Animates each bar from its current value to the weapon's stat divided by the data maximum;
    /// for example, damage 30 of a maximum 120 gives 0.25. The t / 0.3 ratio passes 1 on the last
    /// frame, and Mathf.Lerp clamps it there, so the bars finish exactly on target. No more than
    /// three bars can be driven, since there are only three targets.
    /// </summary>
    protected IEnumerator ChangeBarsValues(WeaponItem info)
    {
        float changeTime = 0.3f;

        var defaultValues = characteristicBar.Select(item => item.value).ToList();
        var targetValues = new List<float>
        {
            info.Damage / (float)WeaponData.Instance.MaxDamage,
            info.Rate / WeaponData.Instance.MaxRate,
            info.ReloadRate / WeaponData.Instance.MaxReloadRate
        };

        float t = 0;

        while (t <= changeTime)
        {
            t += Time.deltaTime;

            for (int i = 0; i < characteristicBar.Count; i++)
            {
                characteristicBar[i].value = Mathf.Lerp(defaultValues[i], targetValues[i], t / changeTime);
            }

            yield return null;
        }

        // Clearing the handle marks that no animation is running, so the next click has nothing to
        // stop.
        ChangeBarsValuesCoroutine = null;
    }
}
