/*
 * A flying robot that carries garbage. Its attack key toggles between collecting when empty and
 * dropping everything into the chute state when holding, and held pieces are pulled toward
 * GarbageAttachPoint each frame. SetTargetMovePosition starts a straight flight at MaxSpeed whose
 * callback fires once on arrival. Death, which any disconnected non-torso part causes, releases
 * the pieces as ready to collect and notifies GarbageManager. Movement keys and cursor values are
 * cleared at the end of every Update, so a controller must set them again each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GarbageRobot : Character
{
    public float CursorRotationSpeedHorizontal;
    public float CursorRotationSpeedVertical;
    public Transform GarbageAttachPoint;
    public ParticleSystem CollectParticleSystem;
    public float RadiusToPickUpGarbage;
    public int MaxPiecesToPickUp;
    public float MoveStopDistance;
    public Rotator PropellerRotator;

    private Vector3 _positionLastFrame;
    private List<GarbageTarget> _attachedGarbagePieces;
    private bool _isMoving;
    private Vector3 _targetMovePosition;
    private Action _moveArrivedCallback;
    private WorldAudioSource _helicopterAudio;

    protected override void Awake()
    {
        base.Awake();
        _attachedGarbagePieces = new List<GarbageTarget>();
        GarbageAttachPoint.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_helicopterAudio != null)
        {
            _helicopterAudio.StopPlaying();
            _helicopterAudio = null;
        }
    }

    protected override void onDeath()
    {
        base.onDeath();

        if (PropellerRotator != null)
        {
            // Removes only the Rotator component; the propeller object itself stays.
            Destroy(PropellerRotator);
            PropellerRotator = null;
        }

        dropAllGarbage(GarbageState.ReadyToCollect);

        if (_helicopterAudio != null)
        {
            _helicopterAudio.StopPlaying();
            _helicopterAudio = null;
        }

        Singleton<GarbageManager>.Instance.OnRobotKilled();
    }

    public override void OnBodyPartsDamaged(MechBodyPart damagedBodyPart, List<MechBodyPart> disconnectedBodyParts, Vector3 impactDirection, int attackID, bool knockbackOnImpact)
    {
        base.OnBodyPartsDamaged(damagedBodyPart, disconnectedBodyParts, impactDirection, attackID, knockbackOnImpact);        
        for (int i = 0; i < disconnectedBodyParts.Count; i++)
        {
            // Losing any part other than the torso counts as death; losing only torso parts leaves
            // the robot alive.
            if (disconnectedBodyParts[i].PartType != MechBodyPartType.Torso)
            {
                _isAlive = false;
            }
        }
        if (!IsAlive())
        {
            onDeath();
        }
        else
        {
            GetComponent<EnemySpeaker>().PlaySpeech("GarbageRobotDamage");
        }
    }

    public void SetTargetMovePosition(Vector3 targetPosition, Action arrivedCallback)
    {
        _targetMovePosition = targetPosition;
        _moveArrivedCallback = arrivedCallback;
        _isMoving = true;
    }

    protected override void Update()
    {
        base.Update();
        if (!IsAlive())
        {
            return;
        }

        // The attack key is consumed at once, so each press toggles collect or drop exactly once.
        if (_attackKeyDown)
        {
            _attackKeyDown = false;
            if (_attachedGarbagePieces.Count == 0)
            {
                var targets = Singleton<GarbageManager>.Instance.GetUnclaimedGarbageAround(GarbageAttachPoint.position, RadiusToPickUpGarbage);

                var ai = GetComponent<AIGarbageRobotController>();
                if (ai != null)
                {
                    var claimedTarget = ai.GetGarbageTarget();
                    if (claimedTarget != null)
                    {
                        // The target claimed by the AI goes to the front so it is taken first;
                        // e.g. with MaxPiecesToPickUp 3 the robot takes it plus the first two
                        // found nearby.
                        targets.Insert(0, claimedTarget);
                    }
                }

                for (int i = 0; i < MaxPiecesToPickUp && i < targets.Count; i++)
                {
                    _attachedGarbagePieces.Add(targets[i]);
                    // Pieces are parented to the robot keeping their world position, then drawn
                    // toward the attach point by MoveTowards each frame.
                    targets[i].transform.SetParent(transform, true);
                    targets[i].SetCarrier(this);
                }

                GetComponent<EnemySpeaker>().PlaySpeechIfGoodTime("GarbageRobotCollect");
            }
            else
            {
                dropAllGarbage(GarbageState.InGarbageShute);
            }

            // Particles run only while something is held after the toggle.
            if (HasGarbageAttached())
            {
                CollectParticleSystem.Play();
            }
            else
            {
                CollectParticleSystem.Stop();
            }
        }

        for (int i = 0; i < _attachedGarbagePieces.Count; i++)
        {
            _attachedGarbagePieces[i].MoveTowards(GarbageAttachPoint.position);
        }

        if (_isMoving)
        {
            var diff = _targetMovePosition - transform.position;
            if (diff.magnitude > MoveStopDistance)
            {
                // The step is clamped to the remaining distance, e.g. at speed 10 and a 0.1 s
                // frame with 0.6 m left the robot moves 0.6 m rather than 1 m.
                float moveDistance = MaxSpeed * Time.deltaTime;
                if (moveDistance > diff.magnitude)
                {
                    moveDistance = diff.magnitude;
                }
                transform.position = transform.position + diff.normalized * moveDistance;

                // Only yaw follows the direction of travel, so climbs and descents do not tilt the
                // body.
                float rotY = WorldQueries.GetRotationYFromDirection(diff);
                transform.eulerAngles = new Vector3(0.0f, rotY, 0.0f);
            }
            else
            {
                _isMoving = false;
                // The callback is cleared before it fires, so each move reports arrival only once
                // and the callback may start the next move.
                Action arrivedCallback = _moveArrivedCallback;
                _moveArrivedCallback = null;
                if (arrivedCallback != null)
                {
                    arrivedCallback();
                }
            }
        }

        _downKeyDown = false;
        _upKeyDown = false;
        _leftKeyDown = false;
        _rightKeyDown = false;
        _jumpKeyDown = false;
        _verticalCursorMovement = 0.0f;
        _horizontalCursorMovement = 0.0f;
    }

    private void dropAllGarbage(GarbageState newState)
    {
        // Pieces go back under GarbageWorldRoot in place and lose their carrier before the list is
        // emptied.
        for (int i = 0; i < _attachedGarbagePieces.Count; i++)
        {
            _attachedGarbagePieces[i].State = newState;
            _attachedGarbagePieces[i].transform.SetParent(GarbageWorldRoot.Instance.transform, true);
            _attachedGarbagePieces[i].SetCarrier(null);
        }

        _attachedGarbagePieces.Clear();
    }

    public bool HasGarbageAttached()
    {
        return _attachedGarbagePieces.Count > 0;
    }
}
