/// <summary>
/// What a block does to the striker's sword.
/// </summary>
public enum BlockReaction
{
	KnockAside,
	KnockAsideHard
}
