using UnityEngine;

public class UpgradeManager : Singleton<UpgradeManager>
{
	public bool IsUnlocked(UpgradeDescription upgrade)
	{
		return false;
	}

	public bool CanUnlock(UpgradeDescription upgrade)
	{
		return false;
	}

	public bool TryUpgradeAbility(UpgradeDescription upgrade)
	{
		return false;
	}

	public int GetAvailableSkillPoints()
	{
		return 0;
	}

	public void ResetPlayerUpgrades()
	{
	}

	public void IncreaseSkillPoints()
	{
	}
}
