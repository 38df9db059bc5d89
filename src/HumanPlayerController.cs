/*
 * Drives one human player from the server's packed state, and lets the local player shoot and
 * boost. On each update, from MMO item variables or an SFSObject, the base class's data and flags
 * integers are split with the static bit-mask packers into weapon, shooting, magazine, king, perk
 * and energy fields. Changes since the previous update then drive the rest: messages, weapon
 * swaps, reload cooldowns, decals, and damage feedback for hits recorded by the melee trigger.
 * Update turns the player toward its locked target, and FixedUpdate applies king state or clears
 * aim, boost and decal once the player is dead or evacuated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using Extensions;

public class HumanPlayerController : PlayerController, IShootable2
{
    [HideInInspector]
    public int target;

    [HideInInspector]
    public EWeaponType currentWeaponType;

    [HideInInspector]
    public List<EPerkType> activePerks = new List<EPerkType>();

    [HideInInspector]
    public bool isKing;
    bool lastIsKing;

    [HideInInspector]
    public float energyPoints;
    float lastEnergyPoints;

    /// <summary>
    /// The decal last applied; aim_state_off counts as none, so the next human-variables update
    /// applies a decal again.
    /// </summary>
    EPlayerDecalType prevPlayerDecalType = EPlayerDecalType.aim_state_off;
    /// <summary>
    /// isShooting and magazinesCount are unpacked from the data variable; the prev fields keep the
    /// previous update's values so that only changes raise messages, cooldowns and sound.
    /// </summary>
    bool isShooting;
    bool prevIsShootingState;
    int magazinesCount;
    int prevMagazineCount;
    EWeaponType prevEWeaponType;
    /// <summary>
    /// Set by UnpackDataVariable; the damage check reads it, with isHandPrevWeapon, to decide
    /// whether a weapon switch happened in the same update.
    /// </summary>
    bool wasChangedWeapon;
    bool isHandPrevWeapon = false;
    /// <summary>
    /// Null until Boost is called; BoostCountdownProgress treats null as 1, meaning no boost.
    /// </summary>
    Timer boostCountdownTimer;
    bool aimActive = false;
    /// <summary>
    /// Created lazily by the AbilitiesController property, and created again whenever the user id
    /// changes.
    /// </summary>
    AbilitiesController abilitiesController;

    /// <summary>
    /// Static, so every instance shares them; each packer takes one field out of a packed integer.
    /// Weapon type, king, shooting and magazines come from the data variable, perks and energy from
    /// the flags variable.
    /// </summary>
    private static BitMaskPacker currentWeaponTypeBitMask = new BitMaskPacker(0x0007C000u);
    private static BitMaskPacker activePerksBitMask = new BitMaskPacker(0xFFFFFF00u);
    private static BitMaskPacker kingBitMask = new BitMaskPacker(0x00400000u);
    private static BitMaskPacker isShootingBitMask = new BitMaskPacker(0x00800000u);
    private static BitMaskPacker magazinesCountBitMask = new BitMaskPacker(0x07000000u);
    private static BitMaskPacker energyPointsBitMask = new BitMaskPacker(0x0000007Fu);

    #region Accessors

    /// <summary>
    /// True only when a weapon with more than one shot per magazine is held and the player is not
    /// king.
    /// </summary>
    public bool HasWeaponWithMagazineReload
    {
        get
        {
            return CurrentWeaponController != null && CurrentWeaponController.magazineSize > 1 && isKing == false;
        }
    }

    public bool IsShooting
    {
        get
        {
            return isShooting;
        }
    }

    public int MagazinesCount
    {
        get
        {
            return magazinesCount;
        }
    }

    /// <summary>
    /// Resets per-life state, so a re-enabled controller starts with no perks, king state, boost,
    /// aim or applied decal from before.
    /// </summary>
    protected void OnEnable()
    {
        base.OnEnable();
        activePerks.Clear();
        isKing = false;
        lastIsKing = false;
        boostCountdownTimer = null;
        wasChangedWeapon = false;
        isHandPrevWeapon = false;
        AimActive = false;
        energyPoints = 0;
        lastEnergyPoints = 0;
        prevPlayerDecalType = EPlayerDecalType.aim_state_off;
    }

    /// <summary>
    /// The stored flag follows the value, but only the local player's animator follows it; for
    /// every other player the animator is always put in the aim state.
    /// </summary>
    public bool AimActive
    {
        get
        {
            return aimActive;
        }

        set
        {
            aimActive = value;
            if (isMe)
            {
                HumanAnimatorController.SetWeaponAimState(aimActive);
            }
            else
            {
                HumanAnimatorController.SetWeaponAimState(true);
            }
        }
    }

    public BaseWeaponController CurrentWeaponController
    {
        get
        {
            return HumanAnimatorController.currentWeaponController;
        }
    }

    public bool HasWeapon
    {
        get
        {
            return currentWeaponType != EWeaponType.weapon_none;
        }
    }

    public bool CanShoot
    {
        get
        {
            return CurrentWeaponController != null ? CurrentWeaponController.CanShoot : false;
        }
    }

    public float ShootCooldownProgress
    {
        get
        {
            return CurrentWeaponController != null ? CurrentWeaponController.CooldownProgress : 1;
        }
    }

    public int MagazineSize
    {
        get
        {
            return CurrentWeaponController != null ? CurrentWeaponController.magazineSize : 0;
        }
    }

    /// <summary>
    /// Boosted while the boost timer's normalized progress is in [0, 1); with no timer the progress
    /// is 1, so this is false.
    /// </summary>
    public bool IsBoosted
    {
        get
        {
            return CurrentWeaponController != null && BoostCountdownProgress >= 0f && BoostCountdownProgress < 1f;
        }
    }

    public bool IsAbilityBoosted
    {
        get
        {
            // As IsBoosted, but also needs the held weapon to be one of the ability weapons.
            return CurrentWeaponController != null && BoostCountdownProgress >= 0f && BoostCountdownProgress < 1f && AbilitiesData.AbilitiesWeapons.Contains(CurrentWeaponController.weaponType);
        }
    }

    HumanAnimatorController HumanAnimatorController
    {
        get
        {
            return (HumanAnimatorController)playerAnimator;
        }
    }

    public HumanAnimatorController AnimatorController
    {
        get { return HumanAnimatorController; }
    }

    public bool IsAlive
    {
        get { return !isDead; }
    }

    public bool IsMe
    {
        get { return isMe; }
    }

    /// <summary>
    /// The player's abilities, those of its user's hero.
    /// </summary>
    public AbilitiesController AbilitiesController
    {
        // Built on first read when the field is still null.
        get { return abilitiesController ?? (abilitiesController = new AbilitiesController(this)); }
    }

    /// <summary>
    /// The shots left, as the server counts them (its magazines).
    /// </summary>
    public int BulletsCount
    {
        get { return magazinesCount; }
    }

    /// <summary>
    /// Where the player stands on the map's plane (x, z).
    /// </summary>
    public Vector2 MapPosition
    {
        get { return new Vector2(CachedTransform.localPosition.x, CachedTransform.localPosition.z); }
    }

    /// <summary>
    /// The transform that faces where the player looks and aims.
    /// </summary>
    public Transform GetForwardTransform()
    {
        return CachedTransform;
    }

    #endregion

    /// <summary>
    /// Rebuilds the perk list from scratch: a perk is active when the bit at its enum value is set
    /// in the unpacked mask. Energy is the unpacked field times 0.01, so 100 gives 1.0 and 37 gives
    /// 0.37.
    /// </summary>
    protected void UnpackFlagsVariable(int variable, ref List<EPerkType> activePerks, ref float energyPoints)
    {
        activePerks.Clear();
        int perksBitMask = activePerksBitMask.UnpackVariable(variable);
        foreach (EPerkType perkType in AppTypesEnumValues.EPerkTypeValues)
        {
            if ((perksBitMask & (1 << (int)perkType)) != 0)
            {
                activePerks.Add(perkType);
            }
        }
        energyPoints = energyPointsBitMask.UnpackVariable(variable) * 0.01f;
    }

    /// <summary>
    /// Unpacks weapon, king, shooting and magazine fields and acts on changes since the last call.
    /// The hand-weapon flag is read before currentWeaponType changes, so it describes the weapon
    /// held before this update.
    /// </summary>
    protected void UnpackDataVariable(int variable, ref EWeaponType currentWeaponType, ref bool isShooting, ref int magazinesCount, ref bool king)
    {
        isHandPrevWeapon = (CurrentWeaponController && CurrentWeaponController.IsHandWeapon);
        currentWeaponType = (EWeaponType)currentWeaponTypeBitMask.UnpackVariable(variable);
        wasChangedWeapon = (CurrentWeaponController && prevEWeaponType != currentWeaponType);
        king = kingBitMask.UnpackVariable(variable) == 1;
        isShooting = isShootingBitMask.UnpackVariable(variable) == 1;
        magazinesCount = magazinesCountBitMask.UnpackVariable(variable);
        // Shooting is reported finished when it stops, when input reports a shot, or when the
        // player switched to an ability weapon.
        if ((isShooting == false && prevIsShootingState) || (GameLogic.Instance.InputControllsManager.InputControllsController.WasShoot) || (wasChangedWeapon && AbilitiesData.AbilitiesWeapons.Contains(currentWeaponType)))
        {
            SyvaNix.Common.MessageSystem.SendValueMessage(new OnShootingFinished());
        }

        if (prevIsShootingState != isShooting)
        {
            prevIsShootingState = isShooting;

            if (isShooting == false)
            {
                SyvaNix.Common.MessageSystem.SendValueMessage(new OnShootingFinished());
            }
        }

        if (prevMagazineCount != magazinesCount)
        {
            if (CurrentWeaponController)
            {
                // A reload cooldown starts when the count rises, or when it falls to one below the
                // maximum. For example, with a maximum of 3, a drop from 3 to 2 starts it, but a
                // drop from 2 to 1 does not.
                if (prevMagazineCount < magazinesCount || (prevMagazineCount > magazinesCount && magazinesCount + 1 == CurrentWeaponController.MaxMagazinesCount))
                {
                    CooldownWeapon();
                }

                // The reload sound plays only when the count rises and the weapon type recorded at
                // the last change is still the held weapon.
                if (prevMagazineCount < magazinesCount && prevEWeaponType == CurrentWeaponController.weaponType)
                {
                    CurrentWeaponController.weaponAnimator.PlayReloadSFX();
                }
            }

            prevMagazineCount = magazinesCount;
        }

        if (wasChangedWeapon)
        {
            prevEWeaponType = CurrentWeaponController.weaponType;
        }
    }

    public override void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
    {
        base.UpdateWithMMOItemVariables(dataVariables, changedVariables);
        // The base update has refreshed dVariable and fVariable, so the human fields are unpacked
        // from the same state.
        UpdateWithHumanVariables(dVariable, fVariable);

        // Damage feedback needs a drop in health or armor. It also needs live play outside the
        // last half-second of a running round timer, and no weapon switch that changed between
        // hand and non-hand weapons.
        if (lastHealthPoints != healthPoints || lastArmorPoints != armorPoints)
        {
            if (healthPoints < lastHealthPoints || armorPoints < lastArmorPoints)
            {
                if (GameLogic.Instance.State == EGameLogicState.InGame_Playing)
                {
                    if (!GameLogic.Instance.RoundTimerStarted || GameLogic.Instance.RoundTimeLeftSeconds > 0.5f)
                    {
                        if (!wasChangedWeapon || (CurrentWeaponController && isHandPrevWeapon == CurrentWeaponController.IsHandWeapon))
                        {
                            if (isMe)
                            {
                                playerAnimator.SetDamaged(true);
                                ShakeManager.StartLightShakeImpactFeedback();
                            }
                            else if (collisingWithMeleeWeaponsColliders != null && collisingWithMeleeWeaponsColliders.Count > 0)
                            {
                                playerAnimator.SetDamaged(true);
                            }

                            // Each enemy melee collider recorded by DoOnTriggerEnter throws sparks
                            // one tenth of the way from the player's center toward that collider.
                            if (collisingWithMeleeWeaponsColliders != null && collisingWithMeleeWeaponsColliders.Count > 0)
                            {
                                for (int i = 0; i < collisingWithMeleeWeaponsColliders.Count; i++)
                                {
                                    Vector3 collisionPoint = collisingWithMeleeWeaponsColliders[i].transform.position - CachedTransform.position;
                                    playerAnimator.ThrowSparks(CachedGameObject.layer, CachedTransform.position + collisionPoint * 0.1f, collisionPoint.normalized);
                                }
                            }

                            // Armor and health losses are summed in hundredths. For example, armor
                            // 50 to 30 and health 100 to 90 give 0.2 + 0.1 = 0.3.
                            float damage = (lastArmorPoints - armorPoints) / 100f + (lastHealthPoints - healthPoints) / 100f;
                            SyvaNix.Common.MessageSystem.SendValueMessage(new OnPlayerGotDamageMessage() { controller = this, damage = damage });
                        }
                    }
                }
            }

            // Stored after the checks so the next update compares against these values, even when
            // no feedback was sent.
            lastHealthPoints = healthPoints;
            lastArmorPoints = armorPoints;
        }

        target = dataVariables.Find(v => v.Name == "t").GetIntValue();

        // The effects of the player's abilities (a bit each), for their controllers.
        if (changedVariables.Contains(PlayerGameMMOItemVariables.Effects))
        {
            int effects = dataVariables.Find(v => v.Name == PlayerGameMMOItemVariables.Effects).GetIntValue();
            SyvaNix.Common.MessageSystem.SendValueMessage(new OnEffectsChangedMessage { goid = GoId, effectsMask = effects });
        }
    }

    public override void UpdateWithSFSObject(SFSObject sfsData)
    {
        base.UpdateWithSFSObject(sfsData);
        UpdateWithHumanVariables(dVariable, fVariable);

        // Blood shows below 40 percent health, so 39 gives 0.39 and shows it, while 40 does not.
        float healthRatio = healthPoints / 100f;
        HumanAnimatorController.SetActiveBloodOnLowHealth(healthRatio < 0.4f);
    }

    protected override void UpdateWithPlayerVariables(int newUserIdVariable, int newDVariable, int newFVariable)
    {
        // A new user id recomputes whether this is the local user and gives the player a fresh
        // abilities controller.
        if (userId != newUserIdVariable)
        {
            userId = newUserIdVariable;
            isMe = userId == GameLogic.Instance.UserId;
            abilitiesController = new AbilitiesController(this);
        }

        dVariable = newDVariable;
        fVariable = newFVariable;

        // This five-reference overload fills health, armor, invulnerability, death and spectator
        // state from the data variable; the human fields are unpacked later by
        // UpdateWithHumanVariables.
        UnpackDataVariable(dVariable, ref healthPoints, ref armorPoints, ref isInvulnerable, ref isDead, ref isSpectator);
    }

    void UpdateWithHumanVariables(int newDVariable, int newFVariable)
    {
        // Both integers are unpacked first, because everything below reads the fields they set.
        UnpackDataVariable(newDVariable, ref currentWeaponType, ref isShooting, ref magazinesCount, ref isKing);
        UnpackFlagsVariable(newFVariable, ref activePerks, ref energyPoints);

        if (lastEnergyPoints != energyPoints)
        {
            SyvaNix.Common.MessageSystem.SendValueMessage(new OnPlayerEnergyChangedMessage() { controller = this, energyAmount = energyPoints });
            lastEnergyPoints = energyPoints;
        }

        // Decal colors need the local user's controller: blue marks the local player, green a
        // teammate and red an opponent. The decal is only set up again when its type changes.
        if (GameLogic.Instance.CachedUserPlayerController)
        {
            int otherPlayerTeamId = GameLogic.Instance.UsersManager.GetUserTeamId(userId);
            int myPlayerTeamId = GameLogic.Instance.UsersManager.GetUserTeamId(GameLogic.Instance.CachedUserPlayerController.userId);

            EPlayerDecalType currentPlayerDecalType =
                (this == GameLogic.Instance.CachedUserPlayerController) ? EPlayerDecalType.decal_blue :
                (otherPlayerTeamId == myPlayerTeamId) ? EPlayerDecalType.decal_green :
                (otherPlayerTeamId != myPlayerTeamId) ? EPlayerDecalType.decal_red :
                    EPlayerDecalType.aim_state_off;

            if (prevPlayerDecalType != currentPlayerDecalType)
            {
                HumanAnimatorController.SetupDecal(currentPlayerDecalType);
                HumanAnimatorController.SetupAbilityDecal(currentPlayerDecalType);
                prevPlayerDecalType = currentPlayerDecalType;
            }
            else
            {
                HumanAnimatorController.ShowDecal();
            }
            HumanAnimatorController.HideDecalAbility();
        }

        // lastEnergyPoints already equals energyPoints here, so the ability decal shows only at
        // exactly full energy, a packed value of 100.
        if (lastEnergyPoints == 1f)
        {
            HumanAnimatorController.ShowDecalAbility();
        }
        else
        {
            HumanAnimatorController.HideDecalAbility();
        }

        bool showHandWeapon = false;

        // A swap or hide marks showHandWeapon, which clears the new weapon's cooldown and, for the
        // local player, announces the weapon change.
        if (currentWeaponType != EWeaponType.weapon_none)
        {
            if (CurrentWeaponController == null || CurrentWeaponController.weaponType != currentWeaponType)
            {
                showHandWeapon = true;
                ShowWeapon(currentWeaponType);
                if (CurrentWeaponController != null && CurrentWeaponController.weaponAnimator != null)
                {
                    CurrentWeaponController.weaponAnimator.PlayIdle();
                }
            }
        }
        else if (CurrentWeaponController != null)
        {
            showHandWeapon = true;
            HideWeapon();
        }

        if (CurrentWeaponController != null)
        {
            // Applied on every update, so the magazine size follows the current weapon's capacity.
            CurrentWeaponController.SetupMagazineSize(CurrentWeaponController.MagazineCapacity);
        }

        if (showHandWeapon)
        {
            if (CurrentWeaponController != null)
            {
                ResetCooldownWeapon();
            }

            if (isMe)
            {
                SyvaNix.Common.MessageSystem.SendValueMessage(new OnPlayerWeaponChangedMessage());
            }
        }
    }

    protected void Update()
    {
        base.Update();

        if (boostCountdownTimer != null)
        {
            boostCountdownTimer.UpdateTime();
        }

        if (CurrentWeaponController)
        {
            CurrentWeaponController.SetDirections(new Vector2(Velocity.x, Velocity.y), new Vector2(CachedTransform.forward.x, CachedTransform.forward.z));
        }

        // With a locked target, the player turns toward it on the x-z plane each frame.
        if (target != 0)
        {
            GameWorldObjectController interceptionTarget = null;
            if (GameLogic.Instance.worldController.MMOItemGameWorldObjects.TryGetValue(target, out interceptionTarget))
            {
                if (interceptionTarget != null && CurrentWeaponController != null)
                {
                    var weaponStaticData = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.weapon, (int)CurrentWeaponController.weaponType);

                    Vector2 targetPosition = new Vector2(interceptionTarget.CachedTransform.position.x, interceptionTarget.CachedTransform.position.z);
                    Vector2 weaponPosition = new Vector2(CachedTransform.position.x, CachedTransform.position.z);

                    // For intercepting weapons aimed at players, the aim point leads the target
                    // using the first shell's speed and both velocities.
                    if (CurrentWeaponController.Interception && interceptionTarget is PlayerController && weaponStaticData != null && weaponStaticData.Shells != null && weaponStaticData.Shells[0] != null)
                    {
                        targetPosition = MathExtensions.FirstOrderIntercept(weaponPosition, Velocity, weaponStaticData.Shells[0].Speed, targetPosition, ((PlayerController)interceptionTarget).Velocity);
                    }

                    ChangeObjectDirection((targetPosition - weaponPosition).normalized);
                }
            }
        }
    }

    /// <summary>
    /// Finds the old weapon's collider before the swap. That is the player's own collider for a
    /// non-ability hand weapon, otherwise the collider under the matching anchor.
    /// </summary>
    void ShowWeapon(EWeaponType weaponType)
    {
        EWeaponType oldWeaponType = EWeaponType.weapon_none;
        Collider weaponCollider = null;
        
        if (CurrentWeaponController)
        {
            oldWeaponType = CurrentWeaponController.weaponType;
            if (CurrentWeaponController.IsHandWeapon && !AbilitiesData.AbilitiesWeapons.Contains(oldWeaponType))
            {
                weaponCollider = CachedCollider;
            }
            else if (!CurrentWeaponController.IsHandWeapon)
            {
                weaponCollider = HumanAnimatorController.nonHandWeaponAnchor.GetComponentInChildren<Collider>();
            }
            else
            {
                weaponCollider = HumanAnimatorController.handWeaponAnchor.GetComponentInChildren<Collider>();
            }
        }

        var prevIsHandWeapon = CurrentWeaponController ? CurrentWeaponController.IsHandWeapon : false;

        HumanAnimatorController.ShowWeapon(weaponType);
        if (oldWeaponType != EWeaponType.weapon_none && CurrentWeaponController)
        {
            WeaponItem oldWeapon = GameObjectSingletone<WeaponData>.Instance.GetWeapon(oldWeaponType);
            WeaponItem currentWeapon = GameObjectSingletone<WeaponData>.Instance.GetWeapon(currentWeaponType);
            // Contacts on the old collider are cleared when the swap changes between hand and
            // non-hand weapons, or when the old weapon was an ability weapon.
            if (prevIsHandWeapon != CurrentWeaponController.IsHandWeapon || AbilitiesData.AbilitiesWeapons.Contains(oldWeaponType))
            {
                ClearColliderContacts(weaponCollider);
            }
        }
    }

    /// <summary>
    /// Aim is cleared first, so the local animator leaves the aim state before the weapon goes.
    /// </summary>
    void HideWeapon()
    {
        AimActive = false;
        HumanAnimatorController.HideWeapon();
    }

    /// <summary>
    /// Runs only when the held weapon has a master player controller, whose user id each shell
    /// receives.
    /// </summary>
    public void Shoot(Vector2 targetPosition)
    {
        if (CurrentWeaponController && CurrentWeaponController.MasterPlayerController)
        {
            // The shell spawn offset is rotated by the player's rotation, and the direction runs
            // from that spawn point, not the player's center, to the target.
            Vector3 shellFirePointPosition = Quaternion.Euler(CachedTransform.localEulerAngles) * new Vector3(CurrentWeaponController.ShellSpawnRelativePoint.x, 0, CurrentWeaponController.ShellSpawnRelativePoint.y);
            Vector2 shootDirection = (targetPosition - (new Vector2(CachedTransform.localPosition.x, CachedTransform.localPosition.z) + new Vector2(shellFirePointPosition.x, shellFirePointPosition.z))).normalized;

            Aim(shootDirection);
            HumanAnimatorController.PlayShoot();
            CurrentWeaponController.Shoot();

            var weaponStaticData = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.weapon, CurrentWeaponController.ExportData.prefabId);
            if (weaponStaticData != null)
            {
                // One shell is created for each non-null entry in the weapon's shell list, each
                // using its own angle and the locked target if one is found.
                for (int iterator = 0; iterator < weaponStaticData.Shells.Count; iterator++)
                {
                    var shell = weaponStaticData.Shells[iterator];
                    if (shell != null)
                    {
                        GameWorldObjectController shootTarget = null;
                        if (target != 0)
                        {
                            GameLogic.Instance.worldController.MMOItemGameWorldObjects.TryGetValue(target, out shootTarget);
                        }

                        var createdShell = GameLogic.Instance.worldController.CreateGameWorldObject(shell) as BaseShellController;
                        createdShell.SetupWithManualMode(this, shell.Angle, shootTarget, CurrentWeaponController.Interception, CurrentWeaponController.MasterPlayerController.userId);
                    }
                }
            }
        }
    }

    public void CooldownWeapon()
    {
        if (CurrentWeaponController != null)
        {
            CurrentWeaponController.Cooldown(CurrentWeaponController.ReloadCooldown);
        }
    }

    void ResetCooldownWeapon()
    {
        if (CurrentWeaponController != null)
        {
            CurrentWeaponController.Cooldown(0);
        }
    }

    /// <summary>
    /// The countdown is given in milliseconds and converted to seconds, so 1500 gives a 1.5-second
    /// boost. The cooldown is cleared so the weapon can fire at once.
    /// </summary>
    public void Boost(int countdownMilliseconds)
    {
        boostCountdownTimer = new Timer(countdownMilliseconds / 1000f, Timer.ETimerState.Runned);
        ResetCooldownWeapon();
    }

    public float BoostCountdownProgress
    {
        get
        {
            return boostCountdownTimer != null ? boostCountdownTimer.GetNormalizeTime() : 1f;
        }
    }

    public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
    {
        // A running boost is reset and paused, so IsBoosted no longer reports it once the player
        // leaves the world.
        if (IsBoosted)
        {
            boostCountdownTimer.Reset(0, Timer.ETimerState.Paused);
        }
        base.PrepareForRemoveFromWorld(onFinished);
    }

    public override void Look(Vector2 direction)
    {
        base.Look(direction);

        if (AimActive)
        {
            AimActive = false;
        }
    }

    public override void Aim(Vector2 direction)
    {
        base.Aim(direction);

        if (!AimActive)
        {
            AimActive = true;
        }
    }

    #region King State

    public void ShowKing()
    {
    }

    public void HideKing()
    {
    }

    #endregion

    protected void FixedUpdate()
    {

        // King display reacts only to a change of isKing; the king is shown with a flag telling
        // whether its position falls inside the camera's viewport on both axes.
        if (!isDead && !isEvacuated)
        {
            if (isKing != lastIsKing)
            {
                lastIsKing = isKing;

                if (lastIsKing)
                {
                    Vector3 ViewportPosition = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(CachedTransform.position);

                    bool isVisibleToAllPlayers = ViewportPosition.x >= 0 && ViewportPosition.x <= 1 && ViewportPosition.y >= 0 && ViewportPosition.y <= 1;
                    HumanAnimatorController.ShowKing(isVisibleToAllPlayers);
                }
                else
                {
                    HumanAnimatorController.HideKing();
                }
            }
        }
        else
        {
            // Once dead or evacuated, aim and boost are cleared and the decal hidden. Resetting
            // prevPlayerDecalType makes the next update set the decal up again.
            if (AimActive)
            {
                AimActive = false;
            }

            if (IsBoosted)
            {
                boostCountdownTimer.Reset(0, Timer.ETimerState.Paused);
            }
            HumanAnimatorController.HideDecal();
            prevPlayerDecalType = EPlayerDecalType.aim_state_off;

            // Only the local user's touch controls have their move path cleared.
            if (GameLogic.Instance.InputControllsManager.InputControllsController is TouchTouchGameControlls && this == GameLogic.Instance.CachedUserPlayerController)
            {
                ((TouchTouchGameControlls)GameLogic.Instance.InputControllsManager.InputControllsController).ClearMovePath();
            }
        }

        base.FixedUpdate();
    }

    /// <summary>
    /// Records each melee weapon collider that enters, once, when it belongs to another human
    /// player who is not a teammate; the damage check in UpdateWithMMOItemVariables reads this
    /// list.
    /// </summary>
    protected override void DoOnTriggerEnter(Collider otherCollider)
    {
        if (collisingWithMeleeWeaponsColliders == null)
        {
            collisingWithMeleeWeaponsColliders = new List<Collider>();
        }

        if (otherCollider.gameObject.layer == LayerManager.LAYER_MELEE_WEAPON_INDEX && !collisingWithMeleeWeaponsColliders.Contains(otherCollider))
        {
            PlayerController otherPlayer = otherCollider.gameObject.GetComponentInParent<HumanPlayerController>();
            if (otherPlayer && otherPlayer.userId != userId && !GameLogic.Instance.UsersManager.IsTeammate(otherPlayer.userId, userId))
            {
                collisingWithMeleeWeaponsColliders.Add(otherCollider);
            }
        }
    }
}
