using UnityEngine;

/// <summary>
/// Holds the UI panels.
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

	public void RefreshCursorEnabled()
	{
	}

	public void SetEscMenuDisabled(bool isDisabled)
	{
	}
}
