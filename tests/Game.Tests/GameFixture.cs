using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Starts the game's boot scene as the example does, on a new data folder.
    public static class GameFixture
    {
        public static string Boot()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Engine.Reset();
            Engine.DataDir = dataDir;
            BootScene.Register();
            Engine.Boot(BootScene.Name);
            Engine.Step();
            Assert.Empty(Engine.Errors);
            return dataDir;
        }
    }
}
