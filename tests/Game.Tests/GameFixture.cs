using System;
using System.IO;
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
    }
}
