/*
 * Runs the skin level-up screen. On enable it reads the previous skin item, the current skin item
 * and a continue action from the current screen's passed parameters, then sets up the top bar, the
 * labels and a bonus taken from the previous item. A coroutine then loads the current skin's hero
 * model and fires the level-up animator triggers. A touch before the animation has finished jumps
 * to the end state. Pressing continue upgrades the current skin through SkinData and runs the
 * passed action once that call reports back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class SkinLevelUpUIManager : UIManager 
{
	#region Inspector variables
	
	[SerializeField]
	private Button continueButton;
	[SerializeField]
	private Text continueButtonLabel;
	[SerializeField]
	private Animator continueButtonAnimator;

	[SerializeField]
	private Text levelUpLabel;
	[SerializeField]
	private UILevelCounterWidget uiLevelCounterWidget;
	[SerializeField]
	private Animator levelUpAnimator;

	/// <summary>
	/// Set only by OnAnimationBonusGroupFinished; once true, touches in UpdateObject no longer skip
	/// ahead, so the bonus switches to the current item just once.
	/// </summary>
	private bool isAnimationFinished;

	[SerializeField]
	protected RectTransform arrowsGroupRectTransform;
	[SerializeField]
	protected RectTransform starGroupRectTransform;

	[SerializeField]
	protected PrefabInstance skinPrefabInstance;

	[SerializeField]
	protected RectTransform bonusGroupRectTransform;
	[SerializeField]
	protected UnityUICounter bonusValueUnityUICounter;

	[SerializeField]
	protected CameraByRectTransformResize cameraByRectTransformResize;

	/// <summary>
	/// The previous item drives the first bonus and the level counter; the current item drives the
	/// model, the aura, the final bonus and the upgrade.
	/// </summary>
	private SkinItem prevSkinItem;
	private SkinItem currentSkinItem;

	[Header("Fake shadow")]
	[SerializeField]
	protected float fakeShadowFloorY;
	[SerializeField]
	protected Vector2 fakeShadowOffset;

	#endregion
	#region Unity methods

	protected override void DoOnEnable()
	{
		base.DoOnEnable ();

		cameraByRectTransformResize.SetupCamera ();

		// Clearing before adding keeps a single OnContinuePressed listener however often the
		// screen is enabled.
		continueButton.onClick.RemoveAllListeners();
		continueButton.onClick.AddListener(OnContinuePressed);

		prevSkinItem = (SkinItem)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_SKIN_LEVELUP_PREV];
		currentSkinItem = (SkinItem)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_SKIN_LEVELUP_CURRENT];

		FriendsManager.Instance.ChangeMyStatus(EFriendStatus.Online);

		TopBarUIManager.Instance.Show ();
		TopBarUIManager.Instance.HideBackButton ();
		TopBarUIManager.Instance.HideRightGroup ();
		TopBarUIManager.Instance.HideSettingsButton ();
		TopBarUIManager.Instance.ShowMoneyUI();
		TopBarUIManager.Instance.HideAddMoneyButton();

		levelUpLabel.InitializeLabelWithTextSafely(GameStrings.SkinLevelUp_Title);
		continueButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Continue);

		// Starts from the previous level's bonus, with no animation; the current value arrives
		// later through OnAnimationBonusGroupFinished.
		SetupBonus(prevSkinItem, false);

		// Stars show for level ONE and arrows for any level above it; both stay hidden for any
		// other level.
		arrowsGroupRectTransform.gameObject.SetActive (false);
		starGroupRectTransform.gameObject.SetActive (false);
		if (currentSkinItem.SkinLevel == SkinLevel.ONE) {
			starGroupRectTransform.gameObject.SetActive (true);
		} else if (currentSkinItem.SkinLevel > SkinLevel.ONE) {
			arrowsGroupRectTransform.gameObject.SetActive (true);
		}

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LevelUp);

		StartCoroutine(SetupSkinModelCoroutine());
	}

	private IEnumerator SetupSkinModelCoroutine()
	{
		// The forced show trigger and a one-frame wait come before the model loads; after it, Hide
		// then Show fire on both animators before the screen fade.
		levelUpAnimator.SetTriggerSafe ("ShowForce");
		yield return null;

		yield return SetupSkinModel();

		uiLevelCounterWidget.Setup(prevSkinItem);

		levelUpAnimator.SetTriggerSafe ("Hide");
		continueButtonAnimator.SetTriggerSafe ("Hide");
		levelUpAnimator.SetTriggerSafe ("Show");
		continueButtonAnimator.SetTriggerSafe ("Show");

		yield return new WaitForSeconds(0.2f); 
		ScreensManager.Instance.FadeOut(0.5f, 0f);
	}

	public override void UpdateObject()
	{
		base.UpdateObject();

		// Any touch skips ahead: the forced show trigger and all three finish handlers run in the
		// same frame.
		if (!isAnimationFinished && Input.touches.Length > 0)
		{
			levelUpAnimator.SetTriggerSafe ("ShowForce");

			OnAnimationSkinFinished();
			OnAnimationLevelGroupFinished();
			OnAnimationBonusGroupFinished();
		}
	}

	#endregion

	private IEnumerator SetupSkinModel()
	{
		skinPrefabInstance.PrefabPath = ResourcesStrings.GetHeroModelForUIPrefabPath(currentSkinItem.HeroType, currentSkinItem.Id);
		yield return null;

		// A weapon id of -1 leaves the model's weapons unchanged, and PlayStay is not called
		// either.
		ChangeWeaponOnModel(GameObjectSingletone<WeaponData>.Instance.GetCurrentWeapon(currentSkinItem.HeroType));

		HumanAnimatorController humanAnimatorController = skinPrefabInstance.instanceGameObject.GetComponent<HumanAnimatorController>();
		humanAnimatorController.ShowFakeShadow(fakeShadowFloorY, fakeShadowOffset);
		humanAnimatorController.SetupAura((int)currentSkinItem.SkinLevel);
		humanAnimatorController.PlayWin();
	}

	public void ChangeWeaponOnModel(int weaponId)
	{
		if (weaponId != -1)
		{
			HumanAnimatorController currentHero = skinPrefabInstance.instanceGameObject.GetComponent<HumanAnimatorController>();

			if (currentHero)
			{
				currentHero.ShowPrimaryWeaponIdle();

				currentHero.ShowPrimaryWeapon(weaponId);

				// Every primary weapon, not just the one shown, is moved to the model's layer, and
				// all its particle systems, inactive ones included, are switched off.
				int weaponsCount = currentHero.primaryWeapons.Length;
				for (int i = 0; i < weaponsCount; ++i)
				{
					if (currentHero.primaryWeapons[i])
						currentHero.primaryWeapons[i].CachedGameObject.SetLayerRecursively(skinPrefabInstance.CachedGameObject.layer);
				}

				for (int i = 0; i < weaponsCount; ++i)
				{
					if (currentHero.primaryWeapons[i])
					{
						ParticleSystem[] particleSystems = currentHero.primaryWeapons[i].GetComponentsInChildren<ParticleSystem>(true);
						foreach (ParticleSystem ps in particleSystems)
						{
							ps.gameObject.SetActive(false);
						}
					}
				}

				currentHero.PlayStay();
			}
		}
	}

	private void OnAnimationSkinFinished()
	{
	}

	private void OnAnimationLevelGroupFinished()
	{
		uiLevelCounterWidget.ColoredNextStar();
	}

	private void OnAnimationBonusGroupFinished()
	{
		isAnimationFinished = true;
		SetupBonus(currentSkinItem, true);
	}

	/// <summary>
	/// A missing or empty SkinParams hides the bonus. Otherwise the first value is shown as the
	/// bonus. A NULL skin level shows 0.
	/// </summary>
	private void SetupBonus(SkinItem skinItem, bool isAnimate)
	{
		if (skinItem.SkinParams == null || skinItem.SkinParams.Count == 0)
		{
			bonusGroupRectTransform.gameObject.SetActive(false);
		} 
		else
		{
			// Only the first entry of Values is read; any further entries are ignored.
			int bonus = skinItem.SkinLevel == SkinLevel.NULL ? 0 : skinItem.SkinParams.Values.FirstOrDefault();

			bonusGroupRectTransform.gameObject.SetActive(true);
			bonusValueUnityUICounter.StringFormat = GameStrings.GetLocalizedString(GameStrings.Bonus_Health);
			// The animated call passes 0.75 and 0.5 to SetCount; the first call passes zeros.
			bonusValueUnityUICounter.SetCount(bonus, isAnimate ? 0.75f : 0f, isAnimate ? 0.5f : 0f);
		}
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable ();

		continueButton.onClick.RemoveListener(OnContinuePressed);
	}

	public void OnContinuePressed()
	{
		// Removing the listener first makes any later press do nothing until the screen is enabled
		// again.
		continueButton.onClick.RemoveListener(OnContinuePressed);

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);

		levelUpAnimator.SetTriggerSafe("Hide");
		continueButtonAnimator.SetTriggerSafe("Hide");

		// The action runs after UpgradeSkin reports back, or at once when there is no current skin
		// item.
		System.Action targetAction =  (System.Action)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_SKIN_LEVELUP_ACTION];
		if(currentSkinItem != null)
		{
			GameObjectSingletone<SkinData>.Instance.UpgradeSkin(currentSkinItem.Id, delegate {

				AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LootboxOpen);
				targetAction.SafeInvoke();
			});
		}
		else
		{
			targetAction.SafeInvoke();
		}
	}
}
