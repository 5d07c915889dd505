using System;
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
