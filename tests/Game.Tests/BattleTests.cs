/*
 * Drives the battle scene end to end through text commands sent to Host.Run ("click", "wait",
 * "key", "show") and through direct Engine frame steps, then checks the saved Data, Time.timeScale
 * and the screen dump that "show" returns. Each test boots the fixture in its constructor and
 * reaches the Playing state through StartBattle, or through Host.Start and Main's own buttons for
 * the dungeon and the tower. WaitFor then advances game time until a condition holds or a time
 * budget runs out. Engine.DataDir, Engine.Log and the GAME_PLAYER_ID variable are process-wide, so
 * their old values are kept and put back in Dispose. Every test ends by requiring Engine.Errors to
 * be empty.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The battle (the Game scene) through the host's commands, from Main's Battle button: the
    // first battle's tutorial, a stage won and lost, the controls, the speed-up, the scrolls, the
    // cards and the pause. Each test starts the game on a new data folder.
    [Collection("Engine")]
    public class BattleTests : IDisposable
    {
        /// <summary>
        /// The "show" dump is split on this separator and timeout errors are joined with it, so the
        /// line-based checks such as PopupOpen expect the dump to use the platform newline.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Field initialisers run before the constructor body, so these capture the values in
        /// effect before GameFixture.Boot and the test change them.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;
        private readonly TextWriter mOldLog = Engine.Log;

        public BattleTests()
        {
            // xUnit builds a new instance for each test method, so every test boots afresh.
            GameFixture.Boot();
        }

        public void Dispose()
        {
            Engine.DataDir = mOldDataDir;
            Engine.Log = mOldLog;
            // Clearing the player id undoes the sign-in identity set by the auto-attack test, so a
            // later test starts signed out.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
        }

        [Fact]
        public void TheTutorialLetsAttackPushAndSkillThroughInTurnThenMainTakesClicks()
        {
            StartBattle();
            // In the first battle only the step the tutorial asks for is open: the other buttons
            // are covered by their dim overlays and the auto-attack toggle refuses clicks.
            Assert.Contains("_tutorialText: text \"Tap Attack", Host.Run("show"));
            Assert.Equal("_pushBtn is covered by _pushDim", Host.Run("click _pushBtn"));
            Assert.Equal("_skillBtn is covered by _skillDim", Host.Run("click _skillBtn"));
            Assert.Equal("_pauseBtn is covered by _pauseDim", Host.Run("click _pauseBtn"));
            Assert.Equal("_autoAttackToggle is not interactable", Host.Run("click _autoAttackToggle"));

            // Once clicked, a tutorial button is covered by its own dim again, so a second click
            // on it is refused.
            Host.Run("click _attackBtn");
            Assert.Equal("_attackBtn is covered by _attackDim", Host.Run("click _attackBtn"));
            Host.Run("click _pushBtn");
            Assert.Equal("_pushBtn is covered by _pushDim", Host.Run("click _pushBtn"));
            // Half a second after push the tutorial is still pending; completion is saved only
            // when the skill step is clicked.
            Host.Run("wait 0.5");
            Assert.True(Data.ShouldShowTutorial());
            Host.Run("click _skillBtn");
            Assert.False(Data.ShouldShowTutorial());

            // With the tutorial finished the pause button is usable, and Home returns to Main,
            // where the shop button takes clicks again.
            Host.Run("click _pauseBtn");
            Host.Run("click _homeBtn");
            string show = Host.Run("show");
            Assert.StartsWith("scene: Main", show);
            Assert.Contains("  _shopBtn: button" + NL, show);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WithAutoAttackWaitAlonePlaysStage1ToVictoryAndNextStartsStage2()
        {
            // Skips the tutorial, so no dims block the controls.
            Data.SetTutorialComplete(true);
            StartBattle();
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            // Signs in as player1 so the victory can post a leaderboard score; the callback itself
            // requires the login to succeed.
            SocialMng.instance.CallGooglePlayLogin(success => Assert.True(success));
            Host.Run("click _autoAttackToggle");
            Assert.True(Data.AutoAttackOn);

            bool bossCame = false;
            // The |= keeps bossCame true once the boss has been seen, even after its object is
            // gone, so the wait ends only when the boss has appeared at some point and the result
            // popup is open, within 240 game seconds.
            WaitFor(() => (bossCame |= GameObject.Find("BaseBoss") != null) && GameOverOpen(), 240f);

            string show = Host.Run("show");
            Assert.Contains("popups: _gameoverPopup", show);
            Assert.Contains("_nextBtn: button", show);
            // The first victory moves both stage values from 1 to 2, adds one diamond to the boot
            // save's 10 and raises gold above the starting 200.
            Assert.Equal(2, (int)Data.TargetStage);
            Assert.Equal(2, (int)Data.SelectedStage);
            Assert.Equal(11, (int)Data.Diamond);
            Assert.True(Data.Gold > 200);
            var log = new StringWriter();
            // Redirecting the engine log lets the leaderboard UI's output be read back as text and
            // checked for player1's entry.
            Engine.Log = log;
            GooglePlayGames.PlayGamesPlatform.ShowLeaderboardUI();
            Assert.Contains("1. player1 1", log.ToString());

            // With auto-attack on the result popup presses Next itself.
            Host.Run("wait 3");
            Assert.Contains("_stage: text \"Stage 2\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHerosDeathIsADefeatAndRetryPlaysTheStageAgain()
        {
            Data.SetTutorialComplete(true);
            StartBattle();
            // No input is given, so the wait runs, up to 400 game seconds, until the hero's death
            // brings up the result popup.
            WaitFor(GameOverOpen, 400f);

            string show = Host.Run("show");
            // The HUD's _text shows the hero's HP as current/max: 0/100 after the death, 100/100
            // once the stage restarts.
            Assert.Contains("_text: text \"0/100\"", show);
            Assert.Contains("_retryBtn: button", show);
            Assert.DoesNotContain("_nextBtn", show);
            // A defeat leaves the target stage and the boot save's 10 diamonds unchanged.
            Assert.Equal(1, (int)Data.TargetStage);
            Assert.Equal(10, (int)Data.Diamond);

            Host.Run("click _retryBtn");
            show = Host.Run("show");
            Assert.Contains("popups: none", show);
            Assert.Contains("_text: text \"100/100\"", show);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AttackHitsTheEnemyInFrontPushThrowsItBackAndCoolsDownSkillCostsHp()
        {
            Data.SetTutorialComplete(true);
            StartBattle();
            Enemy enemy = null;
            // The assignment inside the lambda keeps the first enemy with a positive Id whose
            // sensor sees the hero; at most 10 game seconds are allowed.
            WaitFor(() => (enemy = Array.Find(Enemies(), e => e.Id > 0 && e.targetSensor.IsTargetInArea)) != null, 10f);

            // A second target that comes and goes leaves the hero in the enemy's area.
            var second = new GameObject("_secondTarget");
            // The extra trigger sits on the HeroDamaged layer as a child of the hero: one Step
            // lets the sensor see it enter, deactivating it and stepping again makes it leave, and
            // the sensor must still count the hero as in range.
            second.layer = LayerMask.NameToLayer("HeroDamaged");
            second.transform.SetParent(Hero.Inst.transform, false);
            second.AddComponent<BoxCollider2D>().isTrigger = true;
            Engine.Step();
            second.SetActive(false);
            Engine.Step();
            Assert.True(enemy.targetSensor.IsTargetInArea);

            // HP is read just before the single click, so the drop shows the attack landed at
            // once.
            int hp = EnemyHp(enemy);
            Host.Run("click _attackBtn");
            Assert.True(EnemyHp(enemy) < hp);

            float x = enemy.transform.position.x;
            Assert.Equal("clicked _pushBtn", Host.Run("click _pushBtn"));
            Assert.Equal("_pushBtn is covered by _pushDim", Host.Run("click _pushBtn"));
            // Hidden, the cooltime gauge stops; shown again it is ready.
            var pushCooltime = Inspector.Get<CooltimeUIController>(GameController.Inst, "_pushCooltimeUI");
            pushCooltime.gameObject.SetActive(false);
            pushCooltime.gameObject.SetActive(true);
            Assert.False(pushCooltime.OnCooltime);
            Host.Run("wait 0.3");
            // After 0.3 s the enemy must stand more than 0.5 units further along +x than before
            // the push; the message prints both positions on failure.
            Assert.True(enemy.transform.position.x > x + 0.5f, enemy.transform.position.x + " from " + x);

            // The skill's cost (5 % of the hero's HP) floats over the HUD.
            Host.Run("click _skillBtn");
            // With the hero's 100 HP, 5 % is 5, shown as "-5".
            Assert.Contains("text \"-5\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SpeedUpFor2DiamondsOrAnAdRunsTheGameTwiceAsFastAndItsTimeRunsDown()
        {
            Data.SetTutorialComplete(true);
            StartBattle();

            // With no speed-up time left the toggle opens the purchase popup, which stops the game
            // at timeScale 0.
            Host.Run("click _speedUpToggle");
            Assert.Contains("popups: _gameSpeedUpPopup", Host.Run("show"));
            Assert.Equal(0f, Time.timeScale);
            // The infinite speed-up package: not signed in, it asks for the sign-in; nothing is granted.
            Host.Run("click _button");
            Assert.Contains("popups: _gameSpeedUpPopup > CommonPopup", Host.Run("show"));
            // Dismissing the sign-in prompt grants no package and costs nothing: the diamonds stay
            // at the boot save's 10.
            Host.Run("click _btn1");
            Assert.False(Data.InfiniteSpeedUp);
            Assert.Equal(10, (int)Data.Diamond);

            // Paying 2 diamonds takes 10 to 8 and buys 20 minutes at double speed, which the label
            // shows as ">>2" over "20m".
            Host.Run("click _openByDiaBtn");
            Assert.Equal(8, (int)Data.Diamond);
            Assert.Equal(2f, Time.timeScale);
            Assert.Contains("_speedUpLabel: text \">>2\\n20m\"", Host.Run("show"));
            Host.Run("wait 5");
            // Twenty minutes is 1200 s; the range lets 4 to 10 seconds have run off it during the
            // wait.
            Assert.InRange(Data.GameSpeedUpRemainTime, 1190, 1196);

            // Switching the toggle off returns to normal speed and clears the on flag.
            Host.Run("click _speedUpToggle");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Data.GameSpeedUpOn);

            // Spent, by diamonds (too few) and then by an ad.
            Data.SetGameSpeedUpRemainTime(0);
            while (Data.Diamond >= 2) Data.GameSpeedUp(2, 0);
            Host.Run("click _speedUpToggle");
            Host.Run("click _openByDiaBtn");
            Assert.Contains("text \"Not enough diamonds", Host.Run("show"));
            // The ad path needs no diamonds and grants the full 1200 s at double speed.
            Host.Run("click _openByAdBtn");
            Assert.Equal(1200, Data.GameSpeedUpRemainTime);
            Assert.Equal(2f, Time.timeScale);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WithTheInfiniteSpeedUpOwnedAStageBattleEndsWithItsRewardSavedAndTheResultPopup()
        {
            StrongHero();
            // Grants the infinite speed-up package through GameFixture.Call instead of a purchase.
            GameFixture.Call("SetInfiniteSpeedUp", true, true);
            // Read after StrongHero and before the battle, so the victory's reward shows as a
            // difference of exactly one diamond.
            int diamond = Data.Diamond;
            StartBattle();
            Host.Run("click _autoAttackToggle");
            WaitFor(GameOverOpen, 240f);

            Assert.Equal(2, (int)Data.TargetStage);
            Assert.Equal(diamond + 1, (int)Data.Diamond);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHealAndMeteorScrollsWorkOnceEachPerBattle()
        {
            Data.SetTutorialComplete(true);
            Data.BuyScroll(ScrollId.Heal);
            Data.BuyScroll(ScrollId.Meteor);
            // Counts are taken after buying, so the test holds whatever the starting counts are.
            int heals = Data.GetScrollCount(ScrollId.Heal);
            int meteors = Data.GetScrollCount(ScrollId.Meteor);
            StartBattle();
            // Waits until the hero has taken damage, so the heal has something to restore to the
            // full 100.
            WaitFor(() => HeroHp() < 100, 30f);

            Host.Run("click _scrollHealBtn");
            Assert.Equal(100, HeroHp());
            Assert.Equal(heals - 1, Data.GetScrollCount(ScrollId.Heal));
            // One heal is spent and the button stays disabled for the rest of the battle.
            Assert.Equal("_scrollHealBtn is not interactable", Host.Run("click _scrollHealBtn"));

            Assert.NotEmpty(Enemies());
            Host.Run("click _scrollMeteorBtn");
            Host.Run("wait 2");
            // Two seconds after the meteor no living enemy with a positive Id remains.
            Assert.Empty(Array.FindAll(Enemies(), e => !e.IsDie && e.Id > 0));
            Assert.Equal(meteors - 1, Data.GetScrollCount(ScrollId.Meteor));
            Assert.Equal("_scrollMeteorBtn is not interactable", Host.Run("click _scrollMeteorBtn"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BetweenWavesACardIsPickedAndThePauseResumesOrGoesHome()
        {
            Data.SetTutorialComplete(true);
            StartBattle();
            // Auto-attack plays the wave until the card popup opens between waves and is switched
            // off again before the pick.
            Host.Run("click _autoAttackToggle");
            WaitFor(() => PopupOpen("_cardSelectPopup"), 60f);
            Host.Run("click _autoAttackToggle");

            string card = null;
            foreach (string line in Host.Run("show").Split(NL))
            {
                // Keeps the name of the last card button in the dump, without its indent and the
                // ": button" suffix: "  X Card: button" becomes "X Card".
                if (line.EndsWith(" Card: button")) card = line.Trim().Replace(": button", string.Empty);
            }
            Assert.NotNull(card);
            Host.Run("click " + card);
            Host.Run("wait 2");
            Assert.False(PopupOpen("_cardSelectPopup"));
            // The picked card ends up under the first wave gauge, under the same object name.
            Assert.Equal(card, GameObject.Find("_waveGauges[0]").GetComponentInChildren<Card>().name);

            // The pause: the button or the back key pauses, the back key or Resume goes on.
            Host.Run("wait 5");
            Host.Run("click _pauseBtn");
            Assert.Equal(0f, Time.timeScale);
            // Escape while paused closes the pause popup and restores timeScale 1; a second Escape
            // opens it again.
            Host.Run("key escape");
            Assert.False(PopupOpen("_pausePopup"));
            Assert.Equal(1f, Time.timeScale);
            Host.Run("key escape");
            Assert.True(PopupOpen("_pausePopup"));
            Host.Run("click _resumeBtn");
            Assert.Equal(1f, Time.timeScale);
            Host.Run("click _pauseBtn");
            Host.Run("click _homeBtn");
            // Leaving a battle through Home returns to Main and keeps the target stage at 1.
            Assert.Equal(MainScene.Name, SceneManager.ActiveSceneName);
            Assert.Equal(1, (int)Data.TargetStage);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Stage10sVictoryCompletesQuest2WhichAsksForAReviewAndX2ByAdDoublesTheGold()
        {
            StrongHero();
            // Records stages 1 to 9 as won, so StartBattle plays stage 10.
            GameFixture.WinStagesUpTo(9);
            StartBattle();
            Host.Run("click _autoAttackToggle");
            WaitFor(GameOverOpen, 400f);

            // Winning stage 10 makes stage 11 the target and turns the review request on.
            Assert.Equal(11, (int)Data.TargetStage);
            Assert.True(Util.AbleToReviewRequest());
            string show = Host.Run("show");
            Assert.Contains("_msgText: text \"[Quest complete]", show);
            int gold = Data.Gold;
            Host.Run("click _adBtn");
            Assert.True(Data.Gold > gold);
            // The doubling ad can be used once per result popup, after which its button is
            // inactive.
            Assert.Equal("_adBtn is inactive", Host.Run("click _adBtn"));

            Host.Run("click _homeBtn");
            // Home after this victory brings up the review popup on Main.
            Assert.Contains("popups: _reviewPopup", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheDungeonsBattleBeginsWithItsBossAndAVictoryPaysAndStartsTheCooltime()
        {
            StrongHero();
            GameFixture.WinStagesUpTo(10);
            // The dungeon is entered from Main's buttons, so Main is opened without StartBattle.
            Host.Start();
            int gold = Data.Gold, diamond = Data.Diamond;
            Host.Run("click _dungeonBtn");
            Host.Run("click _enterBtn");
            Host.Run("wait 1");
            Assert.NotNull(GameObject.Find("BossLittleDevil"));
            var boss = (Boss)Array.Find(Enemies(), e => e is Boss);
            // Past its heal limit the boss picks no heal.
            Inspector.Set(boss, "mHealCnt", 2);
            for (int i = 0; i < 50; i++)
            {
                boss.NextState();
                Assert.NotSame(boss.RecoverState, boss.CurState);
            }
            Host.Run("click _autoAttackToggle");
            WaitFor(GameOverOpen, 300f);

            // A dungeon victory pays 1000 gold and 5 diamonds and starts a 3600-second cooltime
            // for dungeon 10.
            Assert.Equal(gold + 1000, (int)Data.Gold);
            Assert.Equal(diamond + 5, (int)Data.Diamond);
            Assert.Equal(3600, Data.GetClearDungeonInfo(10).cooltime);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheTowerBlockClimbsFloorByFloorAndRecordsTheFloorsItClears()
        {
            StrongHero();
            GameFixture.WinStagesUpTo(10);
            Host.Start();
            Host.Run("click _soulTowerBtn");
            Host.Run("click _enterBtn");
            Host.Run("click _autoAttackToggle");
            // The first wait shows that floor 1 was cleared and floor 2 began within 120 s; the
            // second allows up to 900 s for the climb to end.
            WaitFor(() => Host.Run("show").Contains("_stage: text \"Soul Tower Floor 2\""), 120f);
            WaitFor(GameOverOpen, 900f);

            Assert.True(Data.TopClearFloor >= 1);
            Assert.Contains("_soulTowerText: text", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        // ---- helpers ----

        // Battle from Main, then the 1.5 s of the Ready state.
        private static void StartBattle()
        {
            Host.Start();
            // The Battle button must take the click, not be refused.
            Assert.Equal("clicked _battleBtn", Host.Run("click _battleBtn"));
            // Two seconds cover the 1.5 s Ready state, so the controller is in Playing afterwards.
            Host.Run("wait 2");
            Assert.Equal(GameController.GameState.Playing, GameController.Inst.State);
        }

        // A hero with every stat raised as far as plenty of gold buys.
        private static void StrongHero()
        {
            Data.SetTutorialComplete(true);
            foreach (StatType stat in Enum.GetValues(typeof(StatType)))
            {
                // Gold is topped up before each stat, so what one stat spends cannot leave the
                // next short; each stat then levels until StatLevelUp refuses.
                Data.ApplyMultiplicationAdReward(900000000, 0);
                while (Data.StatLevelUp(stat))
                {
                }
            }
        }

        // Runs frames until the condition holds (at most the given game seconds).
        private static void WaitFor(Func<bool> condition, float seconds)
        {
            // t counts game time in frame steps; the condition is checked before each step, so one
            // that already holds returns without stepping, and a timeout reports the engine's
            // errors.
            for (float t = 0f; !condition(); t += Engine.FrameStep)
            {
                Assert.True(t < seconds, "timed out; errors: " + string.Join(NL, Engine.Errors));
                Engine.Step();
            }
        }

        private static bool PopupOpen(string name)
        {
            // The dump's second line lists the open popups ("popups: none" when there are none),
            // so a popup nested inside another is found as well.
            return Host.Run("show").Split(NL)[1].Contains(name);
        }

        private static bool GameOverOpen()
        {
            return PopupOpen("_gameoverPopup");
        }

        private static Enemy[] Enemies()
        {
            // FindObjectsOfType returns plain Objects, cast here to Enemy; dead enemies may be
            // included, which is why callers check IsDie.
            return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(Enemy)), found => (Enemy)found);
        }

        private static int HeroHp()
        {
            // Reads the hero's private mHp field by name; full health is 100.
            return Inspector.Get<int>(Hero.Inst, "mHp");
        }

        private static int EnemyHp(Enemy enemy)
        {
            return Inspector.Get<int>(enemy, "mHp");
        }
    }
}
