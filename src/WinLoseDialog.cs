using UnityEngine;

/// <summary>
/// Tells the player the round is lost.
/// </summary>
public class WinLoseDialog : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowLoss()
	{
		gameObject.SetActive(true);
	}
}
