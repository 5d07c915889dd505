using System;
using System.Collections.Generic;
using PicaVoxel;
using UnityEngine;

/// <summary>
/// A damageable voxel part of a character, on the same GameObject as its Volume. It hangs on its
/// parent part through the voxels of ParentConnection (none for the root part), and its child
/// parts hang on the voxels of ChildConnections. A cut voxel gets value 1 and counts as gone.
/// </summary>
public class MechBodyPart : MonoBehaviour
{
    public MechBodyPartType PartType;
    public bool CanBeDamaged = true;
    public BodyPartConnection ParentConnection;
    public List<BodyPartConnection> ChildConnections = new List<BodyPartConnection>();

    /// <summary>
    /// Raised with the attack ID and the impact direction when this part is damaged.
    /// </summary>
    public event Action<int, Vector3> BodyPartDamaged;

    public Character GetOwner()
    {
        return GetComponentInParent<Character>();
    }

    /// <summary>
    /// Cuts the voxels within half a voxel of the quad the edge swept since the last frame.
    /// </summary>
    public bool TryCutVolume(Vector3 lastEdgePosition1, Vector3 lastEdgePosition2, Vector3 edgePosition1, Vector3 edgePosition2, int attackID, bool knockbackOnImpact)
    {
        Vector3 direction = (edgePosition1 + edgePosition2 - lastEdgePosition1 - lastEdgePosition2).normalized;
        return hitVoxels(lastEdgePosition1, lastEdgePosition2, edgePosition2, edgePosition1, 0.5f, attackID, direction, knockbackOnImpact);
    }

    /// <summary>
    /// Cuts the voxels within radius (in voxels, plus half a voxel) of the segment.
    /// </summary>
    public bool TryStabVolume(Vector3 startPosition, Vector3 endPosition, int attackID, int radius)
    {
        return hitVoxels(startPosition, endPosition, endPosition, startPosition, radius + 0.5f, attackID, (endPosition - startPosition).normalized, false);
    }

