/*
 * Spawns a physics piece cut from a PicaVoxel volume. A prefab instance is parented under the
 * level root and given the original's voxel size, dimensions, pivot, material and world pose. It
 * is then filled with only the listed voxels and launched along the impact direction with an
 * upward boost, and the caller gets the new transform.
 */
using System.Collections.Generic;
using UnityEngine;
using PicaVoxel;

public class SeveredVolumeGenerator : Singleton<SeveredVolumeGenerator> {
    public float SeveredPartVelocity;
    public Transform SeveredBodyPartPrefab;

    public Transform CreateVolumeCopy(Volume original, List<VoxelAtPosition> voxelsToCreate, Vector3 impactDirection) {
        var copy = Instantiate(SeveredBodyPartPrefab);
        var childVolume = copy.GetComponentInChildren<Volume>();

        copy.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, false);

        copy.gameObject.name += original.gameObject.name;
        childVolume.VoxelSize = original.VoxelSize;
        childVolume.XSize = original.XSize;
        childVolume.YSize = original.YSize;
        childVolume.ZSize = original.ZSize;
        childVolume.Pivot = original.Pivot;
        childVolume.Material = original.Material;
        copy.position = original.transform.position;
        // lossyScale is the original's world scale, set here as local scale under the level root.
        copy.localScale = original.transform.lossyScale;
        copy.rotation = original.transform.rotation;

        var currentFrame = childVolume.GetCurrentFrame();

        currentFrame.XSize = childVolume.XSize;
        currentFrame.YSize = childVolume.YSize;
        currentFrame.ZSize = childVolume.ZSize;
        // A fresh array of XSize*YSize*ZSize default voxels replaces the frame's contents, so
        // every cell not in the list stays empty; e.g. 8x16x4 gives 512 cells.
        currentFrame.Voxels = new Voxel[currentFrame.XSize*currentFrame.YSize*currentFrame.ZSize];

        currentFrame.transform.localPosition = original.GetCurrentFrame().transform.localPosition;
        // Chunks are built only after the sizes and voxel array are set and before any voxel is
        // written.
        childVolume.CreateChunks();

        for (var i = 0; i < voxelsToCreate.Count; i++) {
            currentFrame.SetVoxelAtArrayPosition(voxelsToCreate[i].ArrayPosition, voxelsToCreate[i].Voxel);
        }

        // E.g. direction (1,0,0) with SeveredPartVelocity 5 gives (5, 7, 0), always adding 7
        // upward.
        copy.GetComponent<Rigidbody>().velocity = impactDirection*SeveredPartVelocity+new Vector3(0f, 7f, 0f);

        copy.GetComponent<PlaySoundOnHitGround>().SetClip(Singleton<AudioLibrary>.Instance.BodyPartsHitGround);

        return copy;
    }

}
