/*
 * Holds one stat line of an item: its type, its grade, and its base and enhanced amounts as boxed
 * numbers. The constructor adds base and enhanced into value, as int when the base is an int and
 * as float otherwise. The string properties format each amount by spec type. Percentage-style
 * types show as a percent with up to three decimals. Defense and unknown types use plain
 * conversion.
 */
using UnityEngine;
using System;

public class ItemSpecInfo {

	private object baseValue;		// 기본 스펙(공격력, 크리티컬 확률) 표기
	private object enhancedValue;	// 강화시키고 난 다음 스펙(공격력, 크리티컬 확률) 표기
	private object besidePrevLvEnhancedValue;
	// 전 단계의 강화 수치 + 현재 단계의 강화 수치를 합한 것이고, 예로 1강 2강 유물이 0% + 1.5% = 1.5%가 되야 하는데 1강 유물은 1%, 2강 유물은 0.5%로 1단계 유물과 2단계 유물보다 못한 수준이라 그 부분 캐싱. 예로 3강일 때 0.5% + 0.5% + 0.5%

	public ItemSpecInfo(SpecType type, GradeType grade, object baseValue, object enhancedValue, object besidePrevLvEnhancedValue)
	{
		this.type = type;
		this.grade = grade;
		this.baseValue = baseValue;
		this.enhancedValue = enhancedValue;
		this.besidePrevLvEnhancedValue = besidePrevLvEnhancedValue;
		if (baseValue is int) {
			// Enhanced is cast to the same boxed type as base, so both must hold the same numeric
			// type.
			value = (int)baseValue + (int)enhancedValue;
		} else {
			value = (float)baseValue + (float)enhancedValue;
		}
	}

	public SpecType type { get; private set; }
	public GradeType   grade { get; private set; }
	public object value { get; private set; }

	/// <summary>
	/// Looked up on every read, so the text follows the current language.
	/// </summary>
	public string name {
		get {
			string stringId = GetStringId(type);
			return Lang.Get(stringId);
		}
	}

	private static string GetStringId(SpecType type)
	{
		switch (type) {
		case SpecType.damage1: return "item_damage";
		case SpecType.damage2: return "item_skill";
		case SpecType.defense: return "item_defense";
		case SpecType.bonusHp: return "item_bonusHp";
		case SpecType.shieldHp: return "item_shieldHp";
		case SpecType.recoveryPerSec: return "item_recoveryPerSec";
		case SpecType.bonusGold: return "item_bonusGold";
		case SpecType.bloodsucking: return "item_bloodsucking";
		case SpecType.criticalDamage: return "item_criticalDamage";
		case SpecType.criticalProbability: return "item_criticalProbability";
		}
		// Unmapped spec types give an empty string id.
		return string.Empty;
	}

	public string baseValueString {
		get {
			return GetValueString(this.baseValue);
		}
	}

	public string enhancedValueString {
		get {
			return GetValueString(this.enhancedValue);
		}
	}

	public string besidePrevLvEnhancedValueString {
		get {
			return GetValueString(this.besidePrevLvEnhancedValue);
		}
	}

	public string valueString {
		get {
			return GetValueString(this.value);
		}
	}

	private string GetValueString(object v)
	{
		switch (type) {
		case SpecType.damage1:
		case SpecType.damage2:
		case SpecType.criticalProbability:
		case SpecType.criticalDamage:
		case SpecType.bonusHp:
		case SpecType.shieldHp:
		case SpecType.recoveryPerSec:
		case SpecType.bonusGold:
		case SpecType.bloodsucking:
			// For example, 0.015 becomes "1.5%" and 0.2 becomes "20%".
			return string.Format ("{0:0.###}%", ((float)v) * 100);
		case SpecType.defense:
			return Convert.ToString (v);
		default:
			return Convert.ToString (v);
		}
	}

	public override string ToString()
	{
		// The doubled braces print literal braces, giving for example "{[Rare] name : 1.5%
		// (+0.5%)}".
		return string.Format("{{[{0}] {1} : {2} (+{3})}}", grade, name, baseValueString, enhancedValueString);
	}
}
