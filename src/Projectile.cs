/*
 * StartFlying places and aims the projectile, and Update moves it each frame by a fixed velocity
 * until SetInactive clears the flying flag. OnTriggerEnter stops it on a Floor or an
 * Environment-tagged collider, with a ground-impact effect. It reverses the projectile when it
 * enters the SwordBlockArea of a living FirstPersonMover, other than its owner, that has
 * BlockSwords. Subclasses can hook SetInactive, OnProjectileDeflected and the Unity callbacks.
 * DestroyProjectile returns the projectile to its pool when it came from one, and destroys it
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// Base of ArrowProjectile and BulletProjectile: flies straight at VelocityMagnitude, stops in the
/// environment, and turns back off the sword of a blocker with BlockSwords.
/// </summary>
public class Projectile : MonoBehaviour
{
    public float VelocityMagnitude;

    protected bool _isFlying;
    protected Vector3 _velocity;

    Character _owner;

    public virtual void SetInactive()
    {
        _isFlying = false;
    }

    public virtual void StartFlying(Vector3 startPosition, Vector3 flyDirection, bool makeFlyBySound, Character owner)
    {
        transform.position = startPosition;
        transform.forward = flyDirection;
        // Normalizing keeps the speed at VelocityMagnitude whatever the length of the given
        // direction. A zero direction gives zero velocity.
        _velocity = flyDirection.normalized * VelocityMagnitude;
        _owner = owner;
        _isFlying = true;
        if (makeFlyBySound)
        {
            Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.ArrowFlyBy, transform, 0f, false);
        }
    }

    protected virtual void OnTriggerEnter(Collider otherCollider)
    {
        if (!_isFlying)
        {
            return;
        }
        if (otherCollider.GetComponent<Floor>() != null || otherCollider.tag == "Environment")
        {
            SetInactive();
            Singleton<ProjectileManager>.Instance.CreateArrowGroundImpactVFX(transform.position, _velocity.normalized);
            return;
        }
        SwordBlockArea blockArea = otherCollider.GetComponent<SwordBlockArea>();
        FirstPersonMover blocker = blockArea == null ? null : blockArea.GetComponentInParent<FirstPersonMover>();
        if (blocker != null && blocker != _owner && blocker.IsAlive() && blocker.HasUpgrade(UpgradeType.BlockSwords))
        {
            // The blocker now owns it, so the shooter's own block can send it back.
            _owner = blocker;
            _velocity = -_velocity;
            transform.rotation = Quaternion.LookRotation(_velocity, transform.up);
            OnProjectileDeflected();
            blocker.PlayBlockProjectileAnimation(transform);
        }
    }

    protected virtual void Update()
    {
        if (_isFlying)
        {
            // Movement uses scaled delta time, so the slow motion set by TimeManager slows
            // projectiles too.
            transform.position += _velocity * Time.deltaTime;
        }
    }

    protected virtual void OnProjectileDeflected()
    {
    }

    public void DestroyProjectile()
    {
        PooledPrefabReference reference = GetComponent<PooledPrefabReference>();
        if (reference != null)
        {
            // Deactivating instead of destroying leaves the instance free for the pool's next
            // InstantiateNewObject.
            reference.OwnerPool.DestroyObject(gameObject, true);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
