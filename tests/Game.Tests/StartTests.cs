/*
 * Tests startup. The first test hooks Engine.Frame to record each distinct loading text while
 * GameFixture.Boot runs. It checks that the text goes from 0% to 100% with at least one step
 * between, and that Main then opens. The second test checks the values of a new save and spends
 * gold on a stat level-up, then quits. It boots another fresh folder to clear memory, then
 * switches back to the first folder and restarts Host to prove the save was read from disk.
 */
using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The start (the loading screen opens Main; the save is created at the first start and read
    // back at the next), through the example's Host.
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void LoadingBarReachesFullThenMainOpens()
        {
            var shown = new List<string>();
            Action record = () =>
            {
                string text = BootScene.ProgressText.text;
                // Records the text only when it changes, so repeated frames at the same percentage
                // add one entry.
                if (shown.Count == 0 || shown[shown.Count - 1] != text)
                {
                    shown.Add(text);
                }
            };
            Engine.Frame += record;
            try
            {
                GameFixture.Boot();
            }
            finally
            {
                // Unhooks even if Boot throws, so the handler never runs during later tests.
                Engine.Frame -= record;
            }

            Assert.Equal("0%", shown[0]);
            Assert.Equal("100%", shown[shown.Count - 1]);
            // More than two entries means at least one value between 0% and 100%; on failure the
            // message lists them all.
            Assert.True(shown.Count > 2, string.Join(" ", shown));
            Assert.Equal(MainScene.Name, SceneManager.ActiveSceneName);
            Assert.StartsWith("scene: Main", Host.Run("show"));
        }

        [Fact]
        public void FirstStartCreatesTheSaveAndTheNextStartReadsItBack()
        {
            string dataDir = GameFixture.Boot();
            Assert.Equal(200, (int)Data.Gold);
            Assert.Equal(10, (int)Data.Diamond);
            Assert.Equal(1, (int)Data.TargetStage);

            // The cost is read before the level-up, so the expected gold later is 200 minus the
            // price actually paid.
            int cost = Calc.GetStatLevelUpCost(StatType.Gold);
            Assert.True(Data.StatLevelUp(StatType.Gold));
            Assert.Equal("bye", Host.Run("quit"));
            Assert.True(Engine.QuitRequested);

            // Another player's first start in between, so nothing is left in memory.
            GameFixture.Boot();
            Assert.Equal(200, (int)Data.Gold);

            // Points back to the first player's folder. Starting Host must then load gold 200 -
            // cost and Gold stat level 1 from that save.
            Engine.DataDir = dataDir;
            Host.Start();
            Assert.Empty(Engine.Errors);
            Assert.Equal(200 - cost, (int)Data.Gold);
            Assert.Equal(1, (int)Data.statLevels[StatType.Gold]);
        }
    }
}
