/*
 * Drives a FirstPersonMover as a sword enemy by setting its input flags each frame from the
 * player's position. After a fall it presses one random direction key per frame and does nothing
 * else. Otherwise it turns toward the player, strafes on a timer, runs in while farther than
 * RunForwardUntilRange and swings on a random cadence inside MaxRangeToAttack. With undamaged legs
 * it also jumps on a timer and presses jump again while airborne at kick intervals.
 */
using System;
using UnityEngine;

public class AISwordsmanController : AIController
{
    public float RunForwardUntilRange = 3.0f;
    public float MaxRangeToAttack = 5.0f;
    public float HorzinotalCursorMovementPerRelativeRotation;
    public MinMaxRange WaitBetweenAttacks;
    public MinMaxRange WaitBetweenJumps;
    public MinMaxRange JumpKickFrequency;
    public MinMaxRange StrafeDuration;
    public MinMaxRange WaitbetweenStrafes;
    public bool AllowStrafing;

    private FirstPersonMover _firstPersonMover;

    private Transform _playerTransform;
    private float _nextAttack;
    private float _nextJump;
    private float _nextKickAttempt;
    private float _startStrafe;
    private float _endStrafe;
    private bool _strafeRight;

    void OnDisable()
    {
        // Restores the sword as the equipped weapon; _firstPersonMover is only assigned in
        // OnEnable, so this relies on OnEnable having run.
        _firstPersonMover.SetEquippedWeaponType(WeaponType.Sword);
    }
    void OnEnable()
    {
        _firstPersonMover = GetComponent<FirstPersonMover>();

        _nextAttack = Time.time + WaitBetweenAttacks.GetRandomValue();
        _nextJump = Time.time + WaitBetweenJumps.GetRandomValue();
        scheduleNextStrafe();
    }

    private void scheduleNextStrafe()
    {
        _startStrafe = Time.time + WaitbetweenStrafes.GetRandomValue();
        _strafeRight = UnityEngine.Random.Range(0, 2) == 0;
        _endStrafe = _startStrafe + StrafeDuration.GetRandomValue();
    }

    void Update()
    {
        _playerTransform = CharacterTracker.Instance.GetPlayerTransform();
        if (_playerTransform == null)
        {
            return;
        }

        if (_firstPersonMover.HasFallenDown())
        {
            // Range(0, 4) returns 0 to 3, so each direction key has a one-in-four chance per
            // frame.
            int up = UnityEngine.Random.Range(0, 4);
            if (up == 0)
            {
                _firstPersonMover.SetUpKeyDown(true);
            }
            else if (up == 1)
            {
                _firstPersonMover.SetDownKeyDown(true);
            }
            else if (up == 2)
            {
                _firstPersonMover.SetRightKeyDown(true);
            }
            else if (up == 3)
            {
                _firstPersonMover.SetLeftKeyDown(true);
            }
            return;
        }

        var vecToPlayerDiff = _playerTransform.position - transform.position;
        float distToPlayer = vecToPlayerDiff.magnitude;

        var relativeRotationAngle = WorldQueries.GetRotationYFromDirection(vecToPlayerDiff);
        float horDiff = Mathf.DeltaAngle(transform.eulerAngles.y, relativeRotationAngle);

        if (AllowStrafing && Time.time > _startStrafe)
        {
            if (_strafeRight)
            {
                _firstPersonMover.SetRightKeyDown(true);
            }
            else
            {
                _firstPersonMover.SetLeftKeyDown(true);
            }

            if (Time.time > _endStrafe)
            {
                scheduleNextStrafe();
            }
        }

        _firstPersonMover.SetHorizontalCursorMovement(horDiff * HorzinotalCursorMovementPerRelativeRotation);

        // Between RunForwardUntilRange and MaxRangeToAttack it both advances and may attack; with
        // the defaults that is 3 to 5.
        if (distToPlayer > RunForwardUntilRange)
        {
            _firstPersonMover.SetUpKeyDown(true);
        }

        if (distToPlayer < MaxRangeToAttack)
        {
            if (Time.time > _nextAttack)
            {
                _firstPersonMover.SetAttackKeyDown(true);
                _nextAttack = Time.time + WaitBetweenAttacks.GetRandomValue();
                // A swing also pushes the next airborne jump press back by a fresh attack wait.
                _nextKickAttempt = Time.time + WaitBetweenAttacks.GetRandomValue();
            }
            else
            {
                _firstPersonMover.SetAttackKeyDown(false);
            }
        }

        if (!_firstPersonMover.HasLegDamage())
        {
            if (!_firstPersonMover.IsJumping())
            {
                // A ground jump schedules the first airborne press after JumpKickFrequency, and
                // each later press in the air re-arms that timer.
                if (Time.time > _nextJump)
                {
                    _firstPersonMover.SetJumpKeyDown(true);
                    _nextJump = Time.time + WaitBetweenJumps.GetRandomValue();
                    _nextKickAttempt = Time.time + JumpKickFrequency.GetRandomValue();
                }
            }
            else
            {
                if (Time.time > _nextKickAttempt)
                {
                    _firstPersonMover.SetJumpKeyDown(true);
                    _nextKickAttempt = Time.time + JumpKickFrequency.GetRandomValue();
                }
            }
        }
    }
}
