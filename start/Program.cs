using System;
using System.IO;
using UnityEngine;

namespace Sydenor.Start
{
    /// <summary>
    /// Starts the desktop player: `--data FOLDER` chooses the data folder (by default "Sydenor"
    /// under the user's local application data). Ctrl+C quits the way the player's window does.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sydenor");
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                    dataFolder = args[i + 1];
            }

            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                Application.Quit();
            };

            Player.Start(dataFolder);
            EngineLoop.Run();
            return Environment.ExitCode;
        }
    }
}
