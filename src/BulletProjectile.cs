/*
 * A projectile that records damageable mech body parts its trigger hits while it flies. On the
 * next Update it tries to stab each recorded part along the path from an older position to the
 * current one. On the first success it can knock the part's owner down, and it then destroys
 * itself. Otherwise it shifts its two stored positions forward.
 */
using System.Collections.Generic;
using PicaVoxel;
using UnityEngine;

public class BulletProjectile : Projectile
{
    public bool ApplyKnockDown;
    public int VoxelDestructionRadius;
    public float KnockdownMultiplier = 1f;

    private Vector3 _lastPosition1;
    private Vector3 _lastPosition2;

    protected List<MechBodyPart> _bodyPartsHit = new List<MechBodyPart>();

    public override void StartFlying(Vector3 startPosition, Vector3 flyDirection, bool makeFlyBySound, Character owner)
    {
        base.StartFlying(startPosition, flyDirection, makeFlyBySound, owner);
        // Both stored positions start at the launch point, and the hit list is emptied because a
        // pooled instance may still hold hits from an earlier flight.
        _lastPosition1 = _lastPosition2 = transform.position;
        _bodyPartsHit.Clear();
    }

    protected override void OnTriggerEnter(Collider otherCollider)
    {
        base.OnTriggerEnter(otherCollider);
        if (_isFlying == false)
        {
            return;
        }
        Chunk foundChunk = otherCollider.GetComponent<Chunk>();

        if (foundChunk != null)
        {
            MechBodyPart foundBodyPart = foundChunk.transform.parent.parent.parent.GetComponent<MechBodyPart>();

            if (foundBodyPart != null)
            {
                if (foundBodyPart.CanBeDamaged == true)
                {
                    // A part that enters again is added again, and entries stay after a failed
                    // stab, so they are retried on each later Update.
                    _bodyPartsHit.Add(foundBodyPart);
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (_isFlying == false)
        {
            return;
        }

        if (_bodyPartsHit.Count > 0)
        {
            for(int loop=0;loop< _bodyPartsHit.Count;loop++)
            {
                FirstPersonMover limbOwner = _bodyPartsHit[loop].transform.GetComponentInParent<FirstPersonMover>();
                // _lastPosition1 lags two Updates behind, so the stab segment covers roughly the
                // last two frames of travel. Each stab attempt takes a new attack ID.
                bool stabSucceeded = _bodyPartsHit[loop].TryStabVolume(_lastPosition1, transform.position, Singleton<AttackManager>.Instance.GetNextAttackID(), VoxelDestructionRadius);

                if (stabSucceeded == true)
                {
                    if (ApplyKnockDown == true && limbOwner != null)
                    {
                        limbOwner.SendFalling(_velocity.normalized, KnockdownMultiplier);
                    }

                    DestroyProjectile();
                    // Returning here skips the position shift for a projectile that was just
                    // destroyed.
                    return;
                }
            }
        }

        _lastPosition1 = _lastPosition2;
        _lastPosition2 = transform.position;
    }
}
