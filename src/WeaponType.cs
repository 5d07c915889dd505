/// <summary>
/// None must stay 0, because weapon fields start at their default value.
/// </summary>
public enum WeaponType
{
	None = 0,
	Sword,
	Bow
}
