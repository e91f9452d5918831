/*
 * Sends game events to Unity Analytics under fixed event and parameter names. Each On method
 * builds the event name, often a prefix plus a zone id or enum name. It packs its values into a
 * dictionary and passes them through CustomEvent, returning Unity's result. Cases with nothing to
 * report return AnalyticsDisabled without sending anything.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;

public static class AnalyticsMgr {

	//event name
	public const string e_app_start = "app_start";
	/// <summary>
	/// OnGameOver chooses one event from each victory and defeat pair.
	/// </summary>
	public const string e_stage_victory = "stage_victory";
	public const string e_stage_defeat = "stage_defeat";
	public const string e_dungeon_victory = "dungeon_victory";
	public const string e_dungeon_defeat = "dungeon_defeat";
	public const string e_tower_victory = "tower_victory";
	public const string e_tower_defeat = "tower_defeat";

	//parameter
	public const string p_stage = "stage";
	public const string p_gold = "gold";
	public const string p_diamond = "diamond";

	//event name, ad_rewarded zone id
	public const string e_ad_prefix = "ad_";
	public const string p_item_type = "item_type";
	public const string p_gameover_type = "gameover_type";

	//event name
	public const string e_open_box_prefix = "open_box_";
	public const string p_item_grade = "item_grade";

	//event name
	public const string e_stat_level_up_prefix = "stat_level_up_";
	public const string p_stat_level = "stat_level";

	//event name
	public const string e_buy_gold = "buy_gold";

	//parameter
	public const string p_gold_type = "gold_type";

	//event name
	public const string e_first_stage_wave_clear = "first_stage_wave_clear";

	//parameter
	public const string p_wave_number = "wave_num";

	//event name
	public const string e_game_speed_up_by_dia = "game_speed_up_by_dia";

	//event name
	public const string e_buy_speedup_product = "buy_speedup_product";

	//parameter
	public const string p_scene = "scene";

	/// <summary>
	/// The single path to Analytics.CustomEvent; eventData may be null for events without
	/// parameters.
	/// </summary>
	public static AnalyticsResult CustomEvent(string eventName, IDictionary<string, object> eventData = null){
		return Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The stage parameter holds a different number per mode: the stage number, the dungeon id, or
	/// the given floor for the soul tower. Any non-victory result counts as defeat. Other modes
	/// send nothing and return AnalyticsDisabled.
	/// </summary>
	public static AnalyticsResult OnGameOver(StageInfo stageInfo, GameOverType gameoverType, int gold, int diamond, int floor){
		string eventName = null;
		int stage = 0;
		if (stageInfo.mode.Equals (GameMode.Stage)) {
			stage = stageInfo.stageNum;
			if (gameoverType.Equals (GameOverType.Victory)) {
				eventName = e_stage_victory;
			} else {
				eventName = e_stage_defeat;
			}
		} else if (stageInfo.mode.Equals (GameMode.Dungeon)) {
			stage = stageInfo.dungeonId;
			if (gameoverType.Equals (GameOverType.Victory)) {
				eventName = e_dungeon_victory;
			} else {
				eventName = e_dungeon_defeat;
			}
		} else if (stageInfo.mode.Equals (GameMode.SoulTower)) {
			stage = floor;
			if (gameoverType.Equals (GameOverType.Victory)) {
				eventName = e_tower_victory;
			} else {
				eventName = e_tower_defeat;
			}
		} else {
			eventName = string.Empty;
		}

		if (!string.IsNullOrEmpty (eventName)) {
			return CustomEvent (eventName, new Dictionary<string, object> () {
				{ p_stage, stage },
				{ p_gold, gold },
				{ p_diamond, diamond }
			});
		} else {
			return AnalyticsResult.AnalyticsDisabled;
		}
	}
		
	/// <summary>
	/// The event name is ad_ plus the zone id, and param's type depends on the zone. The diamond
	/// zone takes a boxed int, woodBox an ItemType, and multipleReward a GameOverType, sent as 1
	/// for victory and 0 otherwise; gamespeedup takes nothing. A param of another type makes the
	/// cast throw, and unknown zones send nothing.
	/// </summary>
	public static AnalyticsResult OnAdFinished(string zoneId, object param = null){
		var eventName = e_ad_prefix + zoneId;

		// The diamond zone id is the same text as the diamond parameter name.
		if (zoneId.Equals (Const.Ads.zoneId_diamond)) {
			return CustomEvent (eventName, new Dictionary<string, object> () {
				{ p_diamond, (int)param }
			});
		} else if (zoneId.Equals (Const.Ads.zoneId_woodBox)) {
			var itemType = (ItemType)param;
			return CustomEvent (eventName, new Dictionary<string, object> () {
				{ p_item_type, itemType.ToString() }
			});
		} else if (zoneId.Equals (Const.Ads.zoneId_gameSpeedUp)) {
			return CustomEvent (eventName, null);
		} else if (zoneId.Equals (Const.Ads.zoneId_multipleReward)) {
			var victory = ((GameOverType)param).Equals (GameOverType.Victory) ? 1 : 0;
			return CustomEvent (eventName, new Dictionary<string, object> () {
				{ p_gameover_type, victory},
			});
		} else {
			return AnalyticsResult.AnalyticsDisabled;
		}
	}
		
	public static AnalyticsResult OnBoxOpened(BoxType boxType, ItemType itemType, GradeType itemGrade){
		// The event name carries the box type's enum name after open_box_, and the grade is sent
		// as its integer value.
		var eventName = e_open_box_prefix + boxType.ToString();
		return CustomEvent (eventName, new Dictionary<string, object> () {
			{ p_item_type, itemType.ToString() },
			{ p_item_grade, (int)itemGrade },
		});
	}

	public static AnalyticsResult OnStatLevelUp(StatType statType, int level){
		// One event per stat, named after the stat's enum name; level is sent as given.
		var eventName = e_stat_level_up_prefix + statType.ToString();
		return CustomEvent (eventName, new Dictionary<string, object> () {
			{ p_stat_level, level }
		});
	}

	/// <summary>
	/// Records which gold product was bought, by its enum name.
	/// </summary>
	public static AnalyticsResult OnBuyGold(ShopItemType goldType){
		return CustomEvent (e_buy_gold, new Dictionary<string, object> () {
			{ p_gold_type, goldType.ToString() }
		});
	}

	public static AnalyticsResult OnFirstStageWaveClear(int waveNumber){
		return CustomEvent (e_first_stage_wave_clear, new Dictionary<string, object> () {
			{ p_wave_number, waveNumber }
		});
	}

	/// <summary>
	/// Sent without parameters.
	/// </summary>
	public static AnalyticsResult OnGameSpeedUpByDia(){
		return CustomEvent (e_game_speed_up_by_dia);
	}
}
