/*
 * Shows the current human's facts in five labels, redrawing when new facts are generated or the
 * lift arrives, and removes both listeners when destroyed. The heading reads "Current Human:" once
 * the first level has been passed, otherwise "Next Human:".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the fun facts.
/// </summary>
public class HumanFactsUI : MonoBehaviour
{
	public Text NextHumanLabel;
	public Text NameLabel;
	public Text OccupationLabel;
	public Text AgeLabel;
	public Text FavColorLabel;

	public void Start()
	{
		GlobalEventManager.Instance.AddEventListener(GlobalEvents.HumanFactsGenerated, refreshDisplay);
		GlobalEventManager.Instance.AddEventListener(GlobalEvents.ArenaLiftArrived, refreshDisplay);
		// Draws once at start so the labels are filled before either event fires.
		refreshDisplay();
	}

	private void OnDestroy()
	{
		GlobalEventManager.Instance.RemoveEventListener(GlobalEvents.HumanFactsGenerated, refreshDisplay);
		GlobalEventManager.Instance.RemoveEventListener(GlobalEvents.ArenaLiftArrived, refreshDisplay);
	}

	/// <summary>
	/// Updates the human facts UI based on changes.
	/// </summary>
	private void refreshDisplay()
	{
		// Switch between Current and Next Human display.
		NextHumanLabel.text = (LevelManager.Instance.HasPassedFirstLevel()) ? "Current Human:" : "Next Human:";

		HumanFactSet factSet = HumanFactsManager.Instance.GetCurrentHumanFacts();
		// With no fact set only the heading changes; the other labels keep whatever text they had.
		if (factSet == null)
		{
			return;
		}
		
		NameLabel.text = factSet.GetFullName();
		OccupationLabel.text = factSet.Occupation;
		AgeLabel.text = factSet.Age.ToString();

		// Going through GetFavColor means an invalid stored index still shows a valid colour name
		// and tint.
		HumanFavouriteColor favColor = HumanFactsManager.Instance.GetFavColor(factSet.FavouriteColorIndex);
		FavColorLabel.text = favColor.ColorName;
		FavColorLabel.color = favColor.ColorValue;
	}
}
