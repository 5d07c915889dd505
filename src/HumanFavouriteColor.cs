using UnityEngine;

/// <summary>
/// Defines different options that are available for human favourite colour.
/// 
/// This is kind of a weird concept that only lives in HumanFactsManager, but it should probably exist
/// elsewhere.
/// </summary>
[System.Serializable]
public class HumanFavouriteColor
{
	public string ColorName;
	/// <summary>
	/// Defaults to white when left unset in the inspector.
	/// </summary>
	public Color ColorValue = Color.white;
}
