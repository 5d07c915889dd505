// Stand-in for the PicaVoxel voxel library's Volume (outside code, not available here). Real voxel
// data and no meshes: a volume holds frames of voxels; a voxel's centre lies at
// ((x, y, z) + 0.5) * VoxelSize - Pivot in its frame's space.
using System.Collections.Generic;
using UnityEngine;

namespace PicaVoxel
{
    public class Volume : MonoBehaviour
    {
        public int XSize;
        public int YSize;
        public int ZSize;
        public float VoxelSize = 0.1f;
        public Vector3 Pivot;
        public Material Material;
        public bool CollisionTrigger;
        public CollisionMode CollisionMode;
        public List<Frame> Frames = new List<Frame>();
        public int CurrentFrame;

        public Frame GetCurrentFrame()
        {
            return Frames[CurrentFrame];
        }

        /// <summary>
        /// Builds the current frame's chunk, whose collider is a box around its active voxels.
        /// </summary>
        public void CreateChunks()
        {
            GetCurrentFrame().CreateChunk();
        }

        public void ChangeCollisionMode(CollisionMode collisionMode)
        {
            CollisionMode = collisionMode;
            foreach (Chunk chunk in GetComponentsInChildren<Chunk>(true))
            {
                chunk.GetComponent<Collider>().isTrigger = CollisionTrigger;
            }
        }

        /// <summary>
        /// Takes out the active voxels whose centre lies within the radius and whose value passes
        /// the filter, and returns them.
        /// </summary>
        public Batch Explode(Vector3 position, float radius, int valueFilter, Exploder.ExplodeValueFilterOperation valueFilterOperation)
        {
            var batch = new Batch();
            Frame frame = GetCurrentFrame();
            for (int x = 0; x < frame.XSize; x++)
            {
                for (int y = 0; y < frame.YSize; y++)
                {
                    for (int z = 0; z < frame.ZSize; z++)
                    {
                        var point = new PicaVoxelPoint(x, y, z);
                        Voxel voxel = frame.Voxels[frame.GetArrayIndex(point)];
                        if (voxel.Active && voxel.Value >= valueFilter && (frame.GetVoxelWorldPosition(point) - position).magnitude <= radius)
                        {
                            batch.Voxels.Add(new BatchVoxel { Voxel = voxel, ArrayPosition = point });
                            voxel.Active = false;
                            frame.Voxels[frame.GetArrayIndex(point)] = voxel;
                        }
                    }
                }
            }
            frame.UpdateChunk();
            return batch;
        }
    }
}
