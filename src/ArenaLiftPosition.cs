/// <summary>
/// Three stops of the arena lift, numbered zero to two in this order.
/// </summary>
public enum ArenaLiftPosition
{
	StartArea,
	Arena,
	UpgradeRoom
}
