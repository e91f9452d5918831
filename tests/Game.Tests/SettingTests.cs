/*
 * Drives the mailbox and the settings popup through Host.Run text commands. The tests check popup
 * texts, Data values, PlayerPrefs and the server's JSON file. The constructor boots a fresh game
 * and marks the tutorial done. It then starts Host and a GameServer.Server on a free port, keeping
 * the server's data file in the new data folder, and exports the server URL. Dispose stops the
 * server and restores the language, data folder, culture and environment variables, because tests
 * in the "Engine" collection share this global state. SignIn is the common precondition for the
 * server-backed tests.
 */
using System;
using System.Globalization;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The mailbox and the settings popup (volumes, Google sign-in and server login,
    // backup save and load, language) through the host's commands. Each test starts Main, tutorial
    // done, on a new data folder, with the server stand-in running (GAME_SERVER_URL).
    [Collection("Engine")]
    public class SettingTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the data folder and
        /// culture from before GameFixture.Boot. Dispose puts them back.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;
        private readonly CultureInfo mOldCulture = CultureInfo.CurrentCulture;
        private readonly GameServer.Server mServer = new GameServer.Server();
        private readonly string mServerUrl;
        private readonly string mServerFile;

        public SettingTests()
        {
            GameFixture.Boot();
            Data.SetTutorialComplete(true);
            Host.Start();
            int port = GameFixture.FreePort();
            mServerUrl = "http://127.0.0.1:" + port + "/";
            // The file sits in the data folder that Boot just set up, so each test starts with its
            // own server data.
            mServerFile = Path.Combine(Engine.DataDir, "gameserver.json");
            mServer.Start(port, mServerFile);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", mServerUrl);
        }

        public void Dispose()
        {
            mServer.Stop();
            Lang.ChangeLanguageSetting(SystemLanguage.English);
            Engine.DataDir = mOldDataDir;
            CultureInfo.CurrentCulture = mOldCulture;
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
        }

        [Fact]
        public void AMailboxItemGivesItsDiamondsAndLeavesTheList()
        {
            // Seeds the server file before sign-in with three mailbox items for player1, worth
            // 100, 50 and 25 diamonds.
            File.WriteAllText(mServerFile, "{\"players\": {\"player1\": {\"mailbox\": "
                + "[{\"item_msg\": \"mail_event\", \"id_item\": 201, \"p_idx\": 1, \"dia\": 100},"
                + " {\"item_msg\": \"mail_event\", \"id_item\": 201, \"p_idx\": 2, \"dia\": 50},"
                + " {\"item_msg\": \"mail_event\", \"id_item\": 201, \"p_idx\": 3, \"dia\": 25}]}}}");
            SignIn();
            // Closes the settings popup that SignIn leaves open, so the mailbox button can be
            // reached.
            Host.Run("key escape");
            Host.Run("click _mailboxBtn");
            Assert.Contains("_categoryText: text \"Event\"", Host.Run("show"));

            // Points the game at an unused port so this take request fails, and the diamonds stay
            // at the starting 10.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameFixture.FreePort() + "/");
            Host.Run("click _takeBtn");
            Assert.Contains("_messgae: text \"Network error. Please try again.\"", Host.Run("show"));
            Assert.Equal(10, (int)Data.Diamond);

            // Dismisses the error message, then restores the real server URL for the retry.
            Host.Run("click _btn1");
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", mServerUrl);
            Host.Run("click _takeBtn");
            Host.Run("wait 2");
            // 10 + 100 = 110: only the first item has been taken.
            Assert.Equal(110, (int)Data.Diamond);
            Assert.Contains("_diamondText: text \"110\"", Host.Run("show"));

            // Two takes before the first answer: each removes its own item.
            foreach (var view in UnityEngine.Object.FindObjectsOfType(typeof(MailboxItemView)))
            {
                ((MailboxItemView)view).OnTakeButtonClicked();
            }
            // Both remaining takes were sent before either answer arrived.
            Host.Run("wait 2");
            string show = Host.Run("show");
            // 110 + 50 + 25 = 185. There are no take buttons left, and no p_idx remains in the
            // server file, so all three items are gone on the server too.
            Assert.Equal(185, (int)Data.Diamond);
            Assert.DoesNotContain("_takeBtn", show);
            Assert.DoesNotContain("p_idx", File.ReadAllText(mServerFile));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheVolumeSlidersChangeTheSoundAtOnceAndAreKept()
        {
            // On a device whose numbers have a decimal comma (Dispose sets the culture back).
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Host.Run("click _settingBtn");
            Host.Run("slide _bgmSlider 0.2");
            Host.Run("slide _soundSlider 0.6");
            // Volumes are given and shown with a decimal point even under a comma culture, and
            // they apply while the popup is still open.
            Assert.EndsWith("music volume 0.2, sound volume 0.6", Host.Run("show"));

            Host.Run("key escape");
            // Starting Main again shows the volumes were stored and reloaded, not just kept in
            // memory.
            Host.Start();
            Assert.EndsWith("music volume 0.2, sound volume 0.6", Host.Run("show"));
            Host.Run("click _settingBtn");
            string show = Host.Run("show");
            Assert.Contains("_bgmSlider: slider 0.2", show);
            Assert.Contains("_soundSlider: slider 0.6", show);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GoogleSignInLogsIntoTheServerAndWithoutAnAccountFails()
        {
            Host.Run("click _settingBtn");
            // GAME_PLAYER_ID is not set yet, so the sign-in fails.
            Host.Run("click _googleBtn");
            Assert.Contains("_text: text \"Google sign-in failed.\"", Host.Run("show"));

            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            Host.Run("click _googleBtn");
            string show = Host.Run("show");
            Assert.Contains("text \"Signed in.\"", show);
            Assert.Contains("_googleBtnLabel: text \"Connected\"", show);
            Assert.Contains("_googleIdText: text \"player1\"", show);
            Assert.True(NetworkMng.LoggedIn);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABackupIsSavedToTheServerOnceSignedIn()
        {
            Host.Run("click _settingBtn");
            // Saving before sign-in is refused with a message; the next click dismisses it.
            Host.Run("click _saveBtn");
            Assert.Contains("_messgae: text \"Please sign in first.\"", Host.Run("show"));
            Host.Run("click _btn1");

            SignIn();
            Host.Run("click _saveBtn");
            // Confirms the save question; the result message then replaces it.
            Host.Run("click _btn1");
            string show = Host.Run("show");
            Assert.Contains("_messgae: text \"Your game has been saved.\"", show);
            Assert.Contains("_lastSaveDate: text \"Last saved : ", show);
            // The server stores the backup as a JSON string field of the player.
            Assert.Contains("\"backup\": \"{", File.ReadAllText(mServerFile));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBackupIsLoadedOverANewerSaveAndTheGameRestarts()
        {
            SignIn();
            Host.Run("click _loadBtn");
            // No backup exists yet. The next clicks dismiss that message, save, confirm and
            // dismiss the result.
            Assert.Contains("_messgae: text \"There is no saved game.\"", Host.Run("show"));
            Host.Run("click _btn1");
            Host.Run("click _saveBtn");
            Host.Run("click _btn1");
            Host.Run("click _btn1");

            // Changes the gold after the backup, so loading must bring back the saved 200.
            GameFixture.Call("SetGold", 999, true);
            Host.Run("click _loadBtn");
            Host.Run("click _btn1");
            Assert.Contains("_messgae: text \"Your game has been loaded.\"", Host.Run("show"));
            // Dismissing the loaded message asks the engine to quit, so the game restarts from the
            // loaded data.
            Host.Run("click _btn1");
            Assert.True(Engine.QuitRequested);

            Host.Start();
            Assert.Equal(200, (int)Data.Gold);
            Host.Run("click _shopBtn");
            Assert.Contains("_goldLabel: text \"200\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnotherLanguageIsKeptAndMainOpensAgainInIt()
        {
            Host.Run("click _settingBtn");
            Host.Run("click _languageBtn");
            // The language list opens with one button shown as not interactable.
            Assert.Contains("_button: button (not interactable)", Host.Run("show"));
            // Picks the second language button; the assertions below show it selects Korean and
            // closes the popup.
            Host.Run("click _button#2");
            Assert.Contains("popups: none", Host.Run("show"));
            Host.Run("click _settingBtn");
            Assert.Contains("_currentLanguage: text \"한국어\"", Host.Run("show"));

            Host.Start();
            // The choice is stored in PlayerPrefs under "language_setting" as the SystemLanguage
            // number.
            Assert.Equal((int)SystemLanguage.Korean, PlayerPrefs.GetInt("language_setting"));
            Assert.Empty(Engine.Errors);
        }

        // ---- helpers ----

        // Signs in as player1 from the settings popup (left open).
        private static void SignIn()
        {
            // The player ID is read when the Google button is clicked, so it must be set before
            // the click.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            Host.Run("click _settingBtn");
            Host.Run("click _googleBtn");
        }
    }
}
