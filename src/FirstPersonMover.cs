/*
 * Drives a character's movement, looking, and combat from per-frame input flags that are set
 * outside this class and cleared at the end of each Update. Update moves the transform directly by
 * walking plus a decaying knockback velocity. It turns the body from cursor movement, eases and
 * tilts the camera holder, and pushes state into the upper and leg animators of a CharacterModel
 * that Awake creates. Sword strikes, bow draw-and-release, jumps, air kicks that knock opponents
 * down, and roll-ups from the floor all run as flag-driven states; floor contact in the collision
 * callbacks ends the airborne ones. Upgrades from UpgradeCollection gate the bow and kicks, tune
 * energy, and widen the block area; they are reapplied on each UpgradeCompleted event. Damage
 * records lost body parts, can kill, and drops weapons into the world as physics objects.
 */
using UnityEngine;
using System.Collections.Generic;
using PicaVoxel;

public class FirstPersonMover : Character
{
  /// <summary>
  /// Copied into the upper animator's "AttackSpeed" float once, in Start; later changes need that
  /// float set again.
  /// </summary>
  public float AttackSpeed;
  public float CursorRotationSpeedHorizontal;
  public float CursorRotationSpeedVertical;
  public float CollisionRadius;
  public float HorizontalMovementRequiredForSideStrike = 0.1f;
  /// <summary>
  /// Speed multiplied by the impact direction when a hit knocks back; DistanceToKnockback is the
  /// distance budget that knockback may travel.
  /// </summary>
  public float VelocityKnockbackOnImpact;
  public float DistanceToKnockback;
  public float RotationForSideStrike = 15f;
  public float BaseAnimatorRunSpeed = 2f;
  public CharacterModel CharacterModelPrefab;
  public Transform CameraHolderTransform;
  public Animator CameraHolderAnimator;
  public Camera PlayerCamera;
  /// <summary>
  /// Tilt limits in degrees, compared against tilt after it has been mapped into -180..180, so
  /// looking up uses negative values.
  /// </summary>
  public float MinCameraTilt;
  public float MaxCameraTilt;
  /// <summary>
  /// Assigned straight to the rigidbody velocity on jump, replacing any existing velocity rather
  /// than adding to it.
  /// </summary>
  public Vector3 JumpVelocity;
  /// <summary>
  /// Speed of the kicker's own bounce, which is directed along up minus the kick direction, so the
  /// kicker rebounds away from the target.
  /// </summary>
  public float KickVelocityMagnitude;
  /// <summary>
  /// Launch speed of a kicked character before the kicker's KickPower multiplier is applied.
  /// </summary>
  public float KickedVelocityMagnitude;
  public float MaxDistanceToKick;
  /// <summary>
  /// Seconds after being kicked before any direction or attack input can start a roll-up.
  /// </summary>
  public float KickedTimeToStayDown;
  bool _isMoving;
  bool _isJumping;
  bool _isKicking;
  /// <summary>
  /// Set by SendFalling and cleared by onTouchedFloor; while set, walking, jumping and the movement
  /// block in Update are all skipped.
  /// </summary>
  bool _isFalling;
  /// <summary>
  /// Stays set after landing until the delegate scheduled at the start of a roll-up clears it, so a
  /// kicked character lies down until it rolls.
  /// </summary>
  bool _isOnFloorFromKick;
  bool _isGettingUpFromKick;
  bool _isAirCleaving;
  /// <summary>
  /// Starts at 1 in Awake and is dropped to 0.5 once a leg is lost.
  /// </summary>
  float _moveSpeedMultiplier;
  /// <summary>
  /// Last local y of the floor collider, compared each frame to detect the collider sinking.
  /// </summary>
  float _lastFloorColliderY;
  bool _struckForwardRightLastTime;
  /// <summary>
  /// Non-null only while an arrow is drawn; it is destroyed on cancel, weapon change or death, or
  /// handed off on release.
  /// </summary>
  ArrowProjectile _nockedArrow;
  bool _isUnbalanced;
  float _timeToRecoverFromKick;
  /// <summary>
  /// Knockback motion is held back until Time.time passes this, so a roll's movement can begin
  /// partway into its animation.
  /// </summary>
  float _timeToEngageTemporaryVelocity;
  WeaponType _currentWeapon;
  /// <summary>
  /// Holds a weapon requested before Start created the weapon list, and is applied then.
  /// </summary>
  WeaponType _currentWeaponToInitialize;
  /// <summary>
  /// Null until Start; the sword is always added first, the bow when unlocked, and entries are
  /// removed as weapons are dropped.
  /// </summary>
  List<WeaponType> _equippedWeapons;
  CharacterModel _characterModel;
  EnergySource _energySource;
  UpgradeCollection _upgradeCollection;
  /// <summary>
  /// Block area x scale captured in Start, so upgrade scaling is always relative to this base and
  /// never compounds.
  /// </summary>
  float _originalSwordBlockAreaScale;
  SwordBlockArea _swordBlockArea;
  Transform _cameraLookAtTarget;
  float _cameraLookAtSpeedMultiplier;
  /// <summary>
  /// Time of the last sword strike start; a new strike needs 0.3 s to have passed since.
  /// </summary>
  float _lastAttackTime;
  /// <summary>
  /// Parent of the player camera at Awake, used by MovePlayerCameraBack to return the camera.
  /// </summary>
  Transform _playerCameraParent;
  /// <summary>
  /// A release less than 0.2 s after this time cancels the shot and refunds its energy.
  /// </summary>
  float _timeBowDrawStarted;
  WorldAudioSource _bowDrawSound;
  /// <summary>
  /// -1 at start, so the first reported attack ID is recorded unless it is also -1.
  /// </summary>
  int _lastAttackIDThatLanded = -1;
  /// <summary>
  /// Running sum of cursor yaw; each frame it is scaled by (1 - 2*dt), so at 60 fps about 96.7%
  /// carries over per frame.
  /// </summary>
  float _rotatedYSwingSum;
  float _cameraRotationOffset;
  protected override void Awake()
  {
    base.Awake();
    _characterModel = GameObject.Instantiate(CharacterModelPrefab);
    _characterModel.transform.SetParent(transform, false);
    _characterModel.transform.localPosition = Vector3.zero;
    _characterModel.transform.localEulerAngles = Vector3.zero;
    _characterModel.transform.localScale = Vector3.one;
    _characterModel.SetOwner(this);
    _moveSpeedMultiplier = 1f;
    // Baseline for the floor-slide compensation, so the first Update sees no change.
    _lastFloorColliderY = _characterModel.FloorCollider.localPosition.y;
    if (_characterModel.SwordHitArea != null)
    {
      _characterModel.SwordHitArea.SetImmuneCharacter(this);
    }
    _energySource = GetComponent<EnergySource>();
    _upgradeCollection = GetComponent<UpgradeCollection>();
    _cameraLookAtSpeedMultiplier = 1f;
    if (PlayerCamera != null)
    {
      // Remembered so the camera can be moved back after ReparentCamera places it elsewhere.
      _playerCameraParent = PlayerCamera.transform.parent;
    }
  }
  protected override void Start()
  {
    _upgradeCollection.InitializeUpgrades();
    _swordBlockArea = _characterModel.transform.GetComponentInChildren<SwordBlockArea>();
    // Only the x scale is stored; refreshUpgrades keeps y and z as they are.
    _originalSwordBlockAreaScale = _swordBlockArea.transform.localScale.x;
    _equippedWeapons = new List<WeaponType> { WeaponType.Sword };
    if (_upgradeCollection.HasUpgrade(UpgradeType.BowUnlock))
    {
      _equippedWeapons.Add(WeaponType.Bow);
    }
    if (_currentWeaponToInitialize != WeaponType.None)
    {
      SetEquippedWeaponType(_currentWeaponToInitialize);
      // Reset to None so the deferred request is not applied a second time.
      _currentWeaponToInitialize = WeaponType.None;
    }
    refreshUpgrades();
    // Paired with the removal in OnDestroy so the manager does not keep calling a destroyed mover.
    Singleton<GlobalEventManager>.Instance.AddEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
    _characterModel.UpperAnimator.SetFloat("AttackSpeed", AttackSpeed);
    base.Start();
  }
  protected override void OnDestroy()
  {
    Singleton<GlobalEventManager>.Instance.RemoveEventListener<UpgradeDescription>(
      GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
    base.OnDestroy();
  }
  void onUpgradeCompleted(UpgradeDescription upgrade) {
    refreshUpgrades();
  }
  /// <summary>
  /// Reapplies every upgrade effect and can run any number of times. The bow is added only if it is
  /// missing, and block scale is computed from the stored base, e.g. base 1.2 with BlockAreaScale
  /// 1.5 gives 1.8 on every call. Energy settings are applied only for the player, and nothing
  /// happens once dead.
  /// </summary>
  void refreshUpgrades() {
    if (!IsAlive()) {
      return;
    }
    if (_energySource != null && IsPlayer) {
      _energySource.SetMaxEnergy(_upgradeCollection.GetUpgradedInt(UpgradeType.EnergyCapacity, 1f));
      _energySource.SetFillRateMultiplier(_upgradeCollection.GetUpgradedFloat(UpgradeType.EnergyRecharge, 1f));
    }
    if (_upgradeCollection.HasUpgrade(UpgradeType.BowUnlock) && !_equippedWeapons.Contains(WeaponType.Bow)) {
      _equippedWeapons.Add(WeaponType.Bow);
    }
    BlockSwordsUpgrade blockSwordsUpgrade = _upgradeCollection.GetUpgrade<BlockSwordsUpgrade>(UpgradeType.BlockSwords);
    if (blockSwordsUpgrade != null && _swordBlockArea != null) {
      _swordBlockArea.transform.localScale =
        new Vector3(blockSwordsUpgrade.BlockAreaScale * _originalSwordBlockAreaScale, _swordBlockArea.transform.localScale.y, _swordBlockArea.transform.localScale.z);
    }
  }
  public bool HasUpgrade(UpgradeType upgradeType) {
    return _upgradeCollection.HasUpgrade(upgradeType);
  }
  public T GetUpgrade<T>(UpgradeType upgradeType) where T : UpgradeDescription {
    return _upgradeCollection.GetUpgrade<T>(upgradeType);
  }
  public EnergySource GetEnergySource() {
    return _energySource;
  }
  public bool IsMoving() {
    return _isMoving;
  }
  public bool IsJumping() {
    return _isJumping;
  }
  public Vector3 GetFacingDirection() {
    return CameraHolderTransform.forward;
  }
  public CharacterModel GetCharacterModel() {
    return _characterModel;
  }
  protected override void Update()
  {
    base.Update();
    if (!IsAlive()) {
      return;
    }
    // Unbalance and an active sword cut both end once the upper animator is back in the idle sword
    // state; this is the only place _isUnbalanced is cleared.
    if (_isUnbalanced || _characterModel.SwordHitArea.IsCuttingEnabled()) {
      AnimatorStateInfo stateInfo = GetCurrentAnimatorStateInfo();
      if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Idle.Idle_Sword")) {
        _isUnbalanced = false;
        _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
      }
    }
    
    // Controls how we handle the cube-based floor sliding off.
    float dy = _characterModel.FloorCollider.localPosition.y - _lastFloorColliderY;
    // If the floor collider's local y drops, the character is lifted by the same amount, e.g. a
    // drop from 0.3 to 0.1 raises the position by 0.2; rises are not compensated.
    if (dy < 0f) {
      transform.position += new Vector3(0f, -dy, 0f);
    }
    _lastFloorColliderY = _characterModel.FloorCollider.localPosition.y;
    
    // Distance for this frame, e.g. MaxSpeed 10, deltaTime 0.02 and a leg-damaged multiplier of
    // 0.5 give 0.1 units.
    float moveDistance = Time.deltaTime * MaxSpeed * _moveSpeedMultiplier;
    bool isMoving = false;
    Vector3 moveDirection = Vector3.zero;
    bool upKeyDown = false;
    bool downKeyDown = false;
    bool rightKeyDown = false;
    bool leftKeyDown = false;
    // Forward beats back and right beats left. The side flags are only set when no forward/back
    // key is held, so up+right moves diagonally but animates as forward only.
    if (!_isKicking && !_isOnFloorFromKick && !_isFalling) {
      if (_upKeyDown) {
        moveDirection += transform.forward;
        isMoving = true;
        upKeyDown = true;
      } else if (_downKeyDown) {
        moveDirection -= transform.forward;
        isMoving = true;
        downKeyDown = true;
      }
      if (_rightKeyDown) {
        moveDirection += transform.right;
        rightKeyDown = !isMoving;
        isMoving = true;
      } else if (_leftKeyDown) {
        moveDirection -= transform.right;
        leftKeyDown = !isMoving;
        isMoving = true;
      }
    }
    
    // After the stay-down time, input picks a roll. The checks are separate ifs, so with several
    // keys held the later one wins animation, velocity and delay. Only the up and down rolls set a
    // new engage time; side rolls use the stored one.
    if (_isOnFloorFromKick && !_isGettingUpFromKick && Time.time > _timeToRecoverFromKick) {
      float delay = 0f;
      if (_upKeyDown || _attackKeyDown) {
        _characterModel.PlayUpper("Fallen_RollUp");
        _characterModel.PlayLegs("Fallen_RollUp");
        _temporaryVelocity = transform.forward * 25f;
        _distanceLeftToKnockBack = 2f;
        _timeToEngageTemporaryVelocity = Time.time + 0.6f;
        _isGettingUpFromKick = true;
        delay = 1f;
      }
      if (_rightKeyDown) {
        _characterModel.PlayUpper("Fallen_RollRight");
        _characterModel.PlayLegs("Fallen_RollRight");
        _isGettingUpFromKick = true;
        _temporaryVelocity = transform.right * 25f;
        _distanceLeftToKnockBack = 10f;
        delay = 0.8f;
      }
      if (_leftKeyDown) {
        _characterModel.PlayUpper("Fallen_RollLeft");
        _characterModel.PlayLegs("Fallen_RollLeft");
        _isGettingUpFromKick = true;
        _temporaryVelocity = -transform.right * 25f;
        _distanceLeftToKnockBack = 10f;
        delay = 0.8f;
      }
      if (_downKeyDown) {
        _characterModel.PlayUpper("Fallen_RollBack");
        _characterModel.PlayLegs("Fallen_RollBack");
        _isGettingUpFromKick = true;
        _temporaryVelocity = -transform.forward * 25f;
        _distanceLeftToKnockBack = 10f;
        delay = 1f;
        _timeToEngageTemporaryVelocity = Time.time + 0.3f;
      }
      if (_isGettingUpFromKick) {
        // Until the scheduled delay clears both flags, _isGettingUpFromKick prevents this block
        // from starting another roll.
        Singleton<DelegateScheduler>.Instance.Schedule(() => {
          _isOnFloorFromKick = false;
          _isGettingUpFromKick = false;
        }, delay);
      }
    }
    // Normalizing keeps diagonal movement as fast as straight movement; with no keys the zero
    // vector stays zero.
    moveDirection.Normalize();
    if (!_isFalling) {
      // A nonzero knockback velocity keeps this block running with no keys held, so knockback
      // still plays out while standing.
      if (isMoving || _temporaryVelocity.magnitude > 0f) {
        _characterModel.SetUpperBool("IsMovingForward", upKeyDown);
        _characterModel.SetUpperBool("IsMovingBack", downKeyDown);
        _characterModel.SetUpperBool("IsMovingLeft", leftKeyDown);
        _characterModel.SetUpperBool("IsMovingRight", rightKeyDown);
        _characterModel.SetLegsBool("IsMovingForward", upKeyDown);
        _characterModel.SetLegsBool("IsMovingBack", downKeyDown);
        
        Vector3 regularMove = moveDirection * moveDistance;
        Vector3 targetPos = transform.position + regularMove;
        // Knockback moves only while its distance budget lasts and after the engage time; the
        // budget drops by the distance moved, e.g. 25 u/s against a budget of 2 runs for about
        // 0.08 s.
        if (_distanceLeftToKnockBack > 0f && Time.time > _timeToEngageTemporaryVelocity) {
          _distanceLeftToKnockBack -= _temporaryVelocity.magnitude * Time.deltaTime;
          targetPos += _temporaryVelocity * Time.deltaTime;
        }
        transform.position = targetPos;
        // The velocity decays every moving frame, even after the budget is spent, and snaps to
        // zero below 0.05 so this block stops running.
        _temporaryVelocity *= 1f - Time.deltaTime;
        if (_temporaryVelocity.magnitude < 0.05f) {
          _temporaryVelocity = Vector3.zero;
        }
      }
    }
    // Turning is blocked during an air cleave and while lying down, except during a roll-up.
    if (_horizontalCursorMovement != 0f && !_isAirCleaving) {
      if (!_isOnFloorFromKick || _isGettingUpFromKick) {
        float rotatedY = _horizontalCursorMovement * CursorRotationSpeedHorizontal;
        transform.localEulerAngles += new Vector3(0f, rotatedY, 0f);
        _rotatedYSwingSum += rotatedY;
      }
    }
    // Ring buffer of recent horizontal cursor values; GetHorizontalCursorMovementSum adds up the
    // whole buffer.
    _horizontalCursorMovements[_horizontalMeasurementIndex] = _horizontalCursorMovement;
    _horizontalMeasurementIndex++;
    if (_horizontalMeasurementIndex >= _horizontalCursorMovements.Count) {
      _horizontalMeasurementIndex = 0;
    }
    // The first press launches a jump, and a further press while still airborne attempts a kick;
    // _isJumping clears on floor contact.
    if (_jumpKeyDown && !_isOnFloorFromKick && !_isFalling) {
      if (!_isJumping) {
        _isJumping = true;
        GetComponent<Rigidbody>().velocity = JumpVelocity;
        _characterModel.SetLegsBool("IsJumping", true);
        _characterModel.SetUpperBool("IsJumping", true);
        _characterModel.PlayLegs("Jump");
        Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.JumpUp, transform, 0f, false);
      } else {
        tryKicking();
      }
    }
    
