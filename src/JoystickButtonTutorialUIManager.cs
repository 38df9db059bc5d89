/*
 * Runs the movement-and-aiming tutorial as a chain of timed coroutines and message handlers. In
 * training mode InitializeJoystickTutorial hides extra widgets, disables both controls and shows a
 * mentor message. Five seconds later a control hint follows, and after five more seconds movement
 * is enabled and a moving listener is attached. The first move starts the aim step two seconds
 * later, the first aim finishes it half a second later, and four seconds after that comes the
 * shooting hint. Each step keeps its coroutine in a field, and StopTutorCoroutines detaches the
 * listeners and stops all five coroutines.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Linq;
using SyvaNix.Common; 
using UnityEngine; 
using UnityEngine.UI;

public class JoystickButtonTutorialUIManager : GameControllsTutorialUIManager 
{

    public UnityEngine.UI.Image MoveFingerTutorialImage;
    public Animator joystickMoveAnimator;

    [SerializeField] protected Button aimShootButton;

    /// <summary>
    /// Last moving value seen by OnMovingStateChangedForFinger. It starts false, so the first
    /// message reporting movement counts as a change.
    /// </summary>
    private bool previousMovingState;

    /// <summary>
    /// One handle per tutorial step, so a step can be restarted without a second copy running and
    /// StopTutorCoroutines can stop every step.
    /// </summary>
    private Coroutine showControlHintCoroutine;
    private Coroutine showMoveHintCoroutine;
    private Coroutine showAimHintCoroutine;
    private Coroutine finishAimHintCoroutine;
    private Coroutine finishAimRadiusHintCoroutine;

    private Dictionary<GameWorldObjectController, Transform> noDestroyedDestroyableObjectsControllersArrows3d = new Dictionary<GameWorldObjectController, Transform>();

    /// <summary>
    /// Outside training mode the step listeners are detached and the finger image is hidden, so the
    /// timed chain never starts. The finger-animation listener added in SetupAllEventListners stays
    /// attached.
    /// </summary>
    protected override void InitializeJoystickTutorial() 
    { 
        // set training flag
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TRAINING)
        { 
            // Marks the tutorial as being in its movement-and-aim phase before any control is
            // turned on.
            GameObjectSingletone<TutorialData>.Instance.TrainingGameState = ETrainingState.IN_GAME_MOTION_AIMING; 
            
            // hide abilities button
            AbilitiesUIWidget.Instance.Hide();
            AbilitiesUIWidget.Instance.isTutorHiding = true;
            if (WeaponReloadUIWidget.Instance)
            {
                WeaponReloadUIWidget.Instance.Hide(false);
            }

            // set inactive controls
            GameControlls.AimGameInputControll.isTutorial = true;
            GameControlls.MovementGameInputControll.isTutorial = true;
            // Both controls start inactive. Movement is enabled in ShowMoveHintCoroutine, and aim
            // only in ShowAimHintCoroutine after the player has moved.
            GameControlls.AimGameInputControll.IsActive = false;
            GameControlls.MovementGameInputControll.IsActive = false;

            // show mentor hint
            ShowMentor(GameStrings.Tutor_MentorMessage_StartTutor);  

            // start coroutine for control show msg
            if (showControlHintCoroutine != null)
            {
                // Stopping the earlier run first keeps a repeated initialization from stacking two
                // delayed hints.
                StopCoroutine(showControlHintCoroutine); 
            }
            showControlHintCoroutine = StartCoroutine(ShowControlHintCoroutine( 5f )); 
        }
        else
        {  
            MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
            MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
            MoveFingerTutorialImage.gameObject.SetActive(false);
        }
    } //Func: InitializeJoystickTutorial

    private IEnumerator ShowControlHintCoroutine( float delay )
    {
        yield return new WaitForSeconds( delay );  

        // show control msg
        ShowMentor(GameStrings.Tutor_MentorMesage_Control);  
 
        // start coroutine for Move msg
        if ( showMoveHintCoroutine != null )
        {
            StopCoroutine( showMoveHintCoroutine );
        }
        // Chains the next step, so movement unlocks ten seconds after initialization: 5 s here
        // plus 5 s in ShowMoveHintCoroutine.
        showMoveHintCoroutine = StartCoroutine( ShowMoveHintCoroutine( 5f ) );
    } //Coroutine: ShowControlHintCoroutine

    private IEnumerator ShowMoveHintCoroutine( float delay )
    {
        yield return new WaitForSeconds( delay );  
 
        // set move controll active
        GameControlls.MovementGameInputControll.CachedGameObject.SetActive(true);
        GameControlls.MovementGameInputControll.IsActive = true;
        // Shows the finger image and starts the joystick move animation, which
        // OnMovingStateChangedForFinger later toggles.
        MoveFingerTutorialImage.gameObject.SetActive(true);
        joystickMoveAnimator.SetBoolSafe("showTutor", true);  
        joystickMoveAnimator.SetTriggerSafe("showJoustickMoving");

        // detach, attach OnMovingStateChanged listner
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
        // The listener is detached before it is attached again. OnMovingStateChanged then waits
        // for the first real move.
        MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);

        // show move msg
        ShowMoveMentor();

        // StatisticEvent(send FPS, Ping In StartTutorial)
        string fpsString = StatisticsManager.GetRangeValue(StatisticsFpsRanges.FPS_CHECK_1_ranges,
                UserData.Instance.CurrentFPS);
        // GetRangeValue turns the current FPS into a range label, and an event is tracked only
        // when a label comes back. The ping check below works the same way, using the connection's
        // lag value.
        if (!string.IsNullOrEmpty(fpsString))
        { 
            Dictionary<string, object> fpsParamDict = new Dictionary<string, object>()
            {
                { "Range", fpsString }
            };
            StatisticsManager.Instance.TrackEvent("FPS_CHECK_1", fpsParamDict, StatisticFlags.DEVTODEV);  
        }
        string pingString = StatisticsManager.GetRangeValue(StatisticsPingRanges.PING_CHECK_1_ranges,
            SmartFoxConnection.LagValue);
        if (!string.IsNullOrEmpty(pingString))
        { 
            Dictionary<string, object> pingParamDict = new Dictionary<string, object>()
            {
                { "Range", pingString }
            };
            StatisticsManager.Instance.TrackEvent("PING_CHECK_1", pingParamDict, StatisticFlags.DEVTODEV);  
        }
    } // Coroutine: ShowMoveHintCoroutine


    private IEnumerator ShowAimHintCoroutine( float delay )
    {
        yield return new WaitForSeconds( delay );

        // This step runs two seconds after the first move, so the controls, tutorial data or
        // finger image may be gone by then. If any of them is missing, the whole step is skipped
        // and no aim listener is attached.
        if(GameControlls && GameControlls.AimGameInputControll
            && GameObjectSingletone<TutorialData>.Instance 
            && MoveFingerTutorialImage && MoveFingerTutorialImage.gameObject) 
        { 
            // set aim active
            GameControlls.AimGameInputControll.IsActive = true;
  
            joystickMoveAnimator.SetBoolSafe("showTutor", false);  
 
            MoveFingerTutorialImage.gameObject.SetActive(false);  

            // mark complete first tutor step
             GameObjectSingletone<TutorialData>.Instance.CompleteTutorialStep(ETutorialType.MOVING); 
 
            // show aim msg
            ShowAimMentor();
 
            // show finger on button aim
            ShowFingerOnButtonAim();
            
            // attach OnAimingStateChanged listner
            MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
            // Listening for aiming starts only now, after the aim control has been enabled above.
            MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
        }
    }

    private void OnMovingStateChanged(OnMovingStateChangedMessage message)
    {  
        // Only the start of movement counts. The checks on this and gameObject stop a destroyed
        // manager from starting a coroutine. The listener is removed first, so later moves cannot
        // restart the aim step.
        if( message.moving && this && gameObject != null)
        {    
            // detach listner
            MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
             
            // start coroutine for Aim msg
            if ( showAimHintCoroutine != null )
            {
                StopCoroutine( showAimHintCoroutine );
            }
            // The aim hint follows two seconds after the first move.
            showAimHintCoroutine = StartCoroutine( ShowAimHintCoroutine( 2f ) );
        }
    }

    
    private IEnumerator FinishAimHintCoroutine( float delay )
    {
        yield return new WaitForSeconds( delay ); 

        // mark complete second tutor step
        GameObjectSingletone<TutorialData>.Instance.CompleteTutorialStep(ETutorialType.AIM);  

        // hide finger
        TutorialUIManager.Instance.HideFingerTouch();   
        
        // show aim radius msg
        ShowMentor(GameStrings.Tutor_MentorMesage_AimRadiusHint); 

        // show aim radius tutor
        GameLogic.Instance.LocalPlayer.AnimatorController.ShowAimRadiusTutorAnimation();
        
        // start coroutine for radius msg
        if ( finishAimRadiusHintCoroutine != null )
        {
            StopCoroutine( finishAimRadiusHintCoroutine );
        }
        // The radius animation stays up for four seconds; then FinishAimRadiusHintCoroutine hides
        // it and shows the shooting hint.
        finishAimRadiusHintCoroutine = StartCoroutine( FinishAimRadiusHintCoroutine( 4f ) );
    } // Coroutine: FinishAimHintCoroutine

    
    private IEnumerator FinishAimRadiusHintCoroutine( float delay )
    {
        yield return new WaitForSeconds( delay );  

        // hide aim radius tutor
        GameLogic.Instance.LocalPlayer.AnimatorController.HideAimRadiusTutorAnimation();        
 
        // show shooting hint
        ShowMentor(GameStrings.Tutor_MentorMessage_Shoot); 

    } //Coroutine: FinishAimRadiusHintCoroutine 
 
    /// <summary>
    /// Cancels the whole tutorial chain. It removes all three handlers, including the finger
    /// listener attached in SetupAllEventListners, stops every stored coroutine, and hides the
    /// aim-radius animation whether or not it was shown.
    /// </summary>
    public override void StopTutorCoroutines()
    {
        // remove message handler
        MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger); 
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
 
        if( finishAimHintCoroutine != null )
        {
            StopCoroutine( finishAimHintCoroutine );
        }
        
        if( finishAimRadiusHintCoroutine != null )
        {
            StopCoroutine( finishAimRadiusHintCoroutine );
        }
        
        if( showAimHintCoroutine != null )
        {
            StopCoroutine( showAimHintCoroutine );
        }
        
        if( showMoveHintCoroutine != null )
        {
            StopCoroutine( showMoveHintCoroutine );
        }
        
        if( showControlHintCoroutine != null )
        {
            StopCoroutine( showControlHintCoroutine );
        } 
        
        GameLogic.Instance.LocalPlayer.AnimatorController.HideAimRadiusTutorAnimation();
    } //Func: StopTutorCoroutines

    /// <summary>
    /// Works like OnMovingStateChanged for the aim step. Only a report of aiming counts; the
    /// listener is then removed, and FinishAimHintCoroutine runs half a second later.
    /// </summary>
    private void OnAimingStateChanged( OnAimingStateChangedMessage message )
    {
        if( message.aiming )
        {    
    
            // detach listner
            MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
            
            // start coroutine for finish
            if(finishAimHintCoroutine != null )
            {
                StopCoroutine( finishAimHintCoroutine );
            }
            finishAimHintCoroutine = StartCoroutine( FinishAimHintCoroutine( 0.5f ) );
        }
    } 

    private void ShowMentorBottom( string mentorMessage )
    { 
        if ( MentorAnchor )
        {
            TutorialUIManager.Instance.Setup();

            Vector3 anchorPosition = GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint( MentorAnchor.position ); 
            TutorialUIManager.Instance.ShowMentor( mentorMessage,
                                                   EPivot.BOTTOM,
                                                   anchorPosition );

            TutorialUIManager.Instance.SetActiveCollider( false );
        }
    } //Func: ShowMentorBottom 

    /// <summary>
    /// Shows a message at the tutorial UI's bottom mentor anchor. Unlike ShowAimMentor and
    /// ShowMoveMentor, it needs no MentorAnchor and no camera projection.
    /// </summary>
    private void ShowMentor( string mentorMessage ) 
    {   
        TutorialUIManager.Instance.Setup();
          
        TutorialUIManager.Instance.ShowMentorWithTutorialAnchor( mentorMessage,
                                                                 EPivot.BOTTOM,
                                                                 TutorialUIManager.Instance.mentorBottom); 
        
        TutorialUIManager.Instance.SetActiveCollider( false );
        
    } //Func: ShowMentor 

    /// <summary>
    /// Turns the aim control's object on and shows the aim hint at MentorAnchor, projected to the
    /// screen through the aim control's camera. When MentorAnchor is missing nothing happens, and
    /// the control is not activated either.
    /// </summary>
    private void ShowAimMentor()
    { 
        if ( MentorAnchor )
        {
            TutorialUIManager.Instance.Setup();

            GameControlls.AimGameInputControll.CachedGameObject.SetActive(true);

            Vector3 anchorPosition = GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint( MentorAnchor.position ); 
            TutorialUIManager.Instance.ShowMentor( GameStrings.Tutor_MentorMesage_AimHint, 
                                                   EPivot.BOTTOM,
                                                   anchorPosition );

            TutorialUIManager.Instance.SetActiveCollider( false );
        }
    } //Func: ShowAimMentor

    /// <summary>
    /// Does the same as ShowAimMentor, but for the movement control and the move hint.
    /// ShowMoveHintCoroutine has already activated that control, so here the activation is only
    /// repeated.
    /// </summary>
    private void ShowMoveMentor()
    { 
        if ( MentorAnchor )
        {
            TutorialUIManager.Instance.Setup();

            GameControlls.MovementGameInputControll.CachedGameObject.SetActive(true);

            Vector3 anchorPosition = GameControlls.MovementGameInputControll.ParentCamera.WorldToScreenPoint( MentorAnchor.position ); 
            TutorialUIManager.Instance.ShowMentor( GameStrings.Tutor_MentorMesage_MoveHint, 
                                                   EPivot.BOTTOM,
                                                   anchorPosition );

            TutorialUIManager.Instance.SetActiveCollider( false );
        }
    } //Func: ShowMoveMentor

    /// <summary>
    /// Hides the mentor message when the base class reports death, passing false to HideMentor.
    /// </summary>
    protected override void OnDead(  )
    {
        TutorialUIManager.Instance.HideMentor(false); 
    } // OnDead ...
    
    private void HideMentorWithAnimation(  )
    {
        TutorialUIManager.Instance.HideMentor(true); 
    }

    /// <summary>
    /// Keeps the joystick finger animation in step with movement, separately from the tutorial
    /// chain. It reacts only to changes: showTutor goes off while moving, and comes back on with
    /// the move trigger replayed once the player stops. For example, moving true then false gives
    /// showTutor false, then showTutor true plus the trigger.
    /// </summary>
    private void OnMovingStateChangedForFinger( OnMovingStateChangedMessage message)
    {
        if ( message.moving != previousMovingState && joystickMoveAnimator ) 
        { 
            previousMovingState = message.moving;

            joystickMoveAnimator.SetBoolSafe("showTutor", !message.moving);  

            if (!message.moving)
            { 
                joystickMoveAnimator.SetTriggerSafe("showJoustickMoving");
            }
        } //if (message.moving != previousMovingState)
    } //Func: OnMovingStateChangedForFinger

    /// <summary>
    /// Projects the aim button's position to the screen through the aim control's camera and shows
    /// the touch finger there, centered, with a (0, 0.4) offset.
    /// </summary>
    private void ShowFingerOnButtonAim()
    {  
        Vector3 fingerPos =  GameControlls.AimGameInputControll.ParentCamera.WorldToScreenPoint( aimShootButton.transform.position ); 

        TutorialUIManager.Instance.ShowFingerTouch(fingerPos, EPivot.CENTER, new Vector2(0, 0.4f));
        TutorialUIManager.Instance.SetActiveCollider(false);
    }

    private List<GameWorldObjectController> GetDestroyableObjectsControllersForTutor()
    {
        List<GameWorldObjectController> destroyableObjectsControllersArr = new List<GameWorldObjectController>();

        List<int> MMOItemGameWorldObjectsKeys = GameLogic.Instance.worldController.MMOItemGameWorldObjects.Keys.ToList();
        if (MMOItemGameWorldObjectsKeys != null && MMOItemGameWorldObjectsKeys.Count > 0)
        { 
            for (int i = 0; i < MMOItemGameWorldObjectsKeys.Count; i++)
            {
                if (GameLogic.Instance.worldController.MMOItemGameWorldObjects[MMOItemGameWorldObjectsKeys[i]]
                    && GameLogic.Instance.worldController.MMOItemGameWorldObjects[MMOItemGameWorldObjectsKeys[i]].ExportData.prefabId 
                    == GameObjectSingletone<TutorialData>.Instance.TutorialSettings.destroyableObstaclePrefabId)
                { 
                    destroyableObjectsControllersArr.Add( GameLogic.Instance.worldController.MMOItemGameWorldObjects[MMOItemGameWorldObjectsKeys[i]] );
                }
            }
        } //if (MMOItemGameWorldObjectsKeys != null && MMOItemGameWorldObjectsKeys.Count > 0)

        return destroyableObjectsControllersArr;
    }
    
    private List<GameWorldObjectController> GetNoDestroyedDestroyableObjectsControllersForTutor()
    {
        List<GameWorldObjectController> notDestroyedObjects = new List<GameWorldObjectController>();

        List<GameWorldObjectController> destroyableObjectsControllersArr = GetDestroyableObjectsControllersForTutor();
        if (destroyableObjectsControllersArr != null && destroyableObjectsControllersArr.Count > 0)
        {
            for (int i = 0; i < destroyableObjectsControllersArr.Count; i++)
            {
                if (destroyableObjectsControllersArr[i] 
                    && destroyableObjectsControllersArr[i] is DestroyableObstacleController)
                {
                    DestroyableObstacleController destroyableObject = (DestroyableObstacleController)destroyableObjectsControllersArr[i];
                    if (!destroyableObject.IsDestroyed)
                    {
                        notDestroyedObjects.Add( destroyableObject);
                    }
                }
            }
        }
        return notDestroyedObjects;
    }
    
    private IEnumerator RemoveTutorialCoroutine(float delay, GameInputControll uiGameControll, GameObject tutorialObject, float removeTutorialTime = 0.6f)
    {
        if (uiGameControll is UIJoystick)
        {
            yield return new WaitForSeconds(delay);
            
            ((UIJoystick)uiGameControll).ReturnJoystickToDefaultColor();

            UIMultiAlphaTween tweenAlpha = UIMultiAlphaTween.Begin(tutorialObject, removeTutorialTime, 0f);
            tweenAlpha.PlayForward();

            yield return new WaitForSeconds(removeTutorialTime);

            if (tutorialObject != null)
            {
                tutorialObject.SetActive(false);
            }
        } 
    }

    /// <summary>
    /// The finger listener is registered with the base listeners, so it is active whether or not
    /// training mode starts the tutorial chain.
    /// </summary>
    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();
        
        MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
    }

    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);
    }
}//class: JoystickButtonTutorialUIManager
