using UnityEngine;

/// <summary>
/// Asks for feedback.
/// </summary>
public class FeedbackOverlay : MonoBehaviour
{
	public void ShowIfFirstLevelbeaten()
	{
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
