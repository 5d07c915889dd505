using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One description for each upgrade the game reads, with placeholder icons, as a tree of
/// requirements.
/// </summary>
public static partial class GameScene
{
    public static readonly List<UpgradeDescription> Upgrades = new List<UpgradeDescription>();

    static T upgrade<T>(Transform parent, UpgradeType type, int level, float value, UpgradeDescription requirement = null) where T : UpgradeDescription
    {
        T upgrade = Make<T>(type + (level > 1 ? level.ToString() : ""), u =>
        {
            u.UpgradeType = type;
            u.Level = level;
            u.Value = value;
            u.Requirement = requirement;
            u.Icon = new Sprite { name = type.ToString() };
        }, parent);
        Upgrades.Add(upgrade);
        return upgrade;
    }

    static UpgradeDescription upgrade(Transform parent, UpgradeType type, int level, float value, UpgradeDescription requirement = null)
    {
        return upgrade<UpgradeDescription>(parent, type, level, value, requirement);
    }

    static void buildUpgrades()
    {
        Upgrades.Clear();
        Transform parent = new GameObject("Upgrades").transform;
        UpgradeDescription bow = upgrade(parent, UpgradeType.BowUnlock, 1, 1f);
        upgrade(parent, UpgradeType.ArrowWidth, 1, 3f, bow);
        UpgradeDescription kick = upgrade(parent, UpgradeType.KickUnlock, 1, 1f);
        upgrade(parent, UpgradeType.KickPower, 2, 2f, upgrade(parent, UpgradeType.KickPower, 1, 1.5f, kick));
        UpgradeDescription energy = upgrade(parent, UpgradeType.EnergyCapacity, 1, 2f);
        upgrade(parent, UpgradeType.EnergyCapacity, 2, 3f, energy);
        upgrade(parent, UpgradeType.EnergyRecharge, 1, 2f, energy);
        BlockSwordsUpgrade block = upgrade<BlockSwordsUpgrade>(parent, UpgradeType.BlockSwords, 1, 1f);
        block.BlockAreaScale = 1.5f;
        UnbalanceOpponentUpgrade unbalance = upgrade<UnbalanceOpponentUpgrade>(parent, UpgradeType.UnbalanceOpponent, 1, 1f, block);
        unbalance.BlockReaction = BlockReaction.KnockAside;
        unbalance.StrikeReaction = UnbalanceStrikeReaction.KnockAwaySword;
        unbalance.RecoveryMultiplier = 0.5f;
        upgrade(parent, UpgradeType.GoodForm, 1, 1.5f, unbalance);
        upgrade<CloneUpgrade>(parent, UpgradeType.Clone, 1, 1f);
    }

    public static UpgradeDescription Upgrade(UpgradeType type, int level = 1)
    {
        return Upgrades.Find(u => u.UpgradeType == type && u.Level == level);
    }
}