    // localEulerAngles.x reads 0..360, so it is mapped to -180..180 before clamping, e.g. looking
    // up 10 degrees reads 350 and becomes -10.
    float tilt = CameraHolderTransform.localEulerAngles.x + _verticalCursorMovement * CursorRotationSpeedVertical;
    if (tilt > 180f) {
      tilt -= 360f;
    }
    if (tilt < -180f) {
      tilt += 360f;
    }
    tilt = Mathf.Max(MinCameraTilt, tilt);
    tilt = Mathf.Min(MaxCameraTilt, tilt);
    
    float targetOffset = getRotationDiffFromMove(
      isMoving, downKeyDown, upKeyDown, leftKeyDown, rightKeyDown, moveDirection);
    // Animator flags change only on transitions; starting to move snaps the model's yaw straight
    // so walking begins facing forward.
    if (_isMoving && !isMoving) {
      _isMoving = false;
      _characterModel.SetUpperBool("IsMoving", _isMoving);
      _characterModel.SetLegsBool("IsMoving", _isMoving);
    } else if (!_isMoving && isMoving) {
      _isMoving = true;
      _characterModel.SetUpperBool("IsMoving", _isMoving);
      _characterModel.SetLegsBool("IsMoving", _isMoving);
      targetOffset = 0f;
      _characterModel.transform.localEulerAngles = Vector3.zero;
    }
    // In these states the model is forced straight ahead, overriding any move-direction offset.
    if (_isKicking || _isFalling || _isOnFloorFromKick || _isAirCleaving) {
      targetOffset = 0f;
      _characterModel.transform.localEulerAngles = Vector3.zero;
    }
    // Camera yaw eases toward the angle to the look-at target relative to the body; with no target
    // the goal is 0, so it drifts back to straight. The step is 4 * delta * the remaining angle,
    // e.g. 40 degrees at 1/60 s moves about 2.7 degrees.
    float targetCamRot = CameraHolderTransform.localEulerAngles.y;
    float angleYDiff = 0f;
    if (_cameraLookAtTarget != null) {
      float lookAtYRotation = WorldQueries.GetRotationYFromDirection(_cameraLookAtTarget.position - transform.position);
      angleYDiff = Mathf.DeltaAngle(transform.eulerAngles.y, lookAtYRotation);
    }
    // While paused, deltaTime is zero, so a fixed 1/60 s step keeps the camera easing.
    float delta = Time.timeScale == 0f ? 0.016666668f : Time.deltaTime;
    targetCamRot += 4f * delta * Mathf.DeltaAngle(
      CameraHolderTransform.localEulerAngles.y, angleYDiff) * _cameraLookAtSpeedMultiplier;
    // The model yaw closes 5% of its gap to targetOffset per frame, a rate tied to frame count
    // rather than time.
    _characterModel.transform.localEulerAngles += new Vector3(0f, Mathf.DeltaAngle(
      _characterModel.transform.localEulerAngles.y, targetOffset) * 0.05f, 0f);
    CameraHolderTransform.localEulerAngles = new Vector3(tilt, targetCamRot, 0f);
    // The torso is pitched by the camera tilt and counter-rotated by the model's yaw, so the upper
    // body follows the camera while the legs point along the move.
    _characterModel.TorsoTransform.localEulerAngles = new Vector3(
      tilt, -_characterModel.transform.localEulerAngles.y, 0f);
    _characterModel.SpineTransform.localEulerAngles = _characterModel.LegsTransform.localEulerAngles;
    _characterModel.SpineTransform.localPosition = _characterModel.LegsTransform.localPosition;
    
