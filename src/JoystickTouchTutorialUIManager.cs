/*
 * Drives the joystick tutorial hints during play. In tutorial mode it disables movement, shows an
 * aim mentor and points a finger at the lowest visible obstacle; a completed kill task then shows
 * the move mentor and enables the movement joystick. In other modes it plays a finger animation
 * and, until the movement tutorial is done, waits for the first movement to mark it complete and
 * fade the hint. Listeners attached in SetupAllEventListners fade the finger while moving and
 * place 3D arrows over obstacles; RemoveAllEventListeners detaches them.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SyvaNix.Common;

public class JoystickTouchTutorialUIManager : GameControllsTutorialUIManager {
    
    public UISprite MoveFingerTutorialSprite;
    public GameObject MoveFingerTutorialTweenerObject;
    /// <summary>
    /// Last moving value acted on by OnMovingStateChangedForFinger, so a fade starts only when the
    /// state flips; starts false.
    /// </summary>
    private bool previousMovingState;
    [SerializeField]
    protected Transform mentorAnchor;
    /// <summary>
    /// Maps each obstacle to the arrow shown over it; ShowArrows3dOtherDestroyableObjects adds
    /// entries and removes those whose obstacle is no longer alive.
    /// </summary>
    private Dictionary<GameWorldObjectController, Transform> noDestroyedDestroyableObjectsControllersArrows3d = new Dictionary<GameWorldObjectController, Transform>();
    
    #region GameControllsTutorialUIManager implementation

    protected override void InitializeJoystickTutorial() {

        if(GameStatisticsData.Instance.LastGameMode == EGameModeType.TUTORIAL) {
            GameObjectSingletone<TutorialData>.Instance.TrainingGameState = ETrainingState.AIM;
            MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);
            GameControlls.AimGameInputControll.isTutorial = true;
            GameControlls.MovementGameInputControll.isTutorial = true;
            // Movement stays off until OnTaskCompleted sees a kill task and switches it on.
            GameControlls.MovementGameInputControll.IsActive = false;
            ShowAimMentor();
            ShowFingerOnTargetDestroyableObject();
        } else {
            MoveFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();

            bool isMovementTutorialCompleted = GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.ETT_MOVEMENT);
            bool isKillZombiesTutorialCompleted = GameObjectSingletone<TutorialData>.Instance.IsTutorialCompleted(ETutorialType.ETT_KILL_ZOMBIES);
            if (!isMovementTutorialCompleted) {
                // Detaching before attaching leaves one registration of the handler even if
                // initialization runs again.
                MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
                MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);

                ShowKillZombiesMentor();
            }

            if (MoveFingerTutorialTweenerObject != null) {
                // The finger hint is visible only while the movement tutorial is incomplete.
                NGUITools.SetActive(MoveFingerTutorialTweenerObject, !isMovementTutorialCompleted);
            }

            // With both tutorials done, nothing here needs further messages.
            if (isMovementTutorialCompleted && isKillZombiesTutorialCompleted) {
                RemoveAllEventListeners();
            }
        }
    }

    /// <summary>
    /// Converts mentorAnchor to screen space with the aim control's camera and disables the
    /// tutorial UI collider. The move and kill-zombies variants below differ only in the localized
    /// hint text.
    /// </summary>
    private void ShowAimMentor() {
        if (mentorAnchor) {
            TutorialUIManager.Instance.Setup();
            Vector3 targetScreenPosition = GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint(mentorAnchor.position);
            TutorialUIManager.Instance.ShowMentor(GameStrings.GetLocalizedString(GameStrings.Tutor_MentorMesage_AimHint), UIWidget.Pivot.Left, targetScreenPosition, true);
            TutorialUIManager.Instance.SetActiveCollider(false);
        }
    }

    private void ShowMoveMentor() {
        if (mentorAnchor) {
            TutorialUIManager.Instance.Setup();
            Vector3 targetScreenPosition = GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint(mentorAnchor.position);
            TutorialUIManager.Instance.ShowMentor(GameStrings.GetLocalizedString(GameStrings.Tutor_MentorMesage_MoveHint), UIWidget.Pivot.Left, targetScreenPosition, true);
            TutorialUIManager.Instance.SetActiveCollider(false);
        }
    }

    private void ShowKillZombiesMentor() {
        if (mentorAnchor) {
            TutorialUIManager.Instance.Setup();
            Vector3 targetScreenPosition = GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint(mentorAnchor.position);
            TutorialUIManager.Instance.ShowMentor(GameStrings.GetLocalizedString(GameStrings.Tutor_MentorMesage_KillZombiesHint), UIWidget.Pivot.Left, targetScreenPosition, true);
            TutorialUIManager.Instance.SetActiveCollider(false);
        }
    }

    /// <summary>
    /// Passes false, whereas HideMentorWithAnimation passes true.
    /// </summary>
    protected override void OnDead() {
        TutorialUIManager.Instance.HideMentor(false);
    }

    /// <summary>
    /// The first message with moving set completes the movement tutorial. The handler detaches
    /// itself so this runs once. It then fades out the joystick hint after the configured delay.
    /// </summary>
    private void OnMovingStateChanged(OnMovingStateChangedMessage message) {
        if (message.moving) {
            MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);

            GameObjectSingletone<TutorialData>.Instance.CompleteTutorial(ETutorialType.ETT_MOVEMENT);

            StatisticsManager.Instance.TrackTutorialStep((int)ETutorialStatisticsStep.ETS_TUTORIAL_MOVEMENT_END, StatisticFlags.ALL);

            StartCoroutine(RemoveTutorialCoroutine(
                GameObjectSingletone<TutorialData>.Instance.TutorialSettings.delayRemoveMovementTutorial,
                GameControlls.MovementGameInputControll,
                MoveFingerTutorialTweenerObject));
            if(GameStatisticsData.Instance.LastGameMode == EGameModeType.CAMPAIGN) {
                // Invoke looks the method up by name, so this string must match
                // HideMentorWithAnimation exactly.
                Invoke("HideMentorWithAnimation", 3);
            }
        }
    }

    private void HideMentorWithAnimation() {
        TutorialUIManager.Instance.HideMentor(true);
    }

    /// <summary>
    /// Acts only on a UIJoystick: it hides the sprite through zero alpha, deactivates the control,
    /// waits 0.1 s, then plays the sprite's animation. Any other control type gets nothing.
    /// </summary>
    IEnumerator TrainingJoystickTutorialCoroutine(GameInputControll uiGameControll, UISprite sprite) {
        if(uiGameControll is UIJoystick) {
            sprite.color = new Color(1f, 1f, 1f, 0f);
            uiGameControll.DeactivateControll();
            yield return new WaitForSeconds(0.1f);
            sprite.gameObject.GetComponent<Animation>().Play();
        }
    }

    private void OnMovingStateChangedForFinger(OnMovingStateChangedMessage message) {
        // Ignored while the tweener object is inactive, and then previousMovingState is not
        // updated either.
        if (message.moving != previousMovingState && NGUITools.GetActive(MoveFingerTutorialTweenerObject)) {
            previousMovingState = message.moving;

            TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(MoveFingerTutorialTweenerObject, 0.1f);
            tweenAlpha.delay = 0.0f;
            // Starting from the current alpha lets a reversed fade continue from wherever the
            // previous one stopped: to 0 while moving and back to 1 when still, over 0.1 s.
            tweenAlpha.from = tweenAlpha.value;
            tweenAlpha.to = message.moving ? 0.0f : 1.0f;
            tweenAlpha.style = UITweener.Style.Once;
            tweenAlpha.method = UITweener.Method.EaseIn;
        }
    }

    /// <summary>
    /// In tutorial mode it clears the mentor and finger, then shows obstacle arrows one second
    /// later through a name-based Invoke.
    /// </summary>
    private void OnTaskUpdated(OnTaskUpdatedMessage message) {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TUTORIAL) {
            TutorialUIManager.Instance.HideMentor(true);
            TutorialUIManager.Instance.HideFingerTouch();
            Invoke("ShowArrows3dOtherDestroyableObjects", 1f);
        }
    }

    /// <summary>
    /// Ignores unknown tasks and tasks other than kill tasks. The kill-zombies start step is
    /// tracked only while that tutorial's state is still ETS_NONE, and is logged before the
    /// tutorial is marked complete.
    /// </summary>
    protected override void OnTaskCompleted(OnTaskCompletedMessage message) {
        TaskData taskData = TasksManager.GetTaskData(message.taskId);
        if (taskData != null && taskData.type == ETaskType.KILL) {
            if(GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ETT_KILL_ZOMBIES) == ETutorialState.ETS_NONE) {
                StatisticsManager.Instance.TrackTutorialStep((int)ETutorialStatisticsStep.ETS_TUTORIAL_KILL_ZOMBIES_START, StatisticFlags.ALL);
            }
            GameObjectSingletone<TutorialData>.Instance.CompleteTutorial(ETutorialType.ETT_KILL_ZOMBIES);
            ShowMoveMentor();
            GameControlls.MovementGameInputControll.IsActive = true;
            StartCoroutine(TrainingJoystickTutorialCoroutine(GameControlls.MovementGameInputControll, MoveFingerTutorialSprite));
        }
    }

    /// <summary>
    /// Keeps alive obstacles whose viewport y lies in [0, 1]; x is not checked. It points the
    /// finger at the one with the smallest y, which is nearest the bottom of the screen. For
    /// example, y values 0.7, 0.2 and 1.3 leave out 1.3 and choose 0.2.
    /// </summary>
    private void ShowFingerOnTargetDestroyableObject() {
        List<GameWorldObjectController> destroyableObjects = GetNoDestroyedDestroyableObjectsControllersForTutor();
        Dictionary<GameWorldObjectController, float> dictionaryDestroyableObjectsToFingersAnchorPoints = new Dictionary<GameWorldObjectController, float>();
        if(destroyableObjects != null && destroyableObjects.Count > 0) {
            for(int i = 0; i < destroyableObjects.Count; i++) {
                if (destroyableObjects[i]) {
                    float pointY = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(destroyableObjects[i].CachedTransform.position).y;
                    if (pointY >= 0 && pointY <= 1f) {
                        dictionaryDestroyableObjectsToFingersAnchorPoints[destroyableObjects[i]] = pointY;
                    }
                }
            }
        }

        if(dictionaryDestroyableObjectsToFingersAnchorPoints != null && dictionaryDestroyableObjectsToFingersAnchorPoints.Count > 0) {
            dictionaryDestroyableObjectsToFingersAnchorPoints = dictionaryDestroyableObjectsToFingersAnchorPoints
                .OrderBy(nd => nd.Value)
                .ToDictionary(nd => nd.Key, nd => nd.Value);
            GameWorldObjectController controllerToFocus = dictionaryDestroyableObjectsToFingersAnchorPoints.Keys.ToList()[0];
            Vector3 vector3ScreenPosition = GameLogic.Instance.cameraController.mCamera.WorldToScreenPoint(controllerToFocus.CachedTransform.position);
            TutorialUIManager.Instance.ShowFingerTouch(vector3ScreenPosition, UIWidget.Pivot.Right, new Vector2(0f, 0.4f), true);
            TutorialUIManager.Instance.SetActiveCollider(false);
        }
    }

    /// <summary>
    /// First adds an arrow, 55 units above, for each alive obstacle strictly inside the viewport
    /// that has none yet. Obstacles that already have arrows keep them even after they leave the
    /// screen.
    /// </summary>
    private void ShowArrows3dOtherDestroyableObjects() {
        List<GameWorldObjectController> destroyableObjects = GetNoDestroyedDestroyableObjectsControllersForTutor();
        if(destroyableObjects != null) {
            for(int i = 0; i < destroyableObjects.Count; i++) {
                if (destroyableObjects[i]) {
                    if ((noDestroyedDestroyableObjectsControllersArrows3d == null || !noDestroyedDestroyableObjectsControllersArrows3d.ContainsKey(destroyableObjects[i]))) {
                        Vector3 vector3ViewportPosition = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(destroyableObjects[i].CachedTransform.position);
                        if (vector3ViewportPosition.x > 0 && vector3ViewportPosition.x < 1 &&
                            vector3ViewportPosition.y > 0 && vector3ViewportPosition.y < 1) {
                            Vector3 vector3ScreenPosition = GameLogic.Instance.cameraController.mCamera.WorldToScreenPoint(destroyableObjects[i].CachedTransform.position);
                            Transform createdArrow3d = TutorialUIManager.Instance.ShowArrow3D(vector3ScreenPosition, UIWidget.Pivot.Top, new Vector2(0, 55), true);
                            noDestroyedDestroyableObjectsControllersArrows3d[destroyableObjects[i]] = createdArrow3d;
                        }
                    }
                }
            }

            // Second pass: hides and forgets arrows whose obstacle is no longer in the alive list.
            // The keys are copied first because the dictionary is modified inside the loop.
            if (noDestroyedDestroyableObjectsControllersArrows3d != null && noDestroyedDestroyableObjectsControllersArrows3d.Count > 0) {
                List<GameWorldObjectController> savedController = noDestroyedDestroyableObjectsControllersArrows3d.Keys.ToList();
                for (int i = 0; i < savedController.Count; i++) {
                    if(!destroyableObjects.Contains(savedController[i])) {
                        TutorialUIManager.Instance.HideArrow3D(noDestroyedDestroyableObjectsControllersArrows3d[savedController[i]]);
                        noDestroyedDestroyableObjectsControllersArrows3d.Remove(savedController[i]);
                    }
                }
            }
            TutorialUIManager.Instance.SetActiveCollider(false);
        }
    }

    /// <summary>
    /// Collects world item objects whose prefab id equals the tutorial's configured obstacle prefab
    /// id. Entries that Unity treats as destroyed fail the implicit bool test and are skipped.
    /// </summary>
    private List<GameWorldObjectController> GetDestroyableObjectsControllersForTutor() {
        List<GameWorldObjectController> destroyableObjectsControllers = new List<GameWorldObjectController>();
        List<int> mmoItemGameWorldKeys = GameLogic.Instance.worldController.MMOItemGameWorldObjects.Keys.ToList();
        if(mmoItemGameWorldKeys != null && mmoItemGameWorldKeys.Count > 0) {
            for (int i = 0; i < mmoItemGameWorldKeys.Count; i++) {
                if (GameLogic.Instance.worldController.MMOItemGameWorldObjects[mmoItemGameWorldKeys[i]] && GameLogic.Instance.worldController.MMOItemGameWorldObjects[mmoItemGameWorldKeys[i]].ExportData.prefabId == GameObjectSingletone<TutorialData>.Instance.TutorialSettings.destroyableObstaclePrefabId) {
                    destroyableObjectsControllers.Add(GameLogic.Instance.worldController.MMOItemGameWorldObjects[mmoItemGameWorldKeys[i]]);
                }
            }
        }
        return destroyableObjectsControllers;
    }

    /// <summary>
    /// Narrows that list to DestroyableObstacleController instances whose IsDestroyed is false; it
    /// returns an empty list, never null.
    /// </summary>
    private List<GameWorldObjectController> GetNoDestroyedDestroyableObjectsControllersForTutor() {
        List<GameWorldObjectController> noDestroyedDestroyableObjectsControllers = new List<GameWorldObjectController>();
        List<GameWorldObjectController> destroyableObjects = GetDestroyableObjectsControllersForTutor();
        if (destroyableObjects != null && destroyableObjects.Count > 0) {
            for (int i = 0; i < destroyableObjects.Count; i++) {
                if (destroyableObjects[i] && destroyableObjects[i] is DestroyableObstacleController) {
                    DestroyableObstacleController destroyableObstacleController = (DestroyableObstacleController)destroyableObjects[i];
                    if (!destroyableObstacleController.IsDestroyed) {
                        noDestroyedDestroyableObjectsControllers.Add(destroyableObstacleController);
                    }
                }
            }
        }
        return noDestroyedDestroyableObjectsControllers;
    }

    /// <summary>
    /// Joysticks only: it waits delay, restores the joystick color over 0.1 s, fades tutorialObject
    /// to zero alpha over removeTutorialTime, then deactivates it. With a 2 s delay and the default
    /// 0.6 s, the object disappears about 2.6 s after start.
    /// </summary>
    IEnumerator RemoveTutorialCoroutine(float delay, GameInputControll uiGameControll, GameObject tutorialObject, float removeTutorialTime = 0.6f) {
        if (uiGameControll is UIJoystick) {
            yield return new WaitForSeconds(delay);
            ((UIJoystick)uiGameControll).ReturnJoystickToDefaultColor(0.1f);
            UIMultiAlphaTween tweenAlpha = UIMultiAlphaTween.Begin(tutorialObject, removeTutorialTime, 0f);
            tweenAlpha.PlayForward();
            yield return new WaitForSeconds(removeTutorialTime);
            if (tutorialObject != null) {
                NGUITools.SetActive(tutorialObject, false);
            }
        }
    }

    /// <summary>
    /// Adds the finger-fade and task-updated handlers on top of the base listeners.
    /// OnMovingStateChanged is attached in InitializeJoystickTutorial instead, but is detached
    /// alongside these.
    /// </summary>
    protected override void SetupAllEventListners() {
        base.SetupAllEventListners();

        MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
        MessageSystem.AttachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
    }

    protected override void RemoveAllEventListeners() {
        base.RemoveAllEventListeners();

        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
        MessageSystem.DetachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
    }

    #endregion
}
