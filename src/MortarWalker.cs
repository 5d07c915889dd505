/*
 * A walking mortar driven through input flags. Each Update moves it along its own axes, fires a
 * projectile along the barrel at the speed last passed to SetProjectileVelocity, levels its legs
 * against body tilt, and turns the body in timed steps when the head has swung more than 10
 * degrees. RotateHeadTowards eases the head toward a requested yaw and a 45-degree pitch, and
 * every Update decays both back toward zero. Losing the power crystal triggers the ExplodeWhenCut.
 */
using System.Collections.Generic;
using UnityEngine;

public class MortarWalker : Character
{
    public float CursorRotationSpeedHorizontal;
    public Transform[] LegRotatorsR;
    public Transform[] LegRotatorsL;
    public Transform Head;
    public Transform ProjectileSpawnPoint;
    public float HeadRotationSpeed;
    public float HeadRotationRestoreSpeed;
    public ParticleSystem FireVFX;
    public float MaxLegTiltAdjustment;
    public float LegAdjustmentPerBodyTilt;
    public float TimeBetweenRotations;
    public float TimeToRotate;
    public ExplodeWhenCut Exploder;

    private Animator _animator;
    private float _relativeHeadRotationY;
    private float _relativeHeadRotationX;
    private float _projectileVelocity;
    private float _lastRotationTime;
    private float _rotationSpeed;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
    }

    protected override void Update()
    {
        base.Update();
        if (!IsAlive())
        {
            return;
        }

       bool isMoving = false;
       Vector3 movementDirection = Vector3.zero;

        // Forward wins over back and right over left when both are held.
        if (_upKeyDown)
        {
            movementDirection += transform.forward;
            isMoving = true;
        }
        else if (_downKeyDown)
        {
            movementDirection -= transform.forward;
            isMoving = true;
        }

        if (_rightKeyDown)
        {
            movementDirection += transform.right;
            isMoving = true;
        }
        else if (_leftKeyDown)
        {
            movementDirection -= transform.right;
            isMoving = true;
        }

        if (_attackKeyDown)
        {
            var projectile = ProjectileManager.Instance.CreateMortarProjectile();
            projectile.transform.position = ProjectileSpawnPoint.position;
            projectile.transform.eulerAngles = ProjectileSpawnPoint.eulerAngles;
            // Launch velocity is the barrel axis times the speed set by the controller; a speed
            // that was never set stays zero.
            projectile.GetComponent<Rigidbody>().velocity = GetFireDirection() * _projectileVelocity;
            FireVFX.Play();
            _animator.Play("Fire", 0, 0.0f);
            AudioManager.Instance.PlayClipAtTransform(AudioLibrary.Instance.MortarFire, ProjectileSpawnPoint, 0.0f, false);
        }

        // Tilt is the larger of pitch and roll mapped to -180..180, so an x angle of 350 counts as
        // 10 degrees.
        float angleX = Mathf.Max(Mathf.Abs(Mathf.DeltaAngle(0.0f, transform.eulerAngles.x)), Mathf.Abs(Mathf.DeltaAngle(0.0f, transform.eulerAngles.z)));

        // Example: 10 degrees of tilt at 2 per degree with a cap of 15 gives 15; left legs get the
        // negative and right legs the positive value.
        float adjustment = Mathf.Min(MaxLegTiltAdjustment, angleX * LegAdjustmentPerBodyTilt);
        for (int i = 0; i < LegRotatorsL.Length; i++)
        {
            LegRotatorsL[i].localEulerAngles = new Vector3(0.0f, 0.0f, -adjustment);
        }
        for (int i = 0; i < LegRotatorsR.Length; i++)
        {
            LegRotatorsR[i].localEulerAngles = new Vector3(0.0f, 0.0f, adjustment);
        }

        // A turn starts once the head is more than 10 degrees off and TimeBetweenRotations has
        // passed; its speed covers the head's yaw in TimeToRotate, e.g. 30 degrees over 0.5 s is
        // 60 per second, and the body does not translate while it runs.
        if (Mathf.Abs(_relativeHeadRotationY) > 10.0f && Time.time > _lastRotationTime + TimeBetweenRotations)
        {
            _lastRotationTime = Time.time;
            _rotationSpeed = _relativeHeadRotationY / TimeToRotate;
            _animator.Play("RotateRight", 0, 0.0f);
        }

        if (Time.time > _lastRotationTime && Time.time < _lastRotationTime + TimeToRotate)
        {
            transform.localEulerAngles += new Vector3(0.0f, _rotationSpeed * Time.deltaTime, 0.0f);
        }
        else if (isMoving)
        {
            transform.position = transform.position + MaxSpeed * movementDirection * Time.deltaTime;
        }

        _animator.SetBool("IsMoving", isMoving);

        // The head cancels the body's pitch and roll and adds its own relative pitch and yaw.
        Head.localEulerAngles = new Vector3(- transform.localEulerAngles.x + _relativeHeadRotationX, _relativeHeadRotationY, -transform.localEulerAngles.z);

        float headRestoreSpeed = Time.deltaTime * HeadRotationRestoreSpeed;
        // Per-frame decay, e.g. a restore speed of 2 at 0.02 s multiplies both angles by 0.96.
        _relativeHeadRotationY *= (1.0f - headRestoreSpeed);
        _relativeHeadRotationX *= (1.0f - headRestoreSpeed);

        _downKeyDown = false;
        _upKeyDown = false;
        _leftKeyDown = false;
        _rightKeyDown = false;
        _jumpKeyDown = false;
        _verticalCursorMovement = 0.0f;
        _horizontalCursorMovement = 0.0f;
    }

    public Vector3 GetFireDirection()
    {
        // The spawn point's up axis is the barrel axis, used both for aiming and as the launch
        // direction.
        return ProjectileSpawnPoint.up;
    }

    public Vector3 GetFirePosition()
    {
        return ProjectileSpawnPoint.position;
    }

    public void SetProjectileVelocity(float value)
    {
        _projectileVelocity = value;
    }

    protected override void onDeath()
    {
        base.onDeath();
        _animator.enabled = false;
    }

    /// <summary>
    /// Blends toward the requested yaw by Time.deltaTime·HeadRotationSpeed per call, e.g. 0.1 keeps
    /// 90% of the old angle and adds 10% of the new; pitch blends toward 45 the same way.
    /// </summary>
    public void RotateHeadTowards(float relativeRotationY)
    {
        float headRestoreSpeed = Time.deltaTime * HeadRotationSpeed;
        _relativeHeadRotationY = _relativeHeadRotationY * (1.0f - headRestoreSpeed) + headRestoreSpeed * relativeRotationY;
        _relativeHeadRotationX = _relativeHeadRotationX * (1.0f - headRestoreSpeed) + headRestoreSpeed * 45.0f;
    }

    public override void OnBodyPartsDamaged(MechBodyPart damagedBodyPart, List<MechBodyPart> disconnectedBodyParts, Vector3 impactDirection, int attackID, bool knockbackOnImpact)
    {
        base.OnBodyPartsDamaged(damagedBodyPart, disconnectedBodyParts, impactDirection, attackID, knockbackOnImpact);
        for (int i = 0; i < disconnectedBodyParts.Count; i++)
        {
            // Only the first power crystal found triggers the explosion in each call.
            if (disconnectedBodyParts[i].PartType == MechBodyPartType.PowerCrystal)
            {
                Exploder.Explode(attackID, impactDirection);
                break;
            }
        }
    }
}
