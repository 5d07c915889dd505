// Stand-in for the PicaVoxel voxel library's small types (outside code, not available here): a
// voxel, a voxel array position, the batch that Explode returns, and the enums the game names.
using System.Collections.Generic;
using UnityEngine;

namespace PicaVoxel
{
    public struct Voxel
    {
        public bool Active;
        public byte Value;
        public Color Color;
    }

    public struct PicaVoxelPoint
    {
        public int X;
        public int Y;
        public int Z;

        public PicaVoxelPoint(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct BatchVoxel
    {
        public Voxel Voxel;
        public PicaVoxelPoint ArrayPosition;
    }

    public class Batch
    {
        public List<BatchVoxel> Voxels = new List<BatchVoxel>();
    }

    public static class Exploder
    {
        public enum ExplodeValueFilterOperation
        {
            GreaterThanOrEqualTo
        }
    }

    public enum CollisionMode
    {
        MeshColliderConvex
    }
}
