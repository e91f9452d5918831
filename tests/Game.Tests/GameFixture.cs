using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Starts the game as the example does (Host.Start: boot scene, then Main), on a new data folder.
    public static class GameFixture
    {
        public static string Boot()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Engine.DataDir = dataDir;
            Host.Start();
            Assert.Empty(Engine.Errors);
            return dataDir;
        }

        // A loopback port nothing listens on (for the server stand-in, or for a server that is down).
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Victories at each stage from the target stage up to the last one, as a battle ends them.
        public static void WinStagesUpTo(int last)
        {
            for (int stage = Data.TargetStage; stage <= last; stage++)
            {
                Data.SetStageMode(stage);
                List<QuestRecord> quests;
                Data.OnGameOver(Data.currentStage, GameOverType.Victory, 0, 0, out quests, 0);
            }
        }
    }
}
