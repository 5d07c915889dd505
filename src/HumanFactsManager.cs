/*
 * Keeps one persisted set of random personal facts for the current human, drawn from name and
 * occupation lists parsed from a tab-separated text resource. Initialize must run first: it parses
 * the resource into the collection, then loads the saved set under the key "CurrentHumanFacts" or,
 * if none exists, generates and saves a new one. GenerateNewHumanFacts replaces the set, saves it
 * under that same key and dispatches HumanFactsGenerated so displays refresh. The favourite colour
 * is stored as an index into FavouriteColors and turned into a name or Color through GetFavColor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds some random but persisted facts about human clones.
/// 
/// When you reenter the Arena, new facts appear.
/// </summary>
public class HumanFactsManager : Singleton<HumanFactsManager>
{
	public string SpreadsheetPathUnderAssets;
	public MinMaxRange AgeRange;
	public HumanFavouriteColor[] FavouriteColors;

	private HumanFactsCollection _humanFactsCollection;
	private HumanFactSet _currentHumanFactSet;

	public void Initialize()
	{
		// The collection has to exist before GenerateNewHumanFacts runs, because GetRandomFactSet
		// draws from its lists.
		_humanFactsCollection = ParseSpreadSheet();

		if (DataRepository.Instance.FileExists("CurrentHumanFacts"))
		{
			_currentHumanFactSet = DataRepository.Instance.Load<HumanFactSet>("CurrentHumanFacts");
		}
		else
		{
			GenerateNewHumanFacts();
		}
	}

	public void GenerateNewHumanFacts()
	{
		_currentHumanFactSet = GetRandomFactSet();
		DataRepository.Instance.Save(_currentHumanFactSet, "CurrentHumanFacts");
		GlobalEventManager.Instance.Dispatch(GlobalEvents.HumanFactsGenerated);
	}

	public HumanFactSet GetCurrentHumanFacts()
	{
		return _currentHumanFactSet;
	}

	public Color GetCurrentColorValue()
	{
		// The stored index goes through GetFavColor, so an out-of-range index yields the first
		// colour instead of an array error.
		HumanFavouriteColor color = GetFavColor(_currentHumanFactSet.FavouriteColorIndex);
		return color.ColorValue;
	}

	public HumanFavouriteColor GetFavColor(int favouriteColorIndex)
	{
		// An index outside 0..Length-1 logs an error and falls back to entry 0, e.g. index 5 with
		// three colours returns FavouriteColors[0].
		if (favouriteColorIndex >= 0 && favouriteColorIndex < FavouriteColors.Length)
		{
			return FavouriteColors[favouriteColorIndex];
		}

		Debug.LogError("Unsupported color: " + favouriteColorIndex);
		return FavouriteColors[0];
	}

	public HumanFactSet GetRandomFactSet()
	{
		HumanFactSet factSet = new HumanFactSet();

		// Integer Random.Range excludes its upper bound, so this gives 0 or 1 for an even pick;
		// the same rule keeps every list index below Count.
		factSet.GenderIsFemale = Random.Range(0, 2) == 0;
		List<string> firstNames = factSet.GenderIsFemale ? _humanFactsCollection.FirstNamesF : _humanFactsCollection.FirstNamesM;
		factSet.FirstName = firstNames[Random.Range(0, firstNames.Count)];
		factSet.LastName = _humanFactsCollection.LastNames[Random.Range(0, _humanFactsCollection.LastNames.Count)];
		factSet.Age = (int) AgeRange.GetRandomValue();
		factSet.FavouriteColorIndex = Random.Range(0, FavouriteColors.Length);
		factSet.Occupation = _humanFactsCollection.Occupations[Random.Range(0, _humanFactsCollection.Occupations.Count)];

		return factSet;
	}

	/// <summary>
	/// Parses the spreadsheet into the HumanFactsCollection source of truth.
	/// </summary>
	public HumanFactsCollection ParseSpreadSheet()
	{
		HumanFactsCollection collection = new HumanFactsCollection();
		collection.FirstNamesM = new List<string>();
		collection.FirstNamesF = new List<string>();
		collection.LastNames = new List<string>();
		collection.Occupations = new List<string>();

		// From http://answers.unity3d.com/questions/228827/parsing-csv-fileusing-c.html
		TextAsset data = Resources.Load(SpreadsheetPathUnderAssets) as TextAsset;
		string rawText = data.text;
		// Each newline character is a separate separator, so a "\r\n" ending leaves empty entries
		// that the blank-line check skips; starting at 1 treats the first line as a header.
		string[] lines = rawText.Split(System.Environment.NewLine.ToCharArray());
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}

			// Columns are male first name, female first name, last name, occupation; blank cells
			// are skipped, so the four lists can end up with different lengths.
			string[] items = lines[i].Split("\t".ToCharArray());
			
			// M first name.
			string mFirstName = items[0].Trim();
			if (!string.IsNullOrEmpty(mFirstName))
			{
				// Capitalises the first letter and lowercases the rest, e.g. "sMITH" becomes
				// "Smith".
				mFirstName = mFirstName.Substring(0, 1).ToUpper() + mFirstName.Substring(1).ToLower();
				collection.FirstNamesM.Add(mFirstName);
			}

			// F first name.
			string fFirstName = items[1].Trim();
			if (!string.IsNullOrEmpty(fFirstName))
			{
				fFirstName = fFirstName.Substring(0, 1).ToUpper() + fFirstName.Substring(1).ToLower();
				collection.FirstNamesF.Add(fFirstName);
			}

			// Last names.
			string lastName = items[2].Trim();
			if (!string.IsNullOrEmpty(lastName))
			{
				lastName = lastName.Substring(0, 1).ToUpper() + lastName.Substring(1).ToLower();
				collection.LastNames.Add(lastName);
			}

			// Occupations.
			string occupation = items[3].Trim();
			if (!string.IsNullOrEmpty(occupation))
			{
				occupation = occupation.Substring(0, 1).ToUpper() + occupation.Substring(1).ToLower();
				collection.Occupations.Add(occupation);
			}
		}

		return collection;
	}
}
