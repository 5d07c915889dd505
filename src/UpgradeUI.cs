using UnityEngine;

/// <summary>
/// The upgrade tree the player buys from at the upgrade station.
/// </summary>
public class UpgradeUI : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void CreateUpgradedVFX(Vector2 position)
	{
	}

	public void OnMouseOverIcon(UpgradeUIIcon icon)
	{
	}

	public void OnMouseOutIcon()
	{
	}
}
