using UnityEngine;

/// <summary>
/// The camera that looks over the arena behind the title screen.
/// </summary>
public class ArenaCameraManager : Singleton<ArenaCameraManager>
{
	public Camera TitleScreenCamera;

	public void ShowTitleScreenCamera()
	{
		TitleScreenCamera.gameObject.SetActive(true);
	}

	public void HideTitleScreenCamera()
	{
		TitleScreenCamera.gameObject.SetActive(false);
	}
}
