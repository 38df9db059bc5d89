/*
 * Drives a networked player's avatar from server data: UpdateWithMMOItemVariables and
 * UpdateWithSFSObject collect the "uid", "d" and "f" values and hand them to
 * UpdateWithPlayerVariables, which unpacks health, armor and state flags from the packed "d" value
 * and raises damage feedback. FixedUpdate reacts to flag changes by comparing each flag with its
 * last* copy, so death, revival, evacuation and invulnerability transitions run once, and it also
 * keeps the spectator layer and blends locomotion animation from Velocity. Trigger callbacks keep
 * a list of touching melee-weapon colliders used for damage sparks, and the disguising callbacks
 * track per-collider contacts with discovered and undiscovered obstacles to decide isDisguised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using SyvaNix.Common;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class PlayerController : MovingObjectController
{
    /// <summary>
    /// The masks select fields of the packed "d" value: health in bits 0–6, armor in bits 7–13, and
    /// single flag bits 19, 20 and 21 for invulnerable, dead and spectator.
    /// </summary>
    private static BitMaskPacker healthPointsBitMask	= new BitMaskPacker(0x0000007FU);
    private static BitMaskPacker armorPointsBitMask	    = new BitMaskPacker(0x00003F80U);
    private static BitMaskPacker invulnerableBitMask	= new BitMaskPacker(0x00080000U);
    private static BitMaskPacker deadBitMask			= new BitMaskPacker(0x00100000U);
    private static BitMaskPacker spectatorBitMask		= new BitMaskPacker(0x00200000U);

    public virtual bool CanAim { get { return true; } }

	[HideInInspector]
	public int userId = -1;

	public int UserId { get { return userId; } }
	
	/// <summary>
	/// Raw packed state from the server; dVariable is decoded in UpdateWithPlayerVariables, while
	/// fVariable is only stored here.
	/// </summary>
	protected int dVariable = 0;
	protected int fVariable = 0;

	[HideInInspector]
	public bool isMe = false;
	[HideInInspector]
	public int healthPoints = 0;
	/// <summary>
	/// Each last* field holds the value seen at the previous check, so a change is handled once:
	/// health and armor in UpdateWithPlayerVariables, the flags in FixedUpdate.
	/// </summary>
	protected int lastHealthPoints = 0;
    [HideInInspector]
    public int armorPoints = 0;
    public int lastArmorPoints = 0;
	[HideInInspector]
	public bool isInvulnerable = false;
    bool lastIsInvulnerable = false;
	[HideInInspector]
	public bool isSpectator = false;
    bool lastIsSpectator = false;
	[HideInInspector]
	public bool isDead = false;
    bool lastIsDead = false;
	[HideInInspector]
	public bool isEvacuated = false;
    bool lastIsEvacuated = false;
    [HideInInspector]
    public bool isDisguised = false;

    public PlayerAnimatorController playerAnimator;
    public PlayerAnimatorEventsManager playerAimatorEventsManager;

    /// <summary>
    /// Melee-weapon trigger colliders currently overlapping this player, kept without duplicates by
    /// DoOnTriggerEnter and DoOnTriggerExit.
    /// </summary>
    protected List<Collider> collisingWithMeleeWeaponsColliders = new List<Collider>();
    /// <summary>
    /// Obstacle contacts keyed by the touching collider; a key is removed once its list empties, so
    /// Count is the number of colliders still in contact.
    /// </summary>
    public Dictionary<Collider, List<DisguisingObstacleController>> undiscoveredDisguisingObstaclesContactsDict = 
        new Dictionary<Collider, List<DisguisingObstacleController>>();
    public Dictionary<Collider, List<DisguisingObstacleController>> discoveredDisguisingObstaclesContactsDict = 
        new Dictionary<Collider, List<DisguisingObstacleController>>();

    // Locomotion transition vars
    float currentLocomotionXVelocity;
    /// <summary>
    /// SmoothDamp keeps its per-axis rate in the *Velocity fields, so these must persist across
    /// FixedUpdate calls.
    /// </summary>
    float currentLocomotionX;
    float currentLocomotionYVelocity;
    float currentLocomotionY;
    
    /// <summary>
    /// Layer the player returns to when it stops spectating.
    /// </summary>
    int defaultLayer;
    
    protected void OnEnable()
    {
        // Resets every state field so a re-enabled instance does not keep values from its previous
        // use.
        base.OnEnable();

        isMe = false;
        
        dVariable = 0;
        fVariable = 0;

        userId = -1;
        
        healthPoints = 0;
        lastHealthPoints = 0;

        armorPoints = 0;
        lastArmorPoints = 0;

        isInvulnerable = false;
        lastIsInvulnerable = false;
        
        isSpectator = false;
        lastIsSpectator = false;

        isDead = false;
        lastIsDead = false;
        
        isEvacuated = false;
        lastIsEvacuated = false;

        // The layer is captured only when not on the spectator layer, so enabling an object still
        // on that layer keeps the earlier default.
        if (CachedGameObject.layer != LayerManager.LAYER_SPECTATOR_INDEX)
        {
            defaultLayer = CachedGameObject.layer;
        }

        CachedCollider.enabled = true;

        isDisguised = false;

        // Contact dictionaries are replaced with empty ones, leaving isDisguised false until new
        // contacts arrive.
        discoveredDisguisingObstaclesContactsDict = new Dictionary<Collider, List<DisguisingObstacleController>>();
        undiscoveredDisguisingObstaclesContactsDict = new Dictionary<Collider, List<DisguisingObstacleController>>();
    }
    
    /// <summary>
    /// Decodes all five fields from one packed value; a flag counts as set only when its unpacked
    /// value is exactly 1.
    /// </summary>
    protected void UnpackDataVariable(int variable, 
                                      ref int healthPoints, ref int armorPoints, 
                                      ref bool invulnerable, ref bool dead, ref bool spectator)
    {
        healthPoints = healthPointsBitMask.UnpackVariable(variable); 
        armorPoints = armorPointsBitMask.UnpackVariable(variable); 
        invulnerable = invulnerableBitMask.UnpackVariable(variable) == 1; 
        dead = deadBitMask.UnpackVariable(variable) == 1; 
        spectator = spectatorBitMask.UnpackVariable(variable) == 1;
    }
    
    public override void UpdateWithMMOItemVariables(List<Sfs2X.Entities.Variables.IMMOItemVariable> dataVariables, List<string> changedVariables)
    {
        // Start from the current values so variables not listed in changedVariables keep what they
        // had.
        int newUserIdVariable = userId;
        int newDVariable = dVariable;
        int newFVariable = fVariable;

        if (changedVariables.Contains("uid"))
        {
            Sfs2X.Entities.Variables.MMOItemVariable uidVariable = (Sfs2X.Entities.Variables.MMOItemVariable)(dataVariables.Find((v) => { return v.Name == "uid"; }));
            newUserIdVariable = uidVariable.GetIntValue(); 
        }
        
        if (changedVariables.Contains("d"))
        {
            Sfs2X.Entities.Variables.MMOItemVariable dataVariable = (Sfs2X.Entities.Variables.MMOItemVariable)(dataVariables.Find((v) => { return v.Name == "d"; }));
            newDVariable = dataVariable.GetIntValue(); 
        }
        if (changedVariables.Contains("f"))
        {
            Sfs2X.Entities.Variables.MMOItemVariable fItemVariable = (Sfs2X.Entities.Variables.MMOItemVariable)(dataVariables.Find((v) => { return v.Name == "f"; }));
            newFVariable = fItemVariable.GetIntValue(); 
        }
        
        // Player variables are applied before the base update runs.
        UpdateWithPlayerVariables(newUserIdVariable, newDVariable, newFVariable);
        
        base.UpdateWithMMOItemVariables(dataVariables, changedVariables);
    }
    
    public override void UpdateWithSFSObject(SFSObject sfsData)
    {
        // Same as the MMO-item path, except that a key's presence in sfsData marks it as changed.
        int newUserIdVariable = userId;
        int newDVariable = dVariable;
        int newFVariable = fVariable;
        
        if (sfsData.ContainsKey("uid"))
        {
            newUserIdVariable = sfsData.GetInt("uid");
        }
        
        if (sfsData.ContainsKey("d"))
        {
            newDVariable = sfsData.GetInt("d");
        }
        
        if (sfsData.ContainsKey("f"))
        {
            newFVariable = sfsData.GetInt("f");
        }
        
        UpdateWithPlayerVariables(newUserIdVariable, newDVariable, newFVariable);

        base.UpdateWithSFSObject(sfsData);
    }
    
    protected virtual void UpdateWithPlayerVariables(int newUserIdVariable,
                                                   int newDVariable, int newFVariable)
    {        
        // isMe is recomputed only when the user id changes, by comparing it with the local
        // GameLogic user id.
        if (userId != newUserIdVariable)
        {
            userId = newUserIdVariable;
            
            isMe = userId == GameLogic.Instance.UserId;
        }
        
        dVariable = newDVariable;
        fVariable = newFVariable;
        
        UnpackDataVariable(dVariable, 
                            ref healthPoints, ref armorPoints, 
                            ref isInvulnerable, ref isDead, ref isSpectator);

        // Feedback fires only on a drop in health or armor; the last values are updated on any
        // change, even outside the Playing state, so such drops are never reported later.
        if (lastHealthPoints != healthPoints || lastArmorPoints != armorPoints)
        {
            if (healthPoints < lastHealthPoints || armorPoints < lastArmorPoints)
            {
                if (GameLogic.Instance.State == EGameLogicState.Playing)
                {
                    // No feedback during the final 0.5 s of a running round timer; when no timer
                    // has started it always applies.
                    if (!GameLogic.Instance.RoundTimerStarted || GameLogic.Instance.RoundTimeLeftSeconds > 0.5f)
                    {
                        // The local player always shows the hit animation and a light shake; other
                        // players show it only while a melee weapon touches them.
                        if (isMe)
                        {
                            playerAnimator.SetDamaged(true);

                            ShakeManager.StartLightShakeImpactFeedback();
                        }
                        else if (collisingWithMeleeWeaponsColliders != null && collisingWithMeleeWeaponsColliders.Count > 0)
                        {    
                            playerAnimator.SetDamaged(true);
                        }

                        if (collisingWithMeleeWeaponsColliders != null && collisingWithMeleeWeaponsColliders.Count > 0)
                        {
                            for (int i = 0; i < collisingWithMeleeWeaponsColliders.Count; i++)
                            {
                                // One spark burst per touching weapon, placed a tenth of the way
                                // toward it: a weapon 2 units away puts sparks 0.2 units from the
                                // player's position, facing along the normalized direction.
                                Vector3 sparksDirection = collisingWithMeleeWeaponsColliders[i].transform.position - CachedTransform.position;

                                playerAnimator.ThrowSparks(CachedGameObject.layer, 
                                                           CachedTransform.position + sparksDirection * 0.1f, 
                                                           sparksDirection.normalized); 
                            }
                        }

                        // Loss is summed in hundredths: armor 50 to 30 and health 100 to 90 give
                        // 0.2 + 0.1 = 0.3.
                        float damage = (lastArmorPoints - armorPoints) / 100f + 
                                (lastHealthPoints - healthPoints) / 100f;
                        MessageSystem.SendValueMessage(new OnPlayerGotDamageMessage
                                                   {
                            controller = this,
                            damage = damage
                        });
                    }
                }
            }
            
            lastHealthPoints = healthPoints;
            lastArmorPoints = armorPoints;
        }
    }
    
    protected void FixedUpdate()
    {
        // Death and revival run once per change of isDead, because lastIsDead is synced first.
        if (isDead != lastIsDead)
        {
            lastIsDead = isDead;

            if (isDead)
            {
                // Weapon contacts are dropped so overlaps from before death do not produce sparks
                // later.
                if (collisingWithMeleeWeaponsColliders != null)
                {
                    collisingWithMeleeWeaponsColliders.Clear();
                }

                StopMoving();

                if (!isSpectator)
                {
                    // The dying animation plays only when the player is in the user's visibility
                    // rect; otherwise it goes straight to the corpse pose, and spectators get
                    // neither.
                    if (GameLogic.Instance.worldController.IsObjectInUsersVisibilityRect(this))
                    {
                        playerAnimator.PlayDead();
                    }
                    else
                    {
                        playerAnimator.PlayCorpse();
                    }
                }

                CachedCollider.enabled = false;
            }
            else
            {
                // On revival a copy of this object is left behind as a corpse that fades out,
                // while this object itself returns to life.
                GameObject corpse = Instantiate(gameObject);

                corpse.name = name + " (Corpse)";
                corpse.transform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
                corpse.transform.position = CachedTransform.position;
                corpse.transform.localScale = CachedTransform.localScale;
                corpse.transform.eulerAngles = CachedTransform.eulerAngles;

                // Unity expects a single active AudioListener in a scene, so the copy's listener
                // is turned off.
                AudioListener corpseAudioListener = corpse.GetComponent<AudioListener>();
                if (corpseAudioListener != null)
                {
                    corpseAudioListener.enabled = false;
                }

                PlayerController corpseController = corpse.GetComponent<PlayerController>();
                PlayerAnimatorController corpseAnimator = corpse.GetComponent<PlayerAnimatorController>();

                // Marked dead so the copy's own FixedUpdate and UpdatePosition treat it as a
                // corpse.
                corpseController.isDead = true;
                corpseController.StopMoving();
                corpseAnimator.PlayCorpse();

                corpseController.DisappearFromWorld(0f, 2f);

                // The live object stands up again: its ragdoll off, its Animator on.
                playerAnimator.ragdoll.DisableRagdoll();

                // The revived player jumps to desiredPosition instead of staying where it fell.
                CachedTransform.localPosition = desiredPosition;

                CachedCollider.enabled = true;

                if (isMe)
                {
                    MessageSystem.SendValueMessage(new OnPlayerReviveMessage { });
                }
            }
        }

        // Only the switch into evacuation is handled; leaving evacuation has no branch here.
        if (isEvacuated != lastIsEvacuated)
        {
            lastIsEvacuated = isEvacuated;

            if (isEvacuated)
            {
                StopMoving();
                
                playerAnimator.PlayIdle();
                
                CachedCollider.enabled = false;
            }
        }
        
        if (lastIsInvulnerable != isInvulnerable)
        {
            lastIsInvulnerable = isInvulnerable;
            
            playerAnimator.SetInvulnerable(isInvulnerable);
        }
        
        // Evaluated on every FixedUpdate rather than on change; SetLayer runs only when the
        // current layer differs from the wanted one.
        int newLayer = isSpectator ? LayerManager.LAYER_SPECTATOR_INDEX : defaultLayer;
        
        lastIsSpectator = (isSpectator != lastIsSpectator) ? isSpectator : lastIsSpectator;
        
        if (gameObject.layer != newLayer)
        {
            NGUITools.SetLayer(gameObject, isSpectator ? LayerManager.LAYER_SPECTATOR_INDEX : defaultLayer);
        }
        
        // Living, non-evacuated players with static data get the 2D locomotion blend; zombies and
        // minions without it get walk or idle instead.
        if (!isDead && !isEvacuated)
        {
            float velocity = Velocity.magnitude;
            PlayerSFSMapObjectStaticData staticData = GameLogic.Instance.worldController.GetSFSStaticData<PlayerSFSMapObjectStaticData>(staticMapDataId);
        
            if (staticData != null)
            {
                float smoothTime = Time.deltaTime * 2.0f;

                if (velocity > 0)
                {
                    // Velocity is 2D; its y becomes world z, so movement lies in the XZ plane.
                    Vector3 vel3D = new Vector3(Velocity.x, 0, Velocity.y);
                    Vector3 cross = Vector3.Cross(CachedTransform.forward, vel3D);
                    float angle = Vector3.Angle(CachedTransform.forward, vel3D);
                    
                    // The cases map direction to an angle where cos gives sideways X and sin gives
                    // forward Y: ahead gives 90 (X 0, Y 1), right 0 (X 1), left 180 (X -1), back
                    // 270 (Y -1), and back-right (angle 135, cross.y > 0) gives -45, so X 0.707, Y
                    // -0.707.
                    if (cross.y > 0f && angle <= 90)
                    {
                        angle = 90 - angle;
                    }
                    else  if (cross.y > 0f && angle > 90)
                    {
                        angle = -1 * (angle - 90);
                    }
                    else if (cross.y <= 0f)
                    {
                        angle += 90;
                    }
                    
                    // Above normalSpeed the blend reaches full magnitude 1, otherwise only 0.5, so
                    // the animator can tell faster movement from normal.
                    float max = velocity > normalSpeed ? 1.0f : 0.5f;
                    
                    currentLocomotionX = Mathf.SmoothDamp(currentLocomotionX, Mathf.Cos(angle * Mathf.Deg2Rad) * max, ref currentLocomotionXVelocity, smoothTime);
                    currentLocomotionY = Mathf.SmoothDamp(currentLocomotionY, Mathf.Sin(angle * Mathf.Deg2Rad) * max, ref currentLocomotionYVelocity, smoothTime);
                    
                    playerAnimator.PlayLocomotion(currentLocomotionX, currentLocomotionY);
                }
                else
                {
                    // At rest both blend values ease back to zero instead of stopping at once.
                    currentLocomotionX = Mathf.SmoothDamp(currentLocomotionX, 0.0f, ref currentLocomotionXVelocity, smoothTime);
                    currentLocomotionY = Mathf.SmoothDamp(currentLocomotionY, 0.0f, ref currentLocomotionYVelocity, smoothTime);
                    
                    playerAnimator.PlayLocomotion(currentLocomotionX, currentLocomotionY);
                }				
            }
            else if (this is ZombiePlayerController || this is MinionController)
            {
                // Walk speed is relative to normalSpeed: velocity 3 with normalSpeed 2 gives 1.5.
                if (velocity > 0)
                {
                    playerAnimator.PlayWalk(velocity / normalSpeed);
                }
                else
                {
                    playerAnimator.PlayIdle();
                }
            }
        }
    }
    
    public void ApplyImpulseForRagdoll(Vector3 impulse)
    {
        // Dead players receive the impulse at once; for a living player it is passed to
        // ApplyPotentialImpulseForRagdoll with 0.5 instead.
        if (isDead)                                 // Apply ragdoll impulse for DEAD players
        {
            playerAnimator.ApplyImpulseForRagdoll(impulse);
        }
        else                                        // Do ragdoll impulse check for ALIVE players
        {
            playerAnimator.ApplyPotentialImpulseForRagdoll(impulse, 0.5f);
        }
    }

    public void ForceApplyImpulseForRagdoll(Vector3 impulse)
    {
        // Differs from ApplyImpulseForRagdoll only for dead players, where the forced animator
        // call is used.
        if (isDead)                                 // Apply ragdoll impulse for DEAD players
        {
            playerAnimator.ForceApplyImpulseForRagdoll(impulse);
        }
        else                                        // Do ragdoll impulse check for ALIVE players
        {
            playerAnimator.ApplyPotentialImpulseForRagdoll(impulse, 0.5f);
        }
    }
        
    protected override void UpdatePosition()
    {
        // Dead or evacuated players are not moved by the base position update.
        if (!isDead && !isEvacuated)
        {
            base.UpdatePosition();
        }
    }

    public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
    {        
        // Health is zeroed in both fields, so no damage is reported for the removal.
        lastHealthPoints = healthPoints = 0;

        // Only players within the user's visibility rect get a visible exit; others go straight to
        // the base removal.
        if (GameLogic.Instance.worldController.IsObjectInUsersVisibilityRect(this))
        {            
            GameLogic.Instance.worldController.DetachGameWorldObject(this);

            // The coroutine takes a delay and a fade duration: an evacuated player gets (2, 0);
            // anyone else is first marked dead so FixedUpdate plays the death, then gets (10, 2).
            if (isEvacuated)
            {
                DisappearFromWorld(2f, 0f);
            }
            else
            {
                isDead = true;
                DisappearFromWorld(10f, 2f);				
            }
        }
        
        base.PrepareForRemoveFromWorld(onFinished);
    }

    protected override IEnumerator DisappearFromWorldCoroutine(float delay, float disappearAnimationDuration)
    {
        yield return base.DisappearFromWorldCoroutine(delay, disappearAnimationDuration);

        // After the base coroutine finishes, all ragdoll bodies are made kinematic so physics
        // stops acting on them.
        if (playerAnimator.ragdoll != null && playerAnimator.ragdoll.rigidbodies != null)
        {
            for (int i = 0; i < playerAnimator.ragdoll.rigidbodies.Length; i++)
            {
                playerAnimator.ragdoll.rigidbodies[i].isKinematic = true;
            }
        }
    }

    #region Disguising
    public override void OnDisguisingEnter(DisguisingObstacleController obstacle, Collider gameWorldObjectCollider)
    {
        // Contacts from colliders on the ignore-disguise, melee-weapon and obstacle layers never
        // count.
        if (gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_HUMAN_IGNORE_DISGUES_INDEX &&
            gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_MELEE_WEAPON_INDEX &&
            gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_OBSTACLE_INDEX)
        {
            if (obstacle.IsDiscovered)
            {
                // Lists are created on first contact and an obstacle is added once per collider,
                // so repeated enter calls do not inflate counts.
                if (!discoveredDisguisingObstaclesContactsDict.ContainsKey(gameWorldObjectCollider))
                {
                    discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider] = new List<DisguisingObstacleController>();
                }
                
                if (!discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Contains(obstacle))
                {
                    discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Add(obstacle);
                }
            }
            else
            {
                if (!undiscoveredDisguisingObstaclesContactsDict.ContainsKey(gameWorldObjectCollider))
                {
                    undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider] = new List<DisguisingObstacleController>();
                }
                
                if (!undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Contains(obstacle))
                {
                    undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Add(obstacle);
                }
            }
            
            // Any discovered contact cancels the disguise; otherwise this call has just added an
            // undiscovered contact, so the player is disguised. Inside one undiscovered obstacle
            // gives true; also touching a discovered one gives false.
            if (discoveredDisguisingObstaclesContactsDict.Count > 0)
            {
                isDisguised = false;
            }
            else
            {
                isDisguised = true;
            }
            
            // The animator is updated only while this component is active and enabled.
            if (isActiveAndEnabled)
            {
                playerAnimator.SetDisguised(isDisguised);
            }
        }
    }
    #endregion

    void OnTriggerEnter(Collider otherCollider)
    {
        DoOnTriggerEnter(otherCollider);
    }

    protected virtual void DoOnTriggerEnter(Collider otherCollider)
    {
        // Recreates the list if it is null before use.
        if (collisingWithMeleeWeaponsColliders == null)
        {
            collisingWithMeleeWeaponsColliders = new List<Collider>();
        }

        // Only melee-weapon-layer triggers are tracked, once each.
        if (otherCollider.gameObject.layer == LayerManager.LAYER_MELEE_WEAPON_INDEX &&
            !collisingWithMeleeWeaponsColliders.Contains(otherCollider))
        {
            collisingWithMeleeWeaponsColliders.Add(otherCollider);
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        DoOnTriggerExit(otherCollider);
    }

    protected virtual void DoOnTriggerExit(Collider otherCollider)
    {
        // Exit removes only colliders that are already tracked.
        if (otherCollider.gameObject.layer == LayerManager.LAYER_MELEE_WEAPON_INDEX &&
            collisingWithMeleeWeaponsColliders != null &&
            collisingWithMeleeWeaponsColliders.Contains(otherCollider))
        {
            collisingWithMeleeWeaponsColliders.Remove(otherCollider);
        }
    }

    #region Disguising
    public override void OnDisguisingExit(DisguisingObstacleController obstacle, Collider gameWorldObjectCollider)
    {
        if (gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_HUMAN_IGNORE_DISGUES_INDEX &&
            gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_MELEE_WEAPON_INDEX &&
            gameWorldObjectCollider.gameObject.layer != LayerManager.LAYER_OBSTACLE_INDEX)
        {
            // The obstacle's IsDiscovered value at exit time picks the dictionary to remove from;
            // an emptied collider entry is deleted so dictionary counts stay meaningful.
            if (obstacle.IsDiscovered)
            {
                if (discoveredDisguisingObstaclesContactsDict.ContainsKey(gameWorldObjectCollider) && 
                    discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Contains(obstacle))
                {
                    discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Remove(obstacle);
                    
                    if (discoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Count == 0)
                    {
                        discoveredDisguisingObstaclesContactsDict.Remove(gameWorldObjectCollider);
                    }
                }
            }
            else
            {
                if (undiscoveredDisguisingObstaclesContactsDict.ContainsKey(gameWorldObjectCollider) && 
                    undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Contains(obstacle))
                {
                    undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Remove(obstacle);
                    
                    if (undiscoveredDisguisingObstaclesContactsDict[gameWorldObjectCollider].Count == 0)
                    {
                        undiscoveredDisguisingObstaclesContactsDict.Remove(gameWorldObjectCollider);
                    }
                }			
            }
            
            // No contacts left gives not disguised; only undiscovered contacts left gives
            // disguised; any discovered contact left keeps isDisguised as it was.
            if (undiscoveredDisguisingObstaclesContactsDict.Count == 0 && discoveredDisguisingObstaclesContactsDict.Count == 0)
            {
                isDisguised = false;
            }
            else if (discoveredDisguisingObstaclesContactsDict.Count == 0)
            {
                isDisguised = true;
            }
            
            if (isActiveAndEnabled)
            {
                playerAnimator.SetDisguised(isDisguised);
            }
        }
    }

    /// <summary>
    /// Removes all contacts of one collider from both dictionaries without recomputing isDisguised
    /// or updating the animator.
    /// </summary>
    protected void ClearColliderContacts(Collider col)
    {
        if (undiscoveredDisguisingObstaclesContactsDict.ContainsKey(col))
        {
            undiscoveredDisguisingObstaclesContactsDict.Remove(col);
        }

        if (discoveredDisguisingObstaclesContactsDict.ContainsKey(col))
        {
            discoveredDisguisingObstaclesContactsDict.Remove(col);
        }
    }
    #endregion
}
