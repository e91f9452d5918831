// Starts the game's server stand-in: dotnet run --project stubs/GameServer -- PORT [DATAFILE]
// (default port 5080, default data file gameserver.json in the current folder). Ctrl+C stops it.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string dataFile = args.Length > 1 ? args[1] : "gameserver.json";
            new Server().Start(port, dataFile);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/, data file " + dataFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
