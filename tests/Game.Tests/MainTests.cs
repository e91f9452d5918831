/*
 * Tests Main on a save where the tutorial is pending unless a test calls SetTutorialComplete, so
 * on a fresh folder only the battle button responds. Effects outside the scene are observed
 * through the engine. These include the log writer for leaderboard output and opened URLs,
 * environment variables naming the server and player, a GameServer.Server on a loopback port, and
 * Engine.QuitRequested. Dispose resets the log, both variables and the data folder for the next
 * test in the Engine collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The Main scene (the hub) through the host's commands: labels, marks and the tutorial lock,
    // the stage selector, the leaderboards, the review request and the
    // back key. Each test starts the game on a new data folder.
    [Collection("Engine")]
    public class MainTests : IDisposable
    {
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Both are read before the constructor runs, so Dispose can put them back.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;
        private readonly TextWriter mOldLog = Engine.Log;

        public MainTests()
        {
            // Unlike the other suites, there is no Boot and no SetTutorialComplete here, so tests
            // start in the fresh-save tutorial state.
            Engine.DataDir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Host.Start();
        }

        public void Dispose()
        {
            Engine.Log = mOldLog;
            // Tests set these variables for login and the server; clearing them keeps the next
            // test from picking them up.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Engine.DataDir = mOldDataDir;
        }

        [Fact]
        public void MainShowsItsLabelsAndMarksAndOnAFreshSaveOnlyBattleTakesAClick()
        {
            string show = Host.Run("show");

            Assert.Contains("_dungeonLabel: text \"Dungeon\"", show);
            Assert.Contains("_battleLabel: text \"Battle\"", show);
            Assert.Contains("music: BGIntro", show);
            Assert.True(Inspector.Get<GameObject>(GameFixture.Main, "_tutorial").activeSelf);
            Assert.Contains("  _battleBtn: button" + NL, show);
            foreach (string button in new[] { "_dungeonBtn", "_soulTowerBtn", "_pubBtn", "_heroBtn", "_mailboxBtn",
                "_shopBtn", "_questBtn", "_rankingBtn", "_settingBtn" })
            {
                // Every other main button is disabled while the tutorial runs, and clicking the
                // shop opens no popup.
                Assert.Contains("  " + button + ": button (not interactable)" + NL, show);
            }
            Host.Run("click _shopBtn");
            Assert.Contains("popups: none", Host.Run("show"));

            // No login: no mail. No licence: the sale ribbon. No quest done: no quest mark.
            Assert.False(Inspector.Get<GameObject>(GameFixture.Main, "_mailboxNewMark").activeSelf);
            Assert.True(Inspector.Get<GameObject>(GameFixture.Main, "_saleRibbon").activeSelf);
            Assert.False(Inspector.Get<GameObject>(GameFixture.Main, "_questNewMark").activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheMailboxMarkShowsWhenTheServerHasMail()
        {
            // FreePort returns a loopback port nothing listens on, and the server binds it next.
            int port = GameFixture.FreePort();
            string dataFile = Path.Combine(Engine.DataDir, "gameserver.json");
            Directory.CreateDirectory(Engine.DataDir);
            // The server's data file holds one mail for player1, which the login below should
            // find.
            File.WriteAllText(dataFile, "{\"players\":{\"player1\":{\"mailbox\":[{\"item_msg\":\"mail_event\",\"id_item\":201,\"p_idx\":1,\"dia\":100}]}}}");
            var server = new GameServer.Server();
            server.Start(port, dataFile);
            try
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
                Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
                // The callbacks assert inside themselves, so a failed login or an API error fails
                // the test.
                SocialMng.instance.CallGooglePlayLogin(success => Assert.True(success));
                NetworkMng.CallLoginApi(false, null, error => Assert.Fail(error.ToString()));
                // Half a second of engine time lets the login request and its reply finish before
                // the mark is checked.
                Engine.Run(0.5f);

                Assert.True(Inspector.Get<GameObject>(GameFixture.Main, "_mailboxNewMark").activeSelf);
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                // Stopping in finally releases the port even when an assert above fails.
                server.Stop();
            }
        }

        [Fact]
        public void FromStage10TheSelectorShowsAndChoosesTheStageBattleStarts()
        {
            // No selector exists before stage 10 is cleared.
            Assert.Null(GameObject.Find("StageSelector"));
            // Clearing through 11 makes 12 the highest stage that can be picked, and the default;
            // the lowest shown is 10.
            GameFixture.WinStagesUpTo(11);
            Host.Start();

            string show = Host.Run("show");
            Assert.Contains("_minStage: text \"10\"", show);
            Assert.Contains("_maxStage: text \"12\"", show);
            Assert.Contains("_selectedStage: text \"12\"", show);
            Assert.Contains("StageSelector: slider 12", show);
            // Stage 5 was cleared, so the first quest waits for its reward; the tutorial is over.
            Assert.True(Data.ExistsQuestToReceiveReward());
            Assert.True(Inspector.Get<GameObject>(GameFixture.Main, "_questNewMark").activeSelf);
            Assert.Contains("  _shopBtn: button" + NL, show);

            // Sliding to 10 updates both the label and Data.SelectedStage right away.
            Host.Run("slide StageSelector 10");
            Assert.Contains("_selectedStage: text \"10\"", Host.Run("show"));
            Assert.Equal(10, (int)Data.SelectedStage);

            // Leaving the scene saves the choice (OnDisable); a new run starts from it.
            UnityEngine.SceneManagement.SceneManager.LoadScene(MainScene.Name);
            // Step runs the frame in which the scene is swapped. Host.Start then rebuilds Main
            // from saved data, which still holds 10.
            Engine.Step();
            Host.Start();
            Assert.Equal(10, (int)Data.SelectedStage);
            Assert.Contains("_selectedStage: text \"10\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheRankingButtonShowsTheLeaderboards()
        {
            // The player id names who signs in, and the score of 7 is posted before the log is
            // captured.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            Data.SetTutorialComplete(true);
            Host.Start();
            SocialMng.instance.CallGooglePlayLogin(success => Assert.True(success));
            SocialMng.instance.PostScore("LEADERBOARD_ID_STAGES", 7);
            // A new writer takes the engine log, so only the ranking click's output is checked.
            var log = new StringWriter();
            Engine.Log = log;

            Host.Run("click _rankingBtn");

            // The stages leaderboard is printed with player1 first, at 7.
            Assert.Contains("Leaderboard " + GPGSIds.leaderboard_stage_clear, log.ToString());
            Assert.Contains("1. player1 7", log.ToString());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MainAsksForAReviewOnceAndReviewOpensTheMarketPage()
        {
            Assert.Contains("popups: none", Host.Run("show"));
            // With the condition set, the next start opens the review popup.
            Util.SetReviewRequestConditionSatisfied(satisfied: true);
            Host.Start();

            string show = Host.Run("show");
            Assert.Contains("popups: _reviewPopup", show);
            Assert.Contains("_goToReviewBtn: button", show);
            // Once shown, the request is no longer allowed, which is why the later start shows no
            // popup.
            Assert.False(Util.AbleToReviewRequest());

            var log = new StringWriter();
            Engine.Log = log;
            Host.Run("click _goToReviewBtn");

            // The click logs the store page URL built from Engine.PackageName and closes the
            // popup.
            Assert.Contains("market://details?id=" + Engine.PackageName, log.ToString());
            Assert.Contains("popups: none", Host.Run("show"));
            Host.Start();
            Assert.Contains("popups: none", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBackKeyClosesThePopupOnTopElseAsksToExit()
        {
            Data.SetTutorialComplete(true);
            Host.Start();
            Host.Run("click _settingBtn");
            Assert.Contains("popups: _settingPopup" + NL, Host.Run("show"));
            // Escape closes the settings popup; with nothing open, the next escape opens the exit
            // popup instead.
            Host.Run("key escape");
            Assert.Contains("popups: none", Host.Run("show"));

            Host.Run("key escape");
            Assert.Contains("popups: _exitPopup" + NL, Host.Run("show"));
            // No closes the exit popup and leaves QuitRequested false, while yes sets it.
            Host.Run("click _noBtn");
            Assert.Contains("popups: none", Host.Run("show"));
            Assert.False(Engine.QuitRequested);

            Host.Run("key escape");
            Host.Run("click _yesBtn");
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Errors);
        }
    }
}
