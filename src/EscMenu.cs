using UnityEngine;

/// <summary>
/// The menu opened with Esc.
/// </summary>
public class EscMenu : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