    bool hitVoxels(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float reachInVoxels, int attackID, Vector3 impactDirection, bool knockbackOnImpact)
    {
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }
        Volume volume = GetComponent<Volume>();
        Frame frame = volume.GetCurrentFrame();
        AttackManager attackManager = Singleton<AttackManager>.Instance;
        float reach = reachInVoxels * volume.VoxelSize * volume.transform.lossyScale.x;
        var hits = new List<PicaVoxelPoint>();
        for (int i = 0; i < frame.Voxels.Length; i++)
        {
            PicaVoxelPoint point = frame.GetArrayPosition(i);
            if (isLeft(frame.Voxels[i]) && distanceToQuad(frame.GetVoxelWorldPosition(point), a, b, c, d) <= reach)
            {
                frame.Voxels[i].Value = 1;
                frame.Voxels[i].Color = attackManager.HitColor;
                hits.Add(point);
            }
        }
        if (hits.Count == 0)
        {
            return false;
        }
        attackManager.CreateSwordHitVFX(frame.GetVoxelWorldPosition(hits[0]));
        Singleton<DelegateScheduler>.Instance.Schedule(() => removeVoxels(frame, hits), attackManager.VoxelCutDuration);
        DisconnectSegmentsAfterCut(hits, attackID, impactDirection, knockbackOnImpact);
        return true;
    }

    static void removeVoxels(Frame frame, List<PicaVoxelPoint> points)
    {
        if (frame == null)
        {
            return;
        }
        for (int i = 0; i < points.Count; i++)
        {
            frame.Voxels[frame.GetArrayIndex(points[i])].Active = false;
        }
        frame.UpdateChunk();
    }

    static bool isLeft(Voxel voxel)
    {
        return voxel.Active && voxel.Value != 1;
    }

    static float distanceToQuad(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        return Mathf.Min(distanceToTriangle(p, a, b, c), distanceToTriangle(p, a, c, d));
    }

    /// <summary>
    /// The distance to the plane when p lies over the triangle, else to its nearest edge (a
    /// degenerate triangle is its edges).
    /// </summary>
    static float distanceToTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        float distance = Mathf.Min(distanceToSegment(p, a, b), Mathf.Min(distanceToSegment(p, b, c), distanceToSegment(p, c, a)));
        Vector3 normal = Vector3.Cross(b - a, c - a);
        if (normal.sqrMagnitude > 1e-12f)
        {
            normal = normal / normal.magnitude;
            float height = Vector3.Dot(p - a, normal);
            Vector3 q = p - height * normal;
            if (Vector3.Dot(Vector3.Cross(b - a, q - a), normal) >= 0f && Vector3.Dot(Vector3.Cross(c - b, q - b), normal) >= 0f && Vector3.Dot(Vector3.Cross(a - c, q - c), normal) >= 0f)
            {
                distance = Mathf.Abs(height);
            }
        }
        return distance;
    }

    static float distanceToSegment(Vector3 p, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
        return (a + t * ab - p).magnitude;
    }

    /// <summary>
    /// Splits the voxels left into connected groups; the groups that no longer reach the parent
    /// fly off, with the child parts hanging on them or on nothing. Tells the owner.
    /// </summary>
    public void DisconnectSegmentsAfterCut(List<PicaVoxelPoint> removedPoints, int attackID, Vector3 impactDirection, bool knockbackOnImpact)
    {
        Character owner = GetOwner();
        Volume volume = GetComponent<Volume>();
        Frame frame = volume.GetCurrentFrame();
        List<BodyPartVoxelGroup> groups = findGroups(frame);
        bool isRoot = ParentConnection == null || ParentConnection.ConnectionArrayPositions == null || ParentConnection.ConnectionArrayPositions.Count == 0;
        // The root part keeps its largest group.
        groups.Sort((x, y) => y.Positions.Count - x.Positions.Count);
        for (int i = 0; i < groups.Count; i++)
        {
            groups[i].HasParentConnection = isRoot ? i == 0 : ParentConnection.ContainsAnyPoint(groups[i].Positions, frame);
        }
        bool isConnected = groups.Exists(group => group.HasParentConnection);

        var disconnected = new List<MechBodyPart>();
        if (!isConnected)
        {
            disconnected.Add(this);
        }
        foreach (BodyPartVoxelGroup group in groups)
        {
            if (group.HasParentConnection)
            {
                continue;
            }
            flyOff(volume, group.Positions, impactDirection);
            foreach (MechBodyPart child in group.ChildPartsInGroup)
            {
                severChild(ChildConnections.Find(connection => connection.BodyPart == child), disconnected, impactDirection);
            }
        }
        foreach (BodyPartConnection connection in ChildConnections)
        {
            if (connection.AreAllConnenctionPointsDestroyed(frame))
            {
                severChild(connection, disconnected, impactDirection);
            }
        }
        if (!isConnected)
        {
            disconnect(this, disconnected, impactDirection);
        }

        if (BodyPartDamaged != null)
        {
            BodyPartDamaged(attackID, impactDirection);
        }
        if (owner != null)
        {
            owner.OnBodyPartsDamaged(this, disconnected, impactDirection, attackID, knockbackOnImpact);
        }
    }

    List<BodyPartVoxelGroup> findGroups(Frame frame)
    {
        var groups = new List<BodyPartVoxelGroup>();
        var isGrouped = new bool[frame.Voxels.Length];
        for (int i = 0; i < frame.Voxels.Length; i++)
        {
            if (isGrouped[i] || !isLeft(frame.Voxels[i]))
            {
                continue;
            }
            var group = new BodyPartVoxelGroup { Positions = new List<PicaVoxelPoint>(), ChildPartsInGroup = new List<MechBodyPart>() };
            var open = new Stack<int>();
            open.Push(i);
            isGrouped[i] = true;
            while (open.Count > 0)
            {
                PicaVoxelPoint point = frame.GetArrayPosition(open.Pop());
                group.Positions.Add(point);
                for (int n = 0; n < 6; n++)
                {
                    int step = n % 2 == 0 ? 1 : -1;
                    var next = new PicaVoxelPoint(point.X + (n / 2 == 0 ? step : 0), point.Y + (n / 2 == 1 ? step : 0), point.Z + (n / 2 == 2 ? step : 0));
                    if (next.X < 0 || next.Y < 0 || next.Z < 0 || next.X >= frame.XSize || next.Y >= frame.YSize || next.Z >= frame.ZSize)
                    {
                        continue;
                    }
                    int index = frame.GetArrayIndex(next);
                    if (!isGrouped[index] && isLeft(frame.Voxels[index]))
                    {
                        isGrouped[index] = true;
                        open.Push(index);
                    }
                }
            }
            foreach (BodyPartConnection connection in ChildConnections)
            {
                if (connection.ContainsAnyPoint(group.Positions, frame))
                {
                    group.ChildPartsInGroup.Add(connection.BodyPart);
                }
            }
            groups.Add(group);
        }
        return groups;
    }

    /// <summary>
    /// Disconnects a child still attached, marking its connection severed.
    /// </summary>
    static void severChild(BodyPartConnection connection, List<MechBodyPart> disconnected, Vector3 impactDirection)
    {
        if (connection.HasBeenSevered() || !connection.BodyPart.gameObject.activeSelf)
        {
            return;
        }
        connection.MarkSevered();
        disconnected.Add(connection.BodyPart);
        disconnect(connection.BodyPart, disconnected, impactDirection);
    }

    /// <summary>
    /// The part's voxels left fly off as one copy, the part is hidden, and so are its children.
    /// </summary>
    static void disconnect(MechBodyPart part, List<MechBodyPart> disconnected, Vector3 impactDirection)
    {
        Volume volume = part.GetComponent<Volume>();
        Frame frame = volume.GetCurrentFrame();
        var points = new List<PicaVoxelPoint>();
        for (int i = 0; i < frame.Voxels.Length; i++)
        {
            if (isLeft(frame.Voxels[i]))
            {
                points.Add(frame.GetArrayPosition(i));
            }
        }
        flyOff(volume, points, impactDirection);
        part.gameObject.SetActive(false);
        foreach (BodyPartConnection connection in part.ChildConnections)
        {
            severChild(connection, disconnected, impactDirection);
        }
    }

    /// <summary>
    /// The voxels leave the volume as a severed copy.
    /// </summary>
    static void flyOff(Volume volume, List<PicaVoxelPoint> points, Vector3 impactDirection)
    {
        Frame frame = volume.GetCurrentFrame();
        var voxels = new List<VoxelAtPosition>();
        foreach (PicaVoxelPoint point in points)
        {
            int index = frame.GetArrayIndex(point);
            voxels.Add(new VoxelAtPosition { ArrayPosition = point, Voxel = frame.Voxels[index] });
            frame.Voxels[index].Active = false;
        }
        if (voxels.Count > 0)
        {
            Singleton<SeveredVolumeGenerator>.Instance.CreateVolumeCopy(volume, voxels, impactDirection);
            frame.UpdateChunk();
        }
    }
}
