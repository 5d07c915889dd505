/*
 * A pooled mortar round. Initialize records the firing time, and the first collision after a short
 * delay marks the round as landed, plays the landing sound and schedules detonation. On
 * detonation, Update returns the round to its pool, spawns the explosion effect, sound and
 * shrapnel, and knocks over upright characters in range.
 */
using UnityEngine;
using System;
public class MortarProjectile : MonoBehaviour
{
    public float TimeToLiveAfterLand;
    public int NumShrapnelsToCreate;
    public float KnockbackRange;

    private float _timeToDetonate;
    private float _timeFired;
    private bool _hasLanded;

    public void Initialize()
    {
        // Initialize must run on every reuse from the pool, because it resets the landed flag.
        _hasLanded = false;
        _timeFired = Time.time;
    }

    void OnCollisionEnter(Collision collision)
    {
        // The 0.2 second grace period ignores collisions just after firing.
        if (_hasLanded == false && Time.time > _timeFired + 0.2f)
        {
            _hasLanded = true;
            Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.MortarProjectileLand, transform, 0, false);
            _timeToDetonate = Time.time + TimeToLiveAfterLand;
        }
    }

    void Update()
    {
        if (_hasLanded == true)
        {
            if (Time.time > _timeToDetonate)
            {
                // The round goes back to its pool first, and its position is still read afterwards
                // to place the effects.
                GetComponent<PooledPrefabReference>().OwnerPool.DestroyObject(gameObject, true);
                Singleton<ProjectileManager>.Instance.CreateMortarExplodeVFX(transform.position);
                Singleton<AudioManager>.Instance.PlayClipAtPosition(Singleton<AudioLibrary>.Instance.MortarExplosion, transform.position, 0, false);

                for (int loop=0;loop< NumShrapnelsToCreate;loop++)
                {
                    // Each horizontal component is drawn from -1 to 1 and the vertical one from
                    // 0.05 to 0.3, so shrapnel spreads mostly sideways with a slight lift.
                    Singleton<ProjectileManager>.Instance.CreateMortarShrapnel(transform.position, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.05f, 0.3f), UnityEngine.Random.Range(-1f, 1f)));
                }

                System.Collections.Generic.List<FirstPersonMover> victims = Singleton<CharacterTracker>.Instance.GetLivingUprightCharactersAround(transform.position, KnockbackRange);

                for (int loop=0;loop<victims.Count;loop++)
                {
                    // Each victim falls away from the blast, along the direction from the
                    // explosion to that victim.
                    victims[loop].SendFalling((victims[loop].transform.position - transform.position).normalized, 1f);
                }
            }
        }
    }
}
