using UnityEngine;

/// <summary>
/// The menu opened with Esc. Its settings button shows the SettingsMenu.
/// </summary>
public class EscMenu : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
		Singleton<GameUIRoot>.Instance.RefreshCursorEnabled();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		Singleton<GameUIRoot>.Instance.RefreshCursorEnabled();
	}
}