    _rotatedYSwingSum *= 1f - Time.deltaTime * 2f;
    
    
    // No attacks of either weapon can start while lying down from a kick.
    if (!_isOnFloorFromKick) {
      if (_currentWeapon == WeaponType.Sword) {
        if (!_isUnbalanced) {
          // A new strike needs the attack press, no air cleave, no cut in progress, and 0.3 s
          // since the last strike; striking while jumping starts an air cleave, which blocks
          // turning until the floor is touched.
          if (_attackKeyDown && !_isAirCleaving && !_characterModel.SwordHitArea.IsCuttingEnabled() && Time.time > _lastAttackTime + 0.3f) {
            _characterModel.PlayUpper("ReadyStrike");
            _lastAttackTime = Time.time;
            Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.BeginSwordSwings, _characterModel.SwordTransform, 0f, false);
            if (_isJumping) {
              _isAirCleaving = true;
              _characterModel.SetUpperBool("StrikeAirCleave", true);
            }
            _struckForwardRightLastTime = !_struckForwardRightLastTime;
          }
          // With no cursor movement the keys choose the side, mirrored: the right key sets
          // StrikeLeft. With cursor movement its sign decides the side instead.
          if (_rightKeyDown || _leftKeyDown) {
            if (_horizontalCursorMovement == 0f) {
              _characterModel.SetUpperBool("StrikeLeft", _rightKeyDown);
              _characterModel.SetUpperBool("StrikeRight", _leftKeyDown && !_rightKeyDown);
            } else {
              _characterModel.SetUpperBool("StrikeRight", _horizontalCursorMovement > 0f);
              _characterModel.SetUpperBool("StrikeLeft", _horizontalCursorMovement < 0f);
            }
          } else {
            _characterModel.SetUpperBool("StrikeRight", false);
            _characterModel.SetUpperBool("StrikeLeft", false);
          }
        }
      } else if (_currentWeapon == WeaponType.Bow) {
        // Pressing or holding either attack key draws; the second key turns the new arrow 90
        // degrees about its z axis.
        if (_attackKeyHeld || _secondAttackKeyHeld || _attackKeyDown || _secondAttackKeyDown) {
          if (_nockedArrow == null) {
            // When energy is short, the player gets the event only on the press frame, so holding
            // the key does not repeat it every frame.
            if (_energySource != null && !_energySource.CanConsume(Singleton<ProjectileManager>.Instance.ArrowEnergyCost)) {
              if (IsPlayer) {
                if (_attackKeyDown || _secondAttackKeyDown) {
                  Singleton<GlobalEventManager>.Instance.Dispatch(
                    GlobalEvents.InsufficientEnergyAttempt,
                    Singleton<ProjectileManager>.Instance.ArrowEnergyCost);
                }
              }
            } else {
              // Energy is taken at draw time; a release within 0.2 s refunds it.
              if (_energySource != null) {
                _energySource.Consume(Singleton<ProjectileManager>.Instance.ArrowEnergyCost);
              }
              _bowDrawSound = Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.BowDraw, _characterModel.BowTransform, 0f, false);
              _characterModel.PlayUpper("Bow_DrawBack");
              _characterModel.ArrowHolder.gameObject.SetActive(true);
              _nockedArrow = Singleton<ProjectileManager>.Instance.CreateInactiveArrow();
              _nockedArrow.transform.SetParent(_characterModel.ArrowHolder, false);
              _nockedArrow.transform.localPosition = Vector3.zero;
              _nockedArrow.transform.localEulerAngles = Vector3.zero;
              _nockedArrow.SetBladeWidth(_upgradeCollection.GetUpgradedFloat(UpgradeType.ArrowWidth, 1f));
              if (_secondAttackKeyHeld || _secondAttackKeyDown) {
                _nockedArrow.transform.localEulerAngles += new Vector3(0f, 0f, 90f);
              }
              // With a camera animator present, drawing nudges the character sideways by adding
              // 1.5 to the knockback budget with a small velocity.
              if (CameraHolderAnimator != null) {
                _distanceLeftToKnockBack += 1.5f;
                _temporaryVelocity = -transform.right * 4.5f;
                CameraHolderAnimator.SetBool("HasNockedArrow", true);
              }
              _characterModel.SetUpperBool("HasNockedArrow", true);
              _timeBowDrawStarted = Time.time;
            }
          } else if (_attackKeyDown || _secondAttackKeyDown) {
            _nockedArrow.transform.localEulerAngles += new Vector3(0f, 0f, 90f);
          }
        } else if (_attackKeyUp || _secondAttackKeyUp) {
          if (_nockedArrow != null) {
            // A release too soon after the draw cancels: it refunds energy, stops the draw sound,
            // destroys the arrow, and for the player shows a hint.
            if (Time.time - _timeBowDrawStarted < 0.2f) {
              if (_energySource != null) {
                _energySource.Credit(Singleton<ProjectileManager>.Instance.ArrowEnergyCost);
              }
              if (_bowDrawSound != null && _bowDrawSound.gameObject.activeSelf) {
                _bowDrawSound.StopPlaying();
                _bowDrawSound = null;
              }
              GameObject.Destroy(_nockedArrow.gameObject);
              _nockedArrow = null;
              _characterModel.SetUpperBool("HasNockedArrow", false);
              if (CameraHolderAnimator != null) {
                CameraHolderAnimator.SetBool("HasNockedArrow", false);
              }
              if (IsPlayer) {
                Singleton<GameUIRoot>.Instance.EnergyUI.SetErrorLabelVisible("Hold to draw...");
              }
            } else {
              _characterModel.PlayUpper("Bow_Release");
              _characterModel.SetUpperBool("HasNockedArrow", false);
              _characterModel.ArrowHolder.gameObject.SetActive(false);
              // The arrow is moved to the world root, keeping its world pose, so it no longer
              // follows the character once launched.
              _nockedArrow.transform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, true);
              Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.BowRelease, _characterModel.BowTransform, 0f, false);
              _bowDrawSound = null;
              if (CameraHolderAnimator != null) {
                // The launch point is ahead of the camera along its forward by half the
                // camera-to-arrow-holder distance, e.g. a 1.2 unit distance starts the arrow 0.6
                // ahead.
                Vector3 cameraPos = CameraHolderTransform.GetChild(0).transform.position;
                Vector3 projectedPos = cameraPos + (0.5f * CameraHolderTransform.forward)
                  * (_characterModel.ArrowHolder.position - cameraPos).magnitude;
                _nockedArrow.StartFlying(projectedPos, CameraHolderTransform.forward, !IsPlayer, this);
              } else {
                _nockedArrow.StartFlying(_characterModel.ArrowHolder.position, CameraHolderTransform.forward, !IsPlayer, this);
              }
              if (_secondAttackKeyUp) {
                _nockedArrow.transform.localEulerAngles += new Vector3(0f, 0f, 90f);
              }
              _nockedArrow = null;
              if (CameraHolderAnimator != null) {
                _distanceLeftToKnockBack += 1.5f;
                _temporaryVelocity = transform.right * 4.5f;
                CameraHolderAnimator.SetBool("HasNockedArrow", false);
              }
            }
          }
        }
      }
    }
    // Input flags are one-shot: clearing them here makes each press act on a single frame.
    _downKeyDown = false;
    _upKeyDown = false;
    _leftKeyDown = false;
    _rightKeyDown = false;
    _jumpKeyDown = false;
    _verticalCursorMovement = 0f;
    _horizontalCursorMovement = 0f;
  }
  public float GetRotatedYSwingSum() {
    return _rotatedYSwingSum;
  }
  /// <summary>
  /// Adds up the ring buffer, giving the total horizontal cursor movement over the last
  /// buffer-length frames; every slot is included, even unwritten ones.
  /// </summary>
  public float GetHorizontalCursorMovementSum() {
    float sum = 0f;
    for (int i = 0; i < _horizontalCursorMovements.Count; i++) {
      sum += _horizontalCursorMovements[i];
    }
    return sum;
  }
  public void SetCameraLookAtSpeedMultiplier(float value) {
    _cameraLookAtSpeedMultiplier = value;
  }
  public void SetCameraLookAtTarget(Transform target) {
    _cameraLookAtTarget = target;
  }
  public void ClearCameraLookAtTarget() {
    _cameraLookAtTarget = null;
  }
  /// <summary>
  /// Non-players can always kick, while players need KickUnlock. The held direction key picks the
  /// search angle, with forward over left over right, and nothing happens without a direction key
  /// or a target in range.
  /// </summary>
  void tryKicking() {
    if (!_isKicking) {
      if (!IsPlayer || _upgradeCollection.HasUpgrade(UpgradeType.KickUnlock)) {
        if (_upKeyDown) {
          FirstPersonMover other = Singleton<CharacterTracker>.Instance.GetLivingUprightCharacterInDirection(this, MaxDistanceToKick, 0f);
          if (other != null) {
            kickOpponentIfEnoughEnergy(other, "SpinKickForward", transform.forward);
          }
        } else if (_leftKeyDown) {
          FirstPersonMover other = Singleton<CharacterTracker>.Instance.GetLivingUprightCharacterInDirection(this, MaxDistanceToKick, -90f);
          if (other != null) {
            kickOpponentIfEnoughEnergy(other, "SpinKickLeft", -transform.right);
          }
        } else if (_rightKeyDown) {
          FirstPersonMover other = Singleton<CharacterTracker>.Instance.GetLivingUprightCharacterInDirection(this, MaxDistanceToKick, 90f);
          if (other != null) {
            kickOpponentIfEnoughEnergy(other, "SpinKickRight", transform.right);
          }
        }
      }
    }
  }
  /// <summary>
  /// The distance adds to any remaining budget, while the velocity replaces the current one with
  /// its vertical part removed.
  /// </summary>
  public void KnockBackCharacter(Vector3 velocity, float distance) {
    _distanceLeftToKnockBack += distance;
    velocity.y = 0f;
    _temporaryVelocity = velocity;
  }
  /// <summary>
  /// Energy is checked only when the character has a source; a failure dispatches the event and
  /// aborts before any state changes. The kicker rebounds along (up - kickDirection), e.g. about 45
  /// degrees up and back for a forward kick. The target then falls with the KickPower multiplier.
  /// </summary>
  void kickOpponentIfEnoughEnergy(FirstPersonMover opponent, string kickAnimationName, Vector3 kickDirection) {
    if (_energySource != null) {
      float energyNeeded = Singleton<AttackManager>.Instance.KickEneryCost;
      if (_energySource.CanConsume(energyNeeded)) {
        _energySource.Consume(energyNeeded);
      } else {
        Singleton<GlobalEventManager>.Instance.Dispatch(
          GlobalEvents.InsufficientEnergyAttempt, energyNeeded);
        return;
      }
    }
    _isKicking = true;
    GetComponent<Rigidbody>().velocity = KickVelocityMagnitude * (transform.up - kickDirection).normalized;
    _characterModel.PlayLegs(kickAnimationName);
    float upgradeMultiplier = _upgradeCollection.GetUpgradedFloat(UpgradeType.KickPower, 1f);
    opponent.SendFalling(kickDirection, upgradeMultiplier);
  }
  public float GetTilt() {
    return CameraHolderTransform.localEulerAngles.x;
  }
  /// <summary>
  /// The victim turns to face the kicker, is pushed 2 units along the launch line at once, and is
  /// launched along the direction plus half of up. For example, (1,0,0) becomes about
  /// (0.894,0.447,0) times the speed. Lying down lasts until KickedTimeToStayDown passes and a
  /// roll-up ends.
  /// </summary>
  public void SendFalling(Vector3 direction, float powerMultiplier) {
    _isFalling = true;
    _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    _characterModel.PlayLegs("FallDown_Intro");
    _characterModel.SetLegsBool("IsFalling", true);
    _characterModel.PlayUpper("FallDown_Intro");
    _characterModel.SetUpperBool("IsFalling", true);
    transform.eulerAngles = new Vector3(0f, WorldQueries.GetRotationYFromDirection(direction) + 180f, 0f);
    Vector3 newVelocity = powerMultiplier * KickedVelocityMagnitude * (direction + Vector3.up * 0.5f).normalized;
    transform.position += newVelocity.normalized * 2f;
    GetComponent<Rigidbody>().velocity = newVelocity;
    _isOnFloorFromKick = true;
    _timeToRecoverFromKick = Time.time + KickedTimeToStayDown;
  }
  bool hasCollisionInDirection(Vector3 probeDirection, Vector3 desiredMoveVector) {
    return false;
  }
  void OnCollisionStay(Collision collision) {
    
    // Continuous floor contact keeps clearing airborne states, so a landing missed by
    // OnCollisionEnter is still caught.
    if (IsAlive() && collision.gameObject.GetComponent<Floor>() != null) {
      onTouchedFloor();
    }
  }
  void OnCollisionEnter(Collision collision) {
    if (!IsAlive()) {
      return;
    }
    // A non-player with KickPower level 2 or more that hits a living, upright mover on the same
    // side while falling knocks that mover down too. Its own velocity is used as the direction.
    if (!IsPlayer && _isFalling && _upgradeCollection.GetUpgradeLevel(UpgradeType.KickPower) >= 2) {
      FirstPersonMover mover = collision.gameObject.GetComponent<FirstPersonMover>();
      if (mover != null && mover.IsPlayer == IsPlayer && mover.IsAlive() && !mover.HasFallenDown()) {
        mover.SendFalling(GetComponent<Rigidbody>().velocity, 1f);
      }
    }
    if (collision.gameObject.GetComponent<Floor>() != null) {
      onTouchedFloor();
    }
  }
  /// <summary>
  /// Always ends a kick, and clears jump, fall and air cleave states. Being down from a kick is
  /// left alone, since a roll-up ends that.
  /// </summary>
  void onTouchedFloor() {
    _isKicking = false;
    if (_isJumping) {
      _isJumping = false;
      _characterModel.SetLegsBool("IsJumping", false);
      _characterModel.SetUpperBool("IsJumping", false);
    }
    if (_isFalling) {
      _characterModel.SetLegsBool("IsFalling", false);
      _characterModel.SetUpperBool("IsFalling", false);
      _isFalling = false;
    }
    if (_isAirCleaving) {
      _isAirCleaving = false;
      _characterModel.SetUpperBool("StrikeAirCleave", false);
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    }
  }
  public void OnSwordCutFinished() {
    _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
  }
  /// <summary>
  /// Cutting starts only when upright. The sound is chosen from the upper animator state: a
  /// horizontal swing for side strikes, the air cleave sound, or the vertical swing otherwise.
  /// </summary>
  public void OnSwordSwingStarted() {
    if (!HasFallenDown()) {
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(true);
      AnimatorStateInfo stateInfo = GetCurrentAnimatorStateInfo();
      if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeRight")
        || stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeLeft")) {
        Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.SwordSwingHorizontal,
          _characterModel.SwordTransform, 0f, false);
      } else if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeAirCleave")) {
        Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.SwordSwingAirCleave,
          _characterModel.SwordTransform, 0f, false);
      } else {
        Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.SwordSwingsVertical,
          _characterModel.SwordTransform, 0f, false);
      }
    }
  }
  /// <summary>
  /// Death comes from head damage or from losing the right arm, head or spine; losing both legs
  /// also kills, and so does losing the left arm for a non-player holding the bow. Downward impact
  /// is flattened before knockback, and survivors get a hit reaction. Losing a leg halves speed and
  /// switches to one-legged animation on the remaining side.
  /// </summary>
  public override void OnBodyPartsDamaged(MechBodyPart damagedBodyPart,
                                          List<MechBodyPart> disconnectedBodyParts,
                                          Vector3 impactDirection,
                                          int attackID,
                                          bool knockbackOnImpact) {
    if (!IsAlive()) {
      return;
    }
    base.OnBodyPartsDamaged(damagedBodyPart, disconnectedBodyParts, impactDirection, attackID, knockbackOnImpact);
    _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    if (damagedBodyPart.PartType == MechBodyPartType.Head) {
      _isAlive = false;
    }
    for (int i = 0; i < disconnectedBodyParts.Count; i++) {
      MechBodyPart disconnectedBodyPart = disconnectedBodyParts[i];
      // Parts are recorded as they are read, so the both-legs check also sees legs disconnected
      // earlier in the same list.
      _damagedBodyParts[disconnectedBodyPart.PartType] = true;
      if (disconnectedBodyPart.PartType == MechBodyPartType.RightArm ||
          disconnectedBodyPart.PartType == MechBodyPartType.Head ||
          disconnectedBodyPart.PartType == MechBodyPartType.Spine ||
          (IsDamaged(MechBodyPartType.LeftLeg) && IsDamaged(MechBodyPartType.RightLeg))) {
        _isAlive = false;
      }
      if (disconnectedBodyPart.PartType == MechBodyPartType.RightArm) {
        dropWeapon(WeaponType.Sword);
      }
      if (disconnectedBodyPart.PartType == MechBodyPartType.LeftArm) {
        if (!IsPlayer && GetEquippedWeaponType() == WeaponType.Bow) {
          _isAlive = false;
        }
        dropWeapon(WeaponType.Bow);
      }
    }
    if (impactDirection.y < 0f) {
      impactDirection.y = 0f;
    }
    if (knockbackOnImpact) {
      _distanceLeftToKnockBack = DistanceToKnockback;
      _temporaryVelocity = VelocityKnockbackOnImpact * impactDirection;
    }
    if (!IsAlive()) {
      onDeath();
    } else {
      playImpactReactAnimation(impactDirection);
      if (IsDamaged(MechBodyPartType.LeftLeg)) {
        _characterModel.SetLegsBool("IsOneLeggedRight", true);
        setMoveSpeedMultiplier(0.5f);
      } else if (IsDamaged(MechBodyPartType.RightLeg)) {
        _characterModel.SetLegsBool("IsOneLeggedLeft", true);
        setMoveSpeedMultiplier(0.5f);
      }
    }
  }
  /// <summary>
  /// Drops both weapons and turns off both animators and the floor collider. For the player, the
  /// camera holder is detached, levelled and set spinning at 20 degrees per second about y. The
  /// body is then reparented to the world root before the base death handling.
  /// </summary>
  protected override void onDeath()
  {
    if (_characterModel.SwordHitArea != null)
    {
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    }
    dropWeapon(WeaponType.Sword);
    dropWeapon(WeaponType.Bow);
    _characterModel.UpperAnimator.enabled = false;
    _characterModel.LegsAnimator.enabled = false;
    _characterModel.FloorCollider.gameObject.SetActive(false);
    _characterModel.MakeAllCollidersNonTriggers();
    if (_nockedArrow != null) {
      _nockedArrow.DestroyProjectile();
      _nockedArrow = null;
    }
    
    if (IsPlayer && CameraHolderTransform != null) {
      CameraHolderAnimator.Play("DeathCamera", 0, 0f);
      CameraHolderTransform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, true);
      CameraHolderTransform.eulerAngles = new Vector3(0f, CameraHolderTransform.eulerAngles.y, 0f);
      Rotator rotator = CameraHolderTransform.gameObject.AddComponent<Rotator>();
      rotator.SetRotationSpeed(new Vector3(0f, 20f, 0f));
    }
    
    transform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, true);
    base.onDeath();
  }
  /// <summary>
  /// Does nothing for a weapon not in the list. An active weapon is detached into the world with an
  /// upward 5 u/s velocity, a hit-ground sound, a collectable garbage marker, and solid convex
  /// voxel colliders; an inactive one is only removed from the list.
  /// </summary>
  void dropWeapon(WeaponType weaponType) {
    if (!_equippedWeapons.Contains(weaponType)) {
      return;
    }
    _equippedWeapons.Remove(weaponType);
    Transform weaponTransform =
      weaponType == WeaponType.Sword ? _characterModel.SwordTransform : _characterModel.BowTransform;
    if (weaponTransform.gameObject.activeSelf) {
      weaponTransform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, true);
      Rigidbody rigidbody = weaponTransform.gameObject.AddComponent<Rigidbody>();
      rigidbody.velocity = new Vector3(0f, 5f, 0f);
      PlaySoundOnHitGround playSoundOnHitGround = weaponTransform.gameObject.AddComponent<PlaySoundOnHitGround>();
      playSoundOnHitGround.SetClip(Singleton<AudioLibrary>.Instance.SwordHitGround);
      GarbageTarget garbageTarget = weaponTransform.gameObject.AddComponent<GarbageTarget>();
      garbageTarget.State = GarbageState.ReadyToCollect;
      garbageTarget.SortingWeaponType = weaponType;
      PicaVoxel.Volume[] volumes = weaponTransform.GetComponentsInChildren<PicaVoxel.Volume>();
      for (int i = 0; i < volumes.Length; i++) {
        volumes[i].CollisionTrigger = false;
        volumes[i].ChangeCollisionMode(PicaVoxel.CollisionMode.MeshColliderConvex);
      }
      PicaVoxel.Volume localVolume = weaponTransform.GetComponent<PicaVoxel.Volume>();
      if (localVolume != null) {
        localVolume.CollisionTrigger = false;
        localVolume.ChangeCollisionMode(PicaVoxel.CollisionMode.MeshColliderConvex);
      }
    }
    if (_currentWeapon == weaponType) {
      SetEquippedWeaponType(WeaponType.None);
    }
  }
  /// <summary>
  /// When down, this plays the fallen reaction unless a roll-up is in progress. Otherwise it picks
  /// the facing (forward, back, right, left) nearest the impact angle relative to the torso. For
  /// example, torso 0 and impact 100 give gaps of 100, 80, 10 and 170, so HitReactionRight plays.
  /// Ties keep the earlier candidate.
  /// </summary>
  void playImpactReactAnimation(Vector3 impactDirection) {
    if (HasFallenDown()) {
      if (!_isGettingUpFromKick) {
        _characterModel.PlayUpper("Fallen_HitReaction");
        _characterModel.PlayLegs("Fallen_HitReaction");
      }
      return;
    }
    float impactAngle = WorldQueries.GetRotationYFromDirection(impactDirection);
    float yRotation = WorldQueries.GetRotationYFromDirection(_characterModel.TorsoTransform.forward);
    float deltaAngle = 10000f;
    string animationName = string.Empty;
    float newDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(yRotation, impactAngle));
    if (newDeltaAngle < deltaAngle) {
      deltaAngle = newDeltaAngle;
      animationName = "HitReactionForwards";
    }
    newDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(yRotation + 180f, impactAngle));
    if (newDeltaAngle < deltaAngle) {
      deltaAngle = newDeltaAngle;
      animationName = "HitReactionBackwards";
    }
    newDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(yRotation + 90f, impactAngle));
    if (newDeltaAngle < deltaAngle) {
      deltaAngle = newDeltaAngle;
      animationName = "HitReactionRight";
    }
    newDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(yRotation - 90f, impactAngle));
    if (newDeltaAngle < deltaAngle) {
      deltaAngle = newDeltaAngle;
      animationName = "HitReactionLeft";
    }
    _characterModel.PlayUpper(animationName);
  }
  
  /// <summary>
  /// Only a change of attack ID is recorded, so repeated reports of the same attack leave the
  /// stored value as it is.
  /// </summary>
  public void OnStruckOpponent(FirstPersonMover opponent, int attackID) {
    if (_lastAttackIDThatLanded != attackID) {
      _lastAttackIDThatLanded = attackID;
      if (opponent.IsAlive()) {
      }
    }
  }
  void beginBounceSword() {
    _characterModel.SetUpperBool("BounceSword", true);
    // Invoke looks up the method by name, so renaming resetSwordBounce needs this string changed
    // too; the bounce flag lasts 0.1 s.
    Invoke("resetSwordBounce", 0.1f);
    _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
  }
  void resetSwordBounce() {
    _characterModel.SetUpperBool("BounceSword", false);
    _characterModel.SetUpperBool("BounceSwordUnbalanced", false);
  }
  /// <summary>
  /// If our sword is cutting, we are the attacker and get bounced, but only when the opponent has
  /// BlockSwords, is balanced, and our own UnbalanceOpponent does not continue strikes. We become
  /// unbalanced instead if the opponent is not swinging and has a knock-aside reaction. Otherwise
  /// we are the defender and need BlockSwords and balance. We then play a knock-away when the
  /// attacker's upgrade has a strike reaction, or a block matched to the attacker's strike state or
  /// side.
  /// </summary>
  public void OnSwordHitSword(FirstPersonMover opponent) {
    if (_characterModel.SwordHitArea.IsCuttingEnabled()) {
      if (!opponent._upgradeCollection.HasUpgrade(UpgradeType.BlockSwords) || opponent._isUnbalanced) {
        return;
      }
      UnbalanceOpponentUpgrade ourUnbalanceSelf = _upgradeCollection.GetUpgrade<UnbalanceOpponentUpgrade>(UpgradeType.UnbalanceOpponent);
      if (ourUnbalanceSelf != null && ourUnbalanceSelf.ContinueStrike) {
        return;
      }
      Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.SwordBlocks,
        _characterModel.SwordTransform, 0f, false);
      Vector3 direction = transform.position - opponent.transform.position;
      float yRotation = WorldQueries.GetRotationYFromDirection(direction);
      float yRotationDiff = Mathf.DeltaAngle(opponent.transform.eulerAngles.y, yRotation);
      UnbalanceOpponentUpgrade unbalanceOpponent = opponent._upgradeCollection
        .GetUpgrade<UnbalanceOpponentUpgrade>(UpgradeType.UnbalanceOpponent);
      if (!opponent.IsSwingingSword() && unbalanceOpponent != null) {
        if (unbalanceOpponent.BlockReaction == BlockReaction.KnockAside ||
            unbalanceOpponent.BlockReaction == BlockReaction.KnockAsideHard) {
          _characterModel.SetUpperBool("BounceSwordUnbalanced", true);
          // The bounce side comes from the sign of the angle between the opponent's facing and the
          // direction from it to us.
          _characterModel.SetUpperBool("BounceRight", yRotationDiff < 0f);
          setUnbalanced(unbalanceOpponent.RecoveryMultiplier);
        } else {
          _characterModel.SetUpperBool("BounceSword", true);
        }
      } else {
        _characterModel.SetUpperBool("BounceSword", true);
      }
      Invoke("resetSwordBounce", 0.1f);
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    } else {
      if (!_upgradeCollection.HasUpgrade(UpgradeType.BlockSwords) || _isUnbalanced) {
        return;
      }
      UnbalanceOpponentUpgrade upgrade = opponent._upgradeCollection.GetUpgrade<UnbalanceOpponentUpgrade>(UpgradeType.UnbalanceOpponent);
      AnimatorStateInfo stateInfo = opponent.GetCurrentAnimatorStateInfo();
      if (upgrade != null && upgrade.StrikeReaction != UnbalanceStrikeReaction.None) {
        setUnbalanced(upgrade.RecoveryMultiplier);
        if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeRight")) {
          _characterModel.PlayUpper("KnockAwaySwordRight");
        } else if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeLeft")) {
          _characterModel.PlayUpper("KnockAwaySwordLeft");
        } else {
          Vector3 direction = opponent.transform.position - transform.position;
          float yRotation = WorldQueries.GetRotationYFromDirection(direction);
          float yRotationDiff = Mathf.DeltaAngle(transform.eulerAngles.y, yRotation);
          if (yRotationDiff < 0f) {
            _characterModel.PlayUpper("KnockAwaySwordLeft");
          } else {
            _characterModel.PlayUpper("KnockAwaySwordRight");
          }
        }
      } else if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeRight")) {
        _characterModel.PlayUpper("BlockRight");
      } else if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.StrikeLeft")) {
        _characterModel.PlayUpper("BlockLeft");
      } else {
        Vector3 direction = opponent.transform.position - transform.position;
        float yRotation = WorldQueries.GetRotationYFromDirection(direction);
        float yRotationDiff = Mathf.DeltaAngle(transform.eulerAngles.y, yRotation);
        if (yRotationDiff < 0f) {
          _characterModel.PlayUpper("BlockUpLeft");
        } else {
          _characterModel.PlayUpper("BlockUpRight");
        }
      }
    }
  }
  /// <summary>
  /// The recovery multiplier is scaled by GoodForm, e.g. 0.5 * 1.5 = 0.75 animator speed. That
  /// speed returns to 1 after 0.8 s, while the flag stays set until Update sees the idle state.
  /// </summary>
  void setUnbalanced(float recoveryMultiplier) {
    _isUnbalanced = true;
    recoveryMultiplier *= _upgradeCollection.GetUpgradedFloat(UpgradeType.GoodForm, 1f);
    _characterModel.SetUpperFloat("UnbalancedRecoverSpeed", recoveryMultiplier);
    Invoke("restoreUnbalancedRecoverSpeed", 0.8f);
  }
  void restoreUnbalancedRecoverSpeed() {
    _characterModel.SetUpperFloat("UnbalancedRecoverSpeed", 1f);
  }
  public bool IsSwingingSword() {
    return _characterModel.SwordHitArea.IsCuttingEnabled();
  }
  public void PlayGrabbedForUpgradeAnimation() {
    _characterModel.SetUpperBool("IsGrabbedForUpgrade", true);
    _characterModel.SetLegsBool("IsGrabbedForUpgrade", true);
    _characterModel.PlayUpper("GrabbedForUpgrade");
    _characterModel.PlayLegs("GrabbedForUpgrade");
  }
  public void StopGrabbedForUpgradeAnimation() {
    _characterModel.SetUpperBool("IsGrabbedForUpgrade", false);
    _characterModel.SetLegsBool("IsGrabbedForUpgrade", false);
  }
  public void PlayGrabbedForUpgradeCameraAnimation() {
    CameraHolderAnimator.Play("GrabbedForUpgrade", 0, 0f);
  }
  public void RestoreCameraAnimation() {
    CameraHolderAnimator.Play("Sword", 0, 0f);
  }
  public void PlayBlockProjectileAnimation(Transform projectile) {
    if (_characterModel.SwordHitArea.IsCuttingEnabled()) {
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    }
    // Random.Range with int bounds excludes the maximum, so all four block animations from index 0
    // to 3 can be chosen.
    _characterModel.PlayUpper(
      new List<string> { "BlockUpLeft", "BlockUpRight", "BlockLeft", "BlockRight" }[
        Random.Range(0, 4)]);
    Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.ArrowHitSword,
      _characterModel.SwordTransform, 0f, false);
  }
  public AnimatorStateInfo GetCurrentAnimatorStateInfo() {
    return _characterModel.UpperAnimator.GetCurrentAnimatorStateInfo(0);
  }
  public bool HasLegDamage() {
    return IsDamaged(MechBodyPartType.RightLeg) || IsDamaged(MechBodyPartType.LeftLeg);
  }
  /// <summary>
  /// Checks only that the part has a key in the map, whatever value is stored.
  /// </summary>
  public bool IsDamaged(MechBodyPartType partType) {
    return _damagedBodyParts.ContainsKey(partType);
  }
  void setMoveSpeedMultiplier(float value) {
    _moveSpeedMultiplier = value;
  }
  public bool HasFallenDown() {
    // True from the moment of a kick through falling, landing and lying down, until the roll-up
    // ends.
    return _isOnFloorFromKick || _isFalling;
  }
  public WeaponType GetEquippedWeaponType() {
    return _currentWeapon;
  }
  /// <summary>
  /// Before Start the request is only stored. A weapon that is already current or not equipped is
  /// ignored. Otherwise any cut is stopped, both weapons are hidden, any nocked arrow is destroyed,
  /// and only the new weapon is shown; the player also gets a weapon-changed event.
  /// </summary>
  public void SetEquippedWeaponType(WeaponType weaponType) {
    if (_equippedWeapons == null) {
      _currentWeaponToInitialize = weaponType;
      return;
    }
    if (_currentWeapon == weaponType || !_equippedWeapons.Contains(weaponType)) {
      return;
    }
    if (_currentWeapon == WeaponType.Sword) {
      _characterModel.SwordHitArea.SetSwordCuttingEnabled(false);
    }
    _currentWeapon = weaponType;
    if (_characterModel.SwordTransform != null) {
      _characterModel.SwordTransform.gameObject.SetActive(false);
    }
    if (_characterModel.BowTransform != null) {
      _characterModel.BowTransform.gameObject.SetActive(false);
    }
    _characterModel.SetUpperBool("HasBow", weaponType == WeaponType.Bow);
    _characterModel.ArrowHolder.gameObject.SetActive(false);
    if (_nockedArrow != null) {
      _nockedArrow.DestroyProjectile();
      _nockedArrow = null;
    }
    if (CameraHolderAnimator != null) {
      CameraHolderAnimator.SetBool("HasNockedArrow", false);
    }
    if (weaponType == WeaponType.Sword) {
      _characterModel.SwordTransform.gameObject.SetActive(true);
    } else if (weaponType == WeaponType.Bow) {
      _characterModel.BowTransform.gameObject.SetActive(true);
    }
    if (IsPlayer) {
      Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.PlayerWeaponChanged);
    }
  }
  public Vector3 GetCenterOfChestPosition() {
    return _characterModel.GetCenterOfChestPosition();
  }
  public void SetCameraEnabled(bool isEnabled) {
    CameraHolderTransform.gameObject.SetActive(isEnabled);
  }
  public void PlayCloneActivationAnimation() {
    CameraHolderAnimator.Play("ActivateClone", 0, 0f);
    Singleton<AudioManager>.Instance.PlayClipGlobal(Singleton<AudioLibrary>.Instance.ActivateClone,
      0f);
  }
  /// <summary>
  /// The camera keeps its world pose under the new parent, then MoveLocalToZero glides it to the
  /// parent's origin over moveTime. Camera shake stays off until MovePlayerCameraBack finishes.
  /// </summary>
  public void ReparentCamera(Transform newCameraParent, float moveTime, System.Action completeCallback = null) {
    PlayerCamera.transform.SetParent(newCameraParent, true);
    MoveLocalToZero moveLocalToZero = PlayerCamera.gameObject.AddComponent<MoveLocalToZero>();
    moveLocalToZero.StartMoving(moveTime, completeCallback);
    PlayerCamera.GetComponent<CameraShaker>().enabled = false;
  }
  public void MovePlayerCameraBack(float moveTime) {
    PlayerCamera.transform.SetParent(_playerCameraParent, true);
    MoveLocalToZero moveLocalToZero = PlayerCamera.gameObject.AddComponent<MoveLocalToZero>();
    moveLocalToZero.StartMoving(moveTime, () => {
      PlayerCamera.GetComponent<CameraShaker>().enabled = true;
    });
  }
  /// <summary>
  /// Plays the forward spin kick and knocks the character back and slightly up with a 7 unit
  /// budget; unlike KnockBackCharacter, the vertical part is kept.
  /// </summary>
  public void RollbackAsIfKicked() {
    _characterModel.PlayLegs("SpinKickForward");
    _temporaryVelocity = (-transform.forward + new Vector3(0f, 0.25f, 0f)) * 25f;
    _distanceLeftToKnockBack = 7f;
  }
}
