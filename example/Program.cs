// The console program: starts the game, then runs one typed command a line until quit or end of input.
using System;
using System.IO;

namespace Example;

public static class Program
{
    public static int Main(string[] args)
    {
        string saveDir = Environment.GetEnvironmentVariable("SAVE_DIR");
        if (string.IsNullOrEmpty(saveDir))
        {
            saveDir = Path.Combine(Directory.GetCurrentDirectory(), "save");
        }
        Game.Start(saveDir);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            if (!Game.Execute(line))
            {
                break;
            }
        }
        return 0;
    }
}
