using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upgrade tree the player buys from at the upgrade station: an icon for each upgrade with the
/// line that leads to it, and the name of the upgrade under the cursor.
/// </summary>
public class UpgradeUI : MonoBehaviour
{
	public UpgradeDescription[] Upgrades;
	public UpgradeUIIcon[] Icons;
	public Image[] Lines;
	public Text HoveredUpgradeLabel;
	public ParticleSystem UpgradedVFX;

	public void Show()
	{
		gameObject.SetActive(true);
		// Populated on every visit, since a skill point won since the last one changes what can be
		// bought.
		for (int i = 0; i < Icons.Length; i++)
		{
			Icons[i].Populate(Upgrades[i], Lines[i]);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The close button.
	/// </summary>
	public void Close()
	{
		Hide();
		Singleton<GameUIRoot>.Instance.RefreshCursorEnabled();
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.UpgradeUIClosed);
	}

	public void CreateUpgradedVFX(Vector2 position)
	{
		((RectTransform)UpgradedVFX.transform).anchoredPosition = position;
		UpgradedVFX.Play();
	}

	public void OnMouseOverIcon(UpgradeUIIcon icon)
	{
		HoveredUpgradeLabel.text = icon.GetDescription().name;
	}

	public void OnMouseOutIcon()
	{
		HoveredUpgradeLabel.text = "";
	}
}
