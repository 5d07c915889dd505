/// <summary>
/// The level sheet names these (read with Enum.Parse).
/// </summary>
public enum EnemyType
{
	Swordsman1,
	Swordsman2,
	Swordsman3,
	Bowman1,
	Bowman2,
	Bowman3,
	MortarWalker,
	SummonWalker
}
