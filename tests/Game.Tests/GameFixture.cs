using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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

        public static MainUIMgr Main
        {
            get { return (MainUIMgr)UnityEngine.Object.FindObjectOfType(typeof(MainUIMgr)); }
        }

        // Sets what the game keeps through one of Data's private setters (no public way exists).
        public static void Call(string dataMethod, params object[] args)
        {
            typeof(Data).GetMethod(dataMethod, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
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
