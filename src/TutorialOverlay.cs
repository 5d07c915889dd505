using UnityEngine;

/// <summary>
/// Shows the controls for a while.
/// </summary>
public class TutorialOverlay : MonoBehaviour
{
	public float DisplayTime;

	public void Show()
	{
		gameObject.SetActive(true);
		Invoke("Hide", DisplayTime);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
