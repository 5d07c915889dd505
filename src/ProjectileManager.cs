/*
 * A singleton that creates pooled projectiles and effects. Each Create method takes an instance
 * from its pool and readies it: arrows are made inactive, mortar rounds are initialized, and
 * shrapnel starts flying with no owner. Effects start their particle systems and schedule their
 * return to the pool after the particle duration.
 */
using UnityEngine;

public class ProjectileManager : Singleton<ProjectileManager>
{
    public float ArrowEnergyCost;

    public PooledPrefab ArrowPool;
    public PooledPrefab ArrowGroundImpactVFXPool;
    public PooledPrefab MortarProjectilePool;
    public PooledPrefab MortarExplosionVFXPool;
    public PooledPrefab MortarExplosionShrapnelPool;

    /// <summary>
    /// Clears the arrow, mortar and shrapnel pools. The effect pools return their own instances
    /// through the countdown set at creation.
    /// </summary>
    public void DestroyAllProjectiles()
	{
		ArrowPool.DestroyAllObjects();
		MortarProjectilePool.DestroyAllObjects();
        MortarExplosionShrapnelPool.DestroyAllObjects();
    }

	// Projectile -----

	public ArrowProjectile CreateInactiveArrow()
	{
        Transform instance = ArrowPool.InstantiateNewObject();
        ArrowProjectile foundArrow = instance.GetComponent<ArrowProjectile>();
        // Arrows come back inactive, so the caller must set them up and launch them.
        foundArrow.SetInactive();
        return foundArrow;
    }

    public float GetArrowVelocity()
    {
        // The speed is read from the prefab, so no arrow has to be spawned to get it.
        return ArrowPool.Prefab.GetComponent<Projectile>().VelocityMagnitude;
    }

    public void CreateArrowGroundImpactVFX(Vector3 position, Vector3 arrowFlyDirection)
	{
		Transform instance = ArrowGroundImpactVFXPool.InstantiateNewObject();
		ParticleSystem particleSys = instance.GetComponent<ParticleSystem>();
		particleSys.Play();
		instance.transform.position = position;
		instance.transform.forward = arrowFlyDirection;
		// The instance returns to its pool once the particle system's duration has passed.
		instance.GetComponent<DestroyPooledAfterWait>().StartCountdown(particleSys.duration);
	}

    public MortarProjectile CreateMortarProjectile()
    {
        Transform instance = MortarProjectilePool.InstantiateNewObject();
        MortarProjectile foundProjectile = instance.GetComponent<MortarProjectile>();
        foundProjectile.Initialize();

        return foundProjectile;
    }

    public void CreateMortarExplodeVFX(Vector3 position)
    {
        Transform instance = MortarExplosionVFXPool.InstantiateNewObject();
        ParticleSystem particleSys = instance.GetComponent<ParticleSystem>();
        particleSys.Play();
        instance.transform.position = position;
        instance.GetComponent<DestroyPooledAfterWait>().StartCountdown(particleSys.duration);
        // Restarting the "Explode" state at normalized time 0 on layer 0 keeps a reused instance
        // from resuming an earlier animation.
        instance.GetComponent<Animator>().Play("Explode", 0, 0f);
    }

    public BulletProjectile CreateMortarShrapnel(Vector3 startPosition, Vector3 flyDirection)
    {
        Transform instance = MortarExplosionShrapnelPool.InstantiateNewObject();
        BulletProjectile foundProjectile = instance.GetComponent<BulletProjectile>();
        // Shrapnel flies with no owner and no fly-by sound.
        foundProjectile.StartFlying(startPosition, flyDirection, false, null);
        return foundProjectile;
    }
}
