/*
 * Shows and fades finger hints over the movement and aim joysticks according to progress kept in
 * TutorialData. In training mode the aim control is disabled and the aim hint plays with a fake
 * aim animation until a SHOT task completes, and then the movement hint takes over. In other modes
 * the first move completes the movement tutorial. The aim hint appears when the player holds an
 * aiming weapon or taps aim briefly several times, and holding aim long enough advances the
 * shooting tutorial. Separate finger-fade listeners dim each hint while its joystick is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SyvaNix.Common;


public class JoysticksTutorialUIManager : GameControllsTutorialUIManager {
	public UISprite AimFingerTutorialSprite;
	public GameObject AimFingerTutorialTweenerObject;
	public UISprite MoveFingerTutorialSprite;
	public GameObject MoveFingerTutorialTweenerObject;
    public Animation fakeAimTutorialAnimation;

    /// <summary>
    /// Tap counting for OnAimingStateChanged while the aim hint is hidden: the last aiming value,
    /// when aiming began, when the last short tap ended and how many short taps came in a row.
    /// </summary>
    private bool              previousAiming     = false;
    private float             lastAimPress       = 0.0f;
	private float             lastDiscreteTap    = 0.0f;
	private int               discretePressing   = 0;

    /// <summary>
    /// Last values seen by the finger-fade handlers, so a fade starts only when the state flips.
    /// </summary>
    private bool previousMovingState = false;
    private bool previousAimingState = false;

    /// <summary>
    /// Non-null while the hold timer runs, so only one timer starts and a release can cancel it.
    /// </summary>
    protected Coroutine       HoldingOnAimJoystick;
    protected Coroutine       RemovingAimingTutorial;

    /// <summary>
    /// Read from GameLogic on each access and can be null, so callers check it before use.
    /// </summary>
    protected HumanPlayerController Player{
		get {
			return GameLogic.Instance.CachedUserPlayerController;
		}
	}

	protected override void InitializeJoystickTutorial() {
        NGUITools.SetActive(fakeAimTutorialAnimation.gameObject, false);
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TRAINING_MODE) {
            GameObjectSingletone<TutorialData>.Instance.TrainingGameState = ETrainingState.AIMING;
            MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);
            GameControlls.AimGameInputControll.isTutorial = true;
            GameControlls.MovementGameInputControll.isTutorial = true;
            NGUITools.SetActive(AimFingerTutorialSprite.gameObject, true);
            StartCoroutine(TrainingJoystickTutorialCoroutine(GameControlls.AimGameInputControll, AimFingerTutorialSprite, true));
        }
        else {
            MoveFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();
		    AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();

		    bool movementTutorialCompleted = GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.MOVIING);
            bool shootingTutorialCompleted = GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.SHOOTING);

		    if (!movementTutorialCompleted) {
		    	// Detaching first keeps the handler from being registered twice.
		    	MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
		    	MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
		    }

		    if (MoveFingerTutorialTweenerObject != null) {
		    	NGUITools.SetActive(MoveFingerTutorialTweenerObject, !movementTutorialCompleted);
		    }

		    if (AimFingerTutorialTweenerObject != null) {
		    	// The aim hint starts hidden; RefreshAimTutorialState may show it at once if an
		    	// aiming weapon is already held.
		    	SetVisibleAimingTutorialObject(false);
		    }

		    if (!shootingTutorialCompleted) {
		    	MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
		    	MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);

		    	RefreshAimTutorialState();
            }

		    // With both tutorials done, even the finger-fade and weapon listeners from
		    // SetupAllEventListners are removed.
		    if (movementTutorialCompleted && shootingTutorialCompleted) {
		    	RemoveAllEventListeners();
		    }
        }
	}

	protected override void OnDead() {
		SetVisibleAimingTutorialObject(false);
	}
	
	/// <summary>
	/// Visibility depends on IsAimingWeapon, so a weapon switch re-evaluates it.
	/// </summary>
	private void OnPlayerWeaponChanged(OnPlayerWeaponChangedMessage message) {
        if (GameStatisticsData.Instance.LastGameMode != EGameModeType.TRAINING_MODE) {
            RefreshAimTutorialState();
        }
    }
	
	/// <summary>
	/// Detaching on the first move completes the movement tutorial only once; the hint then fades
	/// after the configured delay.
	/// </summary>
	private void OnMovingStateChanged(OnMovingStateChangedMessage message) {
		if (message.moving) {
			MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
            GameObjectSingletone<TutorialData>.Instance.CompleteTutorial(ETutorialType.MOVIING);
            StatisticsManager.Instance.TrackTutorialStep((int)ETutorialStatisticsStep.ETS_TUTORIAL_MOVEMENT_END, StatisticFlags.ALL);

            StartCoroutine(RemoveTutorialCoroutine(GameObjectSingletone<TutorialData>.Instance.TutorialSettings.delayRemoveMovementTutorial,GameControlls.MovementGameInputControll, MoveFingerTutorialTweenerObject));
		}
	}

	/// <summary>
	/// While the aim hint is active, pressing aim starts the hold timer and releasing early cancels
	/// it. While the hint is hidden, short taps are counted, and enough of them in a row bring it
	/// back.
	/// </summary>
	private void OnAimingStateChanged(OnAimingStateChangedMessage message) {
        bool aiming = message.aiming;
		if (AimFingerTutorialTweenerObject.activeSelf && !GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.SHOOTING)) {
			if (aiming && HoldingOnAimJoystick == null) {
				HoldingOnAimJoystick = StartCoroutine(HoldingOnAimJoystickCoroutine());
			}

            if (!aiming && HoldingOnAimJoystick != null) {
				StopCoroutine(HoldingOnAimJoystick);
				HoldingOnAimJoystick = null;
			}
		}
        
        if (!AimFingerTutorialTweenerObject.activeSelf && !GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.SHOOTING)) {
			// A release counts only if aim was held for less than pressingTime and the player is
			// alive and not evacuated. Example with pressingTime 0.3, discretePressResetTime 1 and
			// discretePressingAimingCount 3: short taps ending at 5.0, 5.6 and 6.1 s each come
			// within 1 s of the last one, so the count reaches 3 and the hint shows. A gap of more
			// than 1 s restarts the count at 1.
			if (previousAiming != aiming) {
                if (aiming) {
                    lastAimPress = Time.time;
                }
                else {
					if (Time.time - lastAimPress < GameObjectSingletone<TutorialData>.Instance.TutorialSettings.pressingTime && Player != null && !Player.isDead && !Player.isEvacuated) {
						if (Time.time - lastDiscreteTap > GameObjectSingletone<TutorialData>.Instance.TutorialSettings.discretePressResetTime) {
							discretePressing = 0;
						}

						lastDiscreteTap = Time.time;
						++discretePressing;

						if (discretePressing >= GameObjectSingletone<TutorialData>.Instance.TutorialSettings.discretePressingAimingCount) {
							SetVisibleAimingTutorialObject(true);
							discretePressing = 0;
						}
					}
				}
			}
			
			previousAiming = aiming;
		}
	}

	/// <summary>
	/// Skipped once shooting is complete. A deactivated aim joystick returns to its default color
	/// over 0.1 s before visibility is re-evaluated.
	/// </summary>
	private void OnAimingJoystickActiveStateChanged(bool active) {
		if (GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.SHOOTING)) {
			return;
		}

		if (!active) {
			((UIJoystick)GameControlls.AimGameInputControll).ReturnJoystickToDefaultColor(0.1f);
		}

		RefreshAimTutorialState();
	}

	/// <summary>
	/// Hides the sprite by zeroing its alpha and deactivates the control. After 0.1 s it plays the
	/// sprite's animation and, when fakeAim is set, the fake aim animation.
	/// </summary>
	private IEnumerator TrainingJoystickTutorialCoroutine(GameInputControll uiGameControll, UISprite sprite, bool fakeAim = false) {
		sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		uiGameControll.DeactivateControll();

		yield return new WaitForSeconds(0.1f);

		sprite.gameObject.GetComponent<Animation>().Play();
        if (fakeAim) {
            NGUITools.SetActive(fakeAimTutorialAnimation.gameObject, true);
            fakeAimTutorialAnimation.Play();
        }
    }

    /// <summary>
    /// Fades the hint to 0 while moving and back to 1 on stop over 0.1 s, starting from its current
    /// alpha so an interrupted fade continues smoothly.
    /// </summary>
    private void OnMovingStateChangedForFinger(OnMovingStateChangedMessage message) {
        if (message.moving != previousMovingState && NGUITools.GetActive(MoveFingerTutorialTweenerObject)) {
            previousMovingState = message.moving;

            TweenAlpha aplhaTween = UITweener.Begin<TweenAlpha>(MoveFingerTutorialTweenerObject, 0.1f);
            aplhaTween.delay     = 0;
            aplhaTween.from      = aplhaTween.value;
            aplhaTween.to        = message.moving ? 0f : 1f;
            aplhaTween.style     = UITweener.Style.Once;
            aplhaTween.method    = UITweener.Method.EaseIn;
        }
    }
    
    private void OnAimingStateChangedForFinger(OnAimingStateChangedMessage message) {
        // Acts only while the aim control is in tutorial mode; the fake aim animation returns to
        // 0.5 rather than 1.
        if (GameControlls.AimGameInputControll.isTutorial && message.aiming != previousAimingState && NGUITools.GetActive(AimFingerTutorialTweenerObject)) {
            previousAimingState = message.aiming;

            TweenAlpha aplhaTween = UITweener.Begin<TweenAlpha>(AimFingerTutorialTweenerObject, 0.1f);
            aplhaTween.delay     = 0;
            aplhaTween.from      = aplhaTween.value;
            aplhaTween.to        = message.aiming ? 0f : 1f;
            aplhaTween.style     = UITweener.Style.Once;
            aplhaTween.method    = UITweener.Method.EaseIn;

            if (NGUITools.GetActive(fakeAimTutorialAnimation.gameObject)) {
                aplhaTween = UITweener.Begin<TweenAlpha>(fakeAimTutorialAnimation.gameObject, 0.1f);
                aplhaTween.delay = 0;
                aplhaTween.from = aplhaTween.value;
                aplhaTween.to = message.aiming ? 0f : 0.5f;
                aplhaTween.style = UITweener.Style.Once;
                aplhaTween.method = UITweener.Method.EaseIn;
            }
        }
    }

    /// <summary>
    /// A SHOT task ends the aim step of training: the aim hint goes off at once, the fake animation
    /// fades out, and the movement hint starts without it.
    /// </summary>
    protected override void OnTaskCompleted(OnTaskCompletedMessage message) {
        var taskData = TasksManager.GetTaskData(message.taskId);
        if (taskData != null && taskData.type == ETaskType.SHOT) {
            NGUITools.SetActive(AimFingerTutorialTweenerObject, false);
            TweenAlpha aplhaTween = UITweener.Begin<TweenAlpha>(fakeAimTutorialAnimation.gameObject, 0.1f);
            aplhaTween.delay = 0;
            aplhaTween.from = aplhaTween.value;
            aplhaTween.to = 0f;
            aplhaTween.style = UITweener.Style.Once;
            aplhaTween.method = UITweener.Method.EaseIn;
            StartCoroutine(TrainingJoystickTutorialCoroutine(GameControlls.MovementGameInputControll, MoveFingerTutorialSprite));
        }
    }

    /// <summary>
    /// The hold must last delayRemoveAimingTutorial seconds of frame time. The statistics step is
    /// tracked only while shooting is still NEW. The shooting state is then incremented with
    /// aimingAttempts, the aiming listener detaches once shooting is complete, and the hint hides.
    /// </summary>
    private IEnumerator HoldingOnAimJoystickCoroutine() {
		var timer = 0.0f;
		while (timer < GameObjectSingletone<TutorialData>.Instance.TutorialSettings.delayRemoveAimingTutorial) {
			timer += Time.deltaTime;
			yield return null;
		}

        if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.SHOOTING) == ETutorialState.NEW) {
            StatisticsManager.Instance.TrackTutorialStep(2, StatisticFlags.ALL);
        }
        GameObjectSingletone<TutorialData>.Instance.IncrementTutorialState(ETutorialType.SHOOTING, GameObjectSingletone<TutorialData>.Instance.TutorialSettings.aimingAttempts);

        if (GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.SHOOTING)) {
			MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
		}

		if (RemovingAimingTutorial != null) {
			StopCoroutine(RemovingAimingTutorial);
			RemovingAimingTutorial = null;
		}


		SetVisibleAimingTutorialObject(false);
	}

	/// <summary>
	/// After delay, restores the joystick color and fades the hint to 0 over removeTutorialTime
	/// (0.6 s by default). It then deactivates the hint if it still exists.
	/// </summary>
	private IEnumerator RemoveTutorialCoroutine(float delay, GameInputControll uiGameControll, GameObject tutorialObject, float removeTutorialTime = 0.6f) {
		yield return new WaitForSeconds(delay);

        ((UIJoystick)uiGameControll).ReturnJoystickToDefaultColor(0.1f);
        UIMultiAlphaTween tweenAlpha = UIMultiAlphaTween.Begin(tutorialObject, removeTutorialTime, 0.0f);
		tweenAlpha.PlayForward();

		yield return new WaitForSeconds(removeTutorialTime);

		if (tutorialObject != null) {
			NGUITools.SetActive(tutorialObject, false);
		}
	}

	/// <summary>
	/// While shooting is NEW, the hint shows whenever the living, non-evacuated player holds an
	/// aiming weapon. In later states it stays only if it is already active under those conditions,
	/// so this can hide the hint but not bring it back.
	/// </summary>
	private void RefreshAimTutorialState() {
		bool visible = false;
        
        if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.SHOOTING) == ETutorialState.NEW) {
            if (Player && Player.CurrentWeaponController && Player.CurrentWeaponController.IsAimingWeapon && !Player.isDead && !Player.isEvacuated) {
                visible = true;
            }
        }
        else if (Player && Player.CurrentWeaponController) {
			visible = NGUITools.GetActive(AimFingerTutorialTweenerObject) && Player.CurrentWeaponController.IsAimingWeapon && !Player.isDead && !Player.isEvacuated;
		}

		SetVisibleAimingTutorialObject(visible);
	}
	
	/// <summary>
	/// Showing cancels any pending removal, activates the hint, deactivates the aim control and
	/// plays the animation. Hiding fades to 0 and deactivates the object only when the fade
	/// finishes. The control's isTutorial flag follows visible in both cases.
	/// </summary>
	private void SetVisibleAimingTutorialObject(bool visible) {
		if (visible && RemovingAimingTutorial != null) {
			StopCoroutine(RemovingAimingTutorial);
			RemovingAimingTutorial = null;
		}

		TweenAlpha aplhaTween = UITweener.Begin<TweenAlpha>(AimFingerTutorialTweenerObject, 0.1f);
		aplhaTween.delay = 0;
		aplhaTween.from = aplhaTween.value;
		aplhaTween.to = visible ? 1f : 0f;
		aplhaTween.style = UITweener.Style.Once;
		aplhaTween.method = UITweener.Method.EaseIn;

		GameControlls.AimGameInputControll.isTutorial = visible;
		if (visible) {
			NGUITools.SetActive(AimFingerTutorialTweenerObject, true);
			GameControlls.AimGameInputControll.DeactivateControll();
            AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();
        } else {
            aplhaTween.SetOnFinished(delegate { NGUITools.SetActive(AimFingerTutorialTweenerObject, false); });
			if(!GameControlls.AimGameInputControll.IsControllActivate)
				GameControlls.AimGameInputControll.DeactivateControll();
			AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Stop();
		}
	}

	/// <summary>
	/// The tutorial progress listeners are attached separately in InitializeJoystickTutorial.
	/// </summary>
	protected override void SetupAllEventListners() {
		base.SetupAllEventListners();
		
		MessageSystem.AttachListener<OnPlayerWeaponChangedMessage>(OnPlayerWeaponChanged);
		MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingStateChangedForFinger);
		MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
		
		GameControlls.AimGameInputControll.onActiveStateChanged += OnAimingJoystickActiveStateChanged;
	}

	protected override void RemoveAllEventListeners() {
		base.RemoveAllEventListeners();
		
		MessageSystem.DetachListener<OnPlayerWeaponChangedMessage>(OnPlayerWeaponChanged);
		MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
		MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
		MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChangedForFinger);
		MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
		
		GameControlls.AimGameInputControll.onActiveStateChanged -= OnAimingJoystickActiveStateChanged;
	}

}
