/*
 * Plays set-up fights and early rounds through the Game helper and checks what input does to the
 * characters: position, facing, weapon choice, energy, kills and blocks. Game.Duel returns the one
 * opponent of a set-up fight. Upgrades are bought with the buy helper before the moves that need
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Combat played through the host: input, movement, kicks, sword cuts and blocks, the bow, energy.
/// </summary>
public class CombatTests
{
    static void buy(UpgradeType type, int level = 1)
    {
        // One skill point is granted before each purchase, so the assertion checks the upgrade
        // rather than the point balance.
        UpgradeManager.Instance.IncreaseSkillPoints();
        Assert.True(UpgradeManager.Instance.TryUpgradeAbility(GameScene.Upgrade(type, level)));
    }

    /// <summary>
    /// Severed parts carry PlaySoundOnHitGround and are told apart by the end of their names, such
    /// as Head.
    /// </summary>
    static int severedParts(string part) => Object.FindObjectsOfType<PlaySoundOnHitGround>().Count(p => p.name.EndsWith(part));

    [Fact]
    public void KeyboardAndMouseReachTheCharacterAfterHalfASecond()
    {
        Game.New();
        Game.Do("ui GameFlowManager.StartGame; hold W 25");
        // After 25 frames of W the player is still at z -21, so movement input is not yet acted
        // on. Thirty more frames move it about two units along z.
        Assert.Equal(-21f, Game.Player.transform.position.z, 2);
        Game.Do("hold W 30");
        Assert.InRange(Game.Player.transform.position.z, -19.5f, -18.5f);
        Game.Do("mouse 10 0 1; frames 1");
        Assert.Equal(20f, Game.Player.transform.eulerAngles.y, 1);
        Game.Do("press Alpha2");
        // Alpha2 does nothing until the bow is unlocked, then selects it, and Alpha1 goes back to
        // the sword.
        Assert.Equal(WeaponType.Sword, Game.Player.GetEquippedWeaponType());
        buy(UpgradeType.BowUnlock);
        Game.Do("press Alpha2");
        Assert.Equal(WeaponType.Bow, Game.Player.GetEquippedWeaponType());
        Game.Do("press Alpha1");
        Assert.Equal(WeaponType.Sword, Game.Player.GetEquippedWeaponType());
    }

    [Fact]
    public void WalkingJumpingAndLanding()
    {
        Game.Duel(3f);
        Vector3 start = Game.Player.transform.position;
        Game.Do("hold D 12");
        Assert.InRange(Game.Player.transform.position.x - start.x, 0.8f, 1.1f);
        Game.Do("press Space; frames 10");
        Assert.True(Game.Player.IsJumping());
        Assert.True(Game.Player.transform.position.y > 0.3f);
        Game.Do("frames 60");
        Assert.False(Game.Player.IsJumping());
        Assert.Equal(0f, Game.Player.transform.position.y, 2);
    }

    [Fact]
    public void KickKnocksAnOpponentDownAndItRollsBackUp()
    {
        FirstPersonMover enemy = Game.Duel(1.5f);
        Game.Do("press Space; frames 5; press W+Space; frames 2");
        Assert.False(enemy.HasFallenDown());
        buy(UpgradeType.KickUnlock);
        Game.Do("frames 60; press Space; frames 5; press W+Space; frames 2");
        // After the kick is bought, the same jump-then-forward input downs the enemy and drains
        // the player's energy to at most 0.1.
        Assert.True(enemy.HasFallenDown());
        Assert.InRange(Game.Player.GetEnergySource().GetEnergy(), 0f, 0.1f);
        AIManager.Instance.ActivateEnemyAI();
        Game.Do("frames 200");
        Assert.False(enemy.HasFallenDown());
        Assert.True(enemy.IsAlive());
    }

    [Fact]
    public void SwordStrikeCutsOffPartsThatFlyAwayAndLosingTheHeadKills()
    {
        FirstPersonMover enemy = Game.Duel(1f);
        Character killed = null;
        GlobalEventManager.Instance.AddEventListener<Character>(GlobalEvents.CharacterKilled, c => killed = c);
        // A side strike, the strafe key held while it readies, cuts through the neck.
        Game.Do("click; hold D 9; frames 120");
        Assert.Same(enemy, killed);
        Assert.Equal(1, severedParts("Head"));
        Transform head = Object.FindObjectsOfType<PlaySoundOnHitGround>().First(p => p.name.EndsWith("Head")).transform;
        // The head ends more than half a unit from where it sat, 1.8 above the enemy's origin, so
        // it has flown off rather than dropped in place.
        Assert.True(Vector3.Distance(head.position, enemy.transform.position + new Vector3(0f, 1.8f, 0f)) > 0.5f);
        Assert.True(Game.Player.IsAlive());
    }

    [Fact]
    public void SwordsMeetingAreBlockedWhenTheDefenderHasBlockSwords()
    {
        FirstPersonMover enemy = Game.Duel(1f, 1);
        // The second argument picks the second swordsman, the opponent expected to block the
        // strike.
        Assert.Equal("Swordsman2(Clone)", enemy.name);
        Game.Do("click; frames 30");
        Assert.True(enemy.IsAlive());
        Assert.Equal(0, severedParts("Head"));
        Assert.Contains(Object.FindObjectsOfType<WorldAudioSource>(), s => s.name == "SwordBlocks");
    }

    [Fact]
    public void DrawingTheBowSpendsEnergyAndReleasingShootsAnArrowThatCuts()
    {
        FirstPersonMover enemy = Game.Duel(5f);
        buy(UpgradeType.BowUnlock);
        Game.Do("press Alpha2; mousehold 0 20");
        Assert.InRange(Game.Player.GetEnergySource().GetEnergy(), 0f, 0.2f);
        // Drawing steps the archer aside; the enemy steps into the line of the shot.
        enemy.transform.position = new Vector3(Game.Player.transform.position.x, 0f, enemy.transform.position.z);
        Game.Do("frames 100");
        Assert.False(enemy.IsAlive());

        Game.Do("frames 150; click; frames 2");
        // After the 150-frame refill the energy reads 1 to one decimal, yet the click shows the
        // energy error label.
        Assert.Equal(1f, Game.Player.GetEnergySource().GetEnergy(), 1);
        Assert.True(GameUIRoot.Instance.EnergyUI.ErrorLabel.gameObject.activeSelf);
    }

    [Fact]
    public void EnergyRefillsAndAShotWithoutEnoughIsRefused()
    {
        Game.Duel(5f);
        buy(UpgradeType.BowUnlock);
        float refused = 0f;
        GlobalEventManager.Instance.AddEventListener<float>(GlobalEvents.InsufficientEnergyAttempt, energy => refused = energy);
        Game.Do("press Alpha2; mousehold 0 20; frames 2; mousehold 0 20");
        // The second draw, two frames after the first, is refused: the event carries 1 here, and
        // no second arrow is made.
        Assert.Equal(1f, refused);
        Assert.Single(Object.FindObjectsOfType<ArrowProjectile>());
        Game.Do("frames 100");
        Assert.Equal(1f, Game.Player.GetEnergySource().GetEnergy(), 1);
        Game.Do("mousehold 0 20; frames 2");
        // After 100 frames the energy is back and a new draw succeeds; the first arrow still
        // counts among the two.
        Assert.Equal(2, Object.FindObjectsOfType<ArrowProjectile>().Length);
    }
}
