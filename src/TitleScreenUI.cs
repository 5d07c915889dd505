using UnityEngine;

/// <summary>
/// The title screen.
/// </summary>
public class TitleScreenUI : MonoBehaviour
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
