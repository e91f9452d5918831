/// <summary>
/// Stat ids 100 to 103, equal to InfoType's DamageLv through GoldLv values.
/// </summary>
public enum StatType {
	Damage = 100,
	Hp = 101,
	Dodge = 102,
	Gold = 103,
}
