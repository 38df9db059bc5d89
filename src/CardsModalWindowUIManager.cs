using System;
using UnityEngine;

/// <summary>
/// The window that shows the cards a box gave: one cell a card with its title and count, either
/// all at once or one by one (each tap shows the next). Closing it calls onCardsClosed.
/// </summary>
public class CardsModalWindowUIManager : ModalWindowUIManager
{
	private static CardsModalWindowUIManager instance;

	public Action onCardsClosed;

	[SerializeField]
	protected UILabel titleLabel;

	[SerializeField]
	protected UIGridExt cardsGrid;

	[SerializeField]
	protected UIButtonExt nextButton;

	[SerializeField]
	protected UIButtonExt closeButton;

	[SerializeField]
	protected UIButtonExt watchAdButton;

	private IEntityItem[] cards = new IEntityItem[0];
	private int shownCount;

	public static CardsModalWindowUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("Root").GetComponentInChildren<CardsModalWindowUIManager>(true);
			}

			return instance;
		}
	}

	public int LootboxId { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Set(nextButton.onClick, ShowNextCard);
		EventDelegate.Set(closeButton.onClick, CloseCards);

		// A card cell is a label; the grid keeps one as the template for the others.
		if (cardsGrid.transform.childCount == 0)
		{
			GameObject card = new GameObject("Card");
			card.transform.SetParent(cardsGrid.transform, false);
			card.AddComponent<UILabel>();
		}
	}

	public void ShowCards(int lootboxId, IEntityItem[] items)
	{
		ShowCards(lootboxId, items, false, false);
	}

	public void ShowCards(int lootboxId, IEntityItem[] items, bool oneByOne, bool showAds = false)
	{
		LootboxId = lootboxId;
		cards = items ?? new IEntityItem[0];
		shownCount = oneByOne ? Mathf.Min(1, cards.Length) : cards.Length;
		titleLabel.InitializeLabelWithTextSafely(GameStrings.Rewards_TitleAV);
		NGUITools.SetActive(watchAdButton.gameObject, showAds);
		Show();
		Refresh();
	}

	private void Refresh()
	{
		UIManager.CloneChildrens(cardsGrid.transform, shownCount);
		for (int i = 0; i < shownCount; i++)
		{
			IEntityItem card = cards[i];
			UILabel label = cardsGrid.transform.GetChild(i).GetComponentInChildren<UILabel>(true);
			label.InitializeLabelWithTextSafely(string.Format("{0} {1} x{2}", card.GetEntityType(), card.GetEntitySubtype(), card.GetEntityCount()), false);
		}

		cardsGrid.Reposition();
		NGUITools.SetActive(nextButton.gameObject, shownCount < cards.Length);
		NGUITools.SetActive(closeButton.gameObject, shownCount >= cards.Length);
	}

	private void ShowNextCard()
	{
		shownCount = Mathf.Min(shownCount + 1, cards.Length);
		Refresh();
	}

	private void CloseCards()
	{
		Close();
		onCardsClosed.SafeInvoke();
	}
}
