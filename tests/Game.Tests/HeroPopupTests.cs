/*
 * Checks the hero popup's stats, equipment, item boxes and lock messages through Host.Run clicks,
 * against the show dump and Data's values. Wallet numbers are traced from a new save's amounts.
 * States that no click can reach, such as a stat at max level, are set through GameFixture.Call on
 * Data's private setters. Dungeon clears go through Data.SetDungeonMode and OnGameOver, followed
 * by a restart.
 */
using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The hero popup (Main's _heroBtn) through the host's commands: stat upgrades, the
    // diamond ad, equipment, item boxes, the lock popup and the spec
    // panel toggle. Each test starts the game, tutorial done, on a new data folder.
    [Collection("Engine")]
    public class HeroPopupTests : IDisposable
    {
        /// <summary>
        /// The initializer runs before Boot swaps the folder, so Dispose can restore the earlier
        /// one.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;

        /// <summary>
        /// Every test begins with the hero popup already open over a Main that has the tutorial
        /// done.
        /// </summary>
        public HeroPopupTests()
        {
            GameFixture.Boot();
            Data.SetTutorialComplete(true);
            Host.Start();
            Host.Run("click _heroBtn");
        }

        public void Dispose()
        {
            Engine.DataDir = mOldDataDir;
        }

        [Fact]
        public void AStatUpgradeTakesGoldAndTooLittleGoldOrTheMaxLevelSaysSo()
        {
            // The first stat button raises Damage from level 0 to 1 and leaves 100 gold. Its spec
            // value goes from 11, the level-0 value shown in the collapse test, to 12.
            Host.Run("click _button");
            string show = Host.Run("show");
            Assert.Equal(1, (int)Data.statLevels[StatType.Damage]);
            Assert.Contains("_levelText: text \"Lv.1\"", show);
            Assert.Contains("_goldText: text \"100\"", show);
            Assert.Contains("_spec[0]: text \"Damage <color=#FBB950>12</color>\"", show);

            // The fourth button, Dodge, costs more than the 100 gold left, so its level and the
            // gold stay as they were.
            Host.Run("click _button#3");
            Assert.Contains("_text: text \"Not enough gold.\"", Host.Run("show"));
            Assert.Equal(0, (int)Data.statLevels[StatType.Dodge]);
            Assert.Equal(100, (int)Data.Gold);

            // At max level the max message shows even though gold is still short, so the max check
            // runs before the gold check.
            GameFixture.Call("SetStatLevel", StatType.Dodge, Calc.GetStatMaxLevel(StatType.Dodge), true);
            Host.Run("click _button#3");
            Assert.Contains("text \"Already at max level.\"", Host.Run("show"));
            Assert.Equal(100, (int)Data.Gold);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheAdGivesDiamondsThenTheButtonWaitsItsCooldown()
        {
            // From the new save's 10 diamonds, the ad adds between 5 and 10, so only that range is
            // checked.
            Host.Run("click _adBtn");
            Assert.Contains("Thanks for watching! Here are your diamonds.", Host.Run("show"));
            int diamonds = Data.Diamond;
            Assert.InRange(diamonds, 15, 20);

            // _btn1 closes the thanks message. Two seconds later the ad button is disabled, its
            // countdown starts with 1, and the diamond label shows the granted total.
            Host.Run("click _btn1");
            Host.Run("wait 2");
            string show = Host.Run("show");
            Assert.Contains("_adBtn: button (not interactable)", show);
            Assert.Contains("_adCooltimeLabel: text \"1", show);
            Assert.Contains("_diamondText: text \"" + diamonds + "\"", show);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheEquipmentTabListsItemsAndEquipsAnOwnedOne()
        {
            // Weapon 102 becomes owned here, so it can be equipped from the list.
            Data.OpenItemBox(102, 0, 0);
            Host.Run("click _mainTabs[1]");
            string show = Host.Run("show");
            Assert.Contains("weapon121: button", show);
            Assert.Contains("_gradeText: text \"[Common]\"", show);

            // Clicking an owned item equips it and replaces weapon 101, which was equipped before.
            Host.Run("click weapon102");
            Assert.True(Data.IsEquippedItem(ItemType.weapon, 102));
            Assert.False(Data.IsEquippedItem(ItemType.weapon, 101));

            // Back on its tab, the list scrolls to the equipped item's row (two items a row).
            Data.OpenItemBox(105, 0, 0);
            Host.Run("click weapon105");
            // Switching to another item tab and back makes the list scroll to where the equipped
            // weapon105 sits.
            Host.Run("click ItemTab#2");
            Host.Run("click ItemTab");
            var inventory = (RectTransform)GameObject.Find("_inventory").transform;
            // The expected y is written as two rows of 100 plus 50, the row the equipped item
            // falls in.
            Assert.Equal(2 * 100f + 50f, inventory.anchoredPosition.y);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheCollapseToggleSwitchesTheSpecPanel()
        {
            // Collapsed, the panel shows bare values under _spec2 and hides _spec; toggling again
            // brings the named lines back.
            Host.Run("click _collapseToggle");
            string show = Host.Run("show");
            Assert.Contains("_spec2[0]: text \"<color=#FBB950>11</color>\"", show);
            Assert.DoesNotContain("_spec[0]", show);

            Host.Run("click _collapseToggle");
            show = Host.Run("show");
            Assert.Contains("_spec[0]: text \"Damage <color=#FBB950>11</color>\"", show);
            Assert.DoesNotContain("_spec2[0]", show);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheWoodBoxOpensWithDiamondsOrAnAdAndWithTooFewDiamondsSaysSo()
        {
            Host.Run("click _mainTabs[1]");
            Host.Run("click _itemBoxes[0]");
            // The wood box costs 3 diamonds, so paying takes the new save's 10 down to 7 and opens
            // the result popup.
            Assert.Contains("_costLabel: text \"3\"", Host.Run("show"));
            Host.Run("click _openByDiaBtn");
            Assert.Equal(7, (int)Data.Diamond);
            Assert.Contains("_boxOpenResultPopup", Host.Run("show"));

            Host.Run("key escape");
            Host.Run("click _itemBoxes[0]");
            // Opening by ad leaves the diamonds alone and records the watch time, which is checked
            // to be within the last minute.
            Host.Run("click _openByAdBtn");
            Assert.Equal(7, (int)Data.Diamond);
            Assert.True(DateTime.Now - Data.LastWoodBoxAdWatchTime < TimeSpan.FromMinutes(1));

            // 7 diamonds pay for two more boxes; the third finds 1.
            for (int i = 0; i < 3; i++)
            {
                // Escape closes the previous popup before each reopen; on the third pass the
                // diamond button brings up the lack message instead of a result.
                Host.Run("key escape");
                Host.Run("click _itemBoxes[0]");
                Host.Run("click _openByDiaBtn");
            }
            Assert.Contains("_text: text \"Not enough diamonds.\"", Host.Run("show"));
            Assert.Equal(1, (int)Data.Diamond);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheSilverBoxOpensOnceItsDungeonIsCleared()
        {
            // A victory in dungeon 10 unlocks the silver box. Diamonds are read after the win and
            // the restart, so whatever the win grants is already counted.
            Data.SetDungeonMode(10);
            List<QuestRecord> quests;
            Data.OnGameOver(Data.currentStage, GameOverType.Victory, 0, 30, out quests, 0);
            Host.Start();
            int diamonds = Data.Diamond;
            Host.Run("click _heroBtn");
            Host.Run("click _mainTabs[1]");
            Host.Run("click _itemBoxes[1]");
            Assert.Contains("_costLabel: text \"30\"", Host.Run("show"));

            // The 30 shown on the cost label is taken, and the box adds at least one weapon above
            // Common grade.
            Host.Run("click _openByDiaBtn");
            Assert.Equal(diamonds - 30, (int)Data.Diamond);
            Assert.Contains("_boxOpenResultPopup", Host.Run("show"));
            Assert.Contains(Data.ownItems[ItemType.weapon], item => Data.GetItem(ItemType.weapon, item.itemId).grade != GradeType.Common);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ALockedBoxOrGradeNamesTheDungeonThatUnlocksIt()
        {
            Host.Run("click _mainTabs[1]");
            // With that dungeon not yet cleared, the silver box opens a lock popup stacked over
            // the inventory popup.
            Host.Run("click _itemBoxes[1]");
            string show = Host.Run("show");
            Assert.Contains("popups: _inventoryPopup > _lockPopup", show);
            Assert.Contains("_msg: text \"Defeat Little Devil in the dungeon to unlock Silver Box.\"", show);

            Host.Run("key escape");
            // A locked weapon tile names the same dungeon, this time for its grade.
            Host.Run("click weapon109");
            Assert.Contains("_msg: text \"Defeat Little Devil in the dungeon to unlock Rare Equipment.\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }
    }
}
