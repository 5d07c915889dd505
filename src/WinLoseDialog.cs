using UnityEngine;

/// <summary>
/// Tells the player a round is won or lost.
/// </summary>
public class WinLoseDialog : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowLoss()
	{
	}
}
