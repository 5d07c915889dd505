using UnityEngine;

/// <summary>
/// Tracks input events and settings. Unlike Input, this can be added listeners to.
/// </summary>
public class InputManager : Singleton<InputManager>
{
	private bool _cursorEnabled;

	public bool IsCursorEnabled()
	{
		return _cursorEnabled;
	}

	public void SetCursorEnabled(bool value)
	{
		// Locking also hides the cursor; only the disable path dispatches an event.
		_cursorEnabled = value;

		if (_cursorEnabled)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
		else
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;

			GlobalEventManager.Instance.Dispatch(GlobalEvents.CursorDisabled);
		}
	}
}
