/*
 * These tests play the upgrade, clone and bow-tutorial features through the game itself and then
 * check the state of the game's singletons and UI. Each test resets the game with Game.New or
 * Game.Duel and then runs Game.Do scripts of UI calls, key presses and frame waits. The helper
 * grabbed starts a run, adds points and walks the robot into the station. The helper buy skips the
 * screen and buys through UpgradeManager, while the screen tests click the icons instead.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Upgrades and clones played through the host: the upgrade screen, the station, the upgrades'
/// effects, spare clones and the bow tutorial.
/// </summary>
public class UpgradeTests
{
    static UpgradeUI screen => GameUIRoot.Instance.UpgradeUI;
    static UpgradeStation station => (UpgradeStation)GameScene.Objects[typeof(UpgradeStation)];

    /// <summary>
    /// First throws if no icon has this name, so a renamed icon fails the test at the lookup rather
    /// than at an assertion.
    /// </summary>
    static UpgradeUIIcon icon(string name) => screen.Icons.First(i => i.name == name);

    /// <summary>
    /// Each line object is named after its upgrade plus "Line", so "BowUnlock" finds
    /// "BowUnlockLine" and returns that line's color.
    /// </summary>
    static Color line(string name) => screen.Lines.First(l => l.name == name + "Line").color;

    /// <summary>
    /// Each read runs a fresh scene query and returns a new array, so counts taken before and after
    /// a kill or restart reflect the scene at that moment.
    /// </summary>
    static FirstPersonMover[] spareBodies => Object.FindObjectsOfType<FirstPersonMover>().Where(m => m.IsNeutral).ToArray();

    /// <summary>
    /// A clone in the upgrade room with the points, held by the robot with the screen open.
    /// </summary>
    static void grabbed(int skillPoints)
    {
        Game.Do("ui GameFlowManager.StartGame");
        // Points are added after StartGame, one per pass, and a count of 0 adds none.
        for (int i = 0; i < skillPoints; i++)
        {
            UpgradeManager.Instance.IncreaseSkillPoints();
        }
        // The script ends with a 150-frame wait, which the callers rely on to find the player held
        // and the screen open.
        Game.Do("hold D 50; press E; frames 150");
    }

    static void buy(UpgradeType type)
    {
        // One point is added right before each purchase, so every purchase can be paid for no
        // matter how many came before.
        UpgradeManager.Instance.IncreaseSkillPoints();
        // A refused purchase fails the test here, at the upgrade that was refused.
        Assert.True(UpgradeManager.Instance.TryUpgradeAbility(GameScene.Upgrade(type)));
    }

    [Fact]
    public void ASkillPointBuysAnUpgradeThroughItsIconAndOneWithoutThePointOrRequirementIsRefusedAndShownDisabled()
    {
        Game.New();
        // With no points, clicking BowUnlock leaves it locked and its icon shows the disabled
        // overlay.
        Game.Do("ui UpgradeUI.Show; ui BowUnlock.OnButtonClicked");
        Assert.False(UpgradeManager.Instance.IsUnlocked(GameScene.Upgrade(UpgradeType.BowUnlock)));
        Assert.True(icon("BowUnlock").DisabledOverlay.activeSelf);

        UpgradeManager.Instance.IncreaseSkillPoints();
        // A point is now available, but ArrowWidth is still refused and its line keeps the
        // disabled color.
        Game.Do("ui UpgradeUI.Show; ui ArrowWidth.OnButtonClicked");
        Assert.False(UpgradeManager.Instance.IsUnlocked(GameScene.Upgrade(UpgradeType.ArrowWidth)));
        Assert.Equal(icon("ArrowWidth").LineDisabledColor, line("ArrowWidth"));

        // The same point then buys BowUnlock, which leaves 0 points.
        Game.Do("ui BowUnlock.OnButtonClicked");
        Assert.True(UpgradeManager.Instance.IsUnlocked(GameScene.Upgrade(UpgradeType.BowUnlock)));
        Assert.Equal(0, UpgradeManager.Instance.GetAvailableSkillPoints());
        Assert.Equal(icon("BowUnlock").LineUnlockedColor, line("BowUnlock"));
        Assert.Equal("BowUnlock", screen.HoveredUpgradeLabel.text);
        Assert.True(screen.UpgradedVFX.isPlaying);
        Game.Do("ui BowUnlock.OnPointerExit");
        Assert.Equal("", screen.HoveredUpgradeLabel.text);
    }

    [Fact]
    public void TheStationGrabsThePlayerShowsTheScreenAndReleasesThePlayerWhenItCloses()
    {
        Game.New();
        LevelManager.Instance.IncreaseCurrentLevel();
        grabbed(0);
        Assert.Same(station.PlayerHandParent, Game.Player.transform.parent);
        Assert.True(screen.gameObject.activeSelf);
        Assert.True(InputManager.Instance.IsCursorEnabled());
        // After the screen closes and two frames pass, the player is parented back to the world
        // root and the cursor is off.
        Game.Do("ui UpgradeUI.Close; frames 2");
        Assert.Same(WorldRoot.Instance.transform, Game.Player.transform.parent);
        Assert.False(InputManager.Instance.IsCursorEnabled());

        UpgradeManager.Instance.IncreaseSkillPoints();
        // On a second visit with one point, EnergyCapacity is bought. Sixty frames after closing,
        // the player is still held, and 120 frames later it is released at y -20 with z between
        // -31 and -28.
        Game.Do("frames 60; press E; frames 150; ui EnergyCapacity.OnButtonClicked; ui UpgradeUI.Close; frames 60");
        Assert.Same(station.PlayerHandParent, Game.Player.transform.parent);
        Game.Do("frames 120");
        Assert.Same(WorldRoot.Instance.transform, Game.Player.transform.parent);
        Assert.InRange(Game.Player.transform.position.z, -31f, -28f);
        Assert.Equal(-20f, Game.Player.transform.position.y, 2);
    }

    [Fact]
    public void EachUpgradeChangesWhatThePlayerDoes()
    {
        FirstPersonMover enemy = Game.Duel(1.5f);
        EnergySource energy = Game.Player.GetEnergySource();
        foreach (UpgradeType type in new[] { UpgradeType.EnergyCapacity, UpgradeType.EnergyRecharge, UpgradeType.BowUnlock,
            UpgradeType.BlockSwords, UpgradeType.KickUnlock, UpgradeType.KickPower })
        {
            buy(type);
        }
        // Six upgrades are bought, each with its own point, and the maximum energy is then 2.
        Assert.Equal(2, energy.GetMaxEnergy());
        Assert.Equal(1.5f, Game.Player.GetComponentInChildren<SwordBlockArea>().transform.localScale.x);
        Game.Do("press Alpha2");
        Assert.Equal(WeaponType.Bow, Game.Player.GetEquippedWeaponType());

        // The script switches back to slot 1 and ends with a kick, which knocks the enemy down at
        // a speed between 8.5 and 9.
        Game.Do("press Alpha1; frames 60; press Space; frames 5; press W+Space; frames 1");
        Assert.True(enemy.HasFallenDown());
        Assert.InRange(enemy.GetComponent<Rigidbody>().velocity.magnitude, 8.5f, 9f);
        float afterKick = energy.GetEnergy();
        Game.Do("frames 30");
        // Thirty frames after the kick, recharge has added 0.5 energy.
        Assert.Equal(afterKick + 0.5f, energy.GetEnergy(), 2);
    }

    [Fact]
    public void ADeathWithACloneLeftActivatesTheCloneAndTheGameGoesOn()
    {
        Game.New();
        LevelManager.Instance.IncreaseCurrentLevel();
        Game.Do("ui GameFlowManager.StartGame");
        buy(UpgradeType.Clone);
        // Single asserts that exactly one spare body exists after one Clone purchase.
        FirstPersonMover clone = spareBodies.Single();
        Game.Do("hold W 80; frames 250");
        Assert.Equal("Clones 1", GameUIRoot.Instance.CloneUI.CountLabel.text);
        Game.Player.Kill();
        Game.Do("frames 240");
        // After 240 frames the spare clone is the player and no longer neutral, the count reads 0,
        // and no win/lose dialog is shown.
        Assert.Same(clone, Game.Player);
        Assert.False(clone.IsNeutral);
        Assert.Equal("Clones 0", GameUIRoot.Instance.CloneUI.CountLabel.text);
        Assert.False(GameUIRoot.Instance.WinLoseDialog.gameObject.activeSelf);
        Assert.Equal(ArenaLiftPosition.UpgradeRoom, ArenaLiftManager.Instance.GetLiftTarget());

        Game.Do("hold D 42; hold W 130; frames 250");
        Assert.True(GameFlowManager.Instance.IsInCombat());
        Assert.Equal(0f, Game.Player.transform.position.y, 2);
        Assert.All(Game.Enemies, e => Assert.True(e.GetComponent<AIController>().enabled));
    }

    [Fact]
    public void SpareBodiesAreSavedAKilledOneIsGoneAndResetRemovesThem()
    {
        Game.New();
        buy(UpgradeType.Clone);
        buy(UpgradeType.Clone);
        Game.Restart();
        Game.Do("frames 1");
        Assert.Equal(2, spareBodies.Length);
        // Killing a spare body lowers CloneManager's count to 1 at once, without a restart.
        spareBodies[0].Kill();
        Assert.Equal(1, CloneManager.Instance.GetNumClones());
        Game.Restart();
        Assert.Single(spareBodies);
        Game.Do("ui SettingsMenu.OnResetGameDataClicked; frames 1");
        Assert.Empty(spareBodies);
        Assert.Equal(0, CloneManager.Instance.GetNumClones());
    }

    [Fact]
    public void TheBowTutorialShowsOnce()
    {
        Game.New();
        LevelManager.Instance.IncreaseCurrentLevel();
        grabbed(1);
        Game.Do("ui BowUnlock.OnButtonClicked; ui UpgradeUI.Close; frames 200");
        Assert.True(GameUIRoot.Instance.TutorialOverlayBow.gameObject.activeSelf);

        Game.Restart();
        grabbed(1);
        // The wait here is 300 frames, longer than the 200 that showed the overlay in the first
        // run, so its absence is not just a wait that was too short.
        Game.Do("ui BowUnlock.OnButtonClicked; ui UpgradeUI.Close; frames 300");
        Assert.False(GameUIRoot.Instance.TutorialOverlayBow.gameObject.activeSelf);
    }
}
