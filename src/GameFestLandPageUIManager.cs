/*
 * Shows the landing page of the first active game festival each time the screen is enabled,
 * filling its labels, logos and a live countdown. If no festival is active, the screen pops itself
 * at once. A passed "first_show_landpage" flag decides the buttons: either only a continue button,
 * or the back and shop buttons instead. Continue and back both pop the screen, and shop pushes the
 * festival shop for the cached festival. Button listeners are added on enable and removed on
 * disable, so repeated enables do not stack handlers.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameFestLandPageUIManager : ScreenUIManager {
	[SerializeField]
	protected Button shopButton;
	[SerializeField]
	protected Text shopLabel;

	[SerializeField]
	protected Button continueButton;
	[SerializeField]
	protected Text continueLabel;

	[SerializeField]
	protected Image festLogoBackImage;
	[SerializeField]
	protected Image festLogoFrontImage;
	[SerializeField]
	protected Text festNameTitle;
	[SerializeField]
	protected Text festDescriptionTitle;
	[SerializeField]
	protected Text timerTitleText;
	[SerializeField]
	protected Text timerValueText;

	[SerializeField]
	protected Button backButton;
	[SerializeField]
	protected Text backLabel;

	/// <summary>
	/// Set on each enable and reused by the shop button, so the shop opens the festival the page is
	/// showing.
	/// </summary>
	private GameFestItem cachedGameFest;
	private Coroutine timerCoroutine;

	protected override void DoOnEnable() {
		TopBarUIManager.Instance.Hide();
		// Defaults to true when the screen is opened without the flag, so the continue-only layout
		// is shown.
		var firstShow = true;
		var passedParam = ScreensManager.Instance.CurrentScreenDescription.PassedParams;
		if (passedParam.ContainsKey("first_show_landpage")) {
			firstShow = (bool) passedParam["first_show_landpage"];
		}

		cachedGameFest = GameObjectSingletone<GameFestsData>.Instance.CurrentGameFests.FirstOrDefault(gf => gf.Active);
		

		// Pops before any listener is added or base.DoOnEnable runs, so nothing else on this
		// screen is set up in that case.
		if (cachedGameFest == null) {
			ScreensManager.Instance.PopScreen();
			return;
		}
		backLabel.InitializeLabelWithTextSafely(GameStrings.Common_Back);
		shopLabel.InitializeLabelWithTextSafely(GameStrings.GameFestShopButtonTitle);
		continueLabel.InitializeLabelWithTextSafely(GameStrings.Common_Continue);

		festNameTitle.InitializeLabelWithTextSafely(GameStrings.GetGameFestTitle(1));
		festDescriptionTitle.InitializeLabelWithTextSafely(GameStrings.GetGameFestDescription(1));
		timerTitleText.InitializeLabelWithTextSafely(GameStrings.GameFestTimertitle);
		timerValueText.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat((float)cachedGameFest.CurrentCountDown.TotalSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
		// Stopping the previous coroutine keeps only one countdown writing to the label across
		// repeated enables.
		if (timerCoroutine != null) {
			StopCoroutine(timerCoroutine);
		}
		timerCoroutine = StartCoroutine(TimerCoroutine((float)cachedGameFest.CurrentCountDown.TotalSeconds));

		festLogoBackImage.sprite = SpritesData.Instance.GetGameFestLogoBack(cachedGameFest.id);
		festLogoFrontImage.sprite = SpritesData.Instance.GetGameFestLogoFront(cachedGameFest.id);

		// On first show only continue is visible; later shows offer back and shop instead.
		continueButton.gameObject.SetActive(firstShow);
		backButton.gameObject.SetActive(!firstShow);
		shopButton.gameObject.SetActive(!firstShow);
		TutorialUIManager.Instance.Hide();
		backButton.onClick.AddListener(OnBackButtonClicked);
		continueButton.onClick.AddListener(OnBackButtonClicked);
		shopButton.onClick.AddListener(OnShopButtonClicked);
		base.DoOnEnable();
	}
	
	protected override void DoOnDisable() {
		base.DoOnDisable();
		backButton.onClick.RemoveListener(OnBackButtonClicked);
		continueButton.onClick.RemoveListener(OnBackButtonClicked);
		shopButton.onClick.RemoveListener(OnShopButtonClicked);
		TopBarUIManager.Instance.HideTitle();
	}

	/// <summary>
	/// Behaves like the back button: plays the click, calls the base handler, pops the screen and
	/// returns true.
	/// </summary>
	protected override bool OnAndroidBackButton() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		base.OnAndroidBackButton();
		ScreensManager.Instance.PopScreen();
		return true;
	}

	public void OnBackButtonClicked() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		ScreensManager.Instance.PopScreen();
	}

	public void OnShopButtonClicked() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		ScreensManager.Instance.PushGameFestShopScreen(cachedGameFest, EShopType.FESTIVAL);
	}

	/// <summary>
	/// The fractional part is waited out first so later ticks land on whole seconds: for 90.4 s the
	/// label shows 90, waits 0.4 s, then shows 90, 89, … 1 one second apart, and finally "---".
	/// </summary>
	private IEnumerator TimerCoroutine(float countdownSeconds) {
		var deltaSeconds = countdownSeconds - Mathf.Floor(countdownSeconds);
		countdownSeconds = Mathf.Floor(countdownSeconds);
		timerValueText.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(countdownSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
		yield return new WaitForSeconds(deltaSeconds);
		var oneSecond = new WaitForSeconds(1);
		while (countdownSeconds > 0) {
			timerValueText.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(countdownSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
			yield return oneSecond;
			countdownSeconds--;
		}
		timerValueText.InitializeLabelWithTextSafely("---");
	}
}
