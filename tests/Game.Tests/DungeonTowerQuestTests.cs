/*
 * Drives Main's dungeon, soul tower and quest popups through Host.Run commands such as click, show
 * and wait. It checks both the text dump that show returns and the values Data keeps. Progress is
 * made by calling Data directly (WinStagesUpTo, the mode setters and OnGameOver), and Main is then
 * restarted or reloaded so the popups read the new state. Each test ends by asserting
 * Engine.Errors is empty, so an error logged during the clicks fails it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The dungeon popup, the soul tower and its floor rewards and the quest
    // rewards through Main's popups. Each test starts Main, tutorial done, on a new data folder.
    [Collection("Engine")]
    public class DungeonTowerQuestTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor's Boot replaces Engine.DataDir, so
        /// this keeps the folder that was in use before the test and lets Dispose put it back.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;

        /// <summary>
        /// Boot leaves a new save with the tutorial pending. The second Host.Start rebuilds Main
        /// after SetTutorialComplete so its buttons respond.
        /// </summary>
        public DungeonTowerQuestTests()
        {
            GameFixture.Boot();
            Data.SetTutorialComplete(true);
            Host.Start();
        }

        /// <summary>
        /// Only the data folder is put back; the Engine collection keeps these tests from running
        /// alongside other suites that share the engine's static state.
        /// </summary>
        public void Dispose()
        {
            Engine.DataDir = mOldDataDir;
        }

        [Fact]
        public void TheDungeonsPageWithTheirBossAndRewardsAndALockedOrCoolingOneCannotBeEntered()
        {
            // Clearing stages through 10 opens the first dungeon, and Host.Start rebuilds Main
            // from the new data.
            GameFixture.WinStagesUpTo(10);
            Host.Start();
            Host.Run("click _dungeonBtn");
            string show = Host.Run("show");
            Assert.Contains("_bossName: text \"Little Devil\"", show);
            Assert.Contains("_rewardGold: text \"1,000\"", show);
            Assert.Contains("_rewardDiamond: text \"5\"", show);
            // The trailing newline proves the button line ends there, without a "(not
            // interactable)" suffix.
            Assert.Contains("  _enterBtn: button" + Environment.NewLine, show);

            // The second dungeon is still locked at this progress, so its enter button is shown
            // but disabled; the left arrow goes back to the first dungeon.
            Host.Run("click _rightBtn");
            show = Host.Run("show");
            Assert.Contains("_bossName: text \"Golem\"", show);
            Assert.Contains("_rewardGold: text \"2,000\"", show);
            Assert.Contains("_enterBtn: button (not interactable)", show);
            Host.Run("click _leftBtn");
            Assert.Contains("_bossName: text \"Little Devil\"", Host.Run("show"));

            // Back from a victory in the first dungeon: its cooltime instead of the enter label.
            Data.SetDungeonMode(10);
            List<QuestRecord> quests;
            // OnGameOver records a victory in the dungeon mode set just before; the quest list it
            // returns is not used here.
            Data.OnGameOver(Data.currentStage, GameOverType.Victory, 0, 0, out quests, 0);
            // ReloadMain is used rather than Host.Start, so Main comes back the way a finished
            // battle brings it.
            ReloadMain();
            Host.Run("click _dungeonBtn");
            show = Host.Run("show");
            Assert.Contains("_enterBtn: button (not interactable)", show);
            Assert.Contains("_cooltimeLabel: text \"60:00\"", show);
            // The label reads 60:00 right after the win, and two seconds of engine time later it
            // reads 59:58, so the timer follows the time that has passed.
            Host.Run("wait 2");
            Assert.Contains("_cooltimeLabel: text \"59:58\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheTowerListsItsFloorsAndOpensAfterStage10()
        {
            // On a fresh save the tower list already opens. Its first entry is floor 200 and its
            // 200th is floor 1, so floors are listed from the highest down.
            Host.Run("click _soulTowerBtn");
            string show = Host.Run("show");
            Assert.Contains("_floorText: text \"Floor 200\"", show);
            Assert.Contains("_floorText#200: text \"Floor 1\"", show);
            Assert.Contains("_rewardText#200: text \"1,000\"", show);
            // Before stage 10 is cleared, entering only shows the unlock message, and the scene
            // stays Main.
            Host.Run("click _enterBtn");
            show = Host.Run("show");
            Assert.Contains("_text: text \"Clear stage 10 to unlock the Soul Tower.\"", show);
            Assert.Contains("scene: Main", show);

            GameFixture.WinStagesUpTo(10);
            Host.Start();
            Host.Run("click _soulTowerBtn");
            Assert.Contains("_enterBtnLabelText: text \"Enter Floor 1\"", Host.Run("show"));
            // After the clears, the label names floor 1 and entering loads the Game scene.
            Host.Run("click _enterBtn");
            Assert.Contains("scene: Game", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AClearedFloorsRewardIsClaimedOnce()
        {
            // A tower game over on floor 3: floors 1 and 2 cleared.
            Data.SetSoulTowerMode(1);
            List<QuestRecord> quests;
            // The floor passed last (3) is the one the run reached; Data.currentStage comes from
            // SetSoulTowerMode(1) just above.
            Data.OnGameOver(Data.currentStage, GameOverType.Defeat, 0, 0, out quests, 3);
            Host.Run("click _soulTowerBtn");
            // Floors run from the top down, so floor 2's reward button comes first and floor 1's
            // is #2.
            Host.Run("click _rewardBtn#2");
            // 1,200 is the 1,000 the list shows for floor 1 on top of the gold a new save starts
            // with.
            Assert.Equal(1200, (int)Data.Gold);
            Assert.Equal(TowerFloorState.ReceivedReward, Data.GetFloorState(1));
            // The dump is read after two seconds, so the labels have had time to update.
            Host.Run("wait 2");
            string show = Host.Run("show");
            Assert.Contains("_stateText: text \"Received\"", show);
            Assert.Contains("_goldText: text \"1,200\"", show);
            Assert.Contains("_rewardBtn: button", show);
            // Only floor 2's reward button is left, so its name no longer carries the #2 suffix.
            Assert.DoesNotContain("_rewardBtn#2", show);

            // A second tap on floor 1's reward gives nothing.
            Floor(1).OnRewardButtonClicked();
            Assert.Equal(1200, (int)Data.Gold);
            // Floor 2 stays Complete: claiming one floor leaves the other floors unclaimed.
            Assert.Equal(TowerFloorState.Complete, Data.GetFloorState(2));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACompletedQuestsDiamondsAreClaimedAfterARestartAndTheMainMarkFollows()
        {
            // Clearing stage 5 completes the first quest, and the restart lights Main's quest
            // mark.
            GameFixture.WinStagesUpTo(5);
            Host.Start();
            Assert.True(Inspector.Get<GameObject>(GameFixture.Main, "_questNewMark").activeSelf);
            Host.Run("click _questBtn");
            string show = Host.Run("show");
            Assert.Contains("_conditionText: text \"Clear stage 5\"", show);
            Assert.Contains("_takeBtnLabel: text \"Claim\"", show);
            Assert.Contains("_stateText: text \"In progress\"", show);
            // There is a single Claim button, because the other quest listed is still in progress.
            Assert.DoesNotContain("_takeBtn#2", show);

            Host.Run("click _takeBtn");
            // 15 is the 10 diamonds a new save holds plus this quest's 5.
            Assert.Equal(15, (int)Data.Diamond);
            show = Host.Run("show");
            Assert.DoesNotContain("_takeBtn:", show);
            Assert.Contains("_stateText: text \"Done\"", show);
            Host.Run("click closeButton");
            Assert.Contains("popups: none", Host.Run("show"));
            // With nothing left to claim, closing the popup turns the mark off.
            Assert.False(Inspector.Get<GameObject>(GameFixture.Main, "_questNewMark").activeSelf);

            // Claimed, it stays out of the list at the next start.
            Host.Start();
            Host.Run("click _questBtn");
            Assert.DoesNotContain("\"Clear stage 5\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        // ---- helpers ----

        // Main again, as the end of a battle brings it back.
        private static void ReloadMain()
        {
            // LoadScene only queues the load; Engine.Step runs the frame in which Main is rebuilt,
            // before the next command.
            UnityEngine.SceneManagement.SceneManager.LoadScene(MainScene.Name);
            Engine.Step();
        }

        private static TowerFloorView Floor(int floor)
        {
            // FindObjectsOfType returns only active objects, and isActiveAndEnabled also skips
            // disabled views. First throws if no shown view has that floor.
            return UnityEngine.Object.FindObjectsOfType(typeof(TowerFloorView)).Cast<TowerFloorView>()
                .First(view => view.isActiveAndEnabled && view.floor == floor);
        }
    }
}
