using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's skill points and the upgrades bought with them. A clone can be bought again and
/// again, so it never counts as unlocked.
/// </summary>
public class UpgradeManager : Singleton<UpgradeManager>
{
	private int _skillPoints;
	private List<UpgradeDescription> _upgrades = new List<UpgradeDescription>();

	/// <summary>
	/// The player's upgrades, kept up to date as they are bought and reset.
	/// </summary>
	public List<UpgradeDescription> GetPlayerUpgrades()
	{
		return _upgrades;
	}

	public bool IsUnlocked(UpgradeDescription upgrade)
	{
		return !(upgrade is CloneUpgrade) && _upgrades.Contains(upgrade);
	}

	public bool CanUnlock(UpgradeDescription upgrade)
	{
		return _skillPoints > 0 && !IsUnlocked(upgrade) && (upgrade.Requirement == null || IsUnlocked(upgrade.Requirement));
	}

	public bool TryUpgradeAbility(UpgradeDescription upgrade)
	{
		if (!CanUnlock(upgrade))
		{
			return false;
		}
		_skillPoints--;
		_upgrades.Add(upgrade);
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.AvailableSkillPointsChanged);
		Singleton<GlobalEventManager>.Instance.Dispatch<UpgradeDescription>(GlobalEvents.UpgradeCompleted, upgrade);
		return true;
	}

	public int GetAvailableSkillPoints()
	{
		return _skillPoints;
	}

	public void ResetPlayerUpgrades()
	{
		_upgrades.Clear();
		_skillPoints = 0;
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.AvailableSkillPointsChanged);
	}

	public void IncreaseSkillPoints()
	{
		_skillPoints++;
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.AvailableSkillPointsChanged);
	}
}
