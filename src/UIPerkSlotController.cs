/*
 * Drives one perk slot cell, which shows either an empty cell with an add button or a filled cell
 * with an icon, a count label, a tinted background and a remove button. Button clicks are
 * forwarded to the delegates with the slot id that ShowPerkData or UpdatePerkData last stored.
 * Both state switches first call HideUnstableElements, so only the group and button of the chosen
 * state stay visible. UpdatePerkData can animate: if a perk is already shown, it shrinks the icon,
 * then fills the cell on tween finish and bounces the icon back in.
 */
using System;
using UnityEngine;

public class UIPerkSlotController : CachedMonoBehaviour
{
	/// <summary>
	/// Группа объектов показывающих пустую ячейку (свободный слот)
	/// </summary>
	[SerializeField]
	protected Transform noPerkCellGroupTransform;

	/// <summary>
	/// Группа объектов показывающих ячейку, в которой задействована какая-либо способность/умение
	/// </summary>
	[SerializeField]
	protected Transform perkCellGroupTransform;

	/// <summary>
	/// Спрайт иконки перка-способности/умения
	/// </summary>
	[SerializeField]
	protected UISprite perkCellIconUISprite;

	/// <summary>
	/// Лейбл оставшихся (доступных) экземпляров перков указанного типа
	/// </summary>
	[SerializeField]
	protected UILabel perkCellCountUILabel;

	/// <summary>
	/// Кнопка добавления перка
	/// </summary>
	[SerializeField]
	protected UIButtonExt plusCellUIButtonExt;

	/// <summary>
	/// Кнопка удаления перка, который стоит в слоте
	/// </summary>
	[SerializeField]
	protected UIButtonExt minusCellUIButtonExt;

	/// <summary>
	/// Задний фон ячейки слота перка
	/// </summary>
	[SerializeField]
	protected UISprite bgCellUISprite;

    /// <summary>
    /// Самая большая кнопка в этом виджете. Сделан из-за того, что в панели перков, 
    /// при перемещении контента по SrollView, маленькая кнопка покрывает все нажатия и оставляет только себя.
	/// </summary>
	[SerializeField]
	protected UIButtonExt slotContentUIButtonExt;

	/// <summary>
	/// Each click handler below invokes its delegate only when one is assigned, and passes the
	/// stored slot id; before any data is shown that id is -1.
	/// </summary>
	public delegate void OnCellBtnClicked(int slotId);
	public OnCellBtnClicked onCellBtnClickedDelegates;

	public delegate void OnPlusBtnClicked(int slotId);
	public OnPlusBtnClicked onPlusBtnClickedDelegates;

	public delegate void OnMinusBtnClicked(int slotId);
	public OnMinusBtnClicked onMinusBtnClickedDelegates;

	/// <summary>
	/// Base size for the perk icon; SetupPerkCell floors each component to whole pixels, e.g.
	/// (64.7, 48.2) gives 64 by 48, before ScaleToFit adjusts it.
	/// </summary>
	[SerializeField]
	protected Vector2 defaultPerkCellIconSize = Vector2.zero;

	/// <summary>
	/// Tint for non-premium perks, applied to the background and to the content button's normal and
	/// hover colors.
	/// </summary>
	[SerializeField]
	protected Color defaultPerkBgColor = Color.white;

	/// <summary>
	/// Tint used instead of the default one when the perk's PerkItem reports IsPremium.
	/// </summary>
	[SerializeField]
	protected Color premiumPerkBgColor = Color.white;

	private int slotId = -1;

	public void OnCellBtnClick()
	{
		if (this.onCellBtnClickedDelegates != null)
		{
			this.onCellBtnClickedDelegates(this.slotId);
		}
	}
	
	public void OnPlusBtnClick()
	{
		if (this.onPlusBtnClickedDelegates != null)
		{
			this.onPlusBtnClickedDelegates(this.slotId);
		}
	}
	
	public void OnMinusBtnClick()
	{
		if (this.onMinusBtnClickedDelegates != null)
		{
			this.onMinusBtnClickedDelegates(this.slotId);
		}
	}

	/// <summary>
	/// Turns off both groups and both buttons, so the callers only need to turn on the parts of
	/// their own state.
	/// </summary>
	private void HideUnstableElements()
	{
		NGUITools.SetActive(this.noPerkCellGroupTransform.gameObject, false);
		NGUITools.SetActive(this.perkCellGroupTransform.gameObject, false);
		NGUITools.SetActive(this.plusCellUIButtonExt.gameObject, false);
		NGUITools.SetActive(this.minusCellUIButtonExt.gameObject, false);
	}

