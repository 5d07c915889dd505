using UnityEngine;

/// <summary>
/// Shows the player's energy.
/// </summary>
public class EnergyUI : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetErrorLabelVisible(string message)
	{
	}
}
