// Stand-in for the PicaVoxel voxel library's Frame and Chunk (outside code, not available here): a
// flat X*Y*Z voxel array, x fastest; its chunk hangs under it as Frame/Chunks/Chunk, so that
// chunk.transform.parent.parent.parent is the volume.
using UnityEngine;

namespace PicaVoxel
{
    public class Frame : MonoBehaviour
    {
        public int XSize;
        public int YSize;
        public int ZSize;
        public Voxel[] Voxels;

        public int GetArrayIndex(PicaVoxelPoint point)
        {
            return point.X + XSize * (point.Y + YSize * point.Z);
        }

        public PicaVoxelPoint GetArrayPosition(int index)
        {
            return new PicaVoxelPoint(index % XSize, index / XSize % YSize, index / (XSize * YSize));
        }

        public Vector3 GetVoxelWorldPosition(PicaVoxelPoint point)
        {
            return transform.TransformPoint(getLocalPosition(point));
        }

        Vector3 getLocalPosition(PicaVoxelPoint point)
        {
            Volume volume = GetComponentInParent<Volume>();
            return (new Vector3(point.X, point.Y, point.Z) + 0.5f * Vector3.one) * volume.VoxelSize - volume.Pivot;
        }

        /// <summary>
        /// The only rebuild here is a refit of the single box collider, whereas PicaVoxel rebuilds
        /// the mesh of the chunk that holds the changed voxel.
        /// </summary>
        public void SetVoxelAtArrayPosition(PicaVoxelPoint point, Voxel voxel)
        {
            Voxels[GetArrayIndex(point)] = voxel;
            UpdateChunk();
        }

        internal void CreateChunk()
        {
            // A single Chunks holder with one Chunk replaces child 0, whereas PicaVoxel divides a
            // frame into many chunks, each with its own mesh.
            Transform old = transform.childCount > 0 ? transform.GetChild(0) : null;
            if (old != null)
            {
                old.gameObject.SetActive(false);
                Destroy(old.gameObject);
                old.SetParent(null, false);
            }
            var chunks = new GameObject("Chunks");
            chunks.transform.SetParent(transform, false);
            var chunk = new GameObject("Chunk");
            chunk.transform.SetParent(chunks.transform, false);
            chunk.AddComponent<Collider>().isTrigger = GetComponentInParent<Volume>().CollisionTrigger;
            chunk.AddComponent<Chunk>();
            UpdateChunk();
        }

        /// <summary>
        /// Fits the chunk's collider around the active voxels; with none, the collider is off.
        /// </summary>
        public void UpdateChunk()
        {
            Collider collider = GetComponentInChildren<Collider>(true);
            if (collider == null)
            {
                return;
            }
            float half = 0.5f * GetComponentInParent<Volume>().VoxelSize;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < Voxels.Length; i++)
            {
                if (Voxels[i].Active)
                {
                    Vector3 position = getLocalPosition(GetArrayPosition(i));
                    min = Vector3.Min(min, position - half * Vector3.one);
                    max = Vector3.Max(max, position + half * Vector3.one);
                }
            }
            collider.enabled = min.x <= max.x;
            collider.center = collider.enabled ? 0.5f * (min + max) : Vector3.zero;
            collider.size = collider.enabled ? max - min : Vector3.zero;
        }
    }

    public class Chunk : MonoBehaviour
    {
    }
}
