/*
 * Builds the prefabs for the arrow, the shrapnel and the mortar shell with its explosion, and for
 * the severed body part. It then hands them to a ProjectileManager and a SeveredVolumeGenerator
 * made under the given prefabs parent. Each projectile gets its own component, a kinematic
 * Rigidbody and a trigger Collider through the shared helper. The arrow and the shrapnel are built
 * first because the manager's pools point at their GameObjects.
 */
using UnityEngine;

/// <summary>
/// The pooled projectiles and effects, and the severed part that a cut sends flying.
/// </summary>
public static partial class GameScene
{
    static PooledPrefab pool(GameObject prefab)
    {
        // Keeps only the prefab's transform, and each call makes a new PooledPrefab, so passing
        // one prefab twice gives two separate pool records.
        return new PooledPrefab { Prefab = prefab.transform };
    }

    static GameObject effect(string name, float duration)
    {
        GameObject effect = prefab(name);
        effect.AddComponent<ParticleSystem>().duration = duration;
        effect.AddComponent<DestroyPooledAfterWait>();
        return effect;
    }

    static T projectile<T>(string name, float speed, Vector3 size) where T : Projectile
    {
        GameObject projectile = prefab(name);
        T component = projectile.AddComponent<T>();
        component.VelocityMagnitude = speed;
        projectile.AddComponent<Rigidbody>().isKinematic = true;
        Collider collider = projectile.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = true;
        return component;
    }

    static void buildProjectiles(Transform prefabs)
    {
        ArrowProjectile arrow = projectile<ArrowProjectile>("Arrow", 30f, new Vector3(0.05f, 0.05f, 0.8f));
        arrow.BladeTransform = Node("Blade", arrow.transform, new Vector3(0f, 0f, 0.4f));
        // The Blade node sits 0.4 ahead of the centre, half of the arrow's 0.8-long collider, so
        // the cut area is at the tip; its end points at x -0.1 and 0.1 span the area's 0.2 width.
        arrow.BladeCutArea = bladeCutArea(arrow.BladeTransform, Vector3.zero, new Vector3(0.2f, 0.05f, 0.1f), new Vector3(-0.1f, 0f, 0f), new Vector3(0.1f, 0f, 0f));
        BulletProjectile shrapnel = projectile<BulletProjectile>("Shrapnel", 15f, new Vector3(0.1f, 0.1f, 0.1f));
        shrapnel.ApplyKnockDown = true;
        shrapnel.VoxelDestructionRadius = 1;
        shrapnel.KnockdownMultiplier = 0.5f;

        GameObject shell = prefab("MortarProjectile");
        MortarProjectile mortar = shell.AddComponent<MortarProjectile>();
        mortar.TimeToLiveAfterLand = 1.5f;
        // Each shell is set to make eight shrapnel pieces, which is why the shrapnel prefab gets a
        // pool of its own below.
        mortar.NumShrapnelsToCreate = 8;
        mortar.KnockbackRange = 3f;
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        shell.AddComponent<PooledPrefabReference>();
        GameObject explosion = effect("MortarExplosionVFX", 1f);
        var explode = new RuntimeAnimatorController();
        // A single one-second Explode state, the same length as the effect's one-second duration.
        explode.State("Explode", 1f);
        explosion.AddComponent<Animator>().runtimeAnimatorController = explode;

        Make<ProjectileManager>("ProjectileManager", m =>
        {
            m.ArrowEnergyCost = 1f;
            m.ArrowPool = pool(arrow.gameObject);
            m.ArrowGroundImpactVFXPool = pool(effect("ArrowGroundImpactVFX", 1f));
            m.MortarProjectilePool = pool(shell);
            m.MortarExplosionVFXPool = pool(explosion);
            m.MortarExplosionShrapnelPool = pool(shrapnel.gameObject);
        }, prefabs);

        GameObject severed = prefab("SeveredBodyPart");
        severed.AddComponent<Rigidbody>();
        severed.AddComponent<PlaySoundOnHitGround>();
        severed.AddComponent<GarbageTarget>();
        // The severed part's volume starts as one voxel in each direction, with the last argument
        // false.
        VoxelBox("Volume", severed.transform, Vector3.zero, 1, 1, 1, false);
        Make<SeveredVolumeGenerator>("SeveredVolumeGenerator", g =>
        {
            g.SeveredPartVelocity = 3f;
            g.SeveredBodyPartPrefab = severed.transform;
        }, prefabs);
    }
}
