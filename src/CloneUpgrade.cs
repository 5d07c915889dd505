/// <summary>
/// Gives the player a clone. Buying it does not play the upgrade animation.
/// </summary>
public class CloneUpgrade : UpgradeDescription
{
}
