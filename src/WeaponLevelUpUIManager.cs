// Using.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up screen for a weapon. On enable it reads the skin and weapon from the screen's passed
/// parameters and shows the hero model holding the weapon, the weapon's power bonus, the title and
/// the continue button, then plays their show animations. A touch before the sequence ends snaps to
/// the end state. Continue hides the animated elements and invokes the claim callback passed in.
/// </summary>
public class WeaponLevelUpUIManager : UIManager {
	// [Inspector data].
	[SerializeField] private Button continueButton = null;
	[SerializeField] private Text continueButtonLabel = null;
	[SerializeField] private Animator continueButtonAnimator = null;

	// [Inspector data].
	[SerializeField] private Text levelUpLabel = null;
	[SerializeField] private Animator levelUpAnimator = null;
	/// <summary>
	/// Set once the bonus has been shown in its final animated state; until then any touch skips
	/// ahead.
	/// </summary>
	private bool isAnimationFinished = false;

	// [Inspector data].
	[SerializeField] protected RectTransform arrowsGroupRectTransform = null;
	[SerializeField] protected RectTransform starGroupRectTransform = null;
	[SerializeField] protected PrefabInstance skinPrefabInstance = null;

	// [Inspector data].
	[SerializeField] protected RectTransform bonusGroupRectTransform = null;
	[SerializeField] protected Text bonusTitleUnityUICounter = null;
	[SerializeField] protected UnityUICounter bonusValueUnityUICounter = null;

	[SerializeField] protected CameraByRectTransformResize cameraByRectTransformResize = null;

	private SkinItem skinItem = null;
	private WeaponItem weaponItem = null;

	// [Inspector data].
	[Header("Fake shadow")]
	[SerializeField] protected float  fakeShadowFloorY = 0.0f;
	[SerializeField] protected Vector2 fakeShadowOffset = Vector2.zero;

	//=----------------------------------------------------------------------=
	#region UIScreenManager implementation.
	protected override void DoOnEnable() {
		// Add listeners.
		base.DoOnEnable();

		cameraByRectTransformResize.SetupCamera();

		// Clearing the listeners first means re-enabling the screen never adds a second handler.
		this.continueButton.onClick.RemoveAllListeners();
		this.continueButton.onClick.AddListener(this.OnContinuePressed);

		// The opener must put these keys in PassedParams; the casts throw if a value has another
		// type.
		this.skinItem   = ((SkinItem)  ScreensManager.Instance.CurrentScreenDescription.PassedParams["weaponLevelupSkin"]);
		this.weaponItem = ((WeaponItem)ScreensManager.Instance.CurrentScreenDescription.PassedParams["weaponLevelupWeapon"]);

		FriendsManager.Instance.ChangeMyStatus(EFriendStatus.BUSY);

		TopBarUIManager.Instance.Show();

		TopBarUIManager.Instance.HideBackButton();
		TopBarUIManager.Instance.HideRightGroup();
		TopBarUIManager.Instance.HideSettingsButton();

		TopBarUIManager.Instance.ShowMoneyUI();
		TopBarUIManager.Instance.HideAddMoneyButton();

		// Localize.
		this.levelUpLabel.InitializeLabelWithTextSafely(GameStrings.WeaponLevelUp_Title);
		this.continueButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Continue);

