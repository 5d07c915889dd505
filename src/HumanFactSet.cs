using UnityEngine;

/// <summary>
/// A set of fun facts about a generation.
/// 
/// This can be saved/loaded.
/// </summary>
public class HumanFactSet
{
	public string FirstName;
	public string LastName;
	public string Occupation;
	public bool GenderIsFemale;
	public int Age;
	/// <summary>
	/// Index into HumanFactsManager.FavouriteColors; out-of-range values fall back to the first
	/// entry.
	/// </summary>
	public int FavouriteColorIndex;

	public string GetFullName()
	{
		return FirstName + " " + LastName;
	}
}
