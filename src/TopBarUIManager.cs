/*
 * Drives the bar over the menu screens, found in the scene through Instance and then cached. Awake
 * wires the back button to popping the current screen and the add-money button to the products
 * window, and starts the experience and league bars. While enabled, the bar listens for money
 * update messages and animates the matching counter. ShowMoneyUI instead sets both counters
 * without animation. Hide turns off only the content group and leaves the parts hidden one by one
 * as they were until Show.
 */
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The bar over the screens: a title, the back, settings and add-money buttons, the experience and
/// league bars and the money counters, which follow the account's balances. Screens show it and
/// hide the parts they don't want; Show brings every part back.
/// </summary>
public class TopBarUIManager : UIManager
{
	private static TopBarUIManager instance;

	[SerializeField]
	protected GameObject contentGroup;

	[SerializeField]
	protected UILabel titleLabel;

	[SerializeField]
	protected UIButtonExt backButton;

	[SerializeField]
	protected UIButtonExt settingsButton;

	[SerializeField]
	protected UIButtonExt addMoneyButton;

	[SerializeField]
	protected GameObject rightGroup;

	[SerializeField]
	protected GameObject moneyGroup;

	[SerializeField]
	protected ExpBarController expBar;

	[SerializeField]
	protected LeaguesBarController leaguesBar;

	[SerializeField]
	protected MoneyUIController moneyUIController;

	[SerializeField]
	protected RectTransform parentForMoneyFly;

	public static TopBarUIManager Instance
	{
		get
		{
			// Searched for only while no instance is cached. If the bar is destroyed, Unity's null
			// check makes the next call search again.
			if (instance == null)
			{
				instance = FindObjectOfType<TopBarUIManager>();
			}

			return instance;
		}
	}

	public ExpBarController ExpBar
	{
		get { return expBar; }
	}

	public LeaguesBarController LeaguesBar
	{
		get { return leaguesBar; }
	}

	public MoneyUIController MoneyUIController
	{
		get { return moneyUIController; }
	}

	public RectTransform ParentForMoneyFly
	{
		get { return parentForMoneyFly; }
	}

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Set(backButton.onClick, () => ScreensManager.Instance.PopScreen());
		EventDelegate.Set(addMoneyButton.onClick, () => MoneyModalWindowUIManager.Instance.ShowProducts());
		expBar.Init();
		leaguesBar.Init();
	}

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		// Paired with the detach in DoOnDisable, so only an enabled bar reacts to money messages.
		MessageSystem.AttachListener<OnMoneyUpdatedMessage>(OnMoneyUpdated);
	}

	protected override void DoOnDisable()
	{
		MessageSystem.DetachListener<OnMoneyUpdatedMessage>(OnMoneyUpdated);
		base.DoOnDisable();
	}

	private void OnMoneyUpdated(OnMoneyUpdatedMessage message)
	{
		moneyUIController.UpdateMoneyCount(true, message.type);
	}

	public void Show()
	{
		NGUITools.SetActive(contentGroup, true);
		// These four parts are switched by their game objects. The money group and the two bars
		// come back through their own calls below.
		foreach (Component part in new Component[] { titleLabel, backButton, settingsButton, addMoneyButton })
		{
			NGUITools.SetActive(part.gameObject, true);
		}

		NGUITools.SetActive(rightGroup, true);
		ShowMoneyUI();
		expBar.ShowExperienceUI();
		leaguesBar.ShowLeaguesUI();
	}

	public void Hide()
	{
		NGUITools.SetActive(contentGroup, false);
	}

	public void HideTitle()
	{
		NGUITools.SetActive(titleLabel.gameObject, false);
	}

	public void HideBackButton()
	{
		NGUITools.SetActive(backButton.gameObject, false);
	}

	public void HideSettingsButton()
	{
		NGUITools.SetActive(settingsButton.gameObject, false);
	}

	public void HideAddMoneyButton()
	{
		NGUITools.SetActive(addMoneyButton.gameObject, false);
	}

	public void HideRightGroup()
	{
		NGUITools.SetActive(rightGroup, false);
	}

	public void ShowMoneyUI()
	{
		NGUITools.SetActive(moneyGroup, true);
		// Not animated, so the counters jump straight to the balance when the money group
		// reappears.
		UpdateMoneyCount(false, EMoneyType.Soft);
		UpdateMoneyCount(false, EMoneyType.Hard);
	}

	public void HideMoneyUI()
	{
		NGUITools.SetActive(moneyGroup, false);
	}

	public void UpdateMoneyCount(bool animated, EMoneyType moneyType)
	{
		moneyUIController.UpdateMoneyCount(animated, moneyType);
	}
}
