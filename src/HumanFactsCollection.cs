using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of fun facts from which to random select when the player reenters the Arena.
/// </summary>
public class HumanFactsCollection
{
	public List<string> FirstNamesM;
	public List<string> FirstNamesF;
	public List<string> LastNames;
	public List<string> Occupations;
}
