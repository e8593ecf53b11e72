// Starts the game as a player would: `dotnet run --project host [-- --save FOLDER --seed N]`, then
// one command a line on standard input (typed or piped).
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string saveFolder = Path.Combine(Directory.GetCurrentDirectory(), "savegame");
            int seed = Environment.TickCount;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--save")
                    saveFolder = args[i + 1];
                else if (args[i] == "--seed")
                    seed = int.Parse(args[i + 1]);
            }
            Directory.CreateDirectory(saveFolder);

            Console.WriteLine("savegame folder: " + saveFolder + ", seed: " + seed);
            Console.WriteLine(GameHost.Help);
            GameHost host = new GameHost(saveFolder, seed);
            host.Start();

            string line;
            while (!host.quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                host.Execute(line);
            }
            // The end of input quits too (after a quit, nothing is left to destroy).
            Engine.Quit();
            return 0;
        }
    }
}
