using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the game's scripts.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : ".";
    }
}
