/*
 * Gathers the voxel volumes of damageable mech body parts that touch the blade's trigger, and each
 * Update tries to cut every gathered volume along the sweep of the two edge points between last
 * frame and now. Trigger callbacks reset each volume's age, and Update ages the entries and drops
 * any not refreshed for three frames. Enabling cutting clears the lists and takes a new attack ID,
 * so one swing shares one ID and plays the impact sound at most once. Subclasses react to hits
 * through onStruckOpponent.
 */
using System.Collections.Generic;
using UnityEngine;
using PicaVoxel;

public class BladeCutArea : MonoBehaviour
{
    public Transform EdgePoint1;
    public Transform EdgePoint2;
    public bool KnockbackOnImpact = true;
    public bool StartEnabled;

    /// <summary>
    /// Parallel lists: the age at index i belongs to the volume at index i, so every add, remove
    /// and clear must touch both lists together.
    /// </summary>
    protected List<Volume> _volumesTouched = new List<Volume>();
    protected List<int> _framesSinceVolumeTouched = new List<int>();
    protected bool _isCuttingEnabled;
    protected Vector3 _lastEdgePosition1;
    protected Vector3 _lastEdgePosition2;
    protected int _attackID;
    protected float _cuttingDisabledUntilTime;
    protected Character _immuneCharacter;
    protected bool _hasPlayedCuttingSoundForAttack;

    public void SetImmuneCharacter(Character character)
    {
        _immuneCharacter = character;
    }

    void Start()
    {
        if (StartEnabled)
        {
            SetSwordCuttingEnabled(true);
        }
    }

    /// <summary>
    /// Enabling or disabling both forget every touched volume, so nothing gathered during one swing
    /// can be cut in the next.
    /// </summary>
    public virtual void SetSwordCuttingEnabled(bool isEnabled)
    {
        _isCuttingEnabled = isEnabled;
        _volumesTouched.Clear();
        _framesSinceVolumeTouched.Clear();

        if (isEnabled == true)
        {
            // Every cut in this swing passes this same ID to TryCutVolume.
            _attackID = Singleton<AttackManager>.Instance.GetNextAttackID();
            _hasPlayedCuttingSoundForAttack = false;
        }
    }

    public void TemporarilyDisableCutting(float timeToWait)
    {
        // Update compares with a strict greater-than, so cutting resumes on the first frame after
        // Time.time passes this value.
        _cuttingDisabledUntilTime = Time.time + timeToWait;
    }

    public bool IsCuttingEnabled()
    {
        return _isCuttingEnabled;
    }

    protected virtual void Update()
    {
        if (_isCuttingEnabled && Time.time > _cuttingDisabledUntilTime)
        {
            for (int loop=0;loop<_volumesTouched.Count;loop++)
            {
                Volume currentVolumeTouched = _volumesTouched[loop];

                // A volume destroyed since it was touched compares equal to null under Unity's
                // overloaded operator. It is skipped here and still ages out below.
                if (currentVolumeTouched == null)
                {
                    continue;
                }

                // OnTriggerEnter only adds volumes that carry a MechBodyPart.
                MechBodyPart hitBodyPart = currentVolumeTouched.GetComponent<MechBodyPart>();
                if (hitBodyPart.CanBeDamaged == false)
                {
                    continue;
                }

                // Passing the previous and the current edge positions lets the cut cover the whole
                // quad the blade swept this frame.
                bool bodyPartImpacted = hitBodyPart.TryCutVolume(_lastEdgePosition1, _lastEdgePosition2, EdgePoint1.position, EdgePoint2.position, _attackID, KnockbackOnImpact);
 
                if (bodyPartImpacted == true)
                {
                    FirstPersonMover limbOwner = hitBodyPart.transform.GetComponentInParent<FirstPersonMover>();
                    if (limbOwner != null)
                    {
                        onStruckOpponent(limbOwner);
                    }

                    if (_hasPlayedCuttingSoundForAttack == false)
                    {
                        _hasPlayedCuttingSoundForAttack = true;
                        Singleton<AudioManager>.Instance.PlayClipAtTransform(Singleton<AudioLibrary>.Instance.SwordImpacts, hitBodyPart.transform, 0, false);
                    }
                }
            }
        }
        // The edge positions are recorded even while cutting is off, so the first cut after
        // enabling starts from last frame's pose.
        _lastEdgePosition1 = EdgePoint1.position;
        _lastEdgePosition2 = EdgePoint2.position;

        // The loop walks backward so RemoveAt does not shift entries it has not visited yet. An
        // entry reset to 0 reaches 3 after three Updates with no trigger refresh, and is then
        // removed from both lists.
        for (int loop= _framesSinceVolumeTouched.Count - 1; loop>= 0; loop--)
        {
            _framesSinceVolumeTouched[loop]++;
            if (_framesSinceVolumeTouched[loop] >= 3)
            {
                _framesSinceVolumeTouched.RemoveAt(loop);
                _volumesTouched.RemoveAt(loop);
            }
        }
    }

    virtual protected void onStruckOpponent(FirstPersonMover limbOwner)
    {
    }

    public void ClearVolumesTouched()
    {
        _framesSinceVolumeTouched.Clear();
        _volumesTouched.Clear();
    }

    void OnTriggerStay(Collider otherCollider)
    {
        // Forwarding Stay to Enter keeps refreshing the age of a volume that stays inside the
        // trigger.
        OnTriggerEnter(otherCollider);
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (_isCuttingEnabled == false)
        {
            return;
        }
        Chunk foundChunk = otherCollider.GetComponent<Chunk>();

        if (foundChunk != null)
        {
            // The Volume is found three transform levels above the chunk.
            Volume foundVolume = foundChunk.transform.parent.parent.parent.GetComponent<Volume>();

            if (foundVolume != null)
            {
                MechBodyPart foundBodyPart = foundVolume.GetComponent<MechBodyPart>();

                if (foundBodyPart != null)
                {
                    // Body parts owned by the immune character are ignored, for example the
                    // wielder's own limbs.
                    if (_immuneCharacter != null && foundBodyPart.GetOwner() == _immuneCharacter)
                    {
                        return;
                    }

                    // The Contains check keeps each volume listed once, and the lines after it
                    // reset that entry's age to 0 whether it is new or not.
                    if (_volumesTouched.Contains(foundVolume) == false)
                    {
                        _volumesTouched.Add(foundVolume);
                        _framesSinceVolumeTouched.Add(0);
                    }

                    int index = _volumesTouched.IndexOf(foundVolume);
                    _framesSinceVolumeTouched[index] = 0;
                }
            }
        }
    }

}
