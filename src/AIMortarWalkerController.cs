/*
 * Drives a MortarWalker through its input flags, head yaw and launch speed. OnEnable rolls random
 * timers. Each Update with a player present turns the body by cursor movement, strafes on a timer
 * and keeps a random distance band. Between _nextStartAim and _nextAttack it aims the head and
 * sets the launch speed, then presses attack and rolls the next cycle. getFireVelocity solves the
 * ballistic speed for the barrel's elevation, and getFireVelocityHorizontal turns that speed into
 * a flight time for leading a moving player.
 */
using System;
using UnityEngine;

public class AIMortarWalkerController : AIController
{
    public float TargetDistanceBuffer = 1.0f;
    public float HorzinotalCursorMovementPerRelativeRotation;
    public MinMaxRange WaitBetweenAttacks;
    public MinMaxRange AimTimeBeforeAttack;
    /// <summary>
    /// Per-axis half-range of the random error drawn for each shot; it only enters the player
    /// velocity estimate, so it has an effect only with UsePredictiveAiming.
    /// </summary>
    public Vector3 RandomAimError;
    public bool UsePredictiveAiming;
    public float WaitBetweenAimMeasurements;
    public MinMaxRange StrafeDuration;
    public MinMaxRange WaitbetweenStrafes;
    public bool AllowStrafing;
    public bool AllowMovingTowardsPlayer;
    public MinMaxRange TargetDistanceToPlayer;
    public MinMaxRange TimeToStayAtTargetDistance;

    private Character _character;
    private MortarWalker _mortarWalker;
    private Transform _playerTransform;
    private float _nextAttack;
    private float _nextStartAim;
    private Vector3 _aimOffset;
    private float _lastAimTime;
    private Vector3 _lastPlayerPosition;
    private Vector3 _estimatedPlayerVelocity;
    private Vector3 _randomAimErrorAppliedToThisAim;
    private float _startStrafe;
    private float _endStrafe;
    private bool _strafeRight;
    private float _targetDistanceToPlayer;
    private float _timeToPickNewTargetDistance;

    void OnEnable()
    {
        _character = GetComponent<Character>();
        _mortarWalker = GetComponent<MortarWalker>();

        // Example: at time 10 with a 4 s wait and a 1.5 s aim time, aiming starts at 12.5 and the
        // shot fires just after 14.
        _nextAttack = Time.time + WaitBetweenAttacks.GetRandomValue();
        _nextStartAim = _nextAttack - AimTimeBeforeAttack.GetRandomValue();
        _aimOffset = Vector3.zero;
        _estimatedPlayerVelocity = Vector3.zero;
        _lastAimTime = Time.time;
        _randomAimErrorAppliedToThisAim = new Vector3(UnityEngine.Random.Range(-RandomAimError.x, RandomAimError.x),
                                                      UnityEngine.Random.Range(-RandomAimError.y, RandomAimError.y),
                                                      UnityEngine.Random.Range(-RandomAimError.z, RandomAimError.z));
        scheduleNextStrafe();

        _targetDistanceToPlayer = TargetDistanceToPlayer.GetRandomValue();
        _timeToPickNewTargetDistance = Time.time + TimeToStayAtTargetDistance.GetRandomValue();
    }

    /// <summary>
    /// Sets the next strafe window after a random wait, with a 50/50 side; e.g. at time 5 with a 3
    /// s wait and a 2 s duration it strafes from 8 to 10.
    /// </summary>
    private void scheduleNextStrafe()
    {
        _startStrafe = Time.time + WaitbetweenStrafes.GetRandomValue();
        _strafeRight = UnityEngine.Random.Range(0, 2) == 0;
        _endStrafe = _startStrafe + StrafeDuration.GetRandomValue();
    }

