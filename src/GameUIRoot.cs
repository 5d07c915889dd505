using UnityEngine;

/// <summary>
/// Holds the UI panels, keeps the cursor on while a menu is open and opens the Esc menu.
/// </summary>
public class GameUIRoot : Singleton<GameUIRoot>
{
	public EnergyUI EnergyUI;
	public CloneUI CloneUI;
	public TitleScreenUI TitleScreenUI;
	public FeedbackOverlay FeedbackOverlay;
	public WinLoseDialog WinLoseDialog;
	public EscMenu EscMenu;
	public SettingsMenu SettingsMenu;
	public UpgradeUI UpgradeUI;
	public TutorialOverlay TutorialOverlay;
	public TutorialOverlayBow TutorialOverlayBow;

	private bool _isEscMenuDisabled;

	/// <summary>
	/// The cursor is on exactly while a menu panel is open.
	/// </summary>
	public void RefreshCursorEnabled()
	{
		bool isMenuOpen = TitleScreenUI.gameObject.activeSelf || EscMenu.gameObject.activeSelf || SettingsMenu.gameObject.activeSelf
			|| WinLoseDialog.gameObject.activeSelf || UpgradeUI.gameObject.activeSelf;
		Singleton<InputManager>.Instance.SetCursorEnabled(isMenuOpen);
	}

	public void SetEscMenuDisabled(bool isDisabled)
	{
		_isEscMenuDisabled = isDisabled;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !_isEscMenuDisabled && !TitleScreenUI.gameObject.activeSelf)
		{
			if (EscMenu.gameObject.activeSelf)
			{
				EscMenu.Hide();
			}
			else
			{
				EscMenu.Show();
			}
		}
	}
}
