/// <summary>
/// Missile kinds: three hero grades, then the boss missile, numbered 0 to 3.
/// </summary>
public enum MissileType
{
	HeroMissile_Common,
	HeroMissile_Rare,
	HeroMissile_Epic,
	BossMissile,
}