		this.SetupSkinModel();
		// The bonus is first set without animation; the animated count runs only when the sequence
		// finishes.
		this.SetupBonus(this.weaponItem, false);
		
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LevelUp);

		this.StartCoroutine(this.StartAnimationCoroutine());
	}
	
	private IEnumerator StartAnimationCoroutine() {
		this.levelUpAnimator.SetTriggerSafe("ShowForce");

		yield return null;

		this.levelUpAnimator.SetTriggerSafe("Hide");
		this.continueButtonAnimator.SetTriggerSafe("Hide");

		this.levelUpAnimator.SetTriggerSafe("Show");
		this.continueButtonAnimator.SetTriggerSafe("Show");
	}
	
	public override void UpdateObject() {
		base.UpdateObject();

		// Any touch before the end forces the title shown and runs the finish handlers. These
		// animate the bonus counter and set the flag, so the skip happens once.
		if (this.isAnimationFinished == false && Input.touches.Length > 0) {
			// Skip whole animation.
			this.levelUpAnimator.SetTriggerSafe("ShowForce");

			this.OnAnimationSkinFinished();
			this.OnAnimationLevelGroupFinished();
			this.OnAnimationBonusGroupFinished();
		}
	}

	/// <summary>
	/// Loads the hero model for the skin, equips the weapon, adds a fake shadow at the configured
	/// floor height and offset, applies the aura for the skin level and plays the win animation.
	/// </summary>
	private void SetupSkinModel() {
		this.skinPrefabInstance.PrefabPath = ResourcesStrings.GetHeroModelForUIPrefabPath(this.skinItem.HeroType, this.skinItem.Id);

		// Setup primary weapon.
		this.ChangeWeaponOnModel(this.weaponItem.Id);

		HumanAnimatorController humanAnimatorController = this.skinPrefabInstance.instanceGameObject.GetComponent<HumanAnimatorController>();

		humanAnimatorController.ShowFakeShadow(this.fakeShadowFloorY, this.fakeShadowOffset);
		humanAnimatorController.SetupAura((int)this.skinItem.SkinLevel);

		humanAnimatorController.PlayWin();
	}

	public void ChangeWeaponOnModel(int weaponId) {
		// Check if available weapon id.
		if (weaponId != -1) {
			HumanAnimatorController humanAnimatorController = this.skinPrefabInstance.instanceGameObject.GetComponent<HumanAnimatorController>();
			
			//Setup preview weapon.
			if (humanAnimatorController) {
				humanAnimatorController.ShowPrimaryWeaponIdle();
				
				humanAnimatorController.ShowPrimaryWeapon(weaponId);
				
				int weaponsCount = humanAnimatorController.primaryWeapons.Length;
				
				// Change layer for all gameObjects.
				for (int i = 0; i < weaponsCount; i++) {
					if (humanAnimatorController.primaryWeapons[i]) {
						humanAnimatorController.primaryWeapons[i].CachedGameObject.SetLayerRecursively(this.skinPrefabInstance.CachedGameObject.layer);
					}
				}

				// Every particle object under each weapon, including inactive ones, is turned off
				// for the preview.
				for (int i = 0; i < weaponsCount; i++) {
					if (humanAnimatorController.primaryWeapons[i]) {
						ParticleSystem[] particles = humanAnimatorController.primaryWeapons[i].GetComponentsInChildren<ParticleSystem>(true);

						foreach (ParticleSystem particle in particles) {
							particle.gameObject.SetActive(false);
						}
					}
				}

				// When called from SetupSkinModel, PlayWin is issued after this, so the win
				// animation is the last one requested.
				humanAnimatorController.PlayStay();
			}
		}
	}

	private void OnAnimationSkinFinished() {
		
	}

	private void OnAnimationLevelGroupFinished() {
		
	}

	// Bonus.
	private void OnAnimationBonusGroupFinished() {
		this.isAnimationFinished = true;
		this.SetupBonus(this.weaponItem, true);
	}

	private void SetupBonus(WeaponItem weaponItem, bool isAnimate) {
		this.bonusTitleUnityUICounter.InitializeLabelWithTextSafely(GameStrings.Heroes_Parameter_Power);
		this.bonusValueUnityUICounter.StringFormat = GameStrings.GetLocalizedString(GameStrings.Bonus_Health);
		// The two timing arguments are 0.75 and 0.5 when animated and 0 otherwise, so the
		// unanimated call sets the value at once.
		this.bonusValueUnityUICounter.SetCount(weaponItem.Power, isAnimate ? 0.75f : 0.0f, isAnimate ? 0.5f : 0.0f);
		
		// The bonus group is hidden when the weapon adds no power.
		this.bonusGroupRectTransform.gameObject.SetActive(weaponItem.Power > 0);
	}
	
	protected override void DoOnDisable() {
		// Remove listeners.
		base.DoOnDisable();

		// Removes only this handler; listeners added elsewhere stay.
		this.continueButton.onClick.RemoveListener(this.OnContinuePressed);
	}
	#endregion

	#region Events handlers.
	public void OnContinuePressed() {
		// Removing the listener first means further presses are ignored while the screen hides.
		this.continueButton.onClick.RemoveListener(this.OnContinuePressed);

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		this.levelUpAnimator.SetTriggerSafe("Hide");
		this.continueButtonAnimator.SetTriggerSafe("Hide");

		// The opener supplies this callback under OnSkinLevelUpClaim; it runs after the hide
		// triggers are set.
		System.Action callback = (System.Action)ScreensManager.Instance.CurrentScreenDescription.PassedParams["OnSkinLevelUpClaim"];
		callback.SafeInvoke();
	}
	#endregion
}
