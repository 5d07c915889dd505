/*
 * Builds the upgrade descriptions in a fixed order into the static Upgrades list, and the upgrade
 * screen that reads that list. Each description can name another as its requirement, so the calls
 * form chains such as KickUnlock, then KickPower, then KickPower level 2. buildUpgrades must run
 * before buildUpgradeScreen, because the screen's arrays are sized from the list and filled in its
 * order. Upgrade looks up a built description by type and level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One description for each upgrade the game reads, with placeholder icons, as a tree of
/// requirements; the upgrade screen with an icon for each, named after its upgrade; the place of
/// the spare bodies and the clone count.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// The order of entries is the order of creation, and that order is also each icon's index on
    /// the screen.
    /// </summary>
    public static readonly List<UpgradeDescription> Upgrades = new List<UpgradeDescription>();

    static T upgrade<T>(Transform parent, UpgradeType type, int level, float value, UpgradeDescription requirement = null) where T : UpgradeDescription
    {
        // The object name carries the level only above one, so KickPower level 1 is named
        // "KickPower" and level 2 "KickPower2".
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
        // Cleared first so that building the scene again does not leave old descriptions in the
        // list.
        Upgrades.Clear();
        Transform parent = new GameObject("Upgrades").transform;
        UpgradeDescription bow = upgrade(parent, UpgradeType.BowUnlock, 1, 1f);
        upgrade(parent, UpgradeType.ArrowWidth, 1, 3f, bow);
        UpgradeDescription kick = upgrade(parent, UpgradeType.KickUnlock, 1, 1f);
        // The inner call runs first, so KickPower level 1 is created, added and used as the
        // requirement before level 2.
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
        // Returns null when no description has that type and level, for example
        // Upgrade(UpgradeType.BowUnlock, 2).
        return Upgrades.Find(u => u.UpgradeType == type && u.Level == level);
    }

    static partial void buildUpgradeScreen(GameUIRoot root, Transform ui, Transform rooms)
    {
        UpgradeUI screen = root.UpgradeUI;
        screen.Upgrades = Upgrades.ToArray();
        screen.Icons = new UpgradeUIIcon[Upgrades.Count];
        screen.Lines = new Image[Upgrades.Count];
        for (int i = 0; i < Upgrades.Count; i++)
        {
            // The button is its upgrade's: "ui BowUnlock.OnButtonClicked" clicks it.
            var iconObject = new GameObject(Upgrades[i].name, typeof(RectTransform));
            // Passing false keeps the icon's local layout under the screen rather than its world
            // position.
            iconObject.transform.SetParent(screen.transform, false);
            ((RectTransform)iconObject.transform).anchoredPosition = new Vector2(100f * i, 0f);
            UpgradeUIIcon icon = iconObject.AddComponent<UpgradeUIIcon>();
            icon.IconImage = child<Image>(icon.transform, "Icon", Vector3.zero);
            icon.FrameImage = child<Image>(icon.transform, "Frame", Vector3.zero);
            icon.BGImage = child<Image>(icon.transform, "BG", Vector3.zero);
            icon.SelectableFrame = child<Image>(icon.transform, "SelectableFrame", Vector3.zero);
            icon.DisabledOverlay = Node("DisabledOverlay", icon.transform, Vector3.zero).gameObject;
            icon.LineUnlockedColor = Color.white;
            icon.LineUnlockableColor = new Color(1f, 0.8f, 0f);
            icon.LineDisabledColor = new Color(0.3f, 0.3f, 0.3f);
            screen.Icons[i] = icon;
            // Each line is named after its upgrade, for example "BowUnlockLine", and shares its
            // index with the icon.
            screen.Lines[i] = child<Image>(screen.transform, Upgrades[i].name + "Line", Vector3.zero);
        }
        screen.HoveredUpgradeLabel = label("HoveredUpgrade", screen.transform);
        screen.UpgradedVFX = new GameObject("UpgradedVFX", typeof(RectTransform), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        screen.UpgradedVFX.transform.SetParent(screen.transform, false);
        // After an upgrade the robot throws the player about 7 units back: the room goes on behind it.
        Floor("UpgradeRoomBackFloor", rooms, new Vector3(0f, -20f, -29f), new Vector3(8f, SolidDepth, 8f));
        root.CloneUI.CountLabel = label("CloneCount", root.CloneUI.transform);
        CloneManager.Instance.SpareBodySpawnPoint = Node("SpareBodySpawnPoint", rooms, new Vector3(-3.5f, -20f, -24.5f));
        // Spare bodies start from the spawn point and are spaced one unit apart along x.
        CloneManager.Instance.SpareBodySpacing = new Vector3(1f, 0f, 0f);
    }
}