    /// <summary>
    /// ContextMenu lets this state be previewed from the component's inspector menu.
    /// </summary>
    [ContextMenu("SwitchToEmptyCell")]
	private void SwitchToEmptyCell()
	{
		this.HideUnstableElements();
		NGUITools.SetActive(this.noPerkCellGroupTransform.gameObject, true);
		NGUITools.SetActive(this.plusCellUIButtonExt.gameObject, true);
		this.plusCellUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotAdd));
	}
	
    [ContextMenu("SwitchToNoEmptyCell")]
	private void SwitchToNoEmptyCell()
	{
		this.HideUnstableElements();
		NGUITools.SetActive(this.perkCellGroupTransform.gameObject, true);
		NGUITools.SetActive(this.minusCellUIButtonExt.gameObject, true);
		this.minusCellUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotRemove));
        // In the editor outside play mode there is no real data, so a sample Explosion perk with
        // count 10 is filled in for layout preview.
        if(Application.isEditor && !Application.isPlaying)
            this.SetupPerkCell(EPerkType.Explosion, 10);
    }

    /// <summary>
    /// The icon size is reset to the base size before ScaleToFit, so each setup scales from the
    /// same starting size instead of from the last fitted size.
    /// </summary>
    private void SetupPerkCell(EPerkType perkType, int perkCount)
    {
        this.perkCellIconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName(perkType);
        this.perkCellIconUISprite.width = Mathf.FloorToInt(this.defaultPerkCellIconSize.x);
        this.perkCellIconUISprite.height = Mathf.FloorToInt(this.defaultPerkCellIconSize.y);
        perkCellIconUISprite.ScaleToFit(true);

        // The count is shown with an "x" prefix, e.g. 3 gives "x3".
        this.perkCellCountUILabel.InitializeLabelWithTextSafely(String.Format("x{0}", perkCount));
            
        PerkItem perkItem = PerkData.Instance.GetPerk(perkType);
        // When PerkData has no item for this type, the background and button colors keep their
        // previous values.
        if (perkItem != null)
        {
            Color perkBgColor = perkItem.IsPremium ? this.premiumPerkBgColor : this.defaultPerkBgColor;
            this.bgCellUISprite.color = perkBgColor;
            this.slotContentUIButtonExt.defaultColor = this.slotContentUIButtonExt.hover = perkBgColor;
            // Subtracting Color.gray takes 0.5 from every channel, alpha included, so white
            // (1,1,1,1) becomes (0.5,0.5,0.5,0); the next line restores full alpha.
            this.slotContentUIButtonExt.pressed = perkBgColor - Color.gray;
            this.slotContentUIButtonExt.pressed.a = 1;
        }
    }
	
	/// <summary>
	/// EPerkType.Undefined means the slot is empty; any other type fills the cell right away, with
	/// no animation.
	/// </summary>
	public void ShowPerkData(int perkSlotId, EPerkType perkType, int count)
	{
        this.slotId = perkSlotId;

        if (perkType != EPerkType.Undefined)
        {
            this.SwitchToNoEmptyCell();
            this.SetupPerkCell(perkType, count);
        }
		else
		{
            this.ClearPerkCell();
		}
	}

    public void UpdatePerkData(int perkSlotId, EPerkType perkType, int count, bool isAnimate = true)
    {
        this.slotId = perkSlotId;

        if (isAnimate)
        {
            // This callback captures perkType and count; oneShot makes it run once and then drop
            // out of the tween's finished list.
            EventDelegate newPerkAnimateEndDelegate = new EventDelegate(() => 
            {
                this.SwitchToNoEmptyCell();
                this.SetupPerkCell(perkType, count);

                // The new icon grows from zero to full scale over 0.5 seconds; Sample(0) applies
                // the zero scale at once, so the icon does not flash at full size first.
                TweenScale tweenScale = UITweener.Begin<TweenScale>(perkCellIconUISprite.cachedGameObject, 0.5f);
                tweenScale.delay = 0.0f;
                tweenScale.from = Vector3.zero;
                tweenScale.to = Vector3.one;
                tweenScale.style = UITweener.Style.Once;
                tweenScale.method = UITweener.Method.BounceIn;
                tweenScale.Sample(0f, false);
            });
            newPerkAnimateEndDelegate.oneShot = true;

            // Only a filled cell has an icon to shrink; an empty cell runs the fill callback at
            // once.
            if (NGUITools.GetActive(this.perkCellGroupTransform.gameObject))
            {
                // Анимация скрывания текущего перка
                TweenScale tweenScale = UITweener.Begin<TweenScale>(perkCellIconUISprite.cachedGameObject, 0.25f);
                tweenScale.delay = 0.0f;
                // Starting from the current scale lets an interrupted tween continue from where it
                // stopped, not jump back to full size.
                tweenScale.from = tweenScale.value;
                tweenScale.to = Vector3.zero;
                tweenScale.style = UITweener.Style.Once;
                tweenScale.method = UITweener.Method.EaseIn;
                tweenScale.AddOnFinished(newPerkAnimateEndDelegate);
                tweenScale.Sample(0f, false);
            }
            else
            {
                newPerkAnimateEndDelegate.Execute();
            }
        }
        // Обновление данных перка БЕЗ анимации
        else
        {
            this.ShowPerkData(perkSlotId, perkType, count);
        }
    }

    /// <summary>
    /// Only the visibility changes; the icon and label keep their old content while hidden.
    /// </summary>
    public void ClearPerkCell()
    {
        this.SwitchToEmptyCell();
    }
}
