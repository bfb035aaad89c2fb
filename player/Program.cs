using System;
using System.IO;

/// <summary>
/// The game's start: plays Unity's part in a console. Usage: Player [SCENE] [--save DIR], then one
/// command a line on standard input (wait S, tap NAME, drag NAME X Y, show NAME; # starts a comment).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "EntryPoint";
        string saveDir = "save";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length)
            {
                saveDir = args[++i];
            }
            else
            {
                scene = args[i];
            }
        }

        Player.Start(scene, saveDir);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Player.Execute(line);
        }
        return 0;
    }
}
