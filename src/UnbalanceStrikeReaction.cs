/// <summary>
/// What a blocked strike does to the defender.
/// </summary>
public enum UnbalanceStrikeReaction
{
	None,
	KnockAwaySword
}
