using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game through the host: its scene, and a player's commands.
/// </summary>
public static class Game
{
    public static string SaveFolder;

    /// <summary>
    /// A first start, with no saved data.
    /// </summary>
    public static void New(int seed = 1)
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString());
        Restart(seed);
    }

    /// <summary>
    /// The next start, on the data saved so far.
    /// </summary>
    public static void Restart(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        GameScene.Build(SaveFolder);
        Commands.Frames(1);
    }

    /// <summary>
    /// Commands as the host takes them, separated by ';'.
    /// </summary>
    public static string Do(string commands)
    {
        return string.Concat(commands.Split(';').Select(command => Commands.Run(command.Trim())));
    }

    public static FirstPersonMover Player => CharacterTracker.Instance.GetPlayer();

    public static Character[] Enemies => UnityEngine.Object.FindObjectsOfType<Character>().Where(c => c.IsAlive() && !c.IsPlayer && !c.IsNeutral).ToArray();

    /// <summary>
    /// Starts the game from the title screen and rides the lift up into the round.
    /// </summary>
    public static void StartRound()
    {
        Do("ui GameFlowManager.StartGame; hold W 80; frames 250");
    }

    /// <summary>
    /// A round on the arena with one enemy left, its AI off, standing the distance in front of the
    /// player and facing it.
    /// </summary>
    public static FirstPersonMover Duel(float distance, int levelsWon = 0)
    {
        New();
        for (int i = 0; i < levelsWon; i++)
        {
            LevelManager.Instance.IncreaseCurrentLevel();
        }
        StartRound();
        Do("frames 70; hold W 50");
        AIManager.Instance.DeactivateEnemyAI();
        Character[] enemies = Enemies.OrderByDescending(e => e.name).ToArray();
        for (int i = 1; i < enemies.Length; i++)
        {
            enemies[i].Kill();
        }
        var enemy = (FirstPersonMover)enemies[0];
        enemy.transform.position = Player.transform.position + Player.transform.forward * distance;
        enemy.transform.eulerAngles = new Vector3(0f, Player.transform.eulerAngles.y + 180f, 0f);
        Do("frames 2");
        return enemy;
    }

    /// <summary>
    /// The lines the host prints from now on: "sound: " and the clip or sentence, "subtitle: " and the text.
    /// </summary>
    public static List<string> Listen()
    {
        var lines = new List<string>();
        Commands.Watch(lines.Add);
        return lines;
    }

    public static void KillEnemies()
    {
        foreach (Character enemy in Enemies)
        {
            enemy.Kill();
        }
        Do("frames 1");
    }

    /// <summary>
    /// Steps out of the lift onto the arena and back in, which sends the lift down after a win.
    /// </summary>
    public static void StepOutAndBackIntoLift()
    {
        Do("frames 70; hold W 60; hold S 36; frames 280");
    }
}
