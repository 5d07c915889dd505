/*
 * Plain data for one connected voxel group and its body parts.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyPartVoxelGroup
{
    public List<PicaVoxel.PicaVoxelPoint> Positions;

    public bool HasParentConnection;

    public List<MechBodyPart> ChildPartsInGroup;
}
