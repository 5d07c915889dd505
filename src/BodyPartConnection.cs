/*
 * Tracks the voxel array indices where a mech body part attaches and checks a frame's voxels
 * against them. ContainsAnyPoint matches a point group by index, AreAllConnenctionPointsDestroyed
 * looks for any standing attachment voxel, and the severed flag only goes from false to true.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BodyPartConnection
{
    public MechBodyPart BodyPart;

    public List<int> ConnectionArrayPositions;

    bool _hasBeenSevered;

    public bool HasBeenSevered()
    {
        return _hasBeenSevered;
    }

    public void MarkSevered()
    {
        _hasBeenSevered = true;
    }

    /// <summary>
    /// Filled on the first ContainsAnyPoint call and never rebuilt, so later edits to
    /// ConnectionArrayPositions are not seen.
    /// </summary>
    Dictionary<int, bool> _positionDictionary;

    public bool ContainsAnyPoint(List<PicaVoxel.PicaVoxelPoint> connectedGroup, PicaVoxel.Frame currentFrame)
    {
        if (_positionDictionary == null)
        {
            _positionDictionary = new Dictionary<int, bool>();

            for (int i = 0; i < ConnectionArrayPositions.Count; i++)
            {
                _positionDictionary[ConnectionArrayPositions[i]] = true;
            }
        }

        for (int i = 0; i < connectedGroup.Count; i++)
        {
            int arrayPoint = currentFrame.GetArrayIndex(connectedGroup[i]);

            if (_positionDictionary.ContainsKey(arrayPoint))
            {
                return true;
            }
        }

        return false;
    }

    public bool AreAllConnenctionPointsDestroyed(PicaVoxel.Frame currentFrame)
    {
        for (int i = 0; i < ConnectionArrayPositions.Count; i++)
        {
            PicaVoxel.Voxel voxel = currentFrame.Voxels[ConnectionArrayPositions[i]];

            // Any active voxel whose Value is not 1 keeps the connection alive; an empty list
            // returns true.
            if (voxel.Active && voxel.Value != 1)
            {
                return false;
            }
        }

        return true;
    }
}
