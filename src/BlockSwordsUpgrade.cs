public class BlockSwordsUpgrade : UpgradeDescription
{
    /// <summary>
    /// Width of the sword block area, as a multiple of its original width.
    /// </summary>
    public float BlockAreaScale;
}
