/*
 * Shows the loading-screen tutorial tips. Show activates the first tutorial page, hides the
 * second, and fills the first page's tip labels and menu label with localized strings. Hide
 * deactivates both pages and releases both pages' background sprites, so the backgrounds are freed
 * once the loading screen goes away.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGameLoadingTipsUIWidget : CachedMonoBehaviour
{
	[SerializeField] protected Transform contentTutorial1Transform = null;
	[SerializeField] protected Transform contentTutorial2Transform = null;

    // TUTORIAL_1
    [Header("TUTORIAL_1")]
	[SerializeField] protected Text moveJoystickTipText = null;
	[SerializeField] protected Text shootButtonTipText = null;
	[SerializeField] protected Text abilitiesTipText = null;
    // TUTORIAL_1 EMULATE SETTINGS
    [Header("TUTORIAL_1: emulate settings")]
    [SerializeField] protected Text menuBtnTitleText = null;
    [SerializeField] protected Image tutor1BgImage = null;

    // TUTORIAL_2
    [Header("TUTORIAL_2")]
	[SerializeField] protected Text settingsTipText = null;
	[SerializeField] protected Text autoshootingTipText = null;
    // TUTORIAL_2 EMULATE SETTINGS
    [Header("TUTORIAL_2: emulate settings")]
    [SerializeField] protected Text settingsTitleText = null;
    [SerializeField] protected Text settingsAutoshootTitleText = null;
    [SerializeField] protected Text settingsTabControlsText = null;
    [SerializeField] protected Text settingsTabSettingsText = null;
    [SerializeField] protected Image tutor2BgImage = null;
	
	/// <summary>
	/// Show expects both page transforms to be assigned, while Hide checks each one before use.
	/// </summary>
	public void Show() {
		this.contentTutorial1Transform.gameObject.SetActive(true);
		this.contentTutorial2Transform.gameObject.SetActive(false);

		this.moveJoystickTipText.InitializeLabelWithTextSafely(GameStrings.Tutor_MentorMesage_MoveHint);
		this.abilitiesTipText.InitializeLabelWithTextSafely(GameStrings.Tutor_MentorMessage_AbilitiesNew);
		this.shootButtonTipText.InitializeLabelWithTextSafely(GameStrings.Tutor_MentorMessage_Shoot);

        this.menuBtnTitleText.InitializeLabelWithTextSafely(GameStrings.Game_Menu);
    }
	
	public void Hide() {
		if (this.contentTutorial1Transform) {
			this.contentTutorial1Transform.gameObject.SetActive(false);
		}
		if (this.contentTutorial2Transform) {
			this.contentTutorial2Transform.gameObject.SetActive(false);
		}

        // The sprite is detached from the Image before Resources.UnloadAsset, so the component no
        // longer points at the unloaded asset. The next use must assign a loaded sprite again.
        if (this.tutor1BgImage && this.tutor1BgImage.sprite) {
            Sprite loadedSprite = this.tutor1BgImage.sprite;
            this.tutor1BgImage.sprite = null;
            Resources.UnloadAsset(loadedSprite);
        }

        // The same release is applied to the second page's background.
        if (this.tutor2BgImage && this.tutor2BgImage.sprite) {
            Sprite loadedSprite = this.tutor2BgImage.sprite;
            this.tutor2BgImage.sprite = null;
            Resources.UnloadAsset(loadedSprite);
        }
    }
}
