/// <summary>
/// An UpgradeDescription whose settings include the UnbalanceStrikeReaction a blocked strike
/// causes.
/// </summary>
public class UnbalanceOpponentUpgrade : UpgradeDescription
{
    public bool ContinueStrike;
    public BlockReaction BlockReaction;
    public UnbalanceStrikeReaction StrikeReaction;
    public float RecoveryMultiplier;
}
