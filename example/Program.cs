using System;
using UnityEngine;

namespace Example
{
    // Starts the game and reads typed commands from standard input, one a line, printing what each
    // shows, until quit, the end of input or the game quitting by itself.
    // Settings (environment): GAME_DATA_DIR (files dir, default ./save), GAME_SERVER_URL (default
    // http://127.0.0.1:5080/), GAME_PLAYER_ID (the signed-in player).
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            Console.WriteLine("Game started. Commands: show, click NAME[#N], slide NAME VALUE, key escape, wait SECONDS, quit");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Host.Run(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output.TrimEnd('\n', '\r'));
                }
            }
        }
    }
}
