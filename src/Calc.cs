/*
 * Computes game-balance numbers from levels and stage numbers: upgrade costs, caps and effect
 * values for hero stats, pets and artifacts; enemy, boss, bomb and mimic stats per stage; and
 * random item drops from boxes. Methods with an optional level fall back to the player's saved
 * level from Data when the default sentinel is passed, so callers can price any level or the
 * current one. The Stage helpers turn a 1-based stage number into ids and cycles that feed
 * CalcEnemySpec. The Item helpers first pick a grade by box weights, then pick an item weighted
 * toward those far from their enhancement cap.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class Calc {
	/// <summary>
	/// Caps per stat; any other stat type is effectively uncapped via int.MaxValue.
	/// </summary>
	public static int GetStatMaxLevel(StatType statType){
		switch (statType) {
		case StatType.Damage:
			return 2000;
		case StatType.Hp:
			return 2000;
		case StatType.Dodge:
			return 500;
		case StatType.Gold:
			return 500;
		default:
			return int.MaxValue;
		}
	}

	/// <summary>
	/// Passing -1 prices the stat's current level from Data. Damage and Hp start from a base of 100
	/// and use tiers: every level inside the Nth full block of 100 costs 100 + 50·N. Level 250
	/// gives 100 + 100·100 + 150·100 + 200·50 = 35100. Dodge and Gold grow linearly with the next
	/// level, so Dodge at level 4 costs 5000.
	/// </summary>
	public static int GetStatLevelUpCost(StatType statType, int level = -1){
		if (level == -1) {
			level = (int) Data.statLevels [statType];
		}
		int defaultCost = 100;
		if (statType.Equals (StatType.Damage) || statType.Equals (StatType.Hp)) {
			// level / 100 is already integer division, so FloorToInt only converts; levels 0 to 99
			// give no full block.
			int _100StepCount = Mathf.FloorToInt (level / 100);
			for (int i = 0; i < _100StepCount; i++) {
				defaultCost += (100 + 50 * i) * 100; //accumulated cost
			}
			defaultCost += (100 + 50 * _100StepCount) * (level - _100StepCount * 100); // remained cost
		}
		switch (statType) {
		case StatType.Damage:
			return defaultCost;
		case StatType.Hp:
			return defaultCost;
		case StatType.Dodge:
			return (level + 1) * 1000;
		case StatType.Gold:
			return (level + 1) * 200;
		default:
			return 0;
		}
	}
		
	/// <summary>
	/// Linear value per level, with -1 reading the current level. Hp at level 10 is 180, while
	/// Dodge and Gold are fractions, so Dodge at level 500 gives 0.5.
	/// </summary>
	public static float GetStatValue(StatType statType, int level = -1){
		if (level == -1) {
			level = (int) Data.statLevels [statType];
		}
		switch (statType) {
		case StatType.Damage:
			return 10 + level;
		case StatType.Hp:
			return 100 + level * 8;
		case StatType.Dodge:
			return level * 0.001f;
		case StatType.Gold:
			return level * 0.01f;
		default:
			return 0.0f;
		}
	}

	public static int GetPetMaxLevel(PetId petId){
		return 10;
	}

	/// <summary>
	/// int.MinValue is the sentinel for the saved level. Level 0 returns a flat unlock price per
	/// pet; from level 1 the price is level times a per-pet rate, so Target2 at level 3 costs
	/// 45000.
	/// </summary>
	public static int GetPetLevelUpCost(PetId petId, int level = int.MinValue){
		if (level.Equals (int.MinValue)) {
			level = Data.GetPetLevel (petId);
		}
		if (level > 0) {
			switch (petId) {
			case PetId.Target1:
				return level * 5000;
			case PetId.Target2:
				return level * 15000;
			case PetId.Target3:
				return level * 50000;
			case PetId.Splash1:
				return level * 10000;
			case PetId.Splash2:
				return level * 30000;
			case PetId.Splash3:
				return level * 100000;
			default:
				return int.MaxValue;
			}
		} else {
			switch (petId) {
			case PetId.Target1:
				return 15;
			case PetId.Target2:
				return 50;
			case PetId.Target3:
				return 200;
			case PetId.Splash1:
				return 15;
			case PetId.Splash2:
				return 50;
			case PetId.Splash3:
				return 200;
			default:
				return int.MaxValue;
			}
		}
	}

	/// <summary>
	/// The effect scales linearly with level, so Target1 at level 10 gives 0.18.
	/// </summary>
	public static float GetPetValue(PetId petId, int level = int.MinValue){
		if (level.Equals (int.MinValue)) {
			level = Data.GetPetLevel (petId);
		}
		switch (petId) {
		case PetId.Target1:
			return level * 0.018f;
		case PetId.Target2:
			return level * 0.03f;
		case PetId.Target3:
			return level * 0.05f;
		case PetId.Splash1:
			return level * 0.011f;
		case PetId.Splash2:
			return level * 0.018f;
		case PetId.Splash3:
			return level * 0.03f;
		default:
			return int.MaxValue;
		}
	}

	public static int GetArtifactMaxLevel(ArtifactId artifactId){
		return 30;
	}

	/// <summary>
	/// All three artifacts cost twice the next level, so level 4 costs 10; unknown artifacts cost
	/// 0.
	/// </summary>
	public static int GetArtifactLevelUpCost(ArtifactId artifactId, int level = int.MinValue){
		if (level.Equals (int.MinValue)) {
			level = Data.GetArtifactLevel (artifactId);
		}
		switch (artifactId) {
		case ArtifactId.BossHpDown:
			return (level + 1) * 2;
		case ArtifactId.BossDamageDown:
			return (level + 1) * 2;
		case ArtifactId.AutoAttackSpeedUp:
			return (level + 1) * 2;
		default:
			return 0;
		}
	}

	public static float GetArtifactValue(ArtifactId artifactId, int level = int.MinValue){
		if (level.Equals (int.MinValue)) {
			level = Data.GetArtifactLevel (artifactId);
		}
		switch (artifactId) {
		case ArtifactId.BossHpDown:
			return level * 0.01f;
		case ArtifactId.BossDamageDown:
			return level * 0.01f;
		case ArtifactId.AutoAttackSpeedUp:
			return level * 0.015f;
		default:
			return int.MaxValue;
		}
	}

	/// <summary>
	/// Counts the entries equal to buffType and multiplies the per-buff value from Const by that
	/// count, so three matching buffs give three times the value and no match gives 0.
	/// </summary>
	public static float GetSumOfBuffValues(List<BuffType> buffs, BuffType buffType){
		int count = 0;
		buffs.ForEach (delegate(BuffType buff) {
			if(buff == buffType){
				count++;
			}
		});
		var sum = Const.buffValues[buffType] * count;
		return sum;
	}

	public static class Stage {
		/// <param name="stageNum">1~250</param>
		public static int GetStageId(int stageNum){
			// Wraps stage numbers onto the available stage ids, staying 1-based; with a count of
			// 10, stage 23 maps to id 3.
			var stageIdCount = Data.stageIdCount;
			return (((stageNum - 1) % stageIdCount) + 1);
		}

		/// <param name="stageNum">1~250</param>
		public static int GetBgIdFromStageNumber(int stageNum){
			var bgIdCountPerBossCycle = Const.Stage.TotalBgCount;
			var stageIdCountPerBossCycle = Const.Stage.SuccessiveStageCountPerBg;
			// Backgrounds repeat every 50 stages and change every 10, so stage 73 gives (72 % 50)
			// / 10 + 1 = 3.
			return (((stageNum - 1) % (bgIdCountPerBossCycle * stageIdCountPerBossCycle)) / stageIdCountPerBossCycle) + 1;
		}

		/// <param name="stageNum">1~250</param>
		public static int GetEnemyBaseId(int stageNum){
			var stageCountPerNormalCycle = Const.Stage.SuccessiveStageCountPerEnemyBaseId;
			// Every 6 stages shift the enemy lineup by one, so stage 13 gives base 2.
			return (stageNum - 1) / stageCountPerNormalCycle;
		}

		/// <param name="id">stage-wave id 1~6</param>
		public static EnemyId GetEnemyId(int id, int enemyBaseId){
			var normalEnemyCount = Data.NormalEnemyCount; //number of enemy type
			var resultId = id + enemyBaseId;
			// The -1/+1 pair keeps the result in 1..NormalEnemyCount; with 8 types, wave 5 at base
			// 6 gives enemy 3.
			return (EnemyId)(((resultId - 1) % normalEnemyCount) + 1);
		}

		public static EnemyId GetEnemyIdForSoulTowerMode(int id, int beginFloor){
			// Every 10 floors shift the lineup by 3, so floor 21 gives base 6; the wrap then
			// matches GetEnemyId.
			var newEnemyBaseId = ((beginFloor - 1) / 10) * 3;
			var normalEnemyCount = Data.NormalEnemyCount; //number of enemy type
			var resultId = id + newEnemyBaseId;
			return (EnemyId)(((resultId - 1) % normalEnemyCount) + 1);
		}
			
		/// <param name="id">stage-wave id 1~6</param>
		public static int GetEnemyCycle(int id, int enemyBaseId){
			var normalEnemyCount = Data.NormalEnemyCount; //number of enemy type
			var resultId = id + enemyBaseId;
			// Counts how often the id has wrapped past the enemy type count, starting at 1; with 8
			// types, wave 5 at base 6 is cycle 2.
			return ((resultId - 1) / normalEnemyCount) + 1;
		}

		/// <param name="stageNum">1~250</param>
		public static int GetCycle(int stageNum){
			var normalEnemyCount = Data.NormalEnemyCount; //number of enemy type
			// A normal cycle spans 6 stages per enemy type, so with 8 types stages 1 to 48 are
			// cycle 1.
			var stageCountPerNormalCycle = normalEnemyCount * Const.Stage.SuccessiveStageCountPerEnemyBaseId; //number of waves per type;
			return ((stageNum - 1) / stageCountPerNormalCycle) + 1;
		}

		/// <param name="stageNum">1~250</param>
		public static int GetBossCycle(int stageNum){
			var bossCountPerCycle = Data.StageBossCount;
			var stageCountPerNormalCycle = Const.Stage.RealBossAppearStagePeriod;
			// A boss cycle spans 10 stages per boss, starting at 1.
			return ((stageNum - 1) / (bossCountPerCycle * stageCountPerNormalCycle)) + 1;
		}

		/// <summary>
		/// Cycle 1 reads hp and damage straight from the record. Later cycles use a saturating
		/// curve of record.id plus a per-cycle offset (20 for bosses, 38 for normal enemies), so
		/// record stats only matter in the first cycle. In cycle 1 a boss record must be a
		/// BossRecord, since damage2 is read through a cast. Gold is 5 plus one per ten stages,
		/// times 30 for bosses: stage 25 gives 7, or 210 for a boss.
		/// </summary>
		public static void CalcEnemySpec(EnemyRecord record, int cycle, int stageNum, bool isBoss, out int hp, out int damage, out int damage2, out int gold){
			if (isBoss) {
				if (cycle == 1) {

					hp = Util.Float2Int(record.hp);
					damage = Util.Float2Int(record.damage);
					damage2 = Util.Float2Int(((BossRecord) record).damage2);

					gold = (5 + Mathf.FloorToInt((float)((stageNum-1)/10))) * 30;
				} else {
					hp = Util.Double2Int(1381945.0 + -1397785.0 / (1.0 + Math.Pow ((record.id + 20 * (cycle - 1)) / 1593.0f , 0.9591000080108643)));
					damage = Util.Double2Int(13863.6699218750 + -13829.0000000000 / (1.0 + Math.Pow ((record.id + 20 * (cycle - 1)) / 1237.6f , 1.0678999423980713)));
					damage2 = Util.Float2Int (damage * 0.6f);
//					boss dmg is 60% of its dmg1.

					gold = (5 + Mathf.FloorToInt((float)((stageNum-1)/10))) * 30;
				}
			} else {
				// Normal enemies have no second attack.
				damage2 = 0;
				if (cycle == 1) {

					hp = Util.Float2Int(record.hp);
					damage = Util.Float2Int(record.damage);

					gold = 5 + Mathf.FloorToInt((float)((stageNum-1)/10));
				} else {
					hp = Util.Double2Int(106951.1015625 + -108213.0000000 / (1.0 + Math.Pow ((record.id + 38 * (cycle - 1)) /2684.696f, 0.9556000232696533)));
					damage = Util.Double2Int(7354.10205078125 + -7373.00000000 / (1.0 + Math.Pow ((record.id + 38 * (cycle - 1)) / 2282.524f, 1.023900032043457)));

					gold = 5 + Mathf.FloorToInt((float)((stageNum-1)/10));
				}
			}
		}

		public static void CalcBombSpec(EnemyRecord record, int heroHp, int stageNum, out int hp, out int damage, out int gold){
			// Bomb hp follows the normal cycle. After cycle 1 it reuses the boss hp curve, scaled
			// by 5 before rounding and then doubled.
			var cycle = Calc.Stage.GetCycle (stageNum);
			if (cycle == 1) {
				hp = 1000;

			} else {
				hp = Util.Double2Int((1381945.00 + -1397785.00 / (1.0 + Math.Pow(((record.id + 20 * (cycle - 1))/1593.0f), 0.9591000080108643))) * 5) * 2;
			}
			// Damage is 20% of the hero's hp, truncated, so 1234 hp gives 246.
			damage = (int)(heroHp * Const.Stage.BombMonsterDamageRatio);
			gold = 5 + Mathf.FloorToInt((float)((stageNum-1)/10));
		}

		public static void CalcMimicSpec(EnemyRecord record, int stageNum, out int hp, out int damage, out int gold){
			var cycle = Calc.Stage.GetCycle (stageNum);
			// Mimics keep record hp and damage at every stage; only gold scales, at twice normal
			// enemy gold.
			hp = record.hp;
			damage = record.damage;

			gold= (5 + Mathf.FloorToInt((float)((stageNum-1)/10))) * 2;
		}

		public static int CalcMinStageToPlay(int maxStage){
			// The lowest playable stage is 80% of the best stage, rounded up and kept within
			// 1..maxStage; a max of 7 gives 6.
			var min = Mathf.CeilToInt (maxStage * 0.8f);
			return Mathf.Clamp (min, 1, maxStage);
		}
	}

	public static class Item {
		/// <summary>
		/// Per-spec enhancement rates, one per grade; filled once by the static constructor.
		/// </summary>
		private static readonly Dictionary<SpecType, float[]> increments;
		static Item(){
			increments = new Dictionary<SpecType, float[]>();
			increments.Add(SpecType.damage1, new float[]{0.05f, 0.1f, 0.25f});
			increments.Add(SpecType.damage2, new float[]{0.05f, 0.1f, 0.25f});
			increments.Add(SpecType.criticalProbability, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.criticalDamage, new float[]{0.05f, 0.1f, 0.25f});
			increments.Add(SpecType.bonusHp, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.shieldHp, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.bonusGold, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.bloodsucking, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.recoveryPerSec, new float[]{0.01f, 0.02f, 0.05f});
			increments.Add(SpecType.defense, new float[]{0.1f, 0.2f, 0.5f});
		}

		public static object GetEnhancedValue(object baseValue, SpecType specType, GradeType itemGrade, int level){
			// The grade's integer value minus one indexes the three rates, so only grades valued 1
			// to 3 fit. The bonus is base × rate × level, rounded back to int when the base is a
			// boxed int: base 200, rate 0.05 and level 3 give 30. Any other base must be a boxed
			// float for the unboxing cast.
			var gradeIdx = (int)itemGrade - 1;
			var increment = increments [specType] [gradeIdx];
			if (baseValue is int) {
				return Util.Float2Int((int)baseValue * increment * level);
			}

			return (float)baseValue * increment * level;
		}

		public static object GetBesidePrevLvEnhancedValue(object baseValue, SpecType specType, GradeType itemGrade, int level){
			var enhancedValue = GetEnhancedValue (baseValue, specType, itemGrade, level);
			// Returns what going from level-1 to level adds. For int bases each total is rounded
			// first, so single steps may differ by one.
			var besidePrevEnhancedValue = GetEnhancedValue (baseValue, specType, itemGrade, level - 1);
			if (baseValue is int) {
				return (int)enhancedValue - (int)besidePrevEnhancedValue;
			}

			return (float)enhancedValue - (float)besidePrevEnhancedValue;
		}

		//상자별 상품등급 별 개연성 고려하여 최대 강화수치를 참조하여 골라진 itemId를 반환. 실패시 -1 반환
		public static bool CreateItem(BoxType boxType, ItemType itemType, out int itemId, out int level){
			//상자 종류에 따라 가능한 등급 리스트, boxGradeInfo <- 해당 리스트
			var boxGradeInfoList = Const.GetBoxGradeInfos (boxType);

			// Grades with no upgradable items are dropped and their weight is left out of the
			// total, so the remaining grades share the draw.
			var filteredBoxGradeInfos = new List<BoxGradeInfo>(); //[상자 타입별] 확률이 부여된 enum
			var filteredItemCandidates = new Dictionary<GradeType, List<IdLv>>(); //[상자 타입별] 높은 확률로 잡힐 상품 후보 리스트
			var sumOfProbabilities = 0.0f;
			for(var i = 0; i < boxGradeInfoList.Count; i++){
				var boxGradeInfo = boxGradeInfoList[i];

				//probablity, typeOfGrade
				var gradeType = boxGradeInfo.gradeType;

				//현재 최대 강화수치에 따라 비례값을 부여한 상품 리스트 생성 IdLv[상품id, 현재강화수치]
				var itemCandidates = GetItemCreationCandidates(itemType, gradeType);

				//이전 개연성 선별 통과했었다면,,, 추가
				if (itemCandidates.Count > 0) {
					filteredBoxGradeInfos.Add (boxGradeInfo);
					filteredItemCandidates [gradeType] = itemCandidates;
					sumOfProbabilities += boxGradeInfo.probability;
				} else {
					// Only the first grade in the box's list is required; if it has no upgradable
					// items, creation fails.
					if (i == 0) { //실패는 여기만
						itemId = -1;
						level = -1;
						return false;
					}
				}
			}

			if (filteredBoxGradeInfos.Count >= 1) {
				//상자 등급 선정 단계 시작
				var selectedGradeType = filteredBoxGradeInfos [0].gradeType;

				if (filteredBoxGradeInfos.Count > 1) {
					//여러 등급 중에 하나를 정한다.
					var rand = UnityEngine.Random.Range (0.0f, sumOfProbabilities);
					var accumulatedValueOfProbabilities = 0.0f;
					for(var i = 0; i < filteredBoxGradeInfos.Count; i++){
						accumulatedValueOfProbabilities += filteredBoxGradeInfos [i].probability;
						if (rand <= accumulatedValueOfProbabilities) {
							selectedGradeType = filteredBoxGradeInfos [i].gradeType;
							break;
						}
					}
				}

				var selectedItemCandidates = filteredItemCandidates[selectedGradeType];
				itemId = GetRandomItemIdFromCandidates (selectedGradeType, selectedItemCandidates);
				// The returned level is the item's next level, one above its saved level.
				level = Data.GetItemLevel (itemType, itemId) + 1;
				return true;
			} else {
				itemId = -1;
				level = -1;
				return false;
			}
		}

		//최대강화수치 선정단계 시작
		//List<IdLv[상품id, 현재강화수치]>
		private static int GetRandomItemIdFromCandidates(GradeType grade, List<IdLv> candidates){
			//참고: IdLv[상품id, 현재강화수치]
			var maxLv = GetMaxEnhanceLevel (grade);

			// Each candidate's weight is its remaining levels to the cap, so nearly maxed items
			// are rarely picked. A cap of 10 with levels 2 and 7 gives weights 8 and 3, and draws
			// 0 to 7 pick the first.
			var lvSum = 0;
			candidates.ForEach (delegate(IdLv x) {
				lvSum += maxLv - x.lv;
			});

			// Integer Range excludes the top, so rand lies in 0..lvSum-1 and falls inside one
			// candidate's span.
			var rand = UnityEngine.Random.Range(0, lvSum);

			var accumulatedLvDiff = 0;
			for(var i = 0; i < candidates.Count; i++){
				var candidate = candidates[i];
				var lvDiff = maxLv - candidate.lv;
				accumulatedLvDiff += lvDiff;
				if(rand < accumulatedLvDiff){
					return candidate.id;
				}
			}
			return candidates [UnityEngine.Random.Range (0, candidates.Count)].id;
		}

		//각 상품등급마다의 최대강화수치 (마지막 강화레벨)
		public static int GetMaxEnhanceLevel(GradeType itemGrade){
			// Lower grades allow more enhancement levels; this cap both filters candidates and
			// sets their draw weights.
			switch (itemGrade) {
			case GradeType.Common:
				return 30;
			case GradeType.Rare:
				return 20;
			case GradeType.Epic:
				return 10;
			default:
				return 0;
			}
		}

		//이전 개연성 선별 작업: 최대 강화수치가 남은 상품 IdLv[상품번호, 강화수치] 리스트 반환
		private static List<IdLv> GetItemCreationCandidates(ItemType itemType, GradeType grade){

			var candidates = new List<IdLv>();

			var recordList = Data.GetItems(itemType, grade);

			//각 상품등급별 최대강화수치 불러오기
			var maxLv = GetMaxEnhanceLevel(grade);

			foreach (BaseItemRecord record in recordList) {
				//상품번호
				var itemId = record.id;
				//강화수치
				var lv = Data.GetItemLevel (itemType, itemId);
				// Items at or above the cap are excluded, so an empty list means every item of
				// this grade is fully enhanced.
				if(lv < maxLv){ //강화수치 < 최대수치 일 때만
					candidates.Add (new IdLv(itemId, lv));
				}
			}
			return candidates;
		}

		/// <summary>
		/// Pairs an item id with its saved enhancement level for the weighted draw.
		/// </summary>
		private class IdLv{
			public int id;
			public int lv;
			public IdLv(int id, int lv){
				this.id = id;
				this.lv = lv;
			}
		}
	}
}
