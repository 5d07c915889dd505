using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A damageable voxel part of a character, on the same GameObject as its Volume.
/// </summary>
public class MechBodyPart : MonoBehaviour
{
    public MechBodyPartType PartType;
    public bool CanBeDamaged;

    /// <summary>
    /// Raised with the attack ID and the impact direction when this part is damaged.
    /// </summary>
    public event Action<int, Vector3> BodyPartDamaged;

    public Character GetOwner()
    {
        return null;
    }

    public bool TryCutVolume(Vector3 lastEdgePosition1, Vector3 lastEdgePosition2, Vector3 edgePosition1, Vector3 edgePosition2, int attackID, bool knockbackOnImpact)
    {
        return false;
    }

    public bool TryStabVolume(Vector3 startPosition, Vector3 endPosition, int attackID, int radius)
    {
        return false;
    }

    public void DisconnectSegmentsAfterCut(List<PicaVoxel.PicaVoxelPoint> removedPoints, int attackID, Vector3 impactDirection, bool knockbackOnImpact)
    {
    }
}
