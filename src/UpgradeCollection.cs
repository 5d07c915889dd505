using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The upgrades a character has: the player's kind shares the player's bought upgrades, an enemy
/// has the ones in its own list. Of several levels of one type, the highest counts.
/// </summary>
public class UpgradeCollection : MonoBehaviour
{
    public UpgradeDescription[] Upgrades = new UpgradeDescription[0];

    List<UpgradeDescription> _upgrades;

    public void InitializeUpgrades()
    {
        _upgrades = GetComponent<Character>().IsPlayer ? Singleton<UpgradeManager>.Instance.GetPlayerUpgrades() : new List<UpgradeDescription>(Upgrades);
    }

    public bool HasUpgrade(UpgradeType upgradeType)
    {
        return GetUpgrade<UpgradeDescription>(upgradeType) != null;
    }

    public T GetUpgrade<T>(UpgradeType upgradeType) where T : UpgradeDescription
    {
        UpgradeDescription highest = null;
        for (int i = 0; i < _upgrades.Count; i++)
        {
            if (_upgrades[i].UpgradeType == upgradeType && (highest == null || _upgrades[i].Level > highest.Level))
            {
                highest = _upgrades[i];
            }
        }
        return highest as T;
    }

    public int GetUpgradedInt(UpgradeType upgradeType, float baseValue)
    {
        return (int)GetUpgradedFloat(upgradeType, baseValue);
    }

    public float GetUpgradedFloat(UpgradeType upgradeType, float baseValue)
    {
        UpgradeDescription upgrade = GetUpgrade<UpgradeDescription>(upgradeType);
        return upgrade != null ? upgrade.Value : baseValue;
    }

    public int GetUpgradeLevel(UpgradeType upgradeType)
    {
        UpgradeDescription upgrade = GetUpgrade<UpgradeDescription>(upgradeType);
        return upgrade != null ? upgrade.Level : 0;
    }
}
