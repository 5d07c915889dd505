/*
 * Handles a cutting blade of another character touching this trigger while its owner lives: both
 * movers are told of the sword-on-sword hit and a block effect is made. The blade stays listed
 * until its cut ends, so one swing is met once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger in front of a character's body where another character's cutting sword meets this
/// one's; each swing is met once.
/// </summary>
public class SwordBlockArea : MonoBehaviour
{
    List<BladeCutArea> _bladesMet = new List<BladeCutArea>();

    void Update()
    {
        // Dropping a blade once its cut has ended, or once it is destroyed, lets its next swing be
        // met again.
        _bladesMet.RemoveAll(blade => blade == null || !blade.IsCuttingEnabled());
    }

    void OnTriggerStay(Collider otherCollider)
    {
        // A blade already inside when its cut begins raises no enter event, so stays are checked
        // too.
        OnTriggerEnter(otherCollider);
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        BladeCutArea blade = otherCollider.GetComponent<BladeCutArea>();
        if (blade == null || !blade.IsCuttingEnabled() || _bladesMet.Contains(blade))
        {
            return;
        }
        FirstPersonMover striker = blade.GetComponentInParent<FirstPersonMover>();
        FirstPersonMover blocker = GetComponentInParent<FirstPersonMover>();
        if (striker == null || blocker == null || striker == blocker || !blocker.IsAlive())
        {
            return;
        }
        _bladesMet.Add(blade);
        striker.OnSwordHitSword(blocker);
        blocker.OnSwordHitSword(striker);
        Singleton<AttackManager>.Instance.CreateSwordBlockVFX(transform.position);
    }
}
