using UnityEngine;

/// <summary>
/// One upgrade the player can buy. Subclasses carry the values of particular upgrades.
/// </summary>
public class UpgradeDescription : MonoBehaviour
{
    public UpgradeType UpgradeType;
    public Sprite Icon;
}
