using UnityEngine;

/// <summary>
/// The upgrades a character has.
/// </summary>
public class UpgradeCollection : MonoBehaviour
{
    public void InitializeUpgrades()
    {
    }

    public bool HasUpgrade(UpgradeType upgradeType)
    {
        return false;
    }

    public T GetUpgrade<T>(UpgradeType upgradeType) where T : UpgradeDescription
    {
        return null;
    }

    public int GetUpgradedInt(UpgradeType upgradeType, float baseValue)
    {
        return (int)GetUpgradedFloat(upgradeType, baseValue);
    }

    public float GetUpgradedFloat(UpgradeType upgradeType, float baseValue)
    {
        return baseValue;
    }

    public int GetUpgradeLevel(UpgradeType upgradeType)
    {
        return 0;
    }
}
