using UnityEngine;

/// <summary>
/// Base of ArrowProjectile and BulletProjectile.
/// </summary>
public class Projectile : MonoBehaviour
{
    public float VelocityMagnitude;

    protected bool _isFlying;
    protected Vector3 _velocity;

    public virtual void SetInactive()
    {
    }

    public virtual void StartFlying(Vector3 startPosition, Vector3 flyDirection, bool makeFlyBySound, Character owner)
    {
    }

    protected virtual void OnTriggerEnter(Collider otherCollider)
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnProjectileDeflected()
    {
    }

    public void DestroyProjectile()
    {
    }
}
