/*
 * Exercises the save-data rules in Data directly, without playing battles. Each test boots afresh
 * in the constructor, so every one starts from the boot save, and amounts are checked against its
 * 200 gold and 10 diamonds. WinStage plays a stage victory by selecting the target stage and
 * reporting the result with zero gold and diamond rewards; GameFixture.Call sets values the public
 * Data API does not.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // The rules of the saved data (Data), on a save made by the boot scene (gold 200, diamonds 10, stage 1).
    [Collection("Engine")]
    public class DataTests
    {
        public DataTests()
        {
            GameFixture.Boot();
        }

        private static void WinStage()
        {
            Data.SetStageMode(Data.TargetStage);
            List<QuestRecord> quests;
            // Zero gold and diamond rewards, so only the stage and quest state change.
            Data.OnGameOver(Data.currentStage, GameOverType.Victory, 0, 0, out quests, 0);
        }

        [Fact]
        public void StatLevelUpSpendsGoldOnlyWhenThereIsEnough()
        {
            // The cost is read before the level-up, at level 0, and gold must fall by exactly that
            // amount.
            int cost = Calc.GetStatLevelUpCost(StatType.Gold);
            Assert.True(Data.StatLevelUp(StatType.Gold));
            Assert.Equal(200 - cost, (int)Data.Gold);
            Assert.Equal(1, (int)Data.statLevels[StatType.Gold]);

            Assert.False(Data.StatLevelUp(StatType.Dodge)); // costs 1000
            // A refused level-up takes no gold and leaves the level at 0.
            Assert.Equal(200 - cost, (int)Data.Gold);
            Assert.Equal(0, (int)Data.statLevels[StatType.Dodge]);
        }

        [Fact]
        public void OpenItemBoxPaysDiamondsAndOwnsTheItem()
        {
            // A price of 11 is more than the 10 diamonds owned, so nothing is paid or owned; a
            // price of 10 is accepted and leaves 0, with the item at level 3.
            Assert.False(Data.OpenItemBox(102, 3, 11));
            Assert.False(Data.IsOwnItem(ItemType.weapon, 102));

            Assert.True(Data.OpenItemBox(102, 3, 10));
            Assert.Equal(0, (int)Data.Diamond);
            Assert.True(Data.IsOwnItem(ItemType.weapon, 102));
            Assert.Equal(3, Data.GetItemLevel(ItemType.weapon, 102));
        }

        [Fact]
        public void StageVictoryAtTheTargetStageMovesOnAndCompletesStageQuests()
        {
            // Four wins move the target from stage 1 to 5.
            for (int stage = 1; stage < 5; stage++)
            {
                WinStage();
            }
            Data.SetStageMode(5);
            List<QuestRecord> quests;
            Data.OnGameOver(Data.currentStage, GameOverType.Victory, 30, 7, out quests, 0);

            Assert.Equal(6, (int)Data.TargetStage);
            Assert.Equal(6, (int)Data.SelectedStage);
            // Gold 200 + 30 = 230 and diamonds 10 + 7 = 17, the rewards passed to OnGameOver.
            Assert.Equal(230, (int)Data.Gold);
            Assert.Equal(17, (int)Data.Diamond);
            Assert.Contains(quests, q => q.questType == QuestType.stageClear && q.criteria == 5);
            Assert.True(Data.ExistsQuestToReceiveReward());

            int rewardDia;
            int questId = quests[0].id;
            Assert.True(Data.TakeQuestReward(questId, out rewardDia));
            Assert.Equal(17 + rewardDia, (int)Data.Diamond);
            // A reward is paid only once; the second claim is refused and no quest is left to
            // claim.
            Assert.False(Data.TakeQuestReward(questId, out rewardDia));
            Assert.False(Data.ExistsQuestToReceiveReward());
        }

        [Fact]
        public void DefeatKeepsTheStage()
        {
            Data.SetStageMode(1);
            List<QuestRecord> quests;
            Data.OnGameOver(Data.currentStage, GameOverType.Defeat, 5, 0, out quests, 0);
            Assert.Equal(1, (int)Data.TargetStage);
            // A defeat still pays its 5 gold (200 → 205) but keeps the stage and reports null
            // quests, not an empty list.
            Assert.Equal(205, (int)Data.Gold);
            Assert.Null(quests);
        }

        [Fact]
        public void UserDataJsonReadsBack()
        {
            WinStage();
            Data.StatLevelUp(StatType.Damage);
            // Snapshot after one win and one level-up; the second win and level-up are then undone
            // by loading it.
            JObject saved = JObject.Parse(Data.GetUserDataJsonString());
            int gold = Data.Gold;

            WinStage();
            Data.StatLevelUp(StatType.Damage);
            Assert.True(Data.LoadUserDataFromJObject(saved));

            Assert.Equal(gold, (int)Data.Gold);
            Assert.Equal(2, (int)Data.TargetStage);
            Assert.Equal(1, (int)Data.statLevels[StatType.Damage]);

            // A list that does not parse leaves what is kept here as it was.
            Data.OpenItemBox(102, 3, 0);
            GameFixture.Call("SetOwnPet", PetId.Target1, 2, true);
            GameFixture.Call("SetCompleteQuest", 1, QuestState.Complete, true);
            // Owned weapon 102, pet level 2 and the completed quest are set first, so their
            // survival shows the empty lists were ignored.
            saved["ownItems"]["weapon"] = new JObject();
            saved["ownPets"] = new JObject();
            saved["completeQuests"] = new JObject();
            Assert.True(Data.LoadUserDataFromJObject(saved));
            Assert.True(Data.IsOwnItem(ItemType.weapon, 102));
            Assert.Equal(2, Data.GetPetLevel(PetId.Target1));
            Assert.True(Data.ExistsQuestToReceiveReward());
        }

        [Fact]
        public void AnEmptyEquipSlotOrAFailedTransactionLeavesASaveThatLoads()
        {
            GameFixture.Call("SetEquipItemId", ItemType.ring, -1, true);
            // The exception thrown inside the transaction reaches the caller; the level-up after
            // it must still be saved.
            Assert.Throws<InvalidOperationException>(() => DataMgr.Inst.RunInTransaction(() => throw new InvalidOperationException()));
            Data.StatLevelUp(StatType.Damage);

            Example.Host.Start();
            Assert.Empty(UnityEngine.Engine.Errors);
            // After the restart the empty ring slot (-1) falls back to the default ring.
            Assert.True(Data.IsEquippedItem(ItemType.ring, Const.defaultItemIds[ItemType.ring]));
            Assert.Equal(1, (int)Data.statLevels[StatType.Damage]);
        }

        [Fact]
        public void GameDataNumbersReadTheSameUnderACommaDecimalCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // de-DE writes decimals with a comma, yet the table's 0.8 must read the same.
                Assert.Equal(0.8f, DataMgr.Inst.GetGameRecord<EnemyRecord>(1).moveSpeed);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void HeroSpecFollowsStatLevelsAndEnhancedItems()
        {
            var spec = new HeroSpec();
            // CalcBaseValues recomputes from the current save, so the same spec shows each change.
            spec.CalcBaseValues();
            int damage = spec.damages[(int)SpecDamageType.hit];

            Data.StatLevelUp(StatType.Damage);
            spec.CalcBaseValues();
            int levelledDamage = spec.damages[(int)SpecDamageType.hit];
            Assert.True(levelledDamage > damage);

            // The default weapon at level 10, for no diamonds, raises hit damage above the
            // stat-levelled value.
            Data.OpenItemBox(Const.defaultItemIds[ItemType.weapon], 10, 0);
            spec.CalcBaseValues();
            Assert.True(spec.damages[(int)SpecDamageType.hit] > levelledDamage);
        }
    }
}
