using UnityEngine;

/// <summary>
/// Shows the player's clones.
/// </summary>
public class CloneUI : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
