/// <summary>
/// The kinds of upgrade that an UpgradeDescription names in UpgradeType.
/// </summary>
public enum UpgradeType
{
	BowUnlock,
	KickUnlock,
	KickPower,
	EnergyCapacity,
	EnergyRecharge,
	BlockSwords,
	UnbalanceOpponent,
	ArrowWidth,
	GoodForm,
	Clone
}
