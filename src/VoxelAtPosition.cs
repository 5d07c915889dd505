/// <summary>
/// One voxel and the array position it has in its frame.
/// </summary>
public class VoxelAtPosition
{
    public PicaVoxel.PicaVoxelPoint ArrayPosition;
    public PicaVoxel.Voxel Voxel;
}
