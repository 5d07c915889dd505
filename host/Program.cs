using System;

/// <summary>
/// The start: builds the scene, runs the game at 60 frames a second of game time, and takes a
/// player's commands from stdin, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameScene.Build(args.Length > 0 ? args[0] : "save");
        Commands.Watch(Console.WriteLine);
        Commands.Frames(1);
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Console.Write(Commands.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.GetBaseException().Message);
            }
        }
    }
}
