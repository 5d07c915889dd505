/*
 * Drives enemies and arena hazards through the static Game helper, stepping simulated frames with
 * Game.Do commands and then asserting on scene objects. The round helper builds a fresh game,
 * raises the level counter a given number of times and rides into combat. strafeUntilShell builds
 * on round(2): it pins the mortar AI's attack wait and holds D one frame at a time until a shell
 * in the wanted state exists. Every test starts from Game.New or one of these helpers, so no saved
 * level or progress leaks between tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The enemies and the arena's hazards, played through the host.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// The round after the levels won, with the player still in the lift; its only enemy.
    /// </summary>
    static Character round(int levelsWon)
    {
        // Game.New picks a new save folder and seed 1, so levels won in an earlier test never
        // carry into this round.
        Game.New();
        for (int i = 0; i < levelsWon; i++)
        {
            LevelManager.Instance.IncreaseCurrentLevel();
        }
        Game.StartRound();
        // Single throws unless exactly one live hostile character exists, so a level whose enemy
        // count differs fails here rather than later.
        return Game.Enemies.Single();
    }

    /// <summary>
    /// The mortar round with its next shot in 1.5 s and the player strafing to the right across the
    /// arena until a shell is fired or has landed.
    /// </summary>
    static MortarProjectile strafeUntilShell(bool landed)
    {
        AIMortarWalkerController ai = round(2).GetComponent<AIMortarWalkerController>();
        // Equal Min and Max turn the attack wait into a fixed 1.5 s instead of a drawn range.
        ai.WaitBetweenAttacks = new MinMaxRange { Min = 1.5f, Max = 1.5f };
        // Disabling and re-enabling restarts the component, so its next shot uses the pinned 1.5 s
        // wait that the summary describes.
        ai.enabled = false;
        ai.enabled = true;
        // Starting at x -12 leaves room for holding D to carry the player rightward across the
        // arena while the mortar aims.
        Game.Player.transform.position = new Vector3(-12f, 0f, -10f);
        MortarProjectile shell = null;
        // There are at most 300 one-frame steps; if no shell in the wanted state appears, null is
        // returned.
        for (int i = 0; i < 300 && shell == null; i++)
        {
            Game.Do("hold D 1");
            // Landed means the Rigidbody velocity equals Vector3.zero. With landed false the first
            // shell still moving is taken, with landed true only one that has stopped.
            shell = Object.FindObjectsOfType<MortarProjectile>().FirstOrDefault(p => landed == (p.GetComponent<Rigidbody>().velocity == Vector3.zero));
        }
        return shell;
    }

    [Fact]
    public void TwoEnemiesSpawnedOnOneSpotSeparateAndStayOnTheFloor()
    {
        // This seed draws the same spawn point for both of Level2's swordsmen.
        Game.New(5);
        LevelManager.Instance.IncreaseCurrentLevel();
        // Starting through the UI command rather than Game.StartRound reads the enemies right
        // after they spawn, while both still share the spawn point.
        Game.Do("ui GameFlowManager.StartGame");
        Character[] enemies = Game.Enemies;
        Assert.Equal(enemies[0].transform.position, enemies[1].transform.position);
        // Every one of the 600 frames checks that both heights stay within 0.01 of the floor, so
        // the push apart may never lift or sink either enemy.
        for (int frame = 0; frame < 600; frame++)
        {
            Game.Do("frames 1");
            Assert.All(enemies, e => Assert.InRange(e.transform.position.y, -0.01f, 0.01f));
        }
        Vector3 apart = enemies[0].transform.position - enemies[1].transform.position;
        // Only the horizontal gap is measured. It must end between 0.79 and 1, neither still
        // overlapped nor scattered.
        Assert.InRange(new Vector3(apart.x, 0f, apart.z).magnitude, 0.79f, 1f);
    }

    [Fact]
    public void SwordsmanTurnsToThePlayerClosesInAndStrikes()
    {
        // Duel leaves one enemy 6 units in front of the player, facing it, with AI off.
        FirstPersonMover enemy = Game.Duel(6f);
        // The extra 90 degrees makes the enemy face sideways, so the next check proves it turns
        // back toward the player.
        enemy.transform.eulerAngles += new Vector3(0f, 90f, 0f);
        AIManager.Instance.ActivateEnemyAI();
        Game.Do("frames 30");
        Vector3 toPlayer = Game.Player.transform.position - enemy.transform.position;
        // DeltaAngle wraps the difference into -180..180, so a heading of 359 against a target of
        // 1 counts as 2 degrees, inside the allowed 10.
        Assert.InRange(Mathf.DeltaAngle(enemy.transform.eulerAngles.y, WorldQueries.GetRotationYFromDirection(toPlayer)), -10f, 10f);
        float distanceAtKill = float.MaxValue;
        // Each CharacterKilled event records the gap at that moment. If nobody dies,
        // float.MaxValue stays and the range check fails.
        GlobalEventManager.Instance.AddEventListener<Character>(GlobalEvents.CharacterKilled, c => distanceAtKill = (Game.Player.transform.position - enemy.transform.position).magnitude);
        Game.Do("frames 200");
        // A kill within 1.5 units shows the enemy closed the original 6 units before striking.
        Assert.InRange(distanceAtKill, 0f, 1.5f);
        Assert.False(Game.Player.IsAlive());
    }

    [Fact]
    public void MortarShellLandsNearAMovingPlayerAndItsShrapnelAndBlastKnockDown()
    {
        MortarProjectile shell = strafeUntilShell(true);
        Vector3 miss = shell.transform.position - Game.Player.transform.position;
        // The horizontal miss is measured against a player who kept strafing, so landing within
        // 1.5 requires the shot to lead.
        Assert.InRange(new Vector3(miss.x, 0f, miss.z).magnitude, 0f, 1.5f);
        // Frames are stepped until the shell's object goes inactive; only then are the blast and
        // shrapnel effects checked.
        while (shell.gameObject.activeSelf)
        {
            Game.Do("frames 1");
        }
        Assert.True(Game.Player.HasFallenDown());
        // Exactly eight BulletProjectile objects must exist after the blast.
        Assert.Equal(8, Object.FindObjectsOfType<BulletProjectile>().Length);

        // A fresh swordsman at the origin checks that shrapnel alone, without the player or a
        // shell, knocks a character down.
        var target = EnemyFactory.Instance.SpawnEnemy(EnemyType.Swordsman1, Vector3.zero, -Vector3.forward).GetComponent<FirstPersonMover>();
        Game.Do("frames 2");
        // The shrapnel starts 2 units in front of the target along -z at a height of 1.2 and
        // points +z, straight at it.
        ProjectileManager.Instance.CreateMortarShrapnel(new Vector3(0f, 1.2f, -2f), Vector3.forward);
        Game.Do("frames 20");
        Assert.True(target.HasFallenDown());
    }

    [Fact]
    public void MortarWalkerBacksAwayFromAPlayerTooClose()
    {
        Character walker = round(2);
        AIMortarWalkerController ai = walker.GetComponent<AIMortarWalkerController>();
        // The same disable and enable restart as in strafeUntilShell resets the walker's AI after
        // the player's placement changes.
        ai.enabled = false;
        ai.enabled = true;
        // The player is put 4 units from the walker on -z and given no input, so any later change
        // in distance comes from the walker.
        Game.Player.transform.position = walker.transform.position + new Vector3(0f, 0f, -4f);
        Game.Do("frames 120");
        // After 120 frames the gap must be 5.5 to 8, at least 1.5 units farther than at the start.
        Assert.InRange((Game.Player.transform.position - walker.transform.position).magnitude, 5.5f, 8f);
    }

    [Fact]
    public void CuttingThePowerCrystalBlowsTheWalkerUpAndKillsIt()
    {
        Character walker = round(2);
        // AI is off so the walker stays still while the player lines up the cut.
        AIManager.Instance.DeactivateEnemyAI();
        GameObject crystal = walker.GetComponentInChildren<ExplodeWhenCut>().gameObject;
        // Both face +z with the player 1.6 units behind the walker, so the click's swing reaches
        // the walker's crystal child.
        walker.transform.eulerAngles = Vector3.zero;
        Game.Player.transform.position = walker.transform.position - new Vector3(0f, 0f, 1.6f);
        Game.Player.transform.eulerAngles = Vector3.zero;
        Game.Do("click; frames 30");
        Assert.False(walker.IsAlive());
        Assert.False(crystal.activeSelf);
        // The explosion is detected through the audio source's object name.
        Assert.Contains(Object.FindObjectsOfType<WorldAudioSource>(), s => s.name == "MortarWalkerExplosion");
        // The walker was the round's only enemy, so its death alone wins the round.
        Assert.True(GameFlowManager.Instance.HasWonRound());
    }

    [Fact]
    public void SummonWalkerSummonsOnItsIntervalAndNeverTwiceAtOnce()
    {
        Character walker = round(3);
        SummonWalker summoner = walker.GetComponent<SummonWalker>();
        var summonTimes = new List<float>();
        // The loop runs up to 1200 frames and stops once two summons have been seen.
        for (int i = 0; i < 1200 && summonTimes.Count < 2; i++)
        {
            Game.Do("frames 1");
            // A spawn must be scheduled on every frame, including the frames just after a summon.
            Assert.True(summoner.HasScheduledSpawn());
            Character[] summoned = Game.Enemies.Where(e => e != walker).ToArray();
            if (summoned.Length > 0)
            {
                // Assert.Single fails if two summoned enemies ever live at once.
                Assert.Single(summoned);
                Assert.True(summoned[0].GetComponent<AIController>().enabled);
                summonTimes.Add(Time.time);
                if (summonTimes.Count == 1)
                {
                    // Killed once it has started, as a mover must be.
                    Game.Do("frames 1");
                    // Killing the first summon makes Game.Enemies drop it, so the next summon
                    // found is the second one.
                    summoned[0].Kill();
                }
            }
        }
        // The gap between the two summon frames must fall between 6 and 9.02 seconds of game time.
        Assert.InRange(summonTimes[1] - summonTimes[0], 6f, 9.02f);
        // The summoned swordsman counts for the level, and a dead walker summons no more.
        walker.Kill();
        // The living second summon keeps the round unwon even after the walker dies.
        Assert.False(GameFlowManager.Instance.HasWonRound());
        // Only lines printed after this call are captured.
        List<string> lines = Game.Listen();
        Game.Do("frames 600");
        // Assert.Single after 600 frames shows the dead walker summoned nothing more.
        var swordsman = (FirstPersonMover)Assert.Single(Game.Enemies);
        // It is handed its sword as the level's enemies are, and strikes the player when it reaches him.
        Assert.Equal(WeaponType.Sword, swordsman.GetEquippedWeaponType());
        Assert.Contains("sound: BeginSwordSwings", lines);
        Assert.False(Game.Player.IsAlive());
    }

    [Fact]
    public void SawBladeCutsACharacterAndStopsAtItsStartAfterVictory()
    {
        round(2);
        SawBlade saw = Object.FindObjectsOfType<SawBlade>().Single();
        Vector3 from = saw.transform.position;
        Game.Do("frames 1");
        // Off the blade's line a little, which runs between two columns of voxels.
        Vector3 ahead = saw.transform.position + (saw.transform.position - from).normalized * 1.5f + new Vector3(0.1f, 0f, 0f);
        Transform victim = EnemyFactory.Instance.SpawnEnemy(EnemyType.Swordsman1, ahead, ahead + Vector3.right);
        // Reporting the spawn to AIManager handles the victim the way the level's own spawns are
        // handled.
        AIManager.Instance.OnEnemySpawnedFromSpawnPoint(victim);
        // With AI off the victim stands still, so only the blade can kill it.
        AIManager.Instance.DeactivateEnemyAI();
        Game.Do("frames 30");
        Assert.False(victim.GetComponent<Character>().IsAlive());
        Game.KillEnemies();
        Game.Do("frames 500");
        // After the win and 500 frames the blade must be disabled at (-10, 0, -8), the start
        // position the test name refers to.
        Assert.False(saw.enabled);
        Assert.Equal(new Vector3(-10f, 0f, -8f), saw.transform.position);
    }

    [Fact]
    public void PredictiveAimingLeadsAMovingPlayer()
    {
        Rigidbody shell = strafeUntilShell(false).GetComponent<Rigidbody>();
        Vector3 toPlayer = Game.Player.transform.position - shell.transform.position;
        // The shot crosses the player's line of travel ahead of the player by about the player's
        // 5 m/s times the flight.
        float flight = toPlayer.z / shell.velocity.z;
        float lead = shell.velocity.x * flight - toPlayer.x;
        Assert.InRange(lead / flight, 4f, 6f);
    }
}
