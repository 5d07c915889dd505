using UnityEngine;

/// <summary>
/// One upgrade the player can buy: its type at a level, the upgraded value it gives, and the
/// upgrade that must be owned first. Subclasses carry the values of particular upgrades.
/// </summary>
public class UpgradeDescription : MonoBehaviour
{
    public UpgradeType UpgradeType;
    public Sprite Icon;
    public int Level = 1;
    public float Value;
    public UpgradeDescription Requirement;
}
