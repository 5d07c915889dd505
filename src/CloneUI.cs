using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many clones the player has left.
/// </summary>
public class CloneUI : MonoBehaviour
{
	public Text CountLabel;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		CountLabel.text = "Clones " + Singleton<CloneManager>.Instance.GetNumClones();
	}
}
