using UnityEngine;

/// <summary>
/// Shows the controls.
/// </summary>
public class TutorialOverlay : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
