using UnityEngine;

/// <summary>
/// Shows the bow controls.
/// </summary>
public class TutorialOverlayBow : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