    void Update()
    {
        // While there is no player the whole update is skipped, but deadlines based on Time.time
        // keep passing.
        _playerTransform = CharacterTracker.Instance.GetPlayerTransform();
        if (_playerTransform == null)
        {
            return;
        }

        var aimTargetPosition = _playerTransform.position + _aimOffset;

        var vecToPlayerDiff = aimTargetPosition - transform.position;
        float distToPlayer = vecToPlayerDiff.magnitude;

        var relativeRotationAngle = WorldQueries.GetRotationYFromDirection(vecToPlayerDiff);

        // DeltaAngle returns the shortest signed turn, so facing 350 with the player at 10 gives
        // +20 rather than -340.
        float horDiff = Mathf.DeltaAngle(transform.eulerAngles.y, relativeRotationAngle);
        _character.SetHorizontalCursorMovement(horDiff * HorzinotalCursorMovementPerRelativeRotation);

        // The side key is held on every frame after _startStrafe until the frame after _endStrafe,
        // when a new window is scheduled.
        if (AllowStrafing && Time.time > _startStrafe)
        {
            if (_strafeRight)
            {
                _character.SetRightKeyDown(true);
            }
            else
            {
                _character.SetLeftKeyDown(true);
            }

            if (Time.time > _endStrafe)
            {
                scheduleNextStrafe();
            }
        }

        if (AllowMovingTowardsPlayer)
        {
            // Example: a target of 12 and a buffer of 1 walk forward beyond 13, back off under 11,
            // and stand still between.
            if (distToPlayer > _targetDistanceToPlayer + TargetDistanceBuffer)
            {
                _character.SetUpKeyDown(true);
            }
            else if (distToPlayer < _targetDistanceToPlayer - TargetDistanceBuffer)
            {
                // Backing away is held off while a strafe is under way, so it never mixes with a
                // sideways slide.
                if (Time.time < _startStrafe || Time.time > _endStrafe)
                {
                    _character.SetDownKeyDown(true);
                }
            }

            if (Time.time > _timeToPickNewTargetDistance)
            {
                _targetDistanceToPlayer = TargetDistanceToPlayer.GetRandomValue();
                _timeToPickNewTargetDistance = Time.time + TimeToStayAtTargetDistance.GetRandomValue();
            }
        }

        // Samples the player's velocity every WaitBetweenAimMeasurements seconds with the shot's
        // random error added to the measured displacement; e.g. a 2 m move plus 0.5 m of error
        // over 0.5 s gives 5 m/s.
        if (UsePredictiveAiming && Time.time > _lastAimTime + WaitBetweenAimMeasurements)
        {
            float timeElapsed = Time.time - _lastAimTime;
            Vector3 diff = _playerTransform.position - _lastPlayerPosition + _randomAimErrorAppliedToThisAim;
            _estimatedPlayerVelocity = diff / timeElapsed;
            _lastPlayerPosition = _playerTransform.position;
            _lastAimTime = Time.time;
        }

        // Between _nextStartAim and _nextAttack the head and launch speed track the target; the
        // first frame at or after _nextAttack fires instead.
        if (Time.time > _nextStartAim)
        {
            if (Time.time < _nextAttack)
            {
                if (UsePredictiveAiming)
                {
                    // Leading: flight time is horizontal distance over horizontal launch speed,
                    // e.g. 10 m at 7 m/s is about 1.43 s, and the target is shifted by the
                    // estimated velocity times that time.
                    float velocityBeingUsedForFire = getFireVelocityHorizontal(vecToPlayerDiff);
                    float timeToArriveHorizontal = new Vector3(vecToPlayerDiff.x, 0.0f, vecToPlayerDiff.z).magnitude / velocityBeingUsedForFire;
                    vecToPlayerDiff += _estimatedPlayerVelocity * timeToArriveHorizontal;

                    distToPlayer = vecToPlayerDiff.magnitude;

                    float currentRotY = WorldQueries.GetRotationYFromDirection(transform.forward);
                    relativeRotationAngle = WorldQueries.GetRotationYFromDirection(vecToPlayerDiff);
                    horDiff = Mathf.DeltaAngle(currentRotY, relativeRotationAngle);
                }

                // Both values are pushed on every aiming frame, and MortarWalker fires with
                // whichever speed was set last.
                _mortarWalker.RotateHeadTowards(horDiff);
                _mortarWalker.SetProjectileVelocity(getFireVelocity(vecToPlayerDiff));
            }
            else
            {
                // The attack key stays down until a later frame that falls before the new
                // _nextStartAim releases it through the else branch; a fresh random error is drawn
                // for the next shot.
                _character.SetAttackKeyDown(true);
                _nextAttack = Time.time + WaitBetweenAttacks.GetRandomValue();
                _nextStartAim = _nextAttack - AimTimeBeforeAttack.GetRandomValue();
                _randomAimErrorAppliedToThisAim = new Vector3(UnityEngine.Random.Range(-RandomAimError.x, RandomAimError.x),
                                                              UnityEngine.Random.Range(-RandomAimError.y, RandomAimError.y),
                                                              UnityEngine.Random.Range(-RandomAimError.z, RandomAimError.z));
            }
        }
        else
        {
            _character.SetAttackKeyDown(false);
        }
    }

    /// <summary>
    /// Solves the launch speed that lands a shot at the target for the barrel's current elevation
    /// θ: v = sqrt(g·d²/(2·(d·tanθ − h)))/cosθ, with d the horizontal and h the vertical distance
    /// from the muzzle. Example: θ 45°, d 10, h 0, g 9.81 gives sqrt(49.05)/0.707 ≈ 9.9.
    /// </summary>
    private float getFireVelocity(Vector3 playerPositionDiff)
    {
        Vector3 diff = transform.position + playerPositionDiff - _mortarWalker.GetFirePosition();
        float horDist = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);
        Vector3 fireDirection = _mortarWalker.GetFireDirection();
        var adjustedForward = new Vector3(fireDirection.x, 0.0f, fireDirection.z);
        float adjustedForwardMagnitude = adjustedForward.magnitude;
        float upDiff = fireDirection.y;
        float rotX = Mathf.Atan2(upDiff, adjustedForwardMagnitude);
        // The absolute value keeps the root real, and an exact zero becomes 0.01 so the division
        // stays finite; the cosine gets the same guard.
        float denom = Mathf.Abs(horDist * Mathf.Tan(rotX) - diff.y);
        if (denom == 0)
        {
            denom = 0.01f;
        }

        float denomCos = Mathf.Abs(Mathf.Cos(rotX));
        if (denomCos == 0)
        {
            denomCos = 0.01f;
        }

        float velocity = Mathf.Sqrt(0.5f * Physics.gravity.magnitude * horDist * horDist / denom) / denomCos;
        return velocity;
    }

    /// <summary>
    /// Horizontal part of the launch speed, v·cosθ, e.g. 9.9 at 45° is about 7; used only to
    /// estimate flight time for leading.
    /// </summary>
    private float getFireVelocityHorizontal(Vector3 playerPositionDiff)
    {
        Vector3 fireDirection = _mortarWalker.GetFireDirection();
        var adjustedForward = new Vector3(fireDirection.x, 0.0f, fireDirection.z);
        float upDiff = fireDirection.y;
        float rotX = Mathf.Atan2(upDiff, adjustedForward.magnitude);
        float velocity = getFireVelocity(playerPositionDiff);
        return velocity * Mathf.Abs(Mathf.Cos(rotX));
    }
}
